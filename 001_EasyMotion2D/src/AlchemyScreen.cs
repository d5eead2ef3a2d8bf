/*
 * Runs the alchemy mini-game screen and keeps the player on it while a round is live. Init loads
 * the alchemy GUI under its panel parent. A round counts as live while the alchemy timer has time
 * left, and a game-over popup mode also blocks leaving. IsPossibleChangeScreen refuses changes in
 * both cases. Back ignores the press during game over, asks for confirmation in a Yes/No dialog
 * during a round, and otherwise goes straight back.
 */
using UnityEngine;
using System.Collections;

internal partial class AlchemyScreen: ScreenBase
{
    //-------------------------------------------------------------------------
    internal override bool IsSendBlank()
    {
        return false;
    }
    //-------------------------------------------------------------------------
    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }
    //-------------------------------------------------------------------------
    protected override bool IsPossibleTutorStep(int step)
    {
        return false;
    }
    //-------------------------------------------------------------------------
    protected override void Back(object sender, System.EventArgs e)
    {
        // During game over the back press does nothing at all, not even a dialog.
        if(GUIAlchemyGameHandler.gameOverMode != EDemoPopupMode.none)
            return;
        if( World.Instance.TimerService.Remain(ETimer.alchemy_timer) > 0f)
        {
            // Locale id 2098 serves as both the dialog id and the dialog's text.
            WrapWndParams parameters = new WrapWndParams(2098);
            parameters.Caption = Locale.GetText(688);
            parameters.sound = EDialogSound.ui_pop_up;
            parameters.text = Locale.GetText(2098);
            ArrayList buttons = new ArrayList();
            buttons.Add(EButton.Yes);
            buttons.Add(EButton.No);
            parameters.Buttons = buttons;
            parameters.NoticeId = "ib_confirm";
            // Style carries the result handler, so OnCloseAlchemy receives the pressed button.
            parameters.Style = new ButtonResultHandler(OnCloseAlchemy);
            DialogManager.ShowDialogWindowNGUI(parameters);
        }
        else
            World.GoBackScreen();
    }
    //-------------------------------------------------------------------------
    internal override EScreenID ScreenID
    {
        get{return EScreenID.alchemy;}
    }
    //-------------------------------------------------------------------------
    internal override void Init(object state)
    {
      	World.UpdateWindowState(ViewVisibilityMode.back);
		m_ScreenGameObject = World.LoadGuiObject("GUIInterface/GUIAlchemy",PanelNames.GetAlchemyParent(),false);
    }
    //-------------------------------------------------------------------------
    internal override bool IsPossibleChangeScreen(EScreenID screen, bool onlycheck)
    {
        // These are the same two conditions that Back checks, so the back button and screen
        // changes agree on when leaving is blocked.
        if((World.Instance.TimerService.Remain(ETimer.alchemy_timer) > 0f) || (GUIAlchemyGameHandler.gameOverMode != EDemoPopupMode.none))
            return false;
        return true; 
    }
	//-------------------------------------------------------------------------

    /// <summary>
    /// Leaving during a game: Yes stops the game and goes back.
    /// </summary>
    private bool OnCloseAlchemy(object sender, EButton bt)
    {
        if (bt == EButton.Yes)
        {
            World.Instance.TimerService.StopTimer(ETimer.alchemy_timer);
            World.GoBackScreen();
        }
        // On No the timer keeps running and the screen stays. Both buttons return true.
        return true;
    }
}
