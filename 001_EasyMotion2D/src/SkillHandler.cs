/*
 * Fills a hero panel's five skill labels with the character's base values, and fills matching
 * balloons with the extra from bag items plus boosts. A balloon is hidden when it would show a
 * plain white zero. Balloon labels are looked up under each balloon transform in Start and again
 * in UpdateSkillLabels, so an update also works when it is called before Start. A null character
 * hides the five skill balloons and leaves the base labels as they were.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillHandler : MonoBehaviour
{
	public UILabel attack;

	public UILabel defence;

	public UILabel agility;

	public UILabel health;

	public UILabel luck;

	public UILabel level;

	public Transform attack_baloon;

	public Transform defence_baloon;

	public Transform agility_baloon;

	public Transform health_baloon;

	public Transform luck_baloon;

	public Transform level_baloon;

	/// <summary>
	/// Cached label under the matching balloon; it stays null until Start or UpdateSkillLabels
	/// finds it.
	/// </summary>
	private UILabel attackBaloonLabel;

	private UILabel defenceBaloonLabel;

	private UILabel agilityBaloonLabel;

	private UILabel healthBaloonLabel;

	private UILabel luckBaloonLabel;

	private UILabel levelBaloonLabel;

	private void Start()
	{
		if (attackBaloonLabel == null)
		{
			attackBaloonLabel = attack_baloon.GetComponentInChildren<UILabel>();
		}
		if (defenceBaloonLabel == null)
		{
			defenceBaloonLabel = defence_baloon.GetComponentInChildren<UILabel>();
		}
		if (agilityBaloonLabel == null)
		{
			agilityBaloonLabel = agility_baloon.GetComponentInChildren<UILabel>();
		}
		if (healthBaloonLabel == null)
		{
			healthBaloonLabel = health_baloon.GetComponentInChildren<UILabel>();
		}
		if (luckBaloonLabel == null)
		{
			luckBaloonLabel = luck_baloon.GetComponentInChildren<UILabel>();
		}
	}

	internal void UpdateSkillLabels(CharacterInfo m_char)
	{
		// Repeats Start's lookups because callers may reach this before Start has run; each lookup
		// runs only while its cache is still null.
		if (attackBaloonLabel == null)
		{
			attackBaloonLabel = attack_baloon.GetComponentInChildren<UILabel>();
		}
		if (defenceBaloonLabel == null)
		{
			defenceBaloonLabel = defence_baloon.GetComponentInChildren<UILabel>();
		}
		if (agilityBaloonLabel == null)
		{
			agilityBaloonLabel = agility_baloon.GetComponentInChildren<UILabel>();
		}
		if (healthBaloonLabel == null)
		{
			healthBaloonLabel = health_baloon.GetComponentInChildren<UILabel>();
		}
		if (luckBaloonLabel == null)
		{
			luckBaloonLabel = luck_baloon.GetComponentInChildren<UILabel>();
		}
		if (m_char == null)
		{
			// Only the five skill balloons are hidden here; level_baloon and the base labels are
			// not touched.
			TransformTools.SetActiveRecursively(attack_baloon.gameObject, false);
			TransformTools.SetActiveRecursively(defence_baloon.gameObject, false);
			TransformTools.SetActiveRecursively(agility_baloon.gameObject, false);
			TransformTools.SetActiveRecursively(health_baloon.gameObject, false);
			TransformTools.SetActiveRecursively(luck_baloon.gameObject, false);
			return;
		}
		attack.text = m_char.GetSkill(SkillID.attack).ToString();
		defence.text = m_char.GetSkill(SkillID.defence).ToString();
		agility.text = m_char.GetSkill(SkillID.agility).ToString();
		health.text = m_char.GetSkill(SkillID.health).ToString();
		luck.text = m_char.GetSkill(SkillID.luck).ToString();
		Dictionary<SkillID, int> m_bonus = new Dictionary<SkillID, int>();
		Dictionary<SkillID, string> dictionary = new Dictionary<SkillID, string>();
		m_char.CollectBoostSkills(ShopFilter.all, ref m_bonus);
		// Loops over ids 1 to 5; the dictionary lookups below expect attack through luck to be
		// among these ids.
		for (int i = 1; i < 6; i++)
		{
			int num = m_char.GetSkill((SkillID)i);
			int num2 = m_char.GetSkillFromBag((SkillID)i);
			int num3 = 0;
			if (m_bonus.ContainsKey((SkillID)i))
			{
				num3 = m_bonus[(SkillID)i];
			}
			// The balloon shows bag plus boost. For example, bag 2 and boost 3 gives "5" in the
			// boost colour; the boost colour is used only when the boost is positive.
			string text = (num2 + num3).ToString();
			string text2 = "[ffffff]";
			if (num3 > 0)
			{
				text2 = ColorManager.GetBoostColorBySkillHtml((SkillID)i);
			}
			dictionary.Add((SkillID)i, text2 + text + "[-]");
		}
		if (attackBaloonLabel != null)
		{
			attackBaloonLabel.text = dictionary[SkillID.attack];
			// Hidden only when the text is a white zero, meaning the sum is 0 and no positive
			// boost recoloured it. Bag 3 with boost -3 is hidden, since a negative boost leaves
			// the text white.
			TransformTools.SetActiveRecursively(attack_baloon.gameObject, attackBaloonLabel.text != "[ffffff]0[-]");
		}
		if (defenceBaloonLabel != null)
		{
			defenceBaloonLabel.text = dictionary[SkillID.defence];
			TransformTools.SetActiveRecursively(defence_baloon.gameObject, defenceBaloonLabel.text != "[ffffff]0[-]");
		}
		if (agilityBaloonLabel != null)
		{
			agilityBaloonLabel.text = dictionary[SkillID.agility];
			TransformTools.SetActiveRecursively(agility_baloon.gameObject, agilityBaloonLabel.text != "[ffffff]0[-]");
		}
		if (healthBaloonLabel != null)
		{
			healthBaloonLabel.text = dictionary[SkillID.health];
			TransformTools.SetActiveRecursively(health_baloon.gameObject, healthBaloonLabel.text != "[ffffff]0[-]");
		}
		if (luckBaloonLabel != null)
		{
			luckBaloonLabel.text = dictionary[SkillID.luck];
			TransformTools.SetActiveRecursively(luck_baloon.gameObject, luckBaloonLabel.text != "[ffffff]0[-]");
		}
	}
}
