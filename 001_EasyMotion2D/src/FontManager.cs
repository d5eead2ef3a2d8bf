/*
 * Turns a font name such as "font_10" into the font asset name to load. A size offset is computed
 * once from the base window width and screen type, then cached through offsetReady. In editor mode
 * the offset is forced to 0 and is not cached.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class FontManager
{
	private static bool offsetReady;
	private static int sizeOffset;

	static FontManager()
	{
		FontManager.offsetReady = false;
		FontManager.sizeOffset = 0;
	}

	private static void CalcSizeOffset()
	{
		// offsetReady stays false here, so editor mode recomputes on every call.
		if (GUIJalrizo.ElementBase.EditorMode)
		{
			FontManager.sizeOffset = 0;
		}
		else
		{
			FontManager.sizeOffset = 0;
			float width = World.BaseWindowRect.width;
			// For the 800x480 type, the width picks the offset. For example, a width of 700 falls
			// in the range above 640 and below 800, giving +2, and a width of 1100 gives +5.
			if (ScreenScaler.GetScreenType() == EScreenTypes.screen800x480)
			{
				if (width <= 480f)
				{
					FontManager.sizeOffset = -2;
				}
				if ((width > 480f) && (width <= 640f))
				{
					FontManager.sizeOffset = -1;
				}
				if ((width > 640f) && (width < 800f))
				{
					FontManager.sizeOffset = 2;
				}
				if ((width >= 800f) && (width <= 960f))
				{
					FontManager.sizeOffset = 3;
				}
				if ((width > 960f) && (width <= 1024f))
				{
					FontManager.sizeOffset = 4;
				}
				if ((width > 1024f) && (width <= 1280f))
				{
					FontManager.sizeOffset = 5;
				}
				if (width > 1280f)
				{
					FontManager.sizeOffset = 6;
				}
			}
			else if (ScreenScaler.GetScreenType() == EScreenTypes.screen400x240)
			{
				// For the 400x240 type, only widths from 401 to 600 change the offset; all other
				// widths keep 0.
				if ((width <= 480f) && (width > 400f))
				{
					FontManager.sizeOffset = 1;
				}
				if ((width <= 600f) && (width > 480f))
				{
					FontManager.sizeOffset = 2;
				}
			}
			FontManager.offsetReady = true;
		}
	}

	public static string GetFontName(string fontName)
	{
		if (GUIJalrizo.ElementBase.EditorMode)
		{
			FontManager.sizeOffset = 0;
		}
		if (!FontManager.offsetReady)
		{
			FontManager.CalcSizeOffset();
		}
		// "font_10" parses to 10. A name without an underscore, or a non-numeric part, leaves the
		// size at 0.
		string[] strArray = fontName.Split(new char[] { '_' });
		int result = 0;
		if (strArray.Length > 1)
		{
			int.TryParse(strArray[1], out result);
			// Size 20 is left unadjusted. Other sizes get the offset and are clamped, so "font_12"
			// with +3 gives 15 normally but 14 on the 400x240 type.
			if (result != 20)
			{
				result += FontManager.sizeOffset;
				if (ScreenScaler.GetScreenType() == EScreenTypes.screen400x240)
				{
					result = Mathf.Clamp(result, 1, 14);
				}
				else
				{
					result = Mathf.Clamp(result, 1, 19);
				}
			}
		}
		// Outside editor mode the size is then set by width alone: above 960 gives 12, 480 to 960
		// gives 6, and below 480 gives 4.
		if (!GUIJalrizo.ElementBase.EditorMode)
		{
			float num3 = World.BaseWindowRect.width;
			if (num3 > 960f)
			{
				result = 12;
			}
			else
			{
				result = 6;
			}
			if (num3 < 480f)
			{
				result = 4;
			}
		}
		// Locale 6 returns a fixed font name whatever the size.
		if (Locale.GetCurrentLocaleInt() == 6)
		{
			return "cn_font";
		}
		return ("font_" + result.ToString());
	}
}
