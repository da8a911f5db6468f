public enum VehicleTypes
{
	Normal,
	Emergency,
	Tow
}
