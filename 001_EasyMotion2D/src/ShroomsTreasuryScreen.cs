/// <summary>
/// Shrooms treasury screen with no help button. Init marks the mansion as the screen before
/// dialogs, builds a building window whose back action is OnBackClick, and hides the transition.
/// Destroying the screen removes dialog 93.
/// </summary>
internal class ShroomsTreasuryScreen : ScreenBase {
  public ShroomsTreasuryScreen() {
  }

  protected override bool IsContainsHelpBtn() {
    return false;
  }

  internal override EScreenID ScreenID {
    get {
      return EScreenID.shrooms_treasury;
    }
  }

  internal override int GetStartStepTutorial(int step) {
    return -1;
  }

  internal override void Init(object state) {
    World.ScreenBeforeDialog = EScreenID.mansion;
    // This log is written only when debug logging is on.
    if (World.UseDebugLog) {
      UnityEngine.Debug.Log("TODO -----  -1");
    }

    m_UpdateWnd = new BuildingWindowController(
      this.ScreenID, // EScreenID casc_id
      new System.EventHandler(OnBackClick), // OnBack casc_back
      -1,
      null);
    World.SetTransitionVisible(false);
  }

  protected override void OnDestroy() {
    DialogManager.RemoveDialog(93);
  }
}
