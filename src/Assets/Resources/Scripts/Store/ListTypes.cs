public enum ListTypes
{
	Coin,
	Ticket,
	Free
}
