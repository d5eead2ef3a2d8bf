using System.Collections.Generic;
using UnityEngine;

class HeroHeadBuilder
{
    private Dictionary<EGender, Dictionary<ERace, List<HeroPartInfo>>> m_Head;
    private Dictionary<EGender, Dictionary<ERace, List<HeroPartInfo>>> m_Body;
    private CharacterInfo m_Character;

    private HeroPartInfo[] m_CurrentParts;

    internal HeroHeadBuilder(CharacterInfo character)
    {
        this.m_Head = new Dictionary<EGender, Dictionary<ERace, List<HeroPartInfo>>>();
        this.m_Body = new Dictionary<EGender, Dictionary<ERace, List<HeroPartInfo>>>();
        this.m_Character = character; 
    }

    internal void Init(HeroPartInfo[] _parts)
    {
        this.m_CurrentParts = _parts;      
    }

    internal Texture2D GetHeadTexture(EGender gender, ERace race)
    {
        return this.m_Body[gender][race][this.m_Character.GetBody()].m_Background;
    }

    internal string BuildHeadName(EGender gender, ERace race)
    {
        string strInd = this.m_Character.GetBody().ToString().PadLeft(2,'0');
        string str_gander = gender.ToString();
        string str_race = ((race == ERace.human) ? "hum" : race.ToString());
        string str = str_gander+"_"+str_race+"_"+strInd+"_head";
        return str;
    }
}
