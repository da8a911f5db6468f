public enum CarTypes
{
	Normal,
	Emergency,
	Apc,
	Tank
}
