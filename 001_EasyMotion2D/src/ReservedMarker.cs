/// <summary>
/// A marker type with no fields and an empty constructor.
/// </summary>
internal class ReservedMarker
{
	public ReservedMarker()
	{
	}
}
