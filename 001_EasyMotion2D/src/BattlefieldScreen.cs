/*
 * Screen that plays an arena battle. It turns off the back button, help button, device back
 * handling, blank sending and screen setting. Init fires the static m_BattleFieldInited hook,
 * hides the window state and loads the arena battle GUI. SetBattleLog then hands a log to that
 * GUI's handler, so it must come after Init.
 */
using System;

internal class BattlefieldScreen : ScreenBase {
  public BattlefieldScreen() {
  }

  /// <summary>
  /// Static hook raised with null sender and null args at the start of each Init; a null value
  /// means no listener is called.
  /// </summary>
  public static EventHandler m_BattleFieldInited = null;
  protected override bool IsContainsBackBtn() {
    return false;
  }

  protected override bool IsContainsHelpBtn() {
    return false;
  }

  internal override bool IsUseDeviceBackBtn() {
    return false;
  }

  internal override bool IsSendBlank() {
    return false;
  }

  internal override bool CanSetScreen() {
    return false;
  }

  internal override EScreenID ScreenID {
    get {
      return EScreenID.battlefield;
    }
  }

  /// <summary>
  /// Returns -1 whatever step is passed.
  /// </summary>
  internal override int GetStartStepTutorial(int step) {
    return -1;
  }

  internal override bool IsPossibleScreenForDragonIntro() {
    return false;
  }

  internal override void Init(object state) {
    if (m_BattleFieldInited != null) {
      m_BattleFieldInited(null, null);
    }

    World.UpdateWindowState(ViewVisibilityMode.hide);
    m_ScreenGameObject = World.LoadGuiObject("GUIInterface/GUIArenaBattle", PanelNames.bnp(), false);
  }

  /// <summary>
  /// Plays the fight of the log on the arena battle view.
  /// </summary>
  internal void SetBattleLog(BattleLog log) {
    // Needs Init to have run first, because m_ScreenGameObject is only assigned there.
    m_ScreenGameObject.GetComponent<ArenaBattleFieldHandler>().Init(log);
  }
}
