/*
 * Village screen, the hub the game returns to. Init fires the VillageInited hook and then builds
 * or reuses the village scene. It restores the draggable panel page, registers the hero callback
 * once and restores a backed-up character look. Last it resumes the tutorial and refreshes the
 * HUD. The village GameObject is kept in World.SceneObject, so a paused world can reuse it instead
 * of loading it again. GetState saves the current panel page as a ScorePoint, which GUIVillage
 * reads back on the next Init. OnDestroy stops the second effects audio source and clears its
 * clip.
 */
using UnityEngine;

internal partial class VillageScreen : ScreenBase {
  /// <summary>
  /// Panel page index, stored each time the village is shown.
  /// </summary>
  private int m_Index;
  internal static ClickBinding VillageCallback;
  private AudioSource m_AudioSource;
  internal static System.EventHandler VillageInited;
  internal VillageScreen() {
  }

  static VillageScreen() {
  }

  protected override bool IsContainsHelpBtn() {
    return false;
  }

  internal override int GetStartStepTutorial(int step) {
    // Steps 0 to 3 start at 0 and step 22 starts at 21; every other step also gives 0.
    if (step > -1 && step < 4) {
      return 0;
    }

    if (step == 22) {
      return 21;
    }

    return 0;
  }

  internal override ViewVisibilityMode GetHudState() {
    return ViewVisibilityMode.avatar;
  }

  protected override bool IsPossibleTutorStep(int step) {
    switch (step) {
    case 0:
    case 1:
    case 2:
    case 12:
    case 21:
    case 23:
    case 26:
      return true;
    }

    return false;
  }

  protected override void OnDestroy() {
    World.AudioSourceFx2.Stop();
    World.AudioSourceFx2.clip = null;
    m_AudioSource = null;
  }

  protected override bool IsContainsBackBtn() {
    return false;
  }

  internal override object GetState() {
    // отдадим ID текущего экрана в панели переключения экранов
    return new ScorePoint() {
      Point = UIDraggablePanel.mCurrentScreen
    };
  }

  internal override EScreenID ScreenID {
    get {
      return EScreenID.village;
    }
  }

  protected override float GetTimeFadeIn() {
    return 2.5f;
  }

  internal void GUIVillage(object state) {
    // Creates the HUD when no character exists, because the lines below call GetCharacter without
    // a further null check.
    if (World.GetCharacter() == null) {
      World.CreateHud();
    }

    World.GetCharacter().SetHudState(ViewVisibilityMode.avatar);
    if (World.IsReady) {
      World.GetCharacter().Reinit();
    }

    World.GetCharacter().RefreshAvatar();
    // In a paused world, a scene object left from the mansion or the dragon game is destroyed and
    // cleared. The branch below then loads a fresh village instead of reusing that object.
    if (World.SceneObject != null && World.IsPaused) {
      if (World.ScreenBeforeDialog == EScreenID.mansion || World.ScreenBeforeDialog == EScreenID.game_dragon) {
        if (World.UseDebugLog) {
          Debug.LogWarning("########################## Destroy !!!!!!!!!!!!!!!!!!!!");
        }

        Object.Destroy(World.SceneObject);
        World.SceneObject = null;
      }
    }

    World.ScreenBeforeDialog = EScreenID.village;
    // Reuses the kept village object. When there is no saved state, the arrows are reinitialised
    // through a broadcast.
    if (World.IsPaused && World.SceneObject != null) {
      m_ScreenGameObject = World.SceneObject;
      // A culling mask of -1 has every bit set, so the camera renders all layers.
      Camera.mainCamera.cullingMask = -1;
      if (state == null) {
        m_ScreenGameObject.BroadcastMessage("ReinitArrows");
      }

      World.SetTransitionVisible(false);
      BaseScreenHandler.RefreshMusicStatic();
      if (World.UseDebugLog) {
        Debug.LogWarning("############################   INIT Vill");
      }
    } else {
      // Loads the village GUI, puts it on the Village layer and keeps it as the scene object for
      // later reuse.
      m_ScreenGameObject = World.LoadGuiObject("GUIVillage", PanelNames.bnw(), false);
      m_ScreenGameObject.layer = LayerMask.NameToLayer("Village");
      World.SceneObject = m_ScreenGameObject;
      if (World.UseDebugLog) {
        Debug.LogWarning("############################   Load Vill");
      }

      Camera.mainCamera.cullingMask = -1;
    }

    // Without the panorama object the page stays as it was. A ScorePoint state sets the page and
    // forceStart only when the scene panel exists. Any other state resets the page to 0.
    GameObject background = GameObject.Find("VillagePanorama");
    if (background != null) {
      SceneHandler sh = background.GetComponent<SceneHandler>();
      ScorePoint casc_screen_state = null;
      if (state != null && state is ScorePoint) {
        casc_screen_state = (ScorePoint)state;
        if (sh != null && sh.ScenePanel != null) {
          UIDraggablePanel.mCurrentScreen = casc_screen_state.Point;
          if (sh.ScenePanel != null) {
            sh.ScenePanel.forceStart = true;
          }
        }
      } else {
        UIDraggablePanel.mCurrentScreen = 0;
      }
    }
  }

  internal override void Init(object state) {
    if (this == null) {
      return;
    }

    if (VillageScreen.VillageInited != null) {
      VillageScreen.VillageInited(null, null);
    }

    GUIVillage(state);
    // Registers the hero callback only once; a later Init keeps the existing binding.
    if (!m_CallBackWraps.ContainsKey("IntoScreenHero")) {
      HeroScreen.HeroCallback = new ClickBinding();
      m_CallBackWraps.Add(
        "IntoScreenHero",
        HeroScreen.HeroCallback);
    }

    // When a backup exists and any of body, gender, locale or race differs, those values are
    // restored and the backup is dropped. If all of them match, the backup is kept.
    if (m_Char.m_BackUpChar != null) {
      if (m_Char.m_BackUpChar.UserBodyIndex != m_Char.GetBody() || m_Char.m_BackUpChar.UserGender != m_Char.CurrGender || m_Char.m_BackUpChar.UserName != m_Char.GetLocale() || m_Char.m_BackUpChar.UserRace != m_Char.CurrRace) {
        m_Char.SetBody(m_Char.m_BackUpChar.UserBodyIndex);
        m_Char.CurrGender = m_Char.m_BackUpChar.UserGender;
        m_Char.SetLocale(m_Char.m_BackUpChar.UserName);
        m_Char.CurrRace = m_Char.m_BackUpChar.UserRace;
        m_Char.m_BackUpChar = null;
      }
    }

    if (World.ScreenBeforeDialog == EScreenID.unknown) {
      World.ScreenBeforeDialog = EScreenID.village;
    }

    World.ScreenBeforeDialog = EScreenID.village;
    ResourceHandler.SetScreenId(EScreenID.village);
    InitTutor();
    OnVillageShown(null, null);
  }

  private void InitTutor() {
    // Runs once per online session: only an active character on a supported status that is not yet
    // online is marked online. It is then sent to the step before the current one, so a step of 5
    // starts step 4.
    if (m_Char.IsActive() && World.IsSupportedStatus() && !m_Char.isOnline) {
      m_Char.isOnline = true;
      uint next_step = (uint)World.ActiveAction.GetStep();
      World.StartTutorialStep((uint)(next_step - 1));
    }
  }

  /// <summary>
  /// The village is on screen: the page it shows is kept and the HUD shows the character anew.
  /// </summary>
  private void OnVillageShown(object sender, System.EventArgs e) {
    // Read after GUIVillage has set or kept the panel page.
    m_Index = UIDraggablePanel.mCurrentScreen;
    HudHandler hud = World.GetHudHandler();
    if (hud != null) {
      hud.RefreshAll();
    }
  }
}
