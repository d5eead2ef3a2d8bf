using UnityEngine;

internal partial class HeroScreen : ScreenBase {
  internal static ClickBinding HeroCallback;
  internal static System.EventHandler HeroInited;
  internal static System.EventHandler HeroBack;
  private HeroHandler m_HeroHandler = null;
  private ItemHolders m_ItemHolders = ItemHolders.invalid;
  /// <summary>
  /// Creating this screen clears any pending character changes.
  /// </summary>
  internal HeroScreen() {
    m_ScrollPos1 = Vector2.zero;
    m_ScrollPos2 = Vector2.zero;
    m_Char.ClearPending();
  }

  static HeroScreen() {
  }

  internal override bool IsSendBlank() {
    return false;
  }

  /// <summary>
  /// Throws if called before the handler is assigned.
  /// </summary>
  internal override bool IsPossibleChangeScreen(EScreenID screen, bool onlycheck) {
    return m_HeroHandler.IsPossibleChangeScreen(screen);
  }

  internal override bool IsPossibleLongBack() {
    return false;
  }

  /// <summary>
  /// Unsaved skill or item changes block closing: the handler is asked to confirm, and the screen
  /// reports that it did not close.
  /// </summary>
  internal override bool Close(System.EventHandler clb, bool exit) {
    if (m_HeroHandler != null && (m_HeroHandler.HasSkillChanges() || m_HeroHandler.IsExistChanges())) {
      m_HeroHandler.BroadcastMessage("Close");
      return false;
    }

    return true;
  }

  private ItemHolders GetItemHolders() {
    return m_ItemHolders;
  }

  internal override EScreenID ScreenID {
    get {
      return EScreenID.hero;
    }
  }

  internal override int GetStartStepTutorial(int step) {
    return 13;
  }

  internal override void Sleep() {
    base.Sleep();
    if (World.IsFirstLaunch) {
      DialogManager.RemoveDialog(84);
    }
  }

  protected override bool IsPossibleTutorStep(int step) {
    switch (step) {
    case 12:
    case 13:
      return true;
    }

    return false;
  }

  internal override void Reload() {
  }

  protected override void OnDestroy() {
    World.RemoveCloseRequested(new ConditionCheck(CanClose));
    Object.Destroy(m_ScreenGameObject);
  }

  private string GetSkillCostText(SkillID id, int e) {
    // Formats with N1 and cuts at the first '.', so 1234 becomes "1,234.0" and then "1,234". This
    // uses the invariant culture, so the decimal separator is always '.'.
    string cost_ = m_Char.GetSkillLevel(id, m_Char.GetSkill(id) + 1).ToString("N1", System.Globalization.CultureInfo.InvariantCulture);
    cost_ = cost_.Substring(0, cost_.IndexOf('.'));
    return cost_;
  }

  internal override void Init(object state) {
    if (HeroScreen.HeroInited != null) {
      HeroScreen.HeroInited(null, null);
    }

    if (World.GetCharacter() != null) {
      World.GetCharacter().SetHudState(ViewVisibilityMode.back);
    }

    LoadHeroView();
  }

  protected override void Back(object sender, System.EventArgs eventData) {
    if (HeroScreen.HeroBack != null) {
      HeroScreen.HeroBack(null, null);
    }

    m_HeroHandler.gameObject.SendMessage("OnBack", true);
  }

  private bool CanUpgradeSkill(SkillID id) {
    int cost = m_Char.GetSkillLevel(id, m_Char.GetSkill(id) + 1);
    // A skill can be upgraded only when the cost of the next level is no more than the value GetMoneyOne
    // returns.
    return cost <= m_Char.GetMoneyOne();
  }

  // Scroll positions of the hero view.
  private Vector2 m_ScrollPos1;
  private Vector2 m_ScrollPos2;

  /// <summary>
  /// Loads the hero view; it is the inventory screen besides the merchant that leads on to the
  /// tower, so it carries that name.
  /// </summary>
  private void LoadHeroView() {
    m_ScreenGameObject = World.LoadGuiObject("GUIInterface/GUIHero", PanelNames.GetTowerScreenName(), false);
    m_HeroHandler = m_ScreenGameObject.GetComponent<HeroHandler>();
    m_HeroHandler.Init();
    World.AddCloseRequested(new ConditionCheck(CanClose));
  }

  /// <summary>
  /// A close request goes through unless the hero has unsaved changes, which the handler is asked
  /// to confirm first.
  /// </summary>
  private bool CanClose() {
    return Close(null, true);
  }
}
