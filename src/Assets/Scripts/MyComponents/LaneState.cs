public enum LaneState
{
	Open,
	YellowLight,
	RedLight
}
