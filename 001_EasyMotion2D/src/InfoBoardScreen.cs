/*
 * Info board screen that uses a transition and has no help button. Init loads the board GUI and
 * hands the saved state to its handler. GetState asks that same handler for the state to keep, so
 * it needs Init to have loaded the object first.
 */
using UnityEngine;

internal class InfoBoardScreen : ScreenBase {
  public InfoBoardScreen() {
  }

  internal override bool IsUseTransition {
    get {
      return true;
    }
  }

  protected override bool IsContainsHelpBtn() {
    return false;
  }

  internal override bool IsSendBlank() {
    return false;
  }

  internal override EScreenID ScreenID {
    get {
      return EScreenID.inf_board;
    }
  }

  internal override int GetStartStepTutorial(int step) {
    return -1;
  }

  internal override void Init(object state) {
    World.UpdateWindowState(ViewVisibilityMode.back);
    m_ScreenGameObject = World.LoadGuiObject("GUIInfoBoard", PanelNames.bmd(), false);
    InfoboardHandler ib = m_ScreenGameObject.GetComponent<InfoboardHandler>();
    ib.savedState = state;
  }

  internal override object GetState() {
    InfoboardHandler ib = m_ScreenGameObject.GetComponent<InfoboardHandler>();
    return ib.GetState();
  }

  /// <summary>
  /// Destroys the loaded board GUI object when the screen is destroyed.
  /// </summary>
  protected override void OnDestroy() {
    Object.Destroy(m_ScreenGameObject);
  }
}
