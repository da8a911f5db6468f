public enum CarStates
{
	Ready
}
