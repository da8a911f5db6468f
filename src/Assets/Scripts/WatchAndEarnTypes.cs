public enum WatchAndEarnTypes
{
	MainMenu,
	GameOver,
	MissionsEarnX2
}
