/// <summary>
/// A plain holder of building, location and offset flag for panel messages.
/// </summary>
class BuildingPlacement
{
	public bool use_offset;
	public int location;
	public EBuildings m_building;
}
