/*
 * Groups hero part records by gender and race, and turns the character's current selection into a
 * texture or a texture name. Init must run before GetHeadTexture, which reads the grouped lists.
 * The name methods read only the shared CharacterInfo.
 */
using System.Collections.Generic;
using UnityEngine;

class HeroHeadBuilder
{
    /// <summary>
    /// Parts typed Head, keyed by gender then race; each list keeps the order the parts had in the
    /// array.
    /// </summary>
    private Dictionary<EGender, Dictionary<ERace, List<HeroPartInfo>>> m_Head;
    /// <summary>
    /// Every part not typed Head lands here.
    /// </summary>
    private Dictionary<EGender, Dictionary<ERace, List<HeroPartInfo>>> m_Body;
    private CharacterInfo m_Character;

    private HeroPartInfo[] m_CurrentParts;

    /// <summary>
    /// Body and head indexes run 0 to 4, as CharacterInfo.NextBody and PreviousBody cycle them.
    /// </summary>
    private const int PartVariants = 5;

    internal HeroHeadBuilder(CharacterInfo character)
    {
        this.m_Head = new Dictionary<EGender, Dictionary<ERace, List<HeroPartInfo>>>();
        this.m_Body = new Dictionary<EGender, Dictionary<ERace, List<HeroPartInfo>>>();
        this.m_Character = character; 
    }

    /// <summary>
    /// Sorts the parts by type, gender and race, in the order given, for the texture lookups.
    /// </summary>
    internal void Init(HeroPartInfo[] _parts)
    {
        this.m_CurrentParts = _parts;      
        foreach (HeroPartInfo part in _parts)
        {
            Dictionary<EGender, Dictionary<ERace, List<HeroPartInfo>>> byGender = (part.m_TypePart == ETypePart.Head) ? this.m_Head : this.m_Body;
            // Maps and lists are created on first use, so a second Init call adds to them rather
            // than replacing them.
            if (!byGender.ContainsKey(part.m_Gender))
            {
                byGender[part.m_Gender] = new Dictionary<ERace, List<HeroPartInfo>>();
            }
            if (!byGender[part.m_Gender].ContainsKey(part.m_Race))
            {
                byGender[part.m_Gender][part.m_Race] = new List<HeroPartInfo>();
            }
            byGender[part.m_Gender][part.m_Race].Add(part);
        }
    }

    internal Texture2D GetHeadTexture(EGender gender, ERace race)
    {
        // The body index counts positions in Init's order. An unseen gender or race, or an index
        // past the list end, throws.
        return this.m_Body[gender][race][this.m_Character.GetBody()].m_Background;
    }

    internal string BuildHeadName(EGender gender, ERace race)
    {
        // Body 3 becomes "03", so a human's name is the gender name followed by "_hum_03_head".
        string strInd = this.m_Character.GetBody().ToString().PadLeft(2,'0');
        string str_gander = gender.ToString();
        string str_race = ((race == ERace.human) ? "hum" : race.ToString());
        string str = str_gander+"_"+str_race+"_"+strInd+"_head";
        return str;
    }

    internal int GetBodyCount()
    {
        return PartVariants;
    }

    internal int GetHeadCount()
    {
        return PartVariants;
    }

    internal void NextHead()
    {
        // Head 4 wraps to (4 + 1) % 5 = 0.
        this.m_Character.SetHead((this.m_Character.GetHead() + 1) % GetHeadCount());
    }

    internal void PreviousHead()
    {
        // Adding the count first keeps the operand nonnegative: head 0 gives (0 + 5 - 1) % 5 = 4.
        this.m_Character.SetHead((this.m_Character.GetHead() + GetHeadCount() - 1) % GetHeadCount());
    }

    /// <summary>
    /// The avatar texture is the head of the character's current gender, race and body.
    /// </summary>
    internal string GetAvatarName()
    {
        return BuildHeadName(this.m_Character.CurrGender, this.m_Character.CurrRace);
    }

    internal string getAvaTexturePath() => GetAvatarName();
}
