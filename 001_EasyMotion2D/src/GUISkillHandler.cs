/*
 * Shows the character's level, base skill values and boosted skill totals on NGUI labels and keeps
 * them current. Start hooks handlers onto the character's events. Skill events and OnEnable both
 * lead to RefreshSkills, which reads skill ids 1 to 5 from the character and writes them into the
 * serialized arrays. Profile events rewrite the level label. Both arrays are indexed by skill id
 * minus one, so their slot order must follow SkillID numbering.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This script handles baseskills
/// </summary>
public class GUISkillHandler : MonoBehaviour
{   
    [SerializeField]
    private Transform[] m_AddBonus;

    [SerializeField]
    private UILabel[] m_BaseSkills;

    [SerializeField]
    private UILabel m_LabelLvl;

	/// <summary>
	/// Subscribes to the character's events; OnDestroy removes all three.
	/// </summary>
	void Start ()
    {
        World.GetCharacter().onSkillChange += HandlerSkillChange;
        World.GetCharacter().onSkillChangeCustom += SetAddBonusSkill;

        World.GetCharacter().onProfileChange += HandlerProfileChange;

        if (m_LabelLvl != null)
            m_LabelLvl.text = World.GetCharacter().GetLevel().ToString();
	}

    private void HandlerProfileChange(int val)
    {
        // Unity's equality treats a destroyed component as null, so a profile event that arrives
        // after this object is gone returns without touching any label.
        if (this == null || World.GetCharacter() == null || m_LabelLvl == null)
            return;

        m_LabelLvl.text = World.GetCharacter().GetLevel().ToString();
    }

    private void SetAddBonusSkill(SkillID id, int val)
    {
        // Raised for a base skill (SetSkill) and for a boost bonus (SetBoostBonus) alike, so both
        // labels are read again from the character.
        RefreshSkills();
    }

    private void HandlerSkillChange(SkillID id, int val)
    {
    }

    void OnDestroy()
    {
        if (World.GetCharacter() != null)
        {
            World.GetCharacter().onSkillChange -= HandlerSkillChange;
            World.GetCharacter().onSkillChangeCustom -= SetAddBonusSkill;
            World.GetCharacter().onProfileChange -= HandlerProfileChange;
        }
    }

    void OnEnable()
    {
        RefreshSkills();
    }

    internal void RefreshSkills()
    {
        if (this == null || gameObject == null)
            return;

        // An inactive object skips the refresh; OnEnable runs it once the object is shown again.
        if (!gameObject.active)
            return;

        Dictionary<SkillID, int> dict = new Dictionary<SkillID, int>();
        // Bonuses from every shop filter are summed per skill into the fresh dictionary; a skill
        // with no entry counts as zero bonus.
        World.GetCharacter().GetAgregateSkills(ShopFilter.all, ref dict);

        for (int i = 1; i < 6; i++)
        {
            int baseValue = World.GetCharacter().GetBaseSkillValue(((SkillID)i));
            int skillValue = World.GetCharacter().GetSkillValueOnly(((SkillID)i));
            int addPercent = 0;
            if (dict.ContainsKey(((SkillID)i)))
                addPercent = dict[((SkillID)i)];

            // The shown total is the skill value plus its bonus: a value of 10 with a bonus of 3
            // gives "13" in the skill's boost color, while a bonus of 0 keeps white.
            int addvalue = skillValue + addPercent;
            string aString = addvalue.ToString();
            string color = "[ffffff]";
            if (addPercent > 0)
                color = ColorManager.GetBoostColorBySkillHtml(((SkillID)i));

            SetBaseSkillText(((SkillID)i), baseValue.ToString());

            // A total of 0 hides that skill's bonus slot instead of showing "0".
            if (addvalue == 0)
            {
                TransformTools.SetActiveRecursively(m_AddBonus[i-1].gameObject, false);
                continue;
            }
            // NGUI reads "[ffffff]" as a color and "[-]" as the end of it.
            SetAddBonus(((SkillID)i), color + aString + "[-]");
        }
    }

    private void SetBaseSkillText(SkillID id, string text)
    {
        m_BaseSkills[(int)id-1].text = text;
    }

    private void SetAddBonus(SkillID id, string text)
    {
        TransformTools.SetActiveRecursively(m_AddBonus[(int)id - 1].gameObject, true);
        m_AddBonus[(int)id - 1].GetComponentInChildren<UILabel>().text = text;
    }

    private void ClearAddBonus()
    {
        foreach (Transform tr in m_AddBonus)
        {
            TransformTools.SetActiveRecursively(tr.gameObject, false);
        }
    }

    private void SetSkillText(Dictionary<SkillID, string> obj)
    {
        foreach (KeyValuePair<SkillID, string> skillid in obj)
        {
            m_BaseSkills[(int)skillid.Key-1].text = skillid.Value;
        }
    }

    private void SetAddBonus(Dictionary<SkillID, string> obj)
    {
        // Here slot i pairs with SkillID i itself rather than id minus one, so this overload needs
        // six slots; any id missing from the dictionary has its slot hidden.
        for (int i = 0; i < 6; i++)
        {
            SkillID id = (SkillID)i;
            if (obj.ContainsKey(id))
            {
                m_AddBonus[i].gameObject.SetActiveRecursively(true);
                m_AddBonus[i].GetComponentInChildren<UILabel>().text = obj[id];
            }
            else
            {
                m_AddBonus[i].gameObject.SetActiveRecursively(false);
            }
        }
    }
}
