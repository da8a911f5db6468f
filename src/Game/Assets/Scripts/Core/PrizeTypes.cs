public enum PrizeTypes
{
	Coin,
	Ticket,
	FreeCar
}
