/*
 * Shows the hero's five skill values after a fight; AddData appends to each value the bag plus
 * boost extra in parentheses. SetHeroInfo writes plain values, and ShowSkillChanges rewrites every
 * label with value and change, so it replaces the first call's text instead of adding to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillHandlerDebriefing : MonoBehaviour
{
	public UILabel attack;

	public UILabel defence;

	public UILabel agility;

	public UILabel health;

	public UILabel luck;

	internal void SetHeroInfo(CharacterInfo m_char) => SetSkillValues(m_char);

	internal void AddData(CharacterInfo m_char, int wall_defence) => ShowSkillChanges(m_char, wall_defence);

	internal void SetSkillValues(CharacterInfo m_char)
	{
		if (m_char == null)
		{
			return;
		}
		attack.text = m_char.GetSkill(SkillID.attack).ToString();
		defence.text = m_char.GetSkill(SkillID.defence).ToString();
		agility.text = m_char.GetSkill(SkillID.agility).ToString();
		health.text = m_char.GetSkill(SkillID.health).ToString();
		luck.text = m_char.GetSkill(SkillID.luck).ToString();
	}

	internal void ShowSkillChanges(CharacterInfo m_char, int wall_defence)
	{
		if (m_char == null)
		{
			return;
		}
		Dictionary<SkillID, int> m_bonus = new Dictionary<SkillID, int>();
		Dictionary<SkillID, string> dictionary = new Dictionary<SkillID, string>();
		m_char.CollectBoostSkills(ShopFilter.all, ref m_bonus);
		UILabel[] array = new UILabel[5] { attack, defence, agility, health, luck };
		for (int i = 1; i < 6; i++)
		{
			int num = m_char.GetSkill((SkillID)i);
			int num2 = m_char.GetSkillFromBag((SkillID)i);
			// A positive wall_defence is added only to skill id 2, whose text goes to the defence
			// label because the array index is id minus one.
			if (i == 2 && wall_defence > 0)
			{
				num2 += wall_defence;
			}
			int num3 = 0;
			if (m_bonus.ContainsKey((SkillID)i))
			{
				num3 = m_bonus[(SkillID)i];
			}
			string text = "[ffffff]";
			string text2 = string.Empty;
			if (num3 > 0)
			{
				text = ColorManager.GetBoostColorBySkillHtml((SkillID)i);
			}
			int num4 = num2 + num3;
			// With value 10, bag 2 and boost 3 the label reads "10(" then the boost colour and
			// "+5[-])". A sum of -2 gives "10([ffffff]-2[-])", and a sum of 0 gives just "10".
			if (num4 != 0)
			{
				string text3 = num4.ToString();
				text2 = "(" + text + ((num4 > 0) ? "+" : string.Empty) + text3 + "[-])";
			}
			string text4 = num.ToString();
			array[i - 1].text = text4 + text2;
		}
	}
}
