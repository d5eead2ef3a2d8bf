/*
 * Screen types sharing EScreenResolutions' numbers, plus screendefault 0 and screenstart 5.
 */
using UnityEngine;

public enum EScreenTypes
{
	screendefault = 0,
    screen400x240 = 1,
	screen800x480 = 2,
	screen1920x1200 = 3,
	[HideInInspector]
	count = 4,
	[HideInInspector]
	screenstart = 5,
}
