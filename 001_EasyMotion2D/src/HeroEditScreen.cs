using System.Collections.Generic;
using UnityEngine;

internal partial class HeroEditScreen : ScreenBase
{
    private int m_MaxLength;
    private Dictionary<string, object> m_Data;
    private static bool s_Initialized;

    public HeroEditScreen()
    {
        this.pos = Vector2.zero;
        m_MaxLength = 25;
    }
    static HeroEditScreen() { }

    protected override bool IsContainsHelpBtn()
    {
        return false;
    }

    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.hero_edit;
        }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override void Init(object state)
    {
        if (m_Char.m_BackUpChar == null)
        {
            BackUpCharacterInfo bk = new BackUpCharacterInfo();
            bk.UserBodyIndex = m_Char.GetBody();
            bk.UserRace = m_Char.CurrRace;
            bk.UserGender = m_Char.CurrGender;
            bk.UserName = m_Char.GetLocale();
            m_Char.m_BackUpChar = bk;
        }
        SpriteAnimationUtility.gli();
        HomeInit();
        if (World.GetCharacter() == null)
        {
            World.CreateHud();
        }
        World.GetCharacter().esg(ViewVisibilityMode.back);
    }

    protected override void Back(object sender, System.EventArgs eventData)
    {
        HomeEven();
        Object.Destroy(this.m_ScreenGameObject);
        World.GoBackScreen();
    }

    protected override void OnDestroy()
    {
        HomeEven();
        Object.Destroy(this.m_ScreenGameObject);
    }
}
