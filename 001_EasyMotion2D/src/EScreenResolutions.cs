/// <summary>
/// Resolutions numbered from 1; count 4 is one past the last value.
/// </summary>
public enum EScreenResolutions 
{
	screen400x240 = 1,
	screen800x480 = 2,
	screen1920x1200 = 3,
	count = 4,
}
