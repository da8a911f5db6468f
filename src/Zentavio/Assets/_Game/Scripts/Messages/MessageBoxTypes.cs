// None first: MessageBox starts from it.
public enum MessageBoxTypes
{
	None,
	OkCancel,
	YesNo,
	OnlyOk,
	OnlyCancel,
	Wait
}
