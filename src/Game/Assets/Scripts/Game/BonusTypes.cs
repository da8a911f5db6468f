public enum BonusTypes
{
	Pause,
	Nitro,
	Coin
}
