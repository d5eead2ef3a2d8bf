/*
 * Bundles small data holders and event arguments, server request packets, several ScreenBase
 * screens, the login-method store and an on-screen frame counter. Each packet fills its form in
 * its constructor and names a URL path, and most also name a model. Screens load a GUI prefab in
 * Init, name their EScreenID and declare which tutorial steps they accept. AuthManager keeps one
 * AuthSysInfo per login method, FacebookAuthInfo being one of them. It joins their Save fragments
 * into one JSON string under the PlayerPrefs key AUTH_DATA, reads it back with MiniJSON, and tells
 * static listeners after each change. The mansion screen reuses or loads its scene, returns to a
 * saved panel page, and opens a part's upgrade window once the buildings are in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Holds one string that starts empty rather than null.
/// </summary>
class TextHolder
{
    internal String Text;
    public TextHolder()
    {
        Text = String.Empty;
    }
}

class PriceHolder
{
    /// <summary>
    /// Three cost slots, all zero until set.
    /// </summary>
    internal int [] Costs;
    internal bool IsFlagged;
    public PriceHolder()
    {
        Costs = new int[3];
        IsFlagged = false;
    }
}

class ObjectPair
{
    internal object First;
    internal object Second;
    public ObjectPair()
    {
    }
}
/// <summary>
/// The request carries no form fields, only the path player/logout/.
/// </summary>
class LogoutPacket : Packet
{
    internal LogoutPacket()
    {
    }
    public void Dispose()
    {
    }
    internal override string GetAddUrl()
    {
        return "player/logout/";
    }
}
class SkillEventArgs : EventArgs
{
    public SkillID skillID;
    public bool IsUp;
}
partial class CraftHeroScreen : ScreenBase
{
    internal static int InstanceCount = 0;
    private Dictionary<ERace, List<int>> BadgesDictionary;
    /// <summary>
    /// Null until Init gives it five zeroed slots.
    /// </summary>
    private int[] tmpFreeChangeDragonTypeIndex;
    private String krdescription = String.Empty;
    /// <summary>
    /// The badge map is created here and again in Init, so every Init starts from an empty map.
    /// </summary>
    public CraftHeroScreen()
    {
        BadgesDictionary = new Dictionary<ERace, List<int>>();
        scrollPosition = Vector2.zero;
    }
    protected override bool IsContainsHelpBtn()
    {
        return (false);
    }
    internal override void Reinit()
    {
    }
    internal override bool IsPossibleScreenForDragonIntro()
    {
        return (false);
    }
    /// <summary>
    /// An inactive view is reactivated and sent InitData before CloseLogin, so the handler receives
    /// CloseLogin on an initialised object. The screen returns false in both cases.
    /// </summary>
    internal override bool Close(EventHandler clb, bool exit)
    {
        if(m_ScreenGameObject.active == false)
        {
            TransformTools.SetActiveRecursively(m_ScreenGameObject.gameObject, true);
            m_ScreenGameObject.SendMessage("InitData");
        }
        m_ScreenGameObject.SendMessage("CloseLogin");
        return false;
    }
    protected override bool IsContainsBackBtn()
    {
        return false;
    }
    protected override float GetTimeFadeIn()
    {
        return 3.0f;
    }
    internal override EScreenID ScreenID
    {
        get
        {
            return (EScreenID.craft_hero);
        }
    }
    internal override void Draw()
    {
        base.Draw();
    }
    internal override int GetStartStepTutorial(int step)
    {
        int ret = -1;
        return (ret);
    }
    /// <summary>
    /// With no character yet, the HUD is created. Otherwise the existing character is hidden while
    /// a hero is being made.
    /// </summary>
    internal override void Init(object state)
    {
        if (World.GetCharacter() == null)
            World.CreateHud();
        else
            World.GetCharacter().SetState(ViewVisibilityMode.hide);
        // The view is loaded before the description is read, so OnHeroCreated is wired as soon as
        // the screen exists.
        InitInterface();

        krdescription = m_Char.GetKingCritterDescription();
        int countpar = 5;
        tmpFreeChangeDragonTypeIndex = new int[countpar];
        BadgesDictionary = new Dictionary<ERace, List<int>>();
    }
    /// <summary>
    /// The view is destroyed and the field set to null, so a later check on m_ScreenGameObject sees
    /// no stale object. Sprite animations are cleared with it.
    /// </summary>
    protected override void OnDestroy()
    {
        UnityEngine.Object.Destroy(m_ScreenGameObject);
        m_ScreenGameObject = null;
        SpriteAnimationUtility.DeleteAnimation();
    }

    private Vector2 scrollPosition;

    /// <summary>
    /// Loads the hero creation view (HeroCreateHandler with Create on).
    /// </summary>
    private void InitInterface()
    {
        // The GUI object is registered under ScreenIDStr.
        m_ScreenGameObject = World.LoadGuiObject("GUIInterface/GUICraftHero", ScreenIDStr, false);
        m_ScreenGameObject.GetComponent<HeroCreateHandler>().Init(true, new EventHandler(OnHeroCreated));
    }

    /// <summary>
    /// The new hero is registered: the game starts as for a hero that logs in, with the prices,
    /// the mansion and the items, and opens on the village.
    /// </summary>
    private void OnHeroCreated(object sender, EventArgs e)
    {
        // ScreenToSend is village only around the queue call. Resetting it to invalid right after
        // means packets built later read invalid again.
        Packet.ScreenToSend = EScreenID.village;
        // The prices request goes first, and LoginHandler.SendInitRequest runs as its callback, so
        // the init requests follow only after it.
        ServerHandler.QueuePacket(new PricesPacket(), new EventHandler(LoginHandler.SendInitRequest));
        Packet.ScreenToSend = EScreenID.invalid;
    }
    
}
class ClientErrorPacket : Packet
{
    internal ClientErrorPacket(string error_msg)
    {
        // Each error report carries the client version next to the message.
        m_form.AddField("version", ServerHandler.ClientVersion);
        m_form.AddField("data", error_msg);
    }
    internal override string GetAddUrl()
    {
        return "log_client_error/";
    }
}
class HandlerPair : EventArgs { internal EventHandler FirstHandler, SecondHandler; }
/// <summary>
/// Holds one static lookup table of display strings shared by every caller. The static constructor
/// creates it empty.
/// </summary>
class TextTable
{
    static private Dictionary<String, String> KR_ViewLanguage;
    public TextTable()
    {
    }
    static TextTable()
    {
        KR_ViewLanguage = new Dictionary<string, string>();
    }
    /// <summary>
    /// Keys are compared in lower case, so "Title" and "title" find the same entry. A null name
    /// throws at ToLower.
    /// </summary>
    internal static String Translate(String name)
    {
        name = name.ToLower();
        // The table is filled lazily on the first lookup that finds it empty.
        if (KR_ViewLanguage.Count == 0)
        {
            Init();
        }
        if (KR_ViewLanguage.ContainsKey(name))
        {
            return KR_ViewLanguage[name];
        }
        else
        {
            // On a miss Init runs once more and the lookup is retried. A name still missing gives
            // String.Empty rather than null.
            Init();
            if (KR_ViewLanguage.ContainsKey(name))
            {
                return KR_ViewLanguage[name];
            }
            else
            {
                return String.Empty;
            }
        }
    }
    static void Init()
    {
    }
}
partial class FacebookAuthInfo : AuthSysInfo
{
    private String facebook_token;
    internal FacebookAuthInfo(EventHandler ev)
        : base(ev)
    {
        facebook_token = String.Empty;
    }
    /// <summary>
    /// Built from a decoded key-value map. Without the FACEBOOK_TOKEN key the token stays empty,
    /// and a non-string value there makes the cast throw.
    /// </summary>
    internal FacebookAuthInfo(Dictionary<String, object> dic)
        : base(null)
    {
        facebook_token = String.Empty;
        if (dic.ContainsKey(FACEBOOK_TOKEN))
            SetFacebookToken((String)dic[FACEBOOK_TOKEN]);
    }
    internal String GetFacebookToken()
    {
        return (facebook_token);
    }
    /// <summary>
    /// A null token is kept as empty, so IsEmpty and Save always see a string.
    /// </summary>
    internal void SetFacebookToken(String token)
    {
        facebook_token = (token == null) ? String.Empty : token;
    }
    internal override AuthProvider m_AuthType
    {
        get
        {
            return (AuthProvider.fb);
        }
    }
    /// <summary>
    /// A token set to null or empty counts as no login data.
    /// </summary>
    internal override bool IsEmpty()
    {
        return (GetFacebookToken() == String.Empty);
    }
    /// <summary>
    /// For token abc the result is { "auth_type":"fb","facebook_token":"abc"}, the shape that
    /// AuthManager.Load reads back per entry.
    /// </summary>
    internal override String Save()
    {
        String prms;
        prms = "{ \"auth_type\":";
        prms += "\""+ m_AuthType.ToString()+"\"";
        prms += ",";
        prms += "\"facebook_token\":\"" + (GetFacebookToken()) + "\"";
        prms += "}";
        return (prms);
    }
    /// <summary>
    /// The token is URL-escaped, so characters such as &amp; or = in it cannot split the query. The
    /// result starts with &amp;type=fb&amp;access_token=.
    /// </summary>
    internal override String GetConnectionString()
    {
        return ("&type=" + m_AuthType.ToString() + "&access_token=" + WWW.EscapeURL(GetFacebookToken()));
    }
    /// <summary>
    /// A new map is built on every call, so a caller changing it does not touch the stored token.
    /// </summary>
    internal override Dictionary<String, String> GetParametrs()
    {
        Dictionary<String, String> parametrs;
        parametrs = new Dictionary<String, String>();
        parametrs.Add(FACEBOOK_TOKEN, GetFacebookToken());
        return (parametrs);
    }
    /// <summary>
    /// A map without the token key clears the token instead of keeping the old one.
    /// </summary>
    internal override void SetParametrs(Dictionary<String, String> prms)
    {
        if (prms.ContainsKey(FACEBOOK_TOKEN))
        {
            SetFacebookToken(prms[FACEBOOK_TOKEN]);
        }
        else
        {
            SetFacebookToken(String.Empty);
        }
    }
}
partial class MansionScreen : ScreenBase
{
    int tmpLabel;
    /// <summary>
    /// The saved panel page and scene part from the state. It stays non-null only from LoadScene
    /// until the first OnAddBuilding, or until LoadScene finds the part is not one of the four.
    /// </summary>
    ScorePoint m_KR_AuthPanel;
    internal MansionScreen()
    {

    }
    /// <summary>
    /// AddEvent belongs to the LevelObject type, so it keeps this screen's handler until it is
    /// removed here.
    /// </summary>
    protected override void OnDestroy()
    {
        LevelObject.AddEvent -= OnAddBuilding;
    }
    protected override bool IsContainsHelpBtn()
    {
        return (false);
    }
    protected override bool IsContainsBackBtn()
    {
        return (false);
    }
    internal override ViewVisibilityMode GetHudState()
    {
        return ViewVisibilityMode.avatar;
    }
    /// <summary>
    /// The current panel page is saved so that LoadScene can scroll back to it when this state is
    /// passed in.
    /// </summary>
    internal override object GetState()
    {
        ScorePoint pars = new ScorePoint();
        pars.Point = UIDraggablePanel.mCurrentScreen;
        return (pars);
    }
    internal override EScreenID ScreenID
    {
        get
        {
            return (EScreenID.mansion);
        }
    }
    internal override int GetStartStepTutorial(int step)
    {
        // Tutorial entry is step 33, while IsPossibleTutorStep accepts only steps 34 to 36.
        return (33);
    }
    protected override bool IsPossibleTutorStep(int step)
    {
        switch (step)
        {
            case 34:
            case 35:
            case 36:
                return (true);
            default:
                return ( false);
        }
    }
    /// <summary>
    /// The scene handler is told to close by message when present. The screen reports true either
    /// way.
    /// </summary>
    internal override bool Close(EventHandler clb, bool exit)
    {
        if (m_ScreenGameObject != null)
        {
            SceneHandler tmp = m_ScreenGameObject.GetComponent<SceneHandler>();
            if (tmp != null)
            {
                tmp.SendMessage("Close");
            }
        }
        return (true);
    }

    /// <summary>
    /// A paused scene kept in World.SceneObject is reused, unless the dialog was opened from the
    /// village. In that case it is destroyed and the mansion prefab is loaded again. A ScorePoint
    /// state then restores the panel page and may queue an upgrade window.
    /// </summary>
    internal void LoadScene(object state)
    {
        if (World.GetCharacter() == null)
            World.CreateHud();
        else
            World.GetCharacter().SetState(ViewVisibilityMode.avatar);
        World.GetCharacter().InitCounter();

        // Coming back from a dialog opened on the village, the kept scene object is not the
        // mansion. It is destroyed, so the next test fails and a fresh mansion is loaded.
        if (World.SceneObject != null && World.IsPaused == true && World.ScreenBeforeDialog == EScreenID.village)
        {
            if (World.UseDebugLog)
            {
                Debug.LogWarning("########################## Destroy !!!!!!!!!!!!!!!!!!!!");
            }
            UnityEngine.Object.Destroy(World.SceneObject);
            World.SceneObject = null;
        }
        World.ScreenBeforeDialog = EScreenID.mansion;
        // Reuse path: the kept scene is reactivated, and its arrows and buildings are told to
        // reinit, because their state may have changed while paused.
        if (World.IsPaused == true && World.SceneObject != null)
        {
            m_ScreenGameObject = World.SceneObject;
            TransformTools.SetActiveRecursively(m_ScreenGameObject.gameObject, true);

            
            // A culling mask of -1 makes the main camera draw every layer again.
            Camera.mainCamera.cullingMask = -1;
            m_ScreenGameObject.BroadcastMessage("ReinitArrows");
            m_ScreenGameObject.BroadcastMessage("InitLevelBuildings");
            World.SetTransitionVisible(false);
            BaseScreenHandler.RefreshMusicStatic();
            if (World.UseDebugLog) { Debug.LogWarning("############################   INIT MAns"); }
        }
        else
        {
            m_ScreenGameObject = World.LoadGuiObject("GUIInterface/GUIMansion_new", PanelNames.GetMansion(), false);
            m_ScreenGameObject.layer = LayerMask.NameToLayer("Mansion");

            // The new scene is stored so that a later pause and return can reuse it instead of
            // loading again.
            World.SceneObject = m_ScreenGameObject; 
            if (World.UseDebugLog) { Debug.LogWarning("############################   Load MAns"); }
            Camera.mainCamera.cullingMask = -1;
        }
        SceneHandler tmp = m_ScreenGameObject.GetComponent<SceneHandler>();
        // The page is restored only when the scene handler has a panel. Otherwise m_KR_AuthPanel
        // is kept but no building event is subscribed.
        if (state != null && state is ScorePoint)
        {
            m_KR_AuthPanel = (ScorePoint)state;
            if (tmp != null && tmp.ScenePanel != null)
            {
                UIDraggablePanel.mCurrentScreen = m_KR_AuthPanel.Point;
                tmp.ScenePanel.SetCurrentScreen(m_KR_AuthPanel.Point, true);
                // The saved window waits for the buildings to be added, since OnAddBuilding opens
                // it from this event.
                LevelObject.AddEvent += OnAddBuilding;
                bool isScreenIDCorrect = false;
                if (m_KR_AuthPanel.Screen == EScreenID.road)
                {
                    isScreenIDCorrect = true;
                }
                else if (m_KR_AuthPanel.Screen == EScreenID.stable)
                {
                    isScreenIDCorrect = true;
                }
                else if (m_KR_AuthPanel.Screen == EScreenID.landscape)
                {
                    isScreenIDCorrect = true;
                }
                else if (m_KR_AuthPanel.Screen == EScreenID.wall)
                {
                    isScreenIDCorrect = true;
                }
                // Only wall, road, landscape or stable keep a pending window. Any other saved
                // screen drops it, so OnAddBuilding just unsubscribes.
                if (!isScreenIDCorrect)
                    m_KR_AuthPanel = null;
            }
        }

    }
    /// <summary>
    /// An open upgrade window answers first, then the scene handler. The screen's own id as an int
    /// is the fallback.
    /// </summary>
    internal override int GetHelpID()
    {
        if (m_UpdateWnd != null)
        {
            return m_UpdateWnd.GetHelpID();
        }
        if (m_ScreenGameObject != null)
        {
            SceneHandler tmp = m_ScreenGameObject.GetComponent<SceneHandler>();
            if (tmp != null)
            {
                return tmp.GetHelpID();
            }
        }
        return (int)ScreenID;
    }
    /// <summary>
    /// The wall, road, landscape and stable are parts of the mansion scene rather than screens of
    /// their own.
    /// </summary>
    internal static bool IsScenePart(EScreenID id)
    {
        return id == EScreenID.wall || id == EScreenID.road || id == EScreenID.landscape || id == EScreenID.stable;
    }

    /// <summary>
    /// Opens the upgrade window of a part of the scene over the mansion; location is the panel page
    /// to come back to (-1 for none). One window at a time.
    /// </summary>
    internal void ShowUpdateWnd(EScreenID id, int location)
    {
        // While a window is open, further requests are ignored rather than stacked.
        if (m_UpdateWnd != null)
        {
            return;
        }
        m_UpdateWnd = new BuildingWindowController(id, new EventHandler(OnUpdateWndClosed), location, null);
    }

    /// <summary>
    /// The window is deleted and the field cleared, which lets the next ShowUpdateWnd open a new
    /// one.
    /// </summary>
    private void OnUpdateWndClosed(object sender, EventArgs e)
    {
        if (m_UpdateWnd != null)
        {
            m_UpdateWnd.Delete(true);
            m_UpdateWnd = null;
        }
    }

    /// <summary>
    /// The scene's buildings are in place: a saved part of the scene gets its window once.
    /// </summary>
    private void OnAddBuilding(object sender, EventArgs e)
    {
        // Unsubscribing first makes the handler run once per LoadScene even if more buildings are
        // added.
        LevelObject.AddEvent -= OnAddBuilding;
        if (m_KR_AuthPanel != null)
        {
            ShowUpdateWnd(m_KR_AuthPanel.Screen, m_KR_AuthPanel.Point);
            m_KR_AuthPanel = null;
        }
    }

    internal override void Init(object state)
    {
        LoadScene(state);
        World.ScreenBeforeDialog = EScreenID.mansion;
        // The resource handler is set to the mansion after the scene has loaded.
        ResourceHandler.SetScreenId(EScreenID.mansion);
        // Tutorial handling runs only while the MANSION part of the active action is pending.
        if (World.ActiveAction.IsPartPending("MANSION"))
        {
               // The flag is inverted twice, so the tutorial step starts only while TUTOR_CANCEL is
               // clear, the tutorial not cancelled.
               bool tutor_cancel = !World.ActiveAction.IsPartPending(TutorialFlags.TUTOR_CANCEL.ToString());
            if (!tutor_cancel)
            {
                m_Char.SetIsActive(true);
                World.StartTutorialStep(34u);
            }
                

        }
    }
}
/// <summary>
/// Keeps one AuthSysInfo record per login method and the current method. Every change made through
/// AddProvider, SetCurrentType or RemoveProvider is saved to PlayerPrefs and reported to the static
/// listeners.
/// </summary>
class AuthManager
{
    /// <summary>
    /// AuthProvider.count stands for no current method, both at start and after clearVars.
    /// </summary>
    private AuthProvider m_AuthType;
    internal String userId;
    internal String userName;
    internal String userEmail;
    internal Dictionary<AuthProvider, AuthSysInfo> providers;
    // Set by the web hand-off (InitScreen.ServerUrl / ConnectionParametr).
    internal String m_ServerProfileUrl;
    internal String SessionKeyParametr;
    /// <summary>
    /// Static, so listeners are shared by every AuthManager instance.
    /// </summary>
    static private EventHandler OnLoadKR; 
    public AuthManager()
    {
        m_AuthType = AuthProvider.count;
        userId = String.Empty;
        userName = String.Empty;
        userEmail = String.Empty;
        providers = new Dictionary<AuthProvider, AuthSysInfo>();
        m_ServerProfileUrl = String.Empty;
        SessionKeyParametr = String.Empty;
    }
    static AuthManager()
    {
    }
    /// <summary>
    /// Counts as empty when the current method has no record, or when its record reports empty.
    /// </summary>
    internal bool IsEmpty()
    {
        if (providers.ContainsKey(m_AuthType))
        {
            return (providers[m_AuthType].IsEmpty());
        }
        else
        {
            return (true);
        }
    }
    internal Dictionary<String, String> GetParametrs()
    {
        return (GetParametrs(m_AuthType));
    }
    /// <summary>
    /// An unknown method gives a new empty map rather than null.
    /// </summary>
    internal Dictionary<String, String> GetParametrs(AuthProvider tp)
    {
        if (providers.ContainsKey(tp))
        {
            return (providers[tp].GetParametrs());
        }
        else
        {
            return (new Dictionary<String, String>());
        }
    }
    internal String GetConnectionString()
    {
        if (providers.ContainsKey(m_AuthType))
        {
            return (providers[m_AuthType].GetConnectionString());
        }
        else
        {
            return (String.Empty);
        }
    }
    internal bool HasProvider(AuthProvider tp)
    {
        bool result = providers.ContainsKey(tp);
        return (result);
    }
    /// <summary>
    /// A method with no record is ignored, but Save still rewrites AUTH_DATA. Listeners are not
    /// told.
    /// </summary>
    internal void SetParametrs(AuthProvider tp, Dictionary<String, String> prms)
    {
        if (providers.ContainsKey(tp))
        {
            providers[tp].SetParametrs(prms);
        }
        Save();
    }
    internal AuthProvider CurrentType()
    {
        return (m_AuthType);
    }
    // The same current provider under the names other files ask for it by.
    internal AuthProvider GetProvider()
    {
        return (CurrentType());
    }
    internal AuthProvider GetCurrentProvider()
    {
        return (CurrentType());
    }
    /// <summary>
    /// The build's referer from the config (ServerHandler.Referer), sent as "ref" on hero creation
    /// when no install referral is known; empty when the config names none.
    /// </summary>
    internal String ConfigReferer
    {
        get
        {
            return (ServerHandler.Referer == EReferer.invalid) ? String.Empty : ServerHandler.Referer.ToString();
        }
    }
    /// <summary>
    /// Number of attached login methods other than guest; the last one can't be refused.
    /// </summary>
    internal int GetAttachedProviderCount()
    {
        // For guest, fb and mail attached the result is 2. For guest alone it is 0.
        int count = providers.Count;
        if (providers.ContainsKey(AuthProvider.guest))
        {
            count--;
        }
        return (count);
    }
    /// <summary>
    /// Forgets every stored login method and the current one. The caller saves by setting a new
    /// current type.
    /// </summary>
    internal void clearVars()
    {
        // Neither saving nor notifying happens here.
        providers.Clear();
        m_AuthType = AuthProvider.count;
        userId = String.Empty;
        userName = String.Empty;
        userEmail = String.Empty;
    }
    /// <summary>
    /// Drops the stored record of tp whatever else is attached.
    /// </summary>
    internal void RemoveType(AuthProvider tp)
    {
        RemoveProvider(tp, true);
    }
    /// <summary>
    /// Replaces the record of tp with an empty one, so its parameters are cleared and a following
    /// SetParametrs has a record to fill.
    /// </summary>
    internal void ResetParams(AuthProvider tp)
    {
        // AuthSysInfo.Get returning null leaves the old record in place. Otherwise AddProvider
        // saves and notifies.
        AuthSysInfo info = AuthSysInfo.Get(tp, new Dictionary<String, object>());
        if (info != null)
        {
            AddProvider(tp, info);
        }
    }
    /// <summary>
    /// Listeners told whenever the stored login data or the current method changes.
    /// </summary>
    internal static void AddStateChanged(EventHandler value)
    {
        OnLoadKR += value;
    }
    internal static void RemoveStateChanged(EventHandler value)
    {
        OnLoadKR -= value;
    }
    internal static void AddTypeChangedHandler(EventHandler value)
    {
        AddStateChanged(value);
    }
    internal static void RemoveTypeChangedHandler(EventHandler value)
    {
        RemoveStateChanged(value);
    }
    /// <summary>
    /// With fb current and two records, the result is { "auth_type":"fb", "attached":[{…},{…}]},
    /// one fragment from each record's Save.
    /// </summary>
    internal void Save()
    {
        String tmpStr = "{ \"auth_type\":\"" + m_AuthType + "\", \"attached\":[";
        int count = 0;
        foreach (var vr in providers)
        {
            tmpStr += vr.Value.Save();
            // A comma goes after every fragment but the last. With 3 records, commas follow the
            // entries counted 0 and 1.
            if (count < providers.Count - 1)
            {
                tmpStr += ",";
            }
            count++;
        }
        tmpStr += "]}";
        // PlayerPrefs.Save writes the change to disk at once instead of waiting for the
        // application to quit.
        PlayerPrefs.SetString("AUTH_DATA", tmpStr);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Merges stored records into the current map: stored types replace existing ones, and records
    /// that were never stored stay. An empty or missing AUTH_DATA changes nothing.
    /// </summary>
    internal void Load()
    {
        String tmpStr = PlayerPrefs.GetString("AUTH_DATA", String.Empty);
        if (tmpStr != String.Empty)
        {
            Dictionary<String, object> pars = (Dictionary<String, object>)MiniJSON.JsonDecode(tmpStr);
            if (pars.ContainsKey("auth_type"))
            {
                // An unknown or misspelled type name becomes AuthProvider.count, meaning no
                // current method.
                m_AuthType = ParseAuthType((String)pars["auth_type"]);
            }
            if (pars.ContainsKey("attached"))
            {
                ArrayList list = (ArrayList)pars["attached"];
                if (list != null && list.Count > 0)
                {
                    foreach (object item in list)
                    {
                        Dictionary<String, object> parItem = (Dictionary<String, object>)item;
                        if (parItem.ContainsKey("auth_type"))
                        {
                            AuthProvider type_ = ParseAuthType((String)parItem["auth_type"]);
                            // Entries whose type fails to parse still go to AuthSysInfo.Get as
                            // count. Only a non-null result is kept.
                            AuthSysInfo authSys = AuthSysInfo.Get(type_, parItem);
                            if (authSys != null)
                            {
                                if (providers.ContainsKey(type_))
                                {
                                    providers[type_] = authSys;
                                }
                                else
                                {
                                    providers.Add(type_, authSys);
                                }
                            }
                        }
                    }
                }
            }
        }
        // Listeners are told even when nothing was stored.
        if (OnLoadKR != null)
        {
            OnLoadKR(null, null);
        }
    }
    /// <summary>
    /// Enum.Parse is case-sensitive here, so "fb" gives fb while "FB" throws and is caught. An
    /// unknown or null name gives AuthProvider.count.
    /// </summary>
    AuthProvider ParseAuthType(String str)
    {
        try
        {
            AuthProvider retTyp = (AuthProvider)Enum.Parse(typeof(AuthProvider), str);
            return (retTyp);
        }
        catch (Exception)
        {
        }
        return (AuthProvider.count);
    }
    /// <summary>
    /// A method not yet attached gets an empty record through AddProvider, which saves and
    /// notifies. In that case listeners hear twice, once there and once below.
    /// </summary>
    internal void SetCurrentType(AuthProvider tp)
    {
        m_AuthType = tp;
        if (!providers.ContainsKey(tp))
        {
            AuthSysInfo KInfo = AuthSysInfo.Get(tp, new Dictionary<String, object>());
            AddProvider(tp, KInfo);
        }
        else
        {
            Save();
        }
        if (OnLoadKR != null)
        {
            OnLoadKR(null, null);
        }
    }
    /// <summary>
    /// Adding a type that is already there replaces its record, so each method has at most one
    /// record.
    /// </summary>
    internal void AddProvider(AuthProvider tp, AuthSysInfo inf)
    {
        if (providers.ContainsKey(tp))
        {
            providers[tp] = inf;
        }
        else
        {
            providers.Add(tp, inf);
        }
        Save();
        if (OnLoadKR != null)
        {
            OnLoadKR(null, null);
        }
    }
    /// <summary>
    /// Without force, guest and count are never removed. Otherwise tp is removed only while more
    /// than one non-guest provider remains. When the current provider goes away, the first
    /// remaining key becomes current. Called without force, as the user table does, it is false.
    /// </summary>
    internal void RemoveProvider(AuthProvider tp, bool force = false)
    {
        if (force == false)
        {
            if (tp == AuthProvider.count || tp == AuthProvider.guest)
            {
                return;
            }
        }
        // count is never a real method, so even a forced removal stops here.
        if (tp == AuthProvider.count)
        {
            return;
        }
        int count = providers.Count;
        if (providers.ContainsKey(AuthProvider.guest))
        {
            count--;
        }
        // && binds before ||, so force removes tp unconditionally. Otherwise there must be at
        // least two non-guest records. With guest, fb and mail, removing fb gives count 2 and
        // succeeds. With guest and fb only, count is 1 and fb stays.
        if (count > 1 && providers.ContainsKey(tp) || force == true)
        {
            providers.Remove(tp);
        }
        // When the current method is gone, the first key the dictionary enumerator yields becomes
        // current. If no records remain, m_AuthType keeps the removed value.
        if (tp == m_AuthType && !providers.ContainsKey(tp))
        {
            System.Collections.IEnumerator rator = (System.Collections.IEnumerator)providers.GetEnumerator();
            if (rator != null && rator.MoveNext())
            {
                KeyValuePair<AuthProvider, AuthSysInfo> element = (KeyValuePair<AuthProvider, AuthSysInfo>)rator.Current;
                m_AuthType = element.Key;
            }
        }
        Save();
        Dictionary<String, String> parametrs = GetParametrs(AuthProvider.mail);
        if (OnLoadKR != null)
        {
            OnLoadKR(null, null);
        }
    }
}
/// <summary>
/// Measures frames per second over half-second windows of real time and draws it with the client
/// version in a bottom-left box.
/// </summary>
class FpsCounter
{
    float updateInterval;
    float previus;
    int frames;
    float fps;
    private Rect rect_3;
    private Rect rect_2;
    private Rect rect;
    private String fpsStr;
    private String verstr;
    public FpsCounter()
    {
        updateInterval = 0.5f;
        rect = new Rect();
        rect_2 = new Rect();
        rect_3 = new Rect();
        fpsStr = String.Empty;
        verstr = String.Empty;
    }
     /// <summary>
     /// Must run before Update so the timing window starts now. Otherwise the first reading
     /// averages over the time since startup.
     /// </summary>
     internal void Start() 
    {
        verstr = "version: " + ServerHandler.ClientVersion;
        // The box is 20% of the base window wide and 10% high, placed at its bottom. On a 1000×800
        // window that is 200×80 at y = yMax − 80.
        float width = 20 * World.BaseWindowRect.width / 100;
        float height = 10 * World.BaseWindowRect.height / 100;
        rect = new Rect(0, World.BaseWindowRect.yMax - height, width, height);
        previus = Time.realtimeSinceStartup;
        frames = 0;
        width = 20 * World.BaseWindowRect.width / 100;
        height = 10 * World.BaseWindowRect.height / 100;
        rect_2 = new Rect(0, World.BaseWindowRect.yMax - height, width, height - 20);
        previus = Time.realtimeSinceStartup;
        frames = 0;
        width = 20 * World.BaseWindowRect.width / 100;
        height = 10 * World.BaseWindowRect.height / 100;
        rect_3 = new Rect(0, World.BaseWindowRect.height - height, width, height - 10);
        previus = Time.realtimeSinceStartup;
        frames = 0;
    }
   internal void Draw()
    {
        if (Event.current.type == EventType.Repaint)
        {
            GUI.BeginGroup(rect);
            GUI.Label(new Rect(0, 20, rect.width, 20), fpsStr);
            GUI.Label(new Rect(0, 0, rect.width, 20), verstr);
            GUI.EndGroup();
        }
    }
    internal void Update()
    {
            frames++;
            // realtimeSinceStartup ignores Time.timeScale, so slowed or paused game time does not
            // skew the rate.
            float time = Time.realtimeSinceStartup;
            if (time > previus + updateInterval)
            {
                // 30 frames over 0.52 s gives 57.69. The counter and window start are then reset.
                fps = frames / (time - previus);
                frames = 0;
                previus = time;
               
            }
            // The text is rebuilt every call but shows the last completed measurement with two
            // decimals.
            fpsStr = " fps: " + fps.ToString("f2");
    }
}
class ItemEventArgs : EventArgs
{
    public Item m_Item;
    internal ItemEventArgs(Item it)
    {
        m_Item = it;
    }
}
class CageScreen : ScreenBase
{
    public CageScreen()
    {
    }
    internal override EScreenID ScreenID
    {
        get
        {
            return (EScreenID.cage);
        }
    }
    internal override int GetStartStepTutorial(int step)
    {
        return (-1);
    }
    internal override void Init(object state)
    {
        // The building window closes through OnBackClick. -1 means no panel page to return to.
        m_UpdateWnd = new BuildingWindowController(ScreenID, new EventHandler(OnBackClick), -1, null);
    }
}
class MessageEventArgs : EventArgs
{
    internal string Message;
    internal MessageEventArgs(String msg)
    {
        Message = msg;
    }
}
class StatelessPayload
{
    public StatelessPayload()
    {
    }
}
class ClickBinding
{
    internal GUIJalrizo.ElementBase.ClickEventDelegate ClickHandler;
    internal object Tag;
    public ClickBinding()
    {
    }
}
/// <summary>
/// Currency starts at Ecurrency.count until set. Amount and Quantity start at zero.
/// </summary>
class CurrencyPrice
{
    internal int Amount;
    internal int Quantity;
    internal Ecurrency Currency;
    internal ProcessState Target;
    internal CurrencyPrice()
    {
        Currency = Ecurrency.count;
    }
}
class ArenaScreen : ScreenBase
{
    public ArenaScreen()
    {
    }
    internal override bool IsSendBlank()
    {
        return (false);
    }
    internal override EScreenID ScreenID
    {
        get
        {
            return (EScreenID.arena);
        }
    }
    internal override void OnTutorClose()
    {
        if (m_ScreenGameObject != null)
        {
            m_ScreenGameObject.SendMessage("OnTutorClose");
        }
    }
    internal override int GetStartStepTutorial(int step)
    {
        // The tutorial enters at step 23, the only step the screen accepts.
        return (23);
    }
    protected override bool IsPossibleTutorStep(int step)
    {
        switch (step)
        {
            case 23:
                {
                    return (true);
                }
        }
        return (false);
    }
    internal override void Init(object state)
    {
        // When the fight_timer check on TimerService returns false, Init returns without loading
        // the arena view.
        if (World.Instance.TimerService.Is_K_Contains_samples(ETimer.fight_timer, false) == false)
        {
            return;
        }
        World.UpdateWindowState(ViewVisibilityMode.back);
        m_ScreenGameObject = World.LoadGuiObject("GUIArena", PanelNames.GetArena(), false);
        m_ScreenGameObject.GetComponent<ArenaHandler>().Init();
    }
}
class AlchemyRoomScreen : ScreenBase
{
    public AlchemyRoomScreen()
    {
    }
    internal override bool IsSendBlank()
    {
        return (false);
    }
    protected override bool IsContainsHelpBtn()
    {
        return (false);
    }
    internal override int GetStartStepTutorial(int step)
    {
        return (-1);
    }
    protected override bool IsPossibleTutorStep(int step)
    {
        return (false);
    }
    internal override EScreenID ScreenID
    {
        get
        {
            return (EScreenID.alchemy_room);
        }
    }
    internal override void Init(object state)
    {
        World.UpdateWindowState(ViewVisibilityMode.back);
        // Only the GUI prefab is loaded. No handler is initialised here.
        m_ScreenGameObject = World.LoadGuiObject("GUIInterface/GUIAlchemyRoom", PanelNames.GetAlchemyRoom(), false);
    }
}
class PendingRequest
{
    internal Packet Request;
    /// <summary>
    /// False until set, as for any bool field.
    /// </summary>
    internal bool IsSent;
    public PendingRequest()
    {
    }
}
class ForecastPacket : Packet
{
    internal ForecastPacket(int opponent_id)
    {
        // The opponent id is sent as an integer field named id.
        m_form.AddIntField("id", opponent_id);
    }
    internal override string GetAddUrl()
    {
        return "fight/forecast/";
    }
    internal override string GetModelName()
    {
        return "forecast_result";
    }
}
partial class GoldenMineScreen : ScreenBase
{
    internal GoldenMineScreen()
    {
        // Each level change of the character refreshes the mine window through OnChangeChar.
        m_Char.AddLevelSet(new IntHandler(OnChangeChar));
    }
    protected override void OnDestroy()
    {
        // A new delegate for the same method and target compares equal to the one added in the
        // constructor.
        m_Char.RemoveLevelSet(new IntHandler(OnChangeChar));
        if (m_UpdateWnd != null)
        {
            m_UpdateWnd.Delete(true);
        }
    }
    internal override EScreenID ScreenID
    {
        get
        {
            return (EScreenID.golden_mine);
        }
    }
    internal override int GetStartStepTutorial(int step)
    {
        return (-1);
    }
    internal override void CloseDlg(bool escape)
    {
        // The base dialog is closed first, then the building window.
        base.CloseDlg(escape);
        m_UpdateWnd.CloseDlg();
    }
    internal override void Init(object state)
    {
        if (World.GetCharacter() != null)
        {
            World.GetCharacter().SetState(ViewVisibilityMode.back);
        }
        // The window is created on every Init and closes through OnBackClick. -1 means no panel
        // page.
        m_UpdateWnd = new BuildingWindowController(ScreenID, new EventHandler(OnBackClick), -1, null);
    }

    /// <summary>
    /// The character changed, so the building window shows the mine anew.
    /// </summary>
    private void OnChangeChar(int vl)
    {
        if (m_UpdateWnd != null)
        {
            // The window refreshes with this screen as sender and no event data.
            m_UpdateWnd.OnUpdateView(this, null);
        }
    }
}
class RestoreFightsPacket : Packet
{
    internal RestoreFightsPacket()
    {
    }
    internal override string GetAddUrl()
    {
        return "fight/restore_fights";
    }
    internal override string GetModelName()
    {
        return "current_user";
    }
}
class PredicationPriceInfo : PriceBase
{
    public int[] cost;
    internal PredicationPriceInfo(object o)
    {
        // Slots stay zero for missing keys.
        cost = new int[3];
        Dictionary<String, object> pars = (Dictionary<string, object>)o;
        // The data must contain a price map. A missing price key throws.
        Dictionary<String, object> tmpCost = (Dictionary<String, object>)pars["price"];
        if (tmpCost.ContainsKey("money1"))
        {
            cost[0] = GetValue(tmpCost["money1"]);
        }
        if (tmpCost.ContainsKey("money2"))
        {
            cost[1] = GetValue(tmpCost["money2"]);
        }
        // money2 and money3 both go into the second slot. money1 5, money2 3 and money3 2 give
        // cost {5, 5, 0}.
        if (tmpCost.ContainsKey("money3"))
        {
            cost[1] += GetValue(tmpCost["money3"]);
        }
    }
    internal override GameConfigKey Source
    {
        get
        {
            return (GameConfigKey.predication_price);
        }
    }
}
class ConfigPacket : Packet
{
    internal ConfigPacket()
    {
        // The package name, platform and client version go with the request.
        m_form.AddField("package_name", ServerHandler.PackageName);
        m_form.AddField("device_os", World.GetPlatformName());
        m_form.AddField("client_version", ServerHandler.ClientVersion);
    }
    internal override string GetAddUrl()
    {
        return "config/";
    }
    internal override string GetModelName()
    {
        return "config";
    }
}
class FightLogPacket : Packet
{
    internal FightLogPacket(String id)
    {
        // A null or empty id is sent as "0".
        if (id == null || id == String.Empty)
        {
            id = "0";
        }
        m_form.AddField("id", id);
    }
    internal override string GetAddUrl()
    {
        return "v1/fight/attack/";
    }
    internal override string GetModelName()
    {
        return "fight_log";
    }
}
