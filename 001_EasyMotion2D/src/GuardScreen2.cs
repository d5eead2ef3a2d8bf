/// <summary>
/// Guard screen whose tutorial starts at step 31, the only tutorial step it accepts.
/// </summary>
internal class GuardScreen2 : ScreenBase {
  public GuardScreen2() {
  }
  internal override EScreenID ScreenID {
    get {
      return EScreenID.guard;
    }
  }

  internal override int GetStartStepTutorial(int step) {
    return 31;
  }

  internal override bool IsSendBlank() {
    return false;
  }

  protected override bool IsPossibleTutorStep(int step) {
    switch (step) {
    case 31:
      return true;
    }

    return false;
  }

  internal override void Init(object state) {
    // When the guard timer cannot start saving, Init returns at once and loads nothing.
    if (!World.Instance.TimerService.CanStartTimerSaving(ETimer.guard_timer, false)) {
      return;
    }

    World.UpdateWindowState(ViewVisibilityMode.back);
    float time = World.Instance.TimerService.GetTimerValue(ETimer.guard_timer);
    // A running guard timer, meaning a value above zero, shows the guarding screen instead, so the
    // guard GUI is not loaded.
    if (time > 0.0f) {
      World.ShowScreen(EScreenID.guarding);
      return;
    }

    // With the GUARDING part still pending, tutorial step 32 starts before the guard GUI loads.
    if (World.ActiveAction.IsPartPending("GUARDING")) {
      World.StartTutorialStep(32);
    }

    m_ScreenGameObject = World.LoadGuiObject("GUIGuard", PanelNames.bmf(), false);
  }
}
