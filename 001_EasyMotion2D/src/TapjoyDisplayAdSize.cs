/*
 * Display ad sizes, each with its pixel size kept in a Description attribute.
 */
using System.ComponentModel;

public enum TapjoyDisplayAdSize
{
	[Description("320x50")]
	SIZE_320X50,
    [Description("640x100")]
	SIZE_640X100,
	[Description("768x90")]
	SIZE_768X90
}
