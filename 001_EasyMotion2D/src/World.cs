/*
 * A Unity scene component that acts as a global hub for the game, reached through the static
 * Instance reference that most helpers dereference. It holds the shared state as static fields: a
 * clock offset to server time, a set of named locks, and delegate lists whose only entry points
 * are synchronized add and remove pairs. Its helpers read login data from PlayerPrefs, build and
 * show dialogs through DialogManager, look up fonts, atlases and the UI root, and get device
 * identifiers through the Android bridge. A dragon timer and a dated holiday list work together:
 * when the dragon stamp expires or is cleared, the current holiday is re-chosen and the active
 * screen's music is refreshed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public partial class World : MonoBehaviour
{
    #region FIELDS

    internal const int ScreenDepth = -500;

    /// <summary>
    /// Matches the 30-second threshold that IsDragonTimerBelowLimit compares the dragon timer
    /// against.
    /// </summary>
    internal const int DragonTimerLimit = 30;

    private const string GamePackageName = "angryheroesgame";

    internal static bool IsReady = false;
    System.Collections.Generic.Dictionary<string, int> PackageIds = new System.Collections.Generic.Dictionary<string, int>
    {
        { "com.angryheroesgame", 0},
        { "com.angryheroesgame.de", 0},
        { "com.angryheroesgame.halloween", 0},
    };

    [SerializeField]
    Transform m_Environment;
    [SerializeField]
    UIWidget[] m_NeedReplaceDefaultAtlas;
    /// <summary>
    /// OnDestroy unloads this bundle with Unload(true), which also destroys the objects loaded from
    /// it.
    /// </summary>
    UnityEngine.AssetBundle assetBundle;
    internal System.EventHandler Changed;

    internal static AuthFormMode CurrentServer = AuthFormMode.invalid;
    /// <summary>
    /// Used as a set of lock names: only the keys matter and every value is 0. AddLock ignores a
    /// name that is already present, RemoveLock on an absent name does nothing, and ClearLocks
    /// drops them all.
    /// </summary>
    static Dictionary<string, int> ActiveLocks = new Dictionary<string, int>();
    internal static bool ColliderActive = true;
    internal static bool CheckOn = false;
    internal static bool PassChanged = false;
    internal static bool SkipPassChanged = false;
    internal static bool IsLoggedOut = false;
    internal static WheelOfFortuneData WheelData = null;
    internal static Texture2D PlaceholderTexture = null;
    internal static Material DefaultMaterial = null;
    /// <summary>
    /// Absolute server-time stamp, in epoch seconds, recorded by SetDragonTimer; 0 means no dragon
    /// stamp is held.
    /// </summary>
    internal static int DragonTimerSeconds = 0;
    internal static FlagSet ActiveAction = null;
    internal static bool IgnoreScreenRestrictions = false;
    internal static Transform ShortKeyPanelTransform;
    public int Z_ShortKeyPanel = -200;
    List<EBuildings> OwnedBuildings = new List<EBuildings>();
    [SerializeField]
    internal GameObject m_UIAnchor;
    [SerializeField]
    internal GameObject m_UIRoot;
    [SerializeField]
    internal SpinnerHandler m_SpinnerHandler;
    internal bool IsLoading;
    internal static bool HasPendingDialog;
    internal static bool IsFirstLaunch;
    internal static bool IsTutorialActive;
    internal static bool IsServerOnline;
    internal static string StatusText = string.Empty;
    internal static ETimer CurrentTimer = ETimer.count;
    internal static Texture2D IconTexture;
    internal static Texture2D BannerTexture;

    /// <summary>
    /// Many static helpers below use this without a null check. Only GetFont and GetIconAtlas try
    /// to recover it by finding a scene object named "world".
    /// </summary>
    internal static World Instance;
    internal static QuestInfo CurrentQuest;

    Dictionary<EKind, ScreenRouteInfo> HandlersByKind;
    internal bool IsHudVisible;

    ScreenHandler CurrentScreen;

    internal static bool IsRunning = false;

    bool IsInitialized;

    public static FacebookController m_Facebook = null;

    float IdleThreshold = 60f;
    float idleTimer;

    public static bool m_UsePause = true;

    internal bool BlockInput = true;

    internal static bool IsSoundOn = false;
    internal static bool IsVibrationOn = false;
    internal static bool FriendsDirty = true;
    internal static bool IsOfflineMode = false;

    internal static int RequiredSpace = 0;

    internal static int ErrorCount = 0;
    /// <summary>
    /// SetServerTime stores the server's epoch seconds here and the difference from the local clock
    /// in ServerTimeOffset. GetServerTime adds that offset back to the local clock, so server time
    /// keeps advancing without further server calls.
    /// </summary>
    internal static double ServerTimeBase;
    internal static double ServerTimeOffset;

    float elapsedTime;

    public static bool ShowDrawCalls = true;

    internal int PendingTabIndex;
    internal int ActiveTabIndex;

    HudHandler Hud;

    BoxCollider ScreenCollider;

    [SerializeField]
    Transform m_HeroFont;

    [SerializeField]
    private Transform m_Transition;

    static Transform FontRoot;

    public UIFont m_Font;
    public UIBaseAtlas m_WinAtlas;

    [SerializeField]
    public Transform Tooltip;
    public List<Holiday> holidays;

    public HolidayScreenHandler activeHoliday = null;
    public HolidayScreenHandler activeDragon = null;

    public UIBaseAtlas guiatlas_ico;

    internal static UIRoot UiRoot;

    internal static Guild CurrentGuild;
    private static int MainWindowId;
    internal static Material WindowMaterial;
    internal bool IsNetworkBusy;
    internal bool IsSyncing;
    internal bool IsPurchasing;
    internal ScreenScaler Device;
    static Dictionary<EScreenID, EBuildings> ScreenBuildings = new Dictionary<EScreenID, EBuildings>();
    static Dictionary<EBuildings, BuildingData> BuildingDataMap = new Dictionary<EBuildings, BuildingData>();
    internal static Dictionary<string, List<FieldWrapInfo>> ResourceLists = new Dictionary<string, List<FieldWrapInfo>> ();

    internal Dictionary<string, UnityEngine.Object> loadedObjects = new Dictionary<string, UnityEngine.Object>();

    internal static GameObject SceneObject;

    internal static bool IsPaused = false;

    internal static EScreenID ScreenBeforeDialog = EScreenID.invalid;
    internal static EScreenID ScreenBeforeHud = EScreenID.invalid;
    internal static EScreenID PrevScreen = EScreenID.invalid;
    DeviceOrientation CurrentOrientation = DeviceOrientation.LandscapeLeft;

    internal static AndroidJavaClass AndroidBridge;

	#region UNITY_EDITORS_VARS
	[SerializeField]
	bool m_UsePathList;
	[SerializeField]
	bool m_UseDebugLog = true;
	[SerializeField]
	public bool UseEditorLoadPageProofs = true;
	#endregion

	#region LOAD_BUNDLES_VARS
	string passwordHash = string.Empty;
	static string PendingScreenName = string.Empty;

	#region Logs
	Queue<CurrencyPrice> messageQueue = new Queue<CurrencyPrice>();
	Queue<CurrencyPrice> deferredCommands = new Queue<CurrencyPrice>();
	#endregion

	public static bool UseResources = true;
	#endregion

	#region TEST

	[SerializeField]
	internal Tango tango;

	#endregion

	#region STATES
	#region TRANSITION
	public static bool UsePathList = false;
	static bool isTangoReady = false;
	FpsCounter appStartup;
	bool exitRequested;
	float lastBackPressTime;
	float refreshElapsed;
	System.Timers.Timer heartbeatTimer;
	internal CharacterInfo Character;

	internal static EScreenID CurrentScreen2;
	EScreenID currentScreen;
	#endregion
	#region STREAM

	public static AudioSource AudioSourceFx2;
    static float MusicVolume = 100;
    static float SfxVolume = 100;

    public static bool isEnableMusic = true;
    public static bool isEnableSFX = true;
    public ScreenCurrLastPair[] m_ScreenCurrLastPair;
    Dictionary<EScreenID, EScreenID> ScreenReturnMap = new Dictionary<EScreenID, EScreenID>();
    internal Stack<ScreenSaveData> screenHistory = new Stack<ScreenSaveData>();

    internal TimerManager TimerService;
    internal static Queue<DelayedCall> PendingDialogs = new Queue<DelayedCall> ();

	#region WindowRect
	/// <summary>
	/// Reference window size of 800 by 480, with its origin at the top-left corner.
	/// </summary>
	public static Rect BaseWindowRect = new Rect(0f, 0, 800, 480);
	#endregion
	#endregion
	#region FACEBOOK_VARS
	private static EScreenID ActiveScreen;
    private static bool IsBusy = false;
    static bool IsConnected = true;
    static bool IsDirty = false;
    string lastError = string.Empty;

    EventHandler facebookDoneHandler;
    Texture2D screenshot;
    DateTime lastTickTime = DateTime.Now;
    public static string rezultfromplugin = string.Empty;

    internal string AuthToken = string.Empty;
    internal string UserEmail = string.Empty;
    internal string UserPassword = string.Empty;
    internal string UserName = string.Empty;

	#endregion
    Dictionary<string, object> questData = new Dictionary<string, object>();
    internal static bool IsCached = false;

    string[] installedPackageNames;

    internal static Dictionary<string, float> TimerValues = new Dictionary<string, float>();
    internal static string StatusMessage = string.Empty;

    internal static GameObject DragonRoot;

    static float musicFadeVolume = 0;
    static bool IsDragonActive = false;
    internal static bool IsQuestDone = false;
    internal static bool ExitBlocked = false;
    internal static int SelectedSlot = 0;
    bool NeedsReconnect;
    #endregion
    #endregion


#region SOCIAL_NETWORKS

    static bool IsTransitioning = false;

	private List<string> ReservedCommands = new List<string> () { "empty", "reinit", "set_prev_screen", "unlock_hud", "unlock_arena_btns" };

	#region EVENTS
	/// <summary>
	/// Each delegate changes only through its Add/Remove pair below, and the pair names do not
	/// always match the field they touch: AddScreenHidden changes IdleElapsed, AddScreenChanged
	/// changes FxEnabledChanged, and AddCloseRequested changes BackPressed.
	/// </summary>
	private static System.EventHandler ScreenShown;
	private static System.EventHandler IdleElapsed;
	private static System.EventHandler DialogOpened;
	private static System.EventHandler DialogClosed;
	private static FloatHandler ClickReceived;
	private static BoolHandler FxEnabledChanged;
	private static ConditionCheck BackPressed;
	private static System.EventHandler BackRequested;

	/// <summary>
	/// Synchronized on a static method locks on the World type. All of these add and remove calls
	/// are therefore serialized against one another, so two threads cannot lose a subscription
	/// during the combine or remove.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void AddScreenShown(System.EventHandler value)
	{
		ScreenShown += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void RemoveScreenShown(System.EventHandler value)
	{
		ScreenShown -= value;
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void AddScreenHidden(System.EventHandler value)
	{
		IdleElapsed += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void RemoveScreenHidden(System.EventHandler value)
	{
		IdleElapsed -= value;
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void AddDialogOpened(System.EventHandler value)
	{
		DialogOpened += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void RemoveDialogOpened(System.EventHandler value)
	{
		DialogOpened -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void AddDialogClosed(System.EventHandler value)
	{
		DialogClosed += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void RemoveDialogClosed(System.EventHandler value)
	{
		DialogClosed -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void AddClickReceived(FloatHandler value)
	{
		ClickReceived += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void RemoveClickReceived(FloatHandler value)
	{
		ClickReceived -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void AddScreenChanged(BoolHandler value)
	{
		FxEnabledChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void RemoveScreenChanged(BoolHandler value)
	{
		FxEnabledChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void AddCloseRequested(ConditionCheck value)
	{
		BackPressed += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void RemoveCloseRequested(ConditionCheck value)
	{
		BackPressed -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void AddBackRequested(System.EventHandler value)
	{
		BackRequested += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void RemoveBackRequested(System.EventHandler value)
	{
		BackRequested -= value;
	}
	#endregion
    #region EVENTS FUNCTIONS
    /// <summary>
    /// Returns the inspector flag only when running inside the Windows or macOS editor, where
    /// Instance must already exist; on any built player it always returns false.
    /// </summary>
    internal static bool ShouldUseEditorProofs(){
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
			return Instance.UseEditorLoadPageProofs;
        }
        else
        {
            return false;
        }
    }

    #endregion
    #endregion

    /// <summary>
    /// Plain static accessors over the PassChanged and SkipPassChanged flags.
    /// </summary>
    internal static bool GetPassChanged()
    {
        return PassChanged;
    }

    internal static void SetPassChanged(bool value)
    {
        PassChanged = value;
    }

    internal static bool GetSkipPassChanged()
    {
        return SkipPassChanged;
    }

    internal static void SetSkipPassChanged(bool value)
    {
        SkipPassChanged = value;
    }

    /// <summary>
    /// Chooses the panel from the screen shape. The wide-screen check runs second, so it wins if
    /// both checks pass. If neither passes, the name stays empty and nothing is loaded.
    /// </summary>
    internal static void LoadShortKeyPanel()
    {
        string panelName = string.Empty;
        if (ScreenScaler.IsNarrowScreen())
            panelName = "iPadShortKeys";
        if (ScreenScaler.IsWideScreen())
            panelName = "iPhone5ShortKeys";
        if (panelName != string.Empty)
        {
            GameObject panel = LoadGuiObjectWithSnap(panelName, "short_panel", false, false);
            if (panel != null)
            {
                Vector3 position = panel.transform.localPosition;
                // Pushes the panel to depth Z_ShortKeyPanel (-200 by default) so it sorts in front
                // of or behind other GUI at a fixed depth.
                position.z = Instance.Z_ShortKeyPanel;
                panel.transform.localPosition = position;
                ShortKeyPanelTransform = panel.transform;
            }
        }
    }

    /// <summary>
    /// False when either the account name or the given mail is null or empty. Otherwise it is an
    /// exact, case-sensitive string comparison.
    /// </summary>
    internal static bool IsMailOwner(string mail)
    {
        string accountName = GetGoogleAccountName();
        if (string.IsNullOrEmpty(accountName) || string.IsNullOrEmpty(mail))
            return false;
        return mail == accountName;
    }

    /// <summary>
    /// OK-only notice built from two locale text ids, the "ib_notice" notice id, a negative UI
    /// sound and a fixed window id.
    /// </summary>
    internal static void ShowNoticeDialog()
    {
        WrapWndParams ShowParams = new WrapWndParams();
        ShowParams.Buttons = new ArrayList() { EButton.Ok };
        ShowParams.Caption = Locale.GetText(1238);
        ShowParams.NoticeId = "ib_notice";
        ShowParams.sound = EDialogSound.ui_negative;
        ShowParams.text = Locale.GetText(1266);
        ShowParams.WindowId = 100500;
        DialogManager.ShowDialogWindowNGUI(ShowParams);
    }

    /// <summary>
    /// Wipes every PlayerPrefs key, then saves so the deletion reaches disk immediately.
    /// </summary>
    private void _clean_cache()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// For the fb provider, a missing or empty stored "access_token" counts as empty. For mail, it
    /// checks the character's mail, returning false when no character exists. Every other provider
    /// returns false.
    /// </summary>
    internal static bool IsLoginMethodEmpty(AuthProvider tp)
    {
        switch (tp)
        {
            case AuthProvider.fb:
                string accessToken = PlayerPrefs.GetString("access_token", string.Empty);
                bool isEmpty = string.IsNullOrEmpty(accessToken);
                return isEmpty;
            case AuthProvider.mail:
                if (GetCharacter() != null)
                    return string.IsNullOrEmpty(GetCharacter().mail);
                return false;
            default:
                return false;
        }
    }

    internal static void ResetState()
    {
    }

    /// <summary>
    /// Order matters: state is reset and the HUD destroyed before caches and prefs are wiped, and
    /// PlayerPrefs.Save runs before Application.Quit so the wipe persists. Facebook logout happens
    /// only if a Facebook object exists.
    /// </summary>
    internal static void LogoutAndQuit()
    {
        ResetState();
        DestroyHudHandler();
        Caching.CleanCache();

        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();

        Facebook facebook = Facebook.GetFacebook();
        if (facebook != null)
        {
            facebook.Logout();
        }
		Application.Quit();
    }

    /// <summary>
    /// Only active child sprites are found, because GetComponentsInChildren is called without
    /// includeInactive.
    /// </summary>
    internal static void RefreshSpriteUvs(GameObject gameObject)
    {
        UISprite[] textures = gameObject.GetComponentsInChildren<UISprite>();
        for (int i = 0; i < textures.Length; ++i)
        {
            // Turning each sprite off and back on makes it run its disable and enable handling;
            // UpdateUVs(true) then forces its UV coordinates to be rebuilt.
            textures[i].enabled = false;
            textures[i].enabled = true;
            textures[i].UpdateUVs(true);
        }
    }

    /// <summary>
    /// Picks the first listed holiday whose range strictly contains now. Dates are parsed as
    /// dd.MM.yyyy, so each parses to midnight at the start of that day. A holiday therefore starts
    /// after midnight on its start date and ends at midnight beginning its finish date. A badly
    /// formatted date string makes ParseExact throw a FormatException.
    /// </summary>
    internal static void ActivateCurrentHoliday()
    {
        bool holidays = false;
        if (Instance.holidays != null && Instance.holidays.Count > 0)
        {
            foreach (Holiday holiday in Instance.holidays)
            {
                if (DateTime.ParseExact(holiday.DateStartStr, "dd.MM.yyyy", null) < DateTime.Now && DateTime.ParseExact(holiday.DateFinishStr, "dd.MM.yyyy", null) > DateTime.Now)
                {
                    holidays = true;
                    Instance.activeHoliday = holiday.holidayHandler;
                    break;
                }
            }
        }
        // With no current holiday, the previously active handler's screen prefabs are destroyed
        // and the reference is cleared. When a holiday does match, the earlier handler is simply
        // replaced.
        if (!holidays)
        {            
            if (Instance.activeHoliday != null)
            {
                Instance.activeHoliday.DestroyScreenPrefabs();
            }
            Instance.activeHoliday = null;
        }
    }

    /// <summary>
    /// An empty string leaves the label and the IgnoreScreenRestrictions flag untouched. "test"
    /// turns screen restrictions off. Any other non-empty value turns them back on; either way the
    /// environment object is shown with the given text.
    /// </summary>
    internal void ShowEnvironmentLabel(string str)
    {
        if (str != string.Empty)
        {
            if (str == "test")
                IgnoreScreenRestrictions = true;
            else
                IgnoreScreenRestrictions = false;
            TransformTools.SetActiveRecursively(m_Environment.gameObject, true);
            m_Environment.GetComponentInChildren<UILabel>().text = str;
        }
    }

    internal static int GetDragonTimer()
    {
        return DragonTimerSeconds;
    }

    /// <summary>
    /// The value is an absolute server-time stamp; 0 means no dragon.
    /// </summary>
    internal static void SetDragonTimer(int value)
    {
        int remaining = 0;
        if (value != 0)
        {
            // For example, with server time 5000 and value 5120, the timer gets 120 seconds. A
            // stamp already in the past clamps to 0, and a value of 0 also gives 0.
            remaining = value - (int)GetServerTime();
        }
        if (remaining < 0)
        {
            remaining = 0;
        }
        // The dragon timer is reset on every call, with DragonMapHandler.SendInitialRequest as the
        // callback it is given.
        World.Instance.TimerService.SetTimer (ETimer.dragon_timer, (float)remaining, (float)remaining, new EventHandler (DragonMapHandler.SendInitialRequest));
        // An expired or absent stamp removes the dragon's screen prefabs, re-selects the holiday
        // and refreshes music, even when no stamp was stored.
        if (remaining == 0 && World.Instance.activeDragon != null) {
            World.Instance.activeDragon.DestroyScreenPrefabs ();
        }
        if (remaining == 0) {
            World.ActivateCurrentHoliday ();
            BaseScreenHandler.RefreshActiveScreenMusic ();
        }
        // The stored stamp only changes from 0 to non-zero when the character passes its IsActive()
        // check as false and the current screen allows the dragon intro; otherwise a non-zero
        // value is not remembered and a later call can try again.
        if (DragonTimerSeconds == 0 && value != 0 && World.GetCharacter ().IsActive() == false && ScreenHandler.currentScreen != null && ScreenHandler.currentScreen.IsPossibleScreenForDragonIntro ()) {
            DragonTimerSeconds = value;
        } else if (DragonTimerSeconds != 0 && value == 0) {
            Instance.TimerService.SetTimer (ETimer.dragon_timer, 0, 0, null);
            DragonTimerSeconds = value;
            World.GetCharacter ().SetDragonActive (false);
            World.ActivateCurrentHoliday ();
            BaseScreenHandler.RefreshActiveScreenMusic ();
        }
    }

    /// <summary>
    /// Returns an empty string, never null, when the Android bridge is not set up or the Java call
    /// returns null. The same pattern holds for GetAndroidId and GetImei.
    /// </summary>
    internal static string GetMacAddress()
    {
        if (AndroidBridge != null) {
            string address = World.AndroidBridge.CallStatic<string>("getMacAddress", new object[0]);
            if (address == null)
                address = string.Empty;
            return address;
        } else {
            return string.Empty;
        }
    }

    internal static string GetAndroidId()
    {
		if (AndroidBridge != null) {
			string androidId = World.AndroidBridge.CallStatic<string>("getAndroidId", new object[0]);
			if (androidId == null)
				androidId = string.Empty;
			return androidId;
        } else {
            return string.Empty;
        }
    }

    internal static string GetImei()
    {
        if (AndroidBridge != null) {
            string imei = World.AndroidBridge.CallStatic<string>("getImei", new object[0]);
            if (imei == null)
                imei = string.Empty;
            return imei;
        } else {
            return string.Empty;
        }
    }

    /// <summary>
    /// Reads the dragon timer's remaining seconds and returns true under 30. A timer set to 0
    /// therefore also returns true.
    /// </summary>
    internal static bool IsDragonTimerBelowLimit()
    {
        float dl = World.Instance.TimerService.GetTimerValue (ETimer.dragon_timer);
        if (dl < 30) {        
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only an atlas named "windows_atlas" is pushed to the listed widgets and stored as
    /// m_WinAtlas; any other atlas, or null, is ignored. The character is given m_WinAtlas either
    /// way, so a rejected atlas re-applies the current one.
    /// </summary>
    internal void ReplaceWindowAtlas(UIBaseAtlas atl)
    {
        if (atl != null && atl.name == "windows_atlas")
        {
            for (int i = 0; i < m_NeedReplaceDefaultAtlas.Length; i++)
                m_NeedReplaceDefaultAtlas[i].ReplaceAtlas(atl);
            m_WinAtlas = atl;
        }
        if (GetCharacter() != null)
            GetCharacter().ReplaceAtlas(m_WinAtlas);
    }

    internal static bool IsAvailable()
    {
        return true;
    }

    #region LOGS_DLG
    internal static void ShowInfoDialog(string message, string title, string active_till, string m_TextureName, string desc)
    {
        string _desc;

        WrapWndParams ShowParams = new WrapWndParams();

        ShowParams.Buttons = new ArrayList() { EButton.Ok };
        ShowParams.Style = null;

        // The description is wrapped in a colour tag, followed by a blank line, the message,
        // another blank line and the active-till text.
        _desc = "[feb7b5]" + desc + "[-]\n \n" + message + "\n \n" + active_till;
        ShowParams.Caption = title;
        ShowParams.text = _desc;
        // The texture name is passed as the notice id, which selects the dialog's picture.
        ShowParams.NoticeId = m_TextureName;
        ShowParams.sound = EDialogSound.ui_pop_up;
        ShowParams.FlagFour = true;
        ShowParams.LineSpacing = 1.2f;
        DialogManager.ShowDialogWindowNGUI(ShowParams);
    }

    #endregion

    internal static string GetUserMail()
    {
        return PlayerPrefs.GetString("user_mail", string.Empty);
    }

    /// <summary>
    /// Gets the ingredient by key.
    /// </summary>
    /// <returns>The ingredient by key.</returns>
    /// <param name="key">Key.</param>
    public static string GetIngredientByKey(string key)
    {
        // Maps item keys to sprite names; any key not listed, including null, falls back to the
        // same sprite as "i_001".
        switch (key)
        {
            case "i_001":
                return "alch_sl_fang";
            case "i_002":
                return "alch_sl_bat";
            case "i_003":
                return "alch_sl_tooth";
            case "i_004":
                return "alch_sl_cola";
            case "i_005":
                return "alch_sl_hair";
            case "i_006":
                return "alch_sl_glasses";
            case "i_007":
                return "alch_sl_tail";
            case "i_008":
                return "alch_sl_horn";
            case "e_001":
                return "i_essence";
        };
        return "alch_sl_fang";
    }

    /// <summary>
    /// Checks three price slots in order and stops at the first shortfall: slot 0 against
    /// GetMoneyOne, slot 1 against GetMoneyTwo, slot 2 against GetMoneyTwoOnly. The item's prices
    /// list must hold at least three entries.
    /// </summary>
    internal static bool CanAfford(Item it, string ico_)
    {
        if (World.Instance.Character.GetMoneyOne () - it.prices [0] < 0) {
            World.ShowItemNeededDialog (it.BuildTitle (), ico_);
            return false;
        } else if (World.Instance.Character.GetMoneyTwo () - it.prices [1] < 0) {
            World.ShowItemMissingDialog (it.BuildTitle (), ico_);
            return false;
        } else if (World.Instance.Character.GetMoneyTwoOnly () - it.prices [2] < 0) {
            // For example, with a slot 2 price of 8 and a GetMoneyTwoOnly balance of 5, dialog 270
            // shows value_1 = 8 and value_2 = 8 + 5 = 13.
            Dictionary<string, string> h = new Dictionary<string, string> ();
            h.Add ("value_1", "[dc66c2]" + it.prices [2].ToString () + "[-]");
            h.Add ("value_2", "[dc66c2]" + (it.prices [2] + World.Instance.Character.GetMoneyTwoOnly ()).ToString () + "[-]");
            
            DialogManager.ShowDialogWindowNGUI (270, h, null);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Picks the first holiday whose name contains "dragon" in any letter case. If none matches,
    /// activeDragon keeps its previous value.
    /// </summary>
    internal void AssignDragonHoliday()
    {
        if (holidays != null && holidays.Count > 0)
        {
            foreach (Holiday holiday in holidays)
            {
                if (holiday.Name.ToLower().Contains("dragon"))
                {
                    activeDragon = holiday.holidayHandler;
                    break;
                }
            }
        }
    }


    /// <summary>
    /// Identical to ShowItemMissingDialog apart from the window id: 46 here, 47 there. The coloured
    /// item name goes into Extras under "item_name", and the icon is passed as the notice id.
    /// </summary>
    internal static void ShowItemNeededDialog(string _desc, string ico)
    {
        _desc = "[feb7b5]" + _desc + "[-]";
        WrapWndParams ShowParams = DialogManager.GetWndParams(46, null);
        ShowParams.WindowId = 46;
        ShowParams.NoticeId = ico;
        ShowParams.Extras = new Dictionary<string, object>();
        ShowParams.Extras.Add("item_name", _desc);
        DialogManager.ShowDialogWindowNGUI(ShowParams);
    }

    internal static void ShowItemMissingDialog(string _desc, string ico)
    {
        _desc = "[feb7b5]" + _desc + "[-]";
        WrapWndParams ShowParams = DialogManager.GetWndParams(47, null);
        ShowParams.NoticeId = ico;
        ShowParams.WindowId = 47;

        ShowParams.Extras = new Dictionary<string, object>();
        ShowParams.Extras.Add("item_name", _desc);
        DialogManager.ShowDialogWindowNGUI(ShowParams);
    }

    /// <summary>
    /// Returns the password kept in PlayerPrefs, or an empty string when none is stored.
    /// </summary>
    internal static string GetStoredPassword()
    {
        string password = PlayerPrefs.GetString("password", string.Empty);
        return password;
    }

    internal static void ClearLocks()
    {
        ActiveLocks.Clear();
    }

    internal static void RemoveLock(string name)
    {
        ActiveLocks.Remove(name);
    }

    internal static void SetRunInBackground(bool backg)
    {
        Application.runInBackground = backg;
    }

    internal static void AddLock(string name)
    {
        if (!ActiveLocks.ContainsKey(name))
            ActiveLocks.Add(name, 0);
    }

    /// <summary>
    /// Unloads the asset bundle with all objects loaded from it, then stops every coroutine on this
    /// component.
    /// </summary>
    private void OnDestroy()
    {
        if (assetBundle != null)
        {
            assetBundle.Unload(true);
        }
        StopAllCoroutines();
    }

    /// <summary>
    /// Uses the local clock as seconds since 1970 plus the stored offset. SetServerTime measures
    /// the same local value, so the offset absorbs both clock drift and time-zone difference. For
    /// example, if SetServerTime(1000) runs when the local value is 900, the offset becomes 100,
    /// and 30 seconds later this returns 1030.
    /// </summary>
    internal static double GetServerTime()
    {
        System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
        return (System.DateTime.Now - epochStart).TotalSeconds + ServerTimeOffset;
    }

    // The server time in epoch seconds under the names its callers use.
    internal static double ServerTime
    {
        get { return GetServerTime(); }
    }

    /// <summary>
    /// Aliases that all return the same offset-corrected server time.
    /// </summary>
    internal static double GetServerTimeUnix()
    {
        return GetServerTime();
    }

    internal static double getUnixTime()
    {
        return GetServerTime();
    }

    internal static double TimeNow()
    {
        return GetServerTime();
    }

    /// <summary>
    /// The cast truncates the fractional seconds toward zero.
    /// </summary>
    internal static int GetServerTimeInt()
    {
        return (int)GetServerTime();
    }

    internal static void SetServerTime(double value)
    {
        System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);

        System.TimeSpan cur_time = System.DateTime.Now - epochStart;

        ServerTimeBase = value;

        // Before the first call the offset is 0, so server time equals the local clock measured
        // this way.
        ServerTimeOffset = ServerTimeBase - cur_time.TotalSeconds;
    }

    /// <summary>
    /// If Instance is unset, it is looked up from the scene object named "world". The returned
    /// m_Font still requires that lookup to succeed.
    /// </summary>
    internal static UIFont GetFont()
    {
        if (Instance == null)
        {
            GameObject _go = GameObject.Find("world");
            if (_go != null)
                Instance = _go.GetComponent<World>();
        }
        return Instance.m_Font;
    }


    internal static UIFont GetDefaultFont()
    {
        return GetFont();
    }

    /// <summary>
    /// Alias property for GetFont.
    /// </summary>
    internal static UIFont fonte3
    {
        get { return GetFont(); }
    }

    internal static UIBaseAtlas GetWindowAtlas()
    {
        return Instance.m_WinAtlas;
    }

    /// <summary>
    /// Uses the same lazy "world" lookup as GetFont before returning the icon atlas.
    /// </summary>
    internal static UIBaseAtlas GetIconAtlas()
    {
        if (Instance == null)
        {
            GameObject _go = GameObject.Find("world");
            if (_go != null)
                Instance = _go.GetComponent<World>();
        }
        return Instance.guiatlas_ico;

    }

    /// <summary>
    /// Null when no Instance exists; otherwise the font component is read from the static FontRoot,
    /// which must already be assigned.
    /// </summary>
    internal static UIBaseFont GetFontComponent()
    {
        if (Instance == null)
            return null;

        return FontRoot.GetComponent<UIBaseFont>();
    }

    /// <summary>
    /// Null when no Instance exists; otherwise the inspector-assigned UI root object.
    /// </summary>
    internal static GameObject GetUiRoot()
    {
        if (Instance == null)
            return null;
        else
            return Instance.m_UIRoot;
    }

    internal static GameObject GetUIRootObject()
    {
        return GetUiRoot();
    }

    /// <summary>
    /// The guild arena fight has many opponents, so its debriefing offers no revenge or message.
    /// </summary>
    internal static bool IsMultyMode
    {
        get { return GetCurrentScreen() == EScreenID.guild_arena_battle; }
    }

    internal static World GetScreenManager()
    {
        return Instance;
    }

    /// <summary>
    /// A screen is unlocked when the character may open it; with_show lets the character explain a
    /// locked one in a dialog.
    /// </summary>
    internal bool CheckScreenIsUnlocked(EScreenID id, bool with_show)
    {
        // With no character loaded, every screen counts as unlocked.
        if (GetCharacter() == null)
            return true;
        return GetCharacter().CanOpenScreen(id, with_show);
    }

    /// <summary>
    /// Null-safe accessor: returns null rather than throwing when there is no Instance.
    /// </summary>
    internal static CharacterInfo GetCharacter()
    {
        if (Instance != null)
            return Instance.Character;
        else
            return null;
    }

    /// <summary>
    /// Loads the "GUIHud" GUI object and caches its HudHandler on Instance. ClearHud later drops
    /// that reference without destroying the object.
    /// </summary>
    internal static GameObject CreateHud()
    {
        string hudName = "GUIHud";
        GameObject HUD = World.LoadGuiObject(hudName, PanelNames.bnx(), false);
        Instance.Hud = HUD.GetComponent<HudHandler>();
        return HUD;
    }

    /// <summary>
    /// Does nothing when no character is loaded.
    /// </summary>
    internal static void UpdateWindowState(ViewVisibilityMode state)
    {
        if (GetCharacter() != null)
            GetCharacter().SetHudState(state);
    }

    internal static void ClearHud()
    {
        Instance.Hud = null;
    }
}
