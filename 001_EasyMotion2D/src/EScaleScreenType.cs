/// <summary>
/// Screen scaling axis choice: none is 0, width 1, height 2.
/// </summary>
public enum EScaleScreenType
{
	none = 0,
	width = 1,
	height = 2, 
} 
