public enum Pages
{
	Home,
	Missions,
	Maps,
	Cars,
	Game,
	Pause,
	GameOver,
	Loading
}
