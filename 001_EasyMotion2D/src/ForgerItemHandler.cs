/*
 * Fills an item upgrade panel from an Item: a coloured title with the item level, the current and
 * next-level parameters, a 70-pixel icon, and an upgrade time text.
 */
using System;
using UnityEngine;

public class ForgerItemHandler : MonoBehaviour
{
	public Item item;
	public UILabel labelInfo;
	public UILabel labelParamsBefore;
	public UILabel labelParamsAfter;
	public UILabel labelCostUpgrade;
	public UITexture itemIcon;

	public void InitItem(Item item)
	{
		this.labelInfo.text = ColorManager.GetColorNGUI(EColor.playerName) + item.BuildTitle() + "[-]" + "\n" + Locale.GetText(624) + " " + item.level_item + " " + "[i:i_it_lvl]";
		SkillLevelInfo info = item.BuildTooltipDefault(false, true, false);
		this.labelParamsBefore.text = info.description;
		this.labelParamsAfter.text = info.description_next_level;
		this.itemIcon.maxHeight = 70f;
		this.itemIcon.maxWidth = 70f;
		this.itemIcon.useMaxHeight = true;
		this.itemIcon.m_UseAutoPixelPerfect = true;
		this.itemIcon.TextureName = item.key;
		// The formatted duration replaces "&value" in the localized text.
		this.labelCostUpgrade.text = Locale.GetText(2299).Replace("&value", GetExtendingTime(item.extending_time));
	}

	/// <summary>
	/// Formats a count of seconds as a day count followed by [hh:]mm:ss. For example, 59 gives
	/// "00:59" and 3725 gives "01:02:05". With days present, the hours are always shown, so 90061
	/// gives the day count and its label text, then "01:01:01".
	/// </summary>
	public static string GetExtendingTime(int seconds)
	{
		TimeSpan span = new TimeSpan(0, 0, seconds);
		string str = (span.Days > 0) ? (span.Days.ToString() + " " + Locale.GetText(1840) + " ") : string.Empty;
		str += ((span.Days == 0) && (span.Hours == 0)) ? string.Empty : (span.Hours.ToString().PadLeft(2, '0') + ":");
		str = str + span.Minutes.ToString().PadLeft(2, '0') + ":";
		return (str + span.Seconds.ToString().PadLeft(2, '0'));
	}
}
