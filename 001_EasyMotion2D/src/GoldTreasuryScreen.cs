/*
 * Gold treasury screen with no help button. Init marks the mansion as the screen before dialogs,
 * builds a building window whose back action is OnBackClick, and hides the transition.
 */
using System;

internal class GoldTreasuryScreen : ScreenBase {
  public GoldTreasuryScreen() {
  }

  protected override bool IsContainsHelpBtn() {
    return false;
  }

  internal override EScreenID ScreenID {
    get {
      return EScreenID.gold_treasury;
    }
  }

  internal override int GetStartStepTutorial(int step) {
    return -1;
  }

  internal override void Init(object state) {
    World.ScreenBeforeDialog = EScreenID.mansion;
    m_UpdateWnd = new BuildingWindowController(
      this.ScreenID,
      new EventHandler(OnBackClick),
      -1,
      null);
    World.SetTransitionVisible(false);
  }
}
