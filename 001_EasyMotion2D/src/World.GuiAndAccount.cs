public partial class World : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Finds the HUD object by name on first use and caches its HudHandler in Instance.Hud, so
    /// later calls skip the scene search. If the object is not found, Hud stays null and the search
    /// runs again on the next call. Returns null when there is no World instance.
    /// </summary>
    internal static HudHandler GetHudHandler() {
        if (Instance != null) {
            if (Instance.Hud == null) {
                UnityEngine.GameObject a = UnityEngine.GameObject.Find(PanelNames.HudObjectName());
                if (a != null) {
                    Instance.Hud = a.GetComponent<HudHandler>();
                }
            }
            return Instance.Hud;
        }
        return null;
    }

    // The HUD under the names its callers give it: it shows the notification badges, holds the
    // current view mode and opens the potion timers.
    internal static HudHandler GetNotificationCenter() {
        return GetHudHandler();
    }

    internal static HudHandler GetCurrentView() {
        return GetHudHandler();
    }

    internal static HudHandler GetWindow() {
        return GetHudHandler();
    }

    /// <summary>
    /// Destroys the HUD's GameObject at once and clears the cache. A later GetHudHandler call will
    /// search the scene again.
    /// </summary>
    internal static void DestroyHudHandler() {
        if (Instance != null) {
            UnityEngine.Object.DestroyImmediate(Instance.Hud.gameObject);
            Instance.Hud = null;
        }
    }

    /// <summary>
    /// Reads and writes MainWindowId. The setter acts only when the value changes: it then pushes
    /// the new id to the HUD through SetOnline. While no HUD is cached, only the stored value
    /// changes.
    /// </summary>
    internal static int HudState {
        get {
            return World.MainWindowId;
        }

        set {
            if (World.MainWindowId != value) {
                World.MainWindowId = value;
                if (World.Instance != null && World.Instance.Hud != null) {
                    World.Instance.Hud.SetOnline(World.MainWindowId);
                }
            }
        }
    }

    /// <summary>
    /// Falls back to EScaleScreenType.none when either the World instance or its Device is missing.
    /// Otherwise it reports the device's scale mode.
    /// </summary>
    internal static EScaleScreenType GetScaleScreenType() {
        if (World.Instance == null) {
            return EScaleScreenType.none;
        }
        if (World.Instance.Device == null) {
            return EScaleScreenType.none;
        }
        return World.Instance.Device.scaleMode;
    }

    /// <summary>
    /// Returns 1 when there is no World or Device, so callers that multiply by it leave sizes
    /// unchanged.
    /// </summary>
    internal static float GetScaleFactor() {
        if (World.Instance == null || World.Instance.Device == null) {
            return 1f;
        }
        return World.Instance.Device.scaleFactor;
    }

    /// <summary>
    /// Only reads and writes the in-memory field; nothing is persisted here. SavePasswordHash is
    /// what writes to PlayerPrefs.
    /// </summary>
    internal string GetPasswordHash() {
        return passwordHash;
    }

    internal void SetPasswordHash(string value) {
        passwordHash = value;
    }

    /// <summary>
    /// Stores the hash under the "password" PlayerPrefs key and saves at once, so the value
    /// survives a crash or quit.
    /// </summary>
    internal static void SavePasswordHash(string hash) {
        if (UseDebugLog) {
            UnityEngine.Debug.LogError("--------------------PASS saved");
        }
        UnityEngine.PlayerPrefs.SetString("password", hash);
        UnityEngine.PlayerPrefs.Save();
    }

    /// <summary>
    /// Persists the lowercase hex MD5 of the given text produced by ComputeMd5Text, not the text
    /// itself.
    /// </summary>
    internal static void SavePassword(string pass) {
        string a = ComputeMd5Text(pass);
        SavePasswordHash(a);
    }

    /// <summary>
    /// Gate on character level: levels 0 to 2 show dialog 218 and return false, while level 3 and
    /// up pass. Assumes GetCharacter returns a character.
    /// </summary>
    internal static bool CheckCanProceed() {
        if (GetCharacter().GetLevel() < 3) {
            DialogManager.ShowDialogWindowNGUI(218);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Writes the mail under "user_mail" and saves immediately. Nothing here checks the address;
    /// IsValidEmail is separate.
    /// </summary>
    internal static void SaveUserMail(string mail) {
        UnityEngine.PlayerPrefs.SetString("user_mail", mail);
        UnityEngine.PlayerPrefs.Save();
    }

    /// <summary>
    /// A trigger collider does not block hits, so blocking is turned on by clearing isTrigger.
    /// Passing true makes the screen collider solid.
    /// </summary>
    internal void SetColliderBlocking(bool set) {
        ScreenCollider.isTrigger = !set;
    }

    /// <summary>
    /// Uses Application.ExternalCall, which calls the JavaScript function "redirect" in the page
    /// hosting the player, passing str as its argument.
    /// </summary>
    internal static void RedirectPage(string str) {
        UnityEngine.Application.ExternalCall("redirect", str);
    }

    /// <summary>
    /// Maps each screen to -1, 0 or 1; any screen not listed gets 0. For every screen listed here
    /// and in GetScreenLayout, Point there equals the value returned here. Keep the two switches in
    /// step when adding a screen.
    /// </summary>
    internal static int GetScreenLevel(EScreenID id) {
        switch (id) {
            case EScreenID.arena:
                return 0;
            case EScreenID.bartender:
                return 0;
            case EScreenID.cage:
                return 0;
            case EScreenID.cave:
                return 1;
            case EScreenID.chat:
                return 0;
            case EScreenID.details:
                return 0;
            case EScreenID.forge_village:
                return 1;
            case EScreenID.game_dragon:
                return -1;
            case EScreenID.golden_mine:
                return 0;
            case EScreenID.guard:
                return 0;
            case EScreenID.guarding:
                return 0;
            case EScreenID.guild:
                return -1;
            case EScreenID.fair:
                return 1;
            case EScreenID.tasks:
                return 1;
            case EScreenID.inf_board:
                return 0;
            case EScreenID.landscape:
                return -1;
            case EScreenID.mansion:
                return 0;
            case EScreenID.market:
                return -1;
            case EScreenID.merchant:
                return -1;
            case EScreenID.road:
                return -1;
            case EScreenID.tavern:
                return 0;
            case EScreenID.shrooms:
                return 1;
            case EScreenID.stable:
                return -1;
            case EScreenID.tower:
                return 0;
            case EScreenID.treasury:
                return 0;
            case EScreenID.village:
                return -1;
            case EScreenID.wall:
                return -1;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Calls a public method named func_name on the current screen object through reflection,
    /// passing go and null. The target method must take exactly two parameters, otherwise Invoke
    /// throws. If there is no current screen or no such method, nothing happens.
    /// </summary>
    internal void InvokeScreenMethod(UnityEngine.GameObject go, string func_name) {
        ScreenBase a = GetCurrentScreenBase();
        if (a != null) {
            System.Reflection.MethodInfo b = a.GetType().GetMethod(func_name);
            if (b != null) {
                b.Invoke(a, new object[]{
                        go, 
                        null
                    });
            }
        }
    }

    /// <summary>
    /// Hashes the UTF-8 bytes of data with MD5 and writes each of the 16 bytes as two lowercase hex
    /// digits, giving 32 characters. The "x2" format pads small bytes, so 0x0a becomes "0a" and not
    /// "a".
    /// </summary>
    internal static string ComputeMd5Text(string data) {
        System.Text.StringBuilder a = new System.Text.StringBuilder();
        using (System.Security.Cryptography.MD5 b = System.Security.Cryptography.MD5.Create()) {
            byte[] c = System.Text.Encoding.UTF8.GetBytes(data);
            byte[] d = b.ComputeHash(c);
            for (int e = 0; e < d.Length; e++) {
                a.Append(d[e].ToString("x2"));
            }
        }
        return a.ToString();
    }

    /// <summary>
    /// Opens the file, reads it fully as text through StreamReader, re-encodes that text as UTF-8
    /// and hashes the result into the same 32-char lowercase hex form as ComputeMd5Text. Throws if
    /// the file does not exist, since FileMode.Open never creates it.
    /// </summary>
    internal static string ComputeFileMd5(string full_file_name) {
        System.Text.StringBuilder str = new System.Text.StringBuilder();
        using (System.Security.Cryptography.MD5 ctx = System.Security.Cryptography.MD5.Create()) {
            using (System.IO.FileStream fs = new System.IO.FileStream(full_file_name, System.IO.FileMode.Open)) {
                System.IO.StreamReader sr = new System.IO.StreamReader(fs);
                string fcont = sr.ReadToEnd();
                byte[] conv_arr = System.Text.Encoding.UTF8.GetBytes(fcont);
                byte[] hash = ctx.ComputeHash(conv_arr);
                for (int i = 0; i < hash.Length; i++) {
                    str.Append(hash[i].ToString("x2"));
                }
            }
        }
        return str.ToString();
    }

    /// <summary>
    /// Returns the cached 1x1 texture, building it on first use. Unity's null check also treats a
    /// destroyed texture as null, so a destroyed cache is rebuilt.
    /// </summary>
    internal static UnityEngine.Texture2D GetBlankTexture() {
        if (World.IconTexture == null) {
            return CreateBlankTexture();
        }
        return World.IconTexture;
    }

    /// <summary>
    /// Builds a 1x1 RGBA32 texture without mipmaps whose only pixel is fully transparent black.
    /// Apply must run after SetPixel, or the change stays on the CPU copy and is never uploaded for
    /// rendering.
    /// </summary>
    private static UnityEngine.Texture2D CreateBlankTexture() {
        World.IconTexture = null;
        World.IconTexture = new UnityEngine.Texture2D(1, 1, UnityEngine.TextureFormat.RGBA32, false);
        World.IconTexture.SetPixel(0, 0, new UnityEngine.Color(0f, 0f, 0f, 0f));
        World.IconTexture.Apply();
        World.IconTexture.name = string.Empty;
        return World.IconTexture;
    }

    /// <summary>
    /// Does nothing outside play mode. Showing activates the transition object, sends OnStart(true)
    /// and enables its collider. Hiding only sends OnStart(false); it does not deactivate the
    /// object or disable the collider here.
    /// </summary>
    internal static void SetTransitionVisible(bool bShow) {
        if (UnityEngine.Application.isPlaying) {
            if (bShow) {
                World.Instance.m_Transition.gameObject.active = true;
                World.Instance.m_Transition.gameObject.SendMessage("OnStart", true);
                World.Instance.m_Transition.gameObject.collider.enabled = true;
            } else  {
                World.Instance.m_Transition.gameObject.SendMessage("OnStart", false);
            }
        }
    }

    internal static bool IsValidEmail(string email) {
        System.Text.RegularExpressions.Regex a = new System.Text.RegularExpressions.Regex("^([a-zA-Z0-9\\.\\-_]+)@([a-zA-Z0-9\\-_]+)((\\.([a-zA-Z0-9]){2,4})+)$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        return a.IsMatch(email);
    }

    /// <summary>
    /// Picks the caption and text by error code. Any other code leaves both empty, so the English
    /// fallbacks below are shown. Input blocking is lifted so the dialog can be clicked. The only
    /// button is Download, handled by OpenUpdateUrl. The url is kept in PendingScreenName for that
    /// handler to read.
    /// </summary>
    internal static void ShowUpdateWnd(string url, ServerErrorCode err) {
        string text = string.Empty;
        string text2 = string.Empty;
        if (err == ServerErrorCode.AUTHORIZATION_WRONG_CLIENT_VERSION_FOR_CLONE) {
            text = Locale.GetText(1999);
            text2 = Locale.GetText(2000);
        }
        if (err == ServerErrorCode.AUTHORIZATION_WRONG_CLIENT_VERSION) {
            text = Locale.GetText(678);
            text2 = Locale.GetText(677);
        }
        World.Instance.BlockInput = false;
        WrapWndParams wrapWndParams = new WrapWndParams();
        wrapWndParams.Caption  = text == string.Empty ? "New version available" : text;
        wrapWndParams.sound = EDialogSound.ui_message;
        wrapWndParams.text = text2 == string.Empty ? "There is a new version of the game available. Please download and install the new version. It's free." : text2;
        WrapWndParams buttonsTarget = wrapWndParams;
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        arrayList.Add(EButton.Download);
        buttonsTarget.Buttons = arrayList;
        wrapWndParams.NoticeId   = "ib_notice";
        wrapWndParams.Style   = new ButtonResultHandler(OpenUpdateUrl);
        DialogManager.ShowDialogWindowNGUI(wrapWndParams);
        World.PendingScreenName = url;
    }

    /// <summary>
    /// Opens the URL stored by ShowUpdateWnd and quits the application. GUIUtility.ExitGUI throws
    /// Unity's ExitGUIException to stop the current GUI pass, so the return below is reached only
    /// if that exception is not raised.
    /// </summary>
    internal static bool OpenUpdateUrl(object sender, EButton btn) {
        UnityEngine.Application.OpenURL(World.PendingScreenName);
        UnityEngine.Application.Quit();
        UnityEngine.GUIUtility.ExitGUI();
        return true;
    }

    /// <summary>
    /// Works on the current action step minus one. Worked through: steps 1 to 4 give 0 to 3 and
    /// pass; step 0 gives -1 and step -1 gives -2, both passing; steps 13, 22, 23 and 27 give 12,
    /// 21, 22 and 26 and pass. Every other step returns false.
    /// </summary>
    internal static bool IsSupportedStatus() {
        int num = (int) World.ActiveAction.GetStep() - 1;
        if (num > -1 && num < 4) {
            return true;
        }
        if (num == -2) {
            return true;
        }
        if (num == 12 || num == 21 || num == 22 || num == 26) {
            return true;
        }
        if (num == -1) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Keeps the first ScreenRouteInfo registered for each Kind. Later registrations with the same
    /// Kind are silently ignored instead of replacing it.
    /// </summary>
    internal void RegisterScreenData(ScreenRouteInfo dt) {
        if (!HandlersByKind.ContainsKey(dt.Kind)) {
            HandlersByKind.Add(dt.Kind, dt);
        }
    }

    /// <summary>
    /// Removes every occurrence of the platform name followed by '_'. With a platform name P,
    /// "P_icon" becomes "icon", and names without that prefix are returned unchanged.
    /// </summary>
    public static string GetNameWithoutTarget(string name) {
        return name.Replace(GetPlatformName() + "_", string.Empty);
    }

    /// <summary>
    /// Reports the tutorial flag of the current character. With no World or no character the user
    /// is treated as temporary and true is returned.
    /// </summary>
    public static bool IsTempUser() {
        if (World.Instance != null && World.Instance.Character != null) {
            return World.Instance.Character.isInTutorial;
        }
        return true;
    }

    /// <summary>
    /// Unity's overloaded equality makes a destroyed World compare equal to null, so the popup is
    /// not built for a destroyed object. The popup is loaded with depth ordering and then
    /// initialised from the reward table.
    /// </summary>
    internal void ShowDragonReward(System.Collections.Generic.Dictionary<string, object> tbl) {
        if (this == null) {
            return;
        }
        UnityEngine.GameObject gameObject = LoadGuiObject("GUIPopupDragonReward", PanelNames.DragonRewardName(), true);
        gameObject.GetComponent<DialogDragonReward>().Init(tbl);
    }

    /// <summary>
    /// Simply hands back the enumerator from CloseLoadingScreen. It only does work when it is run
    /// as a coroutine.
    /// </summary>
    [System.Diagnostics.DebuggerHidden]
    private System.Collections.IEnumerator ShowDownloadResourcesDlg(WrapAssignDelegate wd) {
        return CloseLoadingScreen(wd);
    }

    /// <summary>
    /// Uses the string form of StartCoroutine, so name must be a coroutine method on this World
    /// that takes at most one argument. A coroutine started this way can later be stopped by the
    /// same name.
    /// </summary>
    internal void StartNamedCoroutine(string name, object ob) {
        base.StartCoroutine(name, ob);
    }

    /// <summary>
    /// Returns true only the first time a given nonzero DragonTimerSeconds is seen, recording it in
    /// PlayerPrefs so this also holds across sessions. Example: a stored 1000 with a current 1000
    /// gives false; a current 2000 gives true and stores 2000. A zero timer always returns false
    /// and stores nothing.
    /// </summary>
    private bool TryClaimDragonTime() {
        if (World.DragonTimerSeconds != 0) {
            int @int = UnityEngine.PlayerPrefs.GetInt("LAST_DRAGON_TIME", 0);
            if (@int == World.DragonTimerSeconds) {
                return false;
            }
            UnityEngine.PlayerPrefs.SetInt("LAST_DRAGON_TIME", World.DragonTimerSeconds);
            UnityEngine.PlayerPrefs.Save();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs only on the village or mansion screen, when a screen is loaded and the character has no
    /// active timer. A dragon time still in the future marks the dragon active and returns true.
    /// The intro is shown only if that time is more than 300 seconds away, this timer value has not
    /// been claimed yet, and the launch warning is not low_level. A past time clears the timer and
    /// deactivates the dragon. showed is only ever set to true, so the caller must initialise it.
    /// </summary>
    internal bool CheckDragonIntro(ref bool showed) {
        bool result = false;
        EScreenID eScreenID = GetCurrentScreen();
        if (!GetCharacter().HasActiveTimer() && ScreenHandler.currentScreen != null) {
            if (eScreenID == EScreenID.village || eScreenID == EScreenID.mansion) {
                if (World.DragonTimerSeconds > GetServerTime()) {
                    if (World.DragonTimerSeconds > GetServerTime() + 300) {
                        WarningKind warning = WarningKind.invalid;
                        DragonMapHandler.CheckLaunchAllowed(out warning);
                        // TryClaimDragonTime runs before the warning test, so a timer is recorded
                        // as claimed even when low_level then stops the intro. That timer value
                        // will not show the intro later.
                        if (this.TryClaimDragonTime() && warning != WarningKind.low_level) {
                            showed = true;
                            UnityEngine.GameObject gameObject = LoadGuiObject("GUIDragonIntro", PanelNames.DragonIntroName(), true);
                            // Moves the intro to z -100 on its own local axis, replacing the z
                            // that LoadGuiObject's depth step set.
                            gameObject.transform.localPosition = new UnityEngine.Vector3(0f, 0f, -100f);
                        }
                    }
                    if (!GetCharacter().IsDragonActive()) {
                        GetCharacter().SetDragonActive(true);
                    }
                    result = true;
                } else  {
                    World.DragonTimerSeconds = 0;
                    GetCharacter().SetDragonActive(false);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// This and the Wait* factories below only build the iterator object and store the argument as
    /// both Source and Extra. The iterator's waiting runs only when it is driven by StartCoroutine.
    /// </summary>
    [System.Diagnostics.DebuggerHidden]
    private System.Collections.IEnumerator WaitWhileSpecificScreen(object obj) {
        World.WaitNonShopRoutine iterator = new World.WaitNonShopRoutine();
        iterator.Source = obj;
        iterator.Extra = obj;
        return iterator;
    }

    [System.Diagnostics.DebuggerHidden]
    private System.Collections.IEnumerator WaitWhileUserInTutor(object obj) {
        World.WaitLoadRoutine iterator = new World.WaitLoadRoutine();
        iterator.Source = obj;
        iterator.Extra = obj;
        return iterator;
    }

    [System.Diagnostics.DebuggerHidden]
    private System.Collections.IEnumerator WaitClipLoad(object obj) {
        World.WaitClipLoadIterator iterator = new World.WaitClipLoadIterator();
        iterator.Source = obj;
        iterator.Extra = obj;
        return iterator;
    }

    [System.Diagnostics.DebuggerHidden]
    private System.Collections.IEnumerator WaitForTime(object val) {
        World.DelayedCallbackRoutine iterator = new World.DelayedCallbackRoutine();
        iterator.Source = val;
        iterator.Extra = val;
        return iterator;
    }

    /// <summary>
    /// Same as LoadGuiObjectWithSnap without registering the dialog on the current screen.
    /// </summary>
    internal static UnityEngine.GameObject LoadGuiObject(string name_resource, string name_object, bool use_depth) {
        return LoadGuiObjectWithSnap(name_resource, name_object, use_depth, false);
    }

    /// <summary>
    /// The "GUIInterface/" prefix is stripped so the name matches asset bundle entries. In the
    /// editor with debug logging on, the prefab is loaded from a path given by TextTable.Translate;
    /// otherwise it is loaded from the World's asset bundle. A missing anchor is looked up again
    /// and reported. The instance is created under the anchor and renamed to name_object, and its
    /// scale is reset to 1.
    /// </summary>
    internal static UnityEngine.GameObject LoadGuiObjectWithSnap(string name_resource, string name_object, bool use_depth, bool screen_snap) {
        name_resource = name_resource.Replace("GUIInterface/", string.Empty);
        UnityEngine.GameObject gameObject = null;
        if (ShouldUseEditorProofs() && World.UseDebugLog) {
            string name2 = TextTable.Translate(name_resource);
            gameObject = (UnityEngine.GameObject) UnityEngine.Resources.LoadAssetAtPath(name2, typeof(UnityEngine.GameObject));
        } else  {
            gameObject = (UnityEngine.GameObject) World.Instance.assetBundle.Load(name_resource);
        }
        if (World.Instance.m_UIAnchor == null) {
            World.Instance.m_UIAnchor = UnityEngine.GameObject.Find("Anchor");
            ErrorReportException.SentFormattedMSG("World.ThisWorld.m_UIAnchor = null", string.Empty);
        }
        UnityEngine.GameObject gameObject2 = NGUITools.AddChild(World.Instance.m_UIAnchor, gameObject);
        if (gameObject2 != null) {
            gameObject = null;
            gameObject2.name = name_object;
            gameObject2.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
            // Places the new object 10 units below the z-order DialogManager reports for it.
            // Example: a reported z-order of -50 gives a local z of -60.
            if (use_depth) {
                float zorder = DialogManager.GetZorder(gameObject2);
                UnityEngine.Vector3 localPosition = gameObject2.transform.localPosition;
                localPosition.z = zorder - 10f;
                gameObject2.transform.localPosition = localPosition;
            }
            // Registers the dialog with the current screen. This relies on a current ScreenBase
            // existing whenever screen_snap is true.
            if (screen_snap) {
                GetCurrentScreenBase().AddDialog(gameObject2);
            }
        }
        return gameObject2;
    }

    /// <summary>
    /// Casts the value to CurrencyPrice before queueing; any other type throws an
    /// InvalidCastException.
    /// </summary>
    internal void EnqueueMessage(object val) {
        CurrencyPrice item = (CurrencyPrice) val;
        messageQueue.Enqueue(item);
    }

    [System.Diagnostics.DebuggerHidden]
    private System.Collections.IEnumerator WaitIntroLoaded(object b) {
        World.WaitGameObjectRoutine iterator = new World.WaitGameObjectRoutine();
        iterator.Source = b;
        iterator.Extra = b;
        return iterator;
    }

    /// <summary>
    /// Every listed screen gets a zero position and a Point of -1, 0 or 1. Unlisted ids return a
    /// ScorePoint with neither field set here.
    /// </summary>
    internal static ScorePoint GetScreenLayout(EScreenID sc) {
        ScorePoint result = new ScorePoint();
        switch (sc) {
            case EScreenID.arena:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 0;
                break;
            case EScreenID.cage:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 0;
                break;
            case EScreenID.cave:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 1;
                break;
            case EScreenID.forge_village:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 1;
                break;
            case EScreenID.golden_mine:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 0;
                break;
            case EScreenID.treasury:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 0;
                break;
            case EScreenID.gold_treasury:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 0;
                break;
            case EScreenID.shrooms_treasury:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 0;
                break;
            case EScreenID.guard:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 0;
                break;
            case EScreenID.guarding:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 0;
                break;
            case EScreenID.guild:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = -1;
                break;
            case EScreenID.game_dragon:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = -1;
                break;
            case EScreenID.hero:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 0;
                break;
            case EScreenID.inf_board:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 0;
                break;
            case EScreenID.landscape:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = -1;
                break;
            case EScreenID.mansion:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 0;
                break;
            case EScreenID.market:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = -1;
                break;
            case EScreenID.merchant:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = -1;
                break;
            case EScreenID.road:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = -1;
                break;
            case EScreenID.shrooms:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 1;
                break;
            case EScreenID.tasks:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 1;
                break;
            case EScreenID.fair:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 1;
                break;
            case EScreenID.fair_games:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 1;
                break;
            case EScreenID.fair_tournaments:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 1;
                break;
            case EScreenID.tournament_weekly:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 1;
                break;
            case EScreenID.shroomsmine:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 1;
                break;
            case EScreenID.alchemy_room:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 1;
                break;
            case EScreenID.alchemy_cauld:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 1;
                break;
            case EScreenID.alchemy:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 1;
                break;
            case EScreenID.stable:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = -1;
                break;
            case EScreenID.tavern:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 0;
                break;
            case EScreenID.quest:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 0;
                break;
            case EScreenID.suspicious_stranger:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 0;
                break;
            case EScreenID.bartender:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 0;
                break;
            case EScreenID.slot_mashine:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 0;
                break;
            case EScreenID.tower:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 0;
                break;
            case EScreenID.village:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = -1;
                break;
            case EScreenID.wall:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = -1;
                break;
            case EScreenID.battlefield_quest:
                result.pos = UnityEngine.Vector3.zero;
                result.Point = 0;
                break;
        }
        return result;
    }

    // Lookup tables of the string switches below, filled on first use.
    private static System.Collections.Generic.Dictionary<string, int> ItemIds;

    private static System.Collections.Generic.Dictionary<string, int> RewardIds;

    /// <summary>
    /// Any name containing "b_" takes the prefix form. Names found in ItemIds are also renamed and
    /// take the prefix form. Other names get a suffix instead. Examples with icon true: "b_008"
    /// gives "i_boost_dexterity_potion", "p_009" gives "i_p_009", "club_x" gives "i_club_x" because
    /// it contains "b_", and "sword" gives "sword_i". With icon false, each name's mapped or
    /// original text is returned unchanged.
    /// </summary>
    internal static string GetIconResourceName(string name, bool icon) {
        string text = name;
        bool flag = name.Contains("b_");
        string text2;
        string a = name;
        if (a != null) {
            // Builds the key table on the first call. Its values select the switch cases below.
            if (ItemIds == null) {
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(15);
                dictionary.Add("b_008", 0);
                dictionary.Add("b_005", 1);
                dictionary.Add("b_010", 2);
                dictionary.Add("b_003", 3);
                dictionary.Add("b_002", 4);
                dictionary.Add("b_007", 5);
                dictionary.Add("b_006", 6);
                dictionary.Add("b_001", 7);
                dictionary.Add("b_009", 8);
                dictionary.Add("b_004", 9);
                dictionary.Add("p_008", 10);
                dictionary.Add("p_009", 11);
                dictionary.Add("p_010", 12);
                dictionary.Add("p_011", 13);
                dictionary.Add("p_012", 14);
                World.ItemIds = dictionary;
            }
            int num;
            if (World.ItemIds.TryGetValue(a, out num)) {
                switch (num) {
                    case 0:
                        text = "boost_dexterity_potion";
                        flag = true;
                        break;
                    case 1:
                        text = "boost_fortunate_berries";
                        flag = true;
                        break;
                    case 2:
                        text = "boost_fortunate_mixture";
                        flag = true;
                        break;
                    case 3:
                        text = "boost_frog_legs";
                        flag = true;
                        break;
                    case 4:
                        text = "boost_guarding_herbs";
                        flag = true;
                        break;
                    case 5:
                        text = "boost_guarding_mixture";
                        flag = true;
                        break;
                    case 6:
                        text = "boost_potion_of_power";
                        flag = true;
                        break;
                    case 7:
                        text = "boost_root_of_power";
                        flag = true;
                        break;
                    case 8:
                        text = "boost_vitality_mixture";
                        flag = true;
                        break;
                    case 9:
                        text = "boost_vitality_snail";
                        flag = true;
                        break;
                    // The "p_" entries keep their own names; listing them only forces the "i_"
                    // prefix form for them.
                    case 10:
                        text = "p_008";
                        flag = true;
                        break;
                    case 11:
                        text = "p_009";
                        flag = true;
                        break;
                    case 12:
                        text = "p_010";
                        flag = true;
                        break;
                    case 13:
                        text = "p_011";
                        flag = true;
                        break;
                    case 14:
                        text = "p_012";
                        flag = true;
                        break;
                }
            }
        }
        if (flag) {
            if (icon) {
                text = "i_" + text;
            }
            return text;
        }
        text2 = string.Empty;
        text2 = name;
        if (icon) {
            text2 += "_i";
        }
        return text2;
    }

    /// <summary>
    /// Plain alias kept for callers that use this name.
    /// </summary>
    internal static string GetResourceName(string name, bool icon) {
        return GetIconResourceName(name, icon);
    }

    /// <summary>
    /// True when the package name contains the substring "amazon".
    /// </summary>
    public static bool UseAmazon {
        get {
            return ServerHandler.PackageName.Contains("amazon");
        }
    }

    /// <summary>
    /// Defaults to true while no World instance exists. Setting it before the instance exists has
    /// no effect.
    /// </summary>
    public static bool UseDebugLog {
        get {
            if (World.Instance == null) {
                return true;
            }
            return World.Instance.m_UseDebugLog;
        }

        set {
            if (World.Instance != null) {
                World.Instance.m_UseDebugLog = value;
            }
        }
    }

    /// <summary>
    /// Backed by the static isTangoReady flag; each set is logged when debug logging is on.
    /// </summary>
    public static bool UseTango {
        get {
            return World.isTangoReady;
        }

        set {
            if (World.UseDebugLog) {
                UnityEngine.Debug.LogWarning("#######################   SET UseTango = " + value);
            }
            World.isTangoReady = value;
        }
    }

    internal void SetExitRequested(bool _bExit) {
        this.exitRequested = _bExit;
    }

    /// <summary>
    /// Falls back to (1, 1) when the World or Device is missing, so scaling by it leaves values
    /// unchanged.
    /// </summary>
    public static UnityEngine.Vector2 ScaleCoeff {
        get {
            if (World.Instance != null && World.Instance.Device != null) {
                return World.Instance.Device.scaleCoeff;
            }
            return UnityEngine.Vector2.one;
        }
    }

    /// <summary>
    /// Clears IsLocked first, then starts the "UpdateData" coroutine by name with data as its
    /// argument.
    /// </summary>
    internal void StartResourceLoad(WrapData data) {
        data.IsLocked = false;
        base.StartCoroutine("UpdateData", data);
    }

    /// <summary>
    /// Maps each race to its localized text id; unknown values get the fixed string "invalid race".
    /// </summary>
    internal static string GetRaceName(ERace race) {
        switch (race) {
            case ERace.elf:
                return Locale.GetText(630);
            case ERace.human:
                return Locale.GetText(632);
            case ERace.orc:
                return Locale.GetText(631);
            case ERace.zombie:
                return Locale.GetText(910);
            default:
                return "invalid race";
        }
    }

    /// <summary>
    /// Unknown genders return an empty string.
    /// </summary>
    internal static string GetGenderName(EGender gn) {
        switch (gn) {
            case EGender.female:
                return Locale.GetText(799);
            case EGender.male:
                return Locale.GetText(798);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Always logs a fixed message; the argument is not used.
    /// </summary>
    internal static void LogTodo(string _bragText) {
        UnityEngine.Debug.Log("TODO TODO!!!!!");
    }

    /// <summary>
    /// Stores the completion handler first, so OnFacebookLoginEvent can reach it, then starts the
    /// login. With no m_Facebook the login never starts and the handler is never called.
    /// </summary>
    internal void LoginFacebook(System.EventHandler fb_done_ev) {
        this.facebookDoneHandler = fb_done_ev;
        if (World.m_Facebook != null) {
            World.m_Facebook.Login(new GUIJalrizo.ElementBase.ClickEventDelegate(this.OnFacebookLoginEvent));
        }
    }

    internal void StartFacebookRequestMe(GUIJalrizo.ElementBase.ClickEventDelegate fb_done_ev) {
        if (World.m_Facebook != null) {
            World.m_Facebook.StartRequestMe(fb_done_ev);
        }
    }

    /// <summary>
    /// The green OK button starts a login with no handler, so its result is not reported to anyone.
    /// Any other button clears lastError. Returning true in both cases.
    /// </summary>
    private bool OnLoginDialogResult(object sender, EButton btn) {
        if (btn == EButton.Ok_Green) {
            this.LoginFacebook(null);
        } else  {
            this.lastError = string.Empty;
        }
        return true;
    }

    /// <summary>
    /// On "completed" a GET request for "me" follows, and its answer goes to OnFacebookMeResponse.
    /// Any other login result goes straight to the stored handler. In both paths the handler
    /// receives the event's elementText as sender and null as its event arguments.
    /// </summary>
    private void OnFacebookLoginEvent(object sender, EventData eventData) {
        if (eventData.elementText == "completed") {
            if (World.m_Facebook != null) {
                World.m_Facebook.Request(new GUIJalrizo.ElementBase.ClickEventDelegate(this.OnFacebookMeResponse), "me", null, "GET");
            }
        } else if (this.facebookDoneHandler != null) {
            this.facebookDoneHandler(eventData.elementText, null);
        }
    }

    /// <summary>
    /// Skips a destroyed World or a missing event, then passes the response text to the handler
    /// stored by LoginFacebook.
    /// </summary>
    private void OnFacebookMeResponse(object sender, EventData eventData) {
        if (this == null || eventData == null) {
            return;
        }
        if (this.facebookDoneHandler != null) {
            this.facebookDoneHandler(eventData.elementText, null);
        }
    }

    /// <summary>
    /// Unlisted buildings keep the starting id, which is the same text id as arena.
    /// </summary>
    internal static string GetBuildingName(EBuildings build) {
        int num = 627;
        switch (build) {
            case EBuildings.arena:
                num = 627;
                break;
            case EBuildings.cage:
                num = 653;
                break;
            case EBuildings.forge:
                num = 646;
                break;
            case EBuildings.gold_treasury:
                num = 681;
                break;
            case EBuildings.golden_mine:
                num = 660;
                break;
            case EBuildings.guard:
                num = 651;
                break;
            case EBuildings.information_board:
                num = 1233;
                break;
            case EBuildings.landscape:
                num = 662;
                break;
            case EBuildings.market:
                num = 645;
                break;
            case EBuildings.merchant:
                num = 644;
                break;
            case EBuildings.road:
                num = 658;
                break;
            case EBuildings.shrooms_cave:
                num = 658;
                break;
            case EBuildings.shrooms_dealer:
                num = 700;
                break;
            case EBuildings.shrooms_treasury:
                num = 656;
                break;
            case EBuildings.stable:
                num = 661;
                break;
            case EBuildings.tavern:
                num = 648;
                break;
            case EBuildings.tower:
                num = 659;
                break;
            case EBuildings.treasury:
                num = 654;
                break;
            case EBuildings.wall:
                num = 657;
                break;
        }
        return Locale.GetText(num);
    }

    /// <summary>
    /// Unlisted buildings look up text id 0.
    /// </summary>
    internal static string GetGuildBuildingName(EBuildings build) {
        int num = 0;
        switch (build) {
            case EBuildings.guild_hq:
                num = 1284;
                break;
            case EBuildings.guild_wall:
                num = 657;
                break;
            case EBuildings.guild_barrack:
                num = 1286;
                break;
        }
        return Locale.GetText(num);
    }

    /// <summary>
    /// String-keyed counterpart of GetGuildBuildingName, using the same text ids. Unknown keys and
    /// null look up text id 0. RewardIds is built on the first call.
    /// </summary>
    internal static string GetGuildBuildingNameByKey(string build) {
        int num = 0;
        string a = build;
        if (a != null) {
            if (World.RewardIds == null) {
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(3);
                dictionary.Add("guild_hq", 0);
                dictionary.Add("guild_wall", 1);
                dictionary.Add("guild_barrack", 2);
                World.RewardIds = dictionary;
            }
            int num2;
            if (World.RewardIds.TryGetValue(a, out num2)) {
                switch (num2) {
                    case 0:
                        num = 1284;
                        break;
                    case 1:
                        num = 657;
                        break;
                    case 2:
                        num = 1286;
                        break;
                }
            }
        }
        return Locale.GetText(num);
    }
}
