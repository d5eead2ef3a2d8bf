/*
 * Market screen. Init sets the HUD to back when a character exists, loads the market GUI with
 * snapping, and passes the saved state to its handler. GetState reads the handler's
 * PositionedLocation back, and Back forwards the click to the GUI as OnClickBackBtn.
 */
using UnityEngine;

internal class MarketScreen : ScreenBase {
  private MarketBaseHandler m_MarketHandler = null;
  public MarketScreen() {
  }

  internal override bool IsSendBlank() {
    return false;
  }

  internal override EScreenID ScreenID {
    get {
      return EScreenID.market;
    }
  }

  internal override object GetState() {
    // Needs Init first, because m_MarketHandler stays null until Init runs.
    PositionedLocation state = m_MarketHandler.GetState();
    return state;
  }

  internal override int GetStartStepTutorial(int step) {
    return -1;
  }

  internal override void Init(object state) {
    if (World.GetCharacter() != null) {
      World.GetCharacter().SetHudState(ViewVisibilityMode.back);
    }
    
    m_ScreenGameObject = World.LoadGuiObjectWithSnap("GUIInterface/GUIMarketBase", PanelNames.bko(), false, false);
    m_MarketHandler = m_ScreenGameObject.GetComponent<MarketBaseHandler>();
    m_MarketHandler.Init(state);
  }

  protected override void Back(object sender, System.EventArgs eventData) {
    m_ScreenGameObject.SendMessage("OnClickBackBtn");
  }
}
