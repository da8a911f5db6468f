public enum AlertTypes
{
	None,
	Info,
	Warning,
	Stop,
	Congrats
}
