/*
 * Wheel of fortune screen that loads the WheelOfFortune panel. It opts out of blank sending,
 * screen setting, tutorial steps and the dragon intro, and refuses every screen change while
 * GUIWheelOfFortuneHandler.wheelIsStarted is true.
 */
using UnityEngine;

class FortuneScreen : ScreenBase
{
    public FortuneScreen()
    {
    }

    internal override bool IsSendBlank()
    {
        return false;
    }

    internal override bool CanSetScreen()
    {
        return false;
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    protected override bool IsPossibleTutorStep(int step)
    {
        return false;
    }

    internal override bool IsPossibleChangeScreen(EScreenID screen, bool onlycheck)
    {
        // onlycheck is ignored, so a plain check and a real change get the same answer.
        return !GUIWheelOfFortuneHandler.wheelIsStarted;
    }

    internal override bool IsPossibleScreenForDragonIntro()
    {
        return false;
    }

    internal override EScreenID ScreenID
    {
        get { return EScreenID.game_fortune; }
    }

    internal override void Init(object state)
    {
        World.UpdateWindowState(ViewVisibilityMode.back);
        m_ScreenGameObject = World.LoadGuiObject("WheelOfFortune", PanelNames.FortunePanel(), false);
    }
}
