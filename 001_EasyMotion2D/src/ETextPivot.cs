/// <summary>
/// Horizontal text pivot: left 0, center 1, right 2.
/// </summary>
public enum ETextPivot
{
	left = 0,
	center = 1,
	right = 2,
}
