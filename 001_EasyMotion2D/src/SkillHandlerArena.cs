/*
 * Shows the player's five skill values and an opponent's on an arena screen, and sets a locale id
 * on GenderLabel for the opponent. Init fills the player side, while UpdateView and InitList both
 * refresh only the opponent side.
 */
using UnityEngine;

public class SkillHandlerArena : MonoBehaviour
{
	public UILabel attack;

	public UILabel defence;

	public UILabel agility;

	public UILabel health;

	public UILabel luck;

	public UILabel attackOpp;

	public UILabel defenceOpp;

	public UILabel agilityOpp;

	public UILabel healthOpp;

	public UILabel luckOpp;

	public UILabel GenderLabel;

	private void Start()
	{
	}

	internal void Init(CharacterInfo m_char) => SetSelfSkills(m_char);

	internal void UpdateView(CharacterInfo m_opponent) => SetOpponentSkills(m_opponent);

	internal void InitList(CharacterInfo m_opponent) => SetOpponentSkills(m_opponent);

	internal void SetSelfSkills(CharacterInfo m_char)
	{
		// A null character leaves the player labels unchanged.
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

	internal void SetOpponentSkills(CharacterInfo m_opponent)
	{
		if (m_opponent == null)
		{
			// Without an opponent every value reads "0" and the gender label gets 635, the same id
			// a male opponent gets.
			attackOpp.text = "0";
			defenceOpp.text = "0";
			agilityOpp.text = "0";
			healthOpp.text = "0";
			luckOpp.text = "0";
			GenderLabel.LocaleID = 635;
		}
		else
		{
			attackOpp.text = m_opponent.GetSkill(SkillID.attack).ToString();
			defenceOpp.text = m_opponent.GetSkill(SkillID.defence).ToString();
			agilityOpp.text = m_opponent.GetSkill(SkillID.agility).ToString();
			healthOpp.text = m_opponent.GetSkill(SkillID.health).ToString();
			luckOpp.text = m_opponent.GetSkill(SkillID.luck).ToString();
			// Any gender other than EGender.male gets 1092.
			GenderLabel.LocaleID = ((m_opponent.CurrGender == EGender.male) ? 635 : 1092);
		}
	}
}
