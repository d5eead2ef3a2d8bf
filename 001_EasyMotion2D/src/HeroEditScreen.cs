/*
 * Hero appearance editor. Init keeps a one-time backup of the character's body, race, gender and
 * name, resets sprite state, loads the editing view and makes sure a HUD exists before setting it
 * to back. Back and OnDestroy both release the hero animations through HomeEven and destroy the
 * view, and Back then moves to the previous screen.
 */
using System.Collections.Generic;
using UnityEngine;

internal partial class HeroEditScreen : ScreenBase
{
    private int m_MaxLength;
    private Dictionary<string, object> m_Data;
    /// <summary>
    /// Static, so every instance shares it; HomeInit sets it and HomeEven clears it, which makes
    /// the animation release happen once.
    /// </summary>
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
        // The backup is made only when m_BackUpChar is null, so this method never overwrites an
        // existing one.
        if (m_Char.m_BackUpChar == null)
        {
            BackUpCharacterInfo bk = new BackUpCharacterInfo();
            bk.UserBodyIndex = m_Char.GetBody();
            bk.UserRace = m_Char.CurrRace;
            bk.UserGender = m_Char.CurrGender;
            bk.UserName = m_Char.GetLocale();
            m_Char.m_BackUpChar = bk;
        }
        SpriteAnimationUtility.ResetSpriteState();
        HomeInit();
        // World.CreateHud runs when World.GetCharacter() is null, before SetHudState is called on
        // that result.
        if (World.GetCharacter() == null)
        {
            World.CreateHud();
        }
        World.GetCharacter().SetHudState(ViewVisibilityMode.back);
    }

    protected override void Back(object sender, System.EventArgs eventData)
    {
        // The animations are released before the view is destroyed and before the screen changes.
        HomeEven();
        Object.Destroy(this.m_ScreenGameObject);
        World.GoBackScreen();
    }

    protected override void OnDestroy()
    {
        HomeEven();
        Object.Destroy(this.m_ScreenGameObject);
    }

    private Vector2 pos;

    /// <summary>
    /// Loads the hero view in editing mode (HeroCreateHandler with Create off); it saves with
    /// ChangeSkinPacket and leads to the village itself.
    /// </summary>
    private void HomeInit()
    {
        m_ScreenGameObject = World.LoadGuiObject("GUIInterface/GUICraftHero", ScreenIDStr, false);
        m_ScreenGameObject.GetComponent<HeroCreateHandler>().Init(false, null);
        s_Initialized = true;
    }

    /// <summary>
    /// Leaving the editor frees the hero animations it loaded, once.
    /// </summary>
    private void HomeEven()
    {
        if (!s_Initialized)
        {
            return;
        }
        s_Initialized = false;
        SpriteAnimationUtility.DeleteAnimation();
    }
}
