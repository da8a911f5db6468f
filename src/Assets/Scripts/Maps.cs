// In this order: MissionsManager.mapLevels and MenuManager.maps are indexed by it.
public enum Maps
{
	City,
	Upstate,
	Military,
	Airport,
	Farm
}
