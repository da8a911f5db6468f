public enum PeopleStates
{
	OnStation,
	OnPathWay,
	LightWaiting,
	OnCar,
	OneHome
}
