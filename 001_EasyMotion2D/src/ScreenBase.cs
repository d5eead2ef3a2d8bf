/*
 * Base for every game screen. The constructor caches the character, runs PostCtor (fade-in and
 * help button), logs an analytics app view and starts a timer that OnDestroy reports. Each screen
 * keeps a stack of modal dialog objects: AddDialog pushes, Escape and key input go to the top
 * entry, and Destroy tears down the dialogs, the update window, the listeners and the scene and
 * screen objects in a fixed order. GetScreenByID is the factory that maps an EScreenID to a screen
 * instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GUIJalrizo;
using UnityEngine;

abstract class ScreenBase
{
    private bool dbg = false;

    protected float m_CurrTimeFideIn; //таймер fade in анимации
    protected bool m_UseFadeIn; //использовать fade in анимацию?
    /// <summary>
    /// Opaque black; PostCtor sets the same value again.
    /// </summary>
    protected Color m_ColorFadeIn = new Color(0f, 0f, 0f, 1f);

    internal static bool m_LockDlg;


    private bool m_EnableFinalizeFadeIn = true;

    /// <summary>
    /// Modal dialogs for this screen, with the newest (topmost) last. Entries turn null once Unity
    /// has destroyed their objects, and RefreshList and ContainsOpenedDialogs prune them.
    /// </summary>
    private List<GameObject> m_ListModal = new List<GameObject>();

    private Texture2D m_FadeInTexture;

    private static Queue<int> RemoveQueue = new Queue<int>();

    /// <summary>
    /// Named click bindings; GetCallBackWrap returns null for an unknown name.
    /// </summary>
    protected Dictionary<string, ClickBinding> m_CallBackWraps = new Dictionary<string, ClickBinding>();
    /// <summary>
    /// Named handlers run by CallFunc; an unknown name does nothing.
    /// </summary>
    protected Dictionary<string, EventHandler> m_CallFuncs = new Dictionary<string, EventHandler>();
    internal bool m_WndFront = true;
    internal MansionNavigator m_Interior;

    protected CharacterInfo m_Char;

    internal static event EventHandler m_ShowsDlgChanged;

    /// <summary>
    /// Read inside the base constructor, before a subclass constructor body runs, so an override
    /// must not depend on subclass fields.
    /// </summary>
    internal abstract EScreenID ScreenID
    {
        get;
    }

    /// <summary>
    /// Tutorial step to fall back to when GetSafeStepTutor rejects the requested step.
    /// </summary>
    internal abstract int GetStartStepTutorial(int step);

    internal abstract void Init(object state);

    /// <summary>
    /// PostCtor and ScreenID call virtual members while the subclass is only partly built, so their
    /// overrides must work without state set in subclass constructors.
    /// </summary>
    internal ScreenBase()
    {
        // Needs a scene object named "world" that carries a World component; otherwise this line
        // throws.
        m_Char = GameObject.Find("world").GetComponent<World>().Character;
        PostCtor();
        GoogleAnalytics.Instance.TrackAppview(ScreenID);
        // Timing starts at construction and is reported in OnDestroy, so it covers the screen's
        // whole lifetime.
        userTimer = new GAUserTimer("Screen", ScreenID.ToString());

    }

    protected GameObject m_SceneGameObject;
    protected GameObject m_ScreenGameObject;


    private List<ListenerBase> m_listens = new List<ListenerBase>();

    internal bool IsStarted()
    {
        return false;
    }

    internal virtual bool IsPossibleScreenForDragonIntro()
    {
        return true;
    }

  

    internal virtual bool IsPossibleLongBack()
    {
        return true;
    }

    internal virtual ViewVisibilityMode GetHudState()
    {
        return ViewVisibilityMode.back;
    }

    /// <summary>
    /// Walks backwards so that RemoveAt does not shift entries that have not been checked yet.
    /// </summary>
    internal void RefreshList()
    {
        for (int i = m_ListModal.Count - 1; i >= 0; i--)
        {
            if (m_ListModal[i] == null)
            {
                m_ListModal.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Also registers the dialog in DialogManager's global z-order list, as well as in this
    /// screen's stack.
    /// </summary>
    internal void AddDialog(GameObject go)
    {
        m_ListModal.Add(go);

        DialogManager.m_ZOrderList.Add(go);
    }
    /// <summary>
    /// Prunes destroyed entries first, so only dialogs that still exist are counted.
    /// </summary>
    internal bool ContainsOpenedDialogs()
    {
        if (World.UseDebugLog)
        {
            Debug.LogError("ContainsOpenedDialogs  m_ListModal.Count " + m_ListModal.Count);
        }

        for (int i = m_ListModal.Count - 1; i >= 0; i--)
        {
            if (m_ListModal[i] == null)
            {
                m_ListModal.RemoveAt(i);
            }
        }
        return m_ListModal.Count > 0;
    }

    internal virtual void OnTutorClose()
    {
    }

    internal virtual void Reinit()
    {
    }

    internal virtual bool IsSendBlank()
    {
        return true;
    }

    internal virtual bool CanSetScreen()
    {
        return true;
    }

    internal virtual bool IsPossibleChangeScreen(EScreenID screen, bool onlycheck)
    {
        return true;
    }

    internal virtual bool IsUseTransition
    {
        get
        {
            return true;
        }
    }

    Texture2D FadeInTexture
    {
        get
        {
            if (m_FadeInTexture == null)
            {
                CreateFDTxt();
            }
            return m_FadeInTexture;
        }
    }

    public bool UseFadeIn
    {
        get
        {
            return m_UseFadeIn;
        }
    }

    internal string ScreenIDStr
    {
        get
        {
            return (ScreenID).ToString();
        }
    }

    internal GameObject GetScreenGameObject()
    {
        return m_ScreenGameObject;
    }

    internal void ReloadHolder()
    {
    }

    /// <summary>
    /// Expects the scene GameObject as sender; any other sender makes the cast throw. While the
    /// world is paused, the village and mansion screens record themselves and their scene as the
    /// place to return to after the dialog.
    /// </summary>
    protected void OnScreenGameObject(object sender, EventArgs e)
    {
        m_SceneGameObject = (GameObject)sender;

        if (World.IsPaused)
        {
            if (ScreenID == EScreenID.village || ScreenID == EScreenID.mansion)
            {
                World.ScreenBeforeDialog = ScreenID;
                World.SceneObject = m_SceneGameObject;
            }
        }
    }

    /// <summary>
    /// Runs the handler with a null sender and null args, so handlers must not depend on either.
    /// </summary>
    internal void CallFunc(string name)
    {
        if (m_CallFuncs.ContainsKey(name))
        {
            m_CallFuncs[name](null, null);
        }
    }

    internal virtual ClickBinding GetCallBackWrap(string name)
    {
        if (m_CallBackWraps.ContainsKey(name))
        {
            return m_CallBackWraps[name];
        }
        return null;
    }

    internal void ShowDialogs(bool show)
    {
    }

    private void CreateFDTxt()
    {
    }

    /// <summary>
    /// Enables the fade-in with opaque black, takes its duration from GetTimeFadeIn (2 s by
    /// default), and creates the help button only when IsContainsHelpBtn allows it.
    /// </summary>
    private void PostCtor()
    {
        m_UseFadeIn = true;
        m_ColorFadeIn = new Color(0f, 0f, 0f, 1f);

        CreateFDTxt();

        m_CurrTimeFideIn = GetTimeFadeIn();

        if (IsContainsHelpBtn())
        {
            ButtonHelpCreate();
        }
    }

    /// <summary>
    /// Brings the HUD help button in line with this screen; it is skipped when no HUD handler
    /// exists yet.
    /// </summary>
    internal virtual void PostInit()
    {
        if (World.GetHudHandler() != null)
        {
            World.GetHudHandler().SetHelpButtonVisible(IsContainsHelpBtn());
        }
    }

    private void ButtonHelpCreate()
    {
    }

    protected virtual bool IsContainsBackBtn()
    {
        return true;
    }


    /// <summary>
    /// The help button is hidden while the character is active and shown otherwise, including when
    /// there is no character.
    /// </summary>
    protected virtual bool IsContainsHelpBtn()
    {
        if (World.Instance.Character != null && World.Instance.Character.IsActive())
        {
            return false;
        }
        return true;
    }

    protected virtual string GetScreenHelpIcon()
    {
        return "ib_guard_ico";
    }

    protected virtual bool IsPossibleTutorStep(int step)
    {
        return false;
    }

    /// <summary>
    /// A step this screen accepts is returned unchanged; any other is remapped. IsPossibleTutorStep
    /// returns false in the base class, so a screen that does not override it always remaps, e.g.
    /// step 5 becomes GetStartStepTutorial(5).
    /// </summary>
    internal int GetSafeStepTutor(int step)
    {
        if (IsPossibleTutorStep(step))
        {
            return step;
        }
        return GetStartStepTutorial(step);
    }

    internal virtual void Sleep()
    {
        World.StopMusicPlayback();
    }

    internal virtual void WakeUp()
    {

    }

    /// <summary>
    /// An open building update window supplies the help ID. Otherwise the screen's enum value is
    /// used.
    /// </summary>
    internal virtual int GetHelpID()
    {
        if (m_UpdateWnd != null)
        {
            return m_UpdateWnd.GetHelpID();
        }
        return (int)ScreenID;
    }

    protected BuildingWindowController m_UpdateWnd;

    /// <summary>
    /// Plays at full volume (1f). The delegate is passed on to World for the playback callback.
    /// </summary>
    internal void InitMusic(string name, bool loop, AssignDelegate dlg)
    {
        if (World.UseDebugLog)
        {
            Debug.LogError("InitMusic ---- " + name);
        }
        
        World.Instance.PlayMusicWithCallback(name, loop, 1f, dlg);
    }

    internal virtual void Reload()
    {
    }

    internal virtual object GetState()
    {
        return null;
    }

    internal virtual bool Close(EventHandler clb, bool exit)
    {
        return true;
    }

    internal virtual bool IsUseDeviceBackBtn()
    {
        return true;
    }

    /// <summary>
    /// Called near the end of Destroy, after the listeners are deactivated and before the scene
    /// objects are destroyed.
    /// </summary>
    protected virtual void OnDestroy()
    {
        GoogleAnalytics.Instance.TrackTiming(userTimer);
    }

    internal CharacterInfo GetCharacter()
    {
        return m_Char;
    }

    public virtual string GetContent(Dictionary<string, string> dic)
    {
        return string.Empty;
    }

    internal virtual void CreateBackGround()
    {
    }

    internal virtual bool IsShowBackGroundTxt()
    {
        return true;
    }

    internal virtual void UpdateMansion()
    { }

    internal ElementBase GetDlgBtn(string name, int wnd_id)
    {
        return null;
    }

    internal void OnBackClick(object sender, EventArgs e)
    {
        Back(sender, e);
    }

    protected virtual void Back(object sender, EventArgs e)
    {
        World.GoBackScreen();
    }

    /// <summary>
    /// Destroys the objects but leaves the list as it is. Unity finishes the destruction at the end
    /// of the frame; after that the entries compare equal to null and RefreshList or
    /// ContainsOpenedDialogs removes them.
    /// </summary>
    internal void RemoveAllDialogs()
    {
        if (m_ListModal.Count > 0)
        {
            if (World.UseDebugLog)
            {
                Debug.LogWarning("############### RemoveAllDialogs = " + m_ListModal.Count);
            }
            for (int i = m_ListModal.Count - 1; i >= 0; i--)
            {
                var go = m_ListModal[i];
                GameObject.Destroy(go);
            }
        }
    }

    /// <summary>
    /// The topmost dialog first receives OnGlobalBackClick so it can react, then it is taken off
    /// the stack and destroyed. If that entry is already destroyed, the message is skipped but the
    /// entry is still removed.
    /// </summary>
    internal virtual void OnEscapeClick()
    {
        if (m_ListModal.Count > 0)
        {
            var go = m_ListModal[m_ListModal.Count - 1];
            if (go != null)
            {
                go.SendMessage("OnGlobalBackClick", SendMessageOptions.DontRequireReceiver);
            }
            m_ListModal.Remove(go);
            GameObject.Destroy(go);
        }

    }

    /// <summary>
    /// Unlike OnEscapeClick, this only forwards the key to the topmost dialog and leaves it open.
    /// </summary>
    internal void OnKeyClick(KeyCode key)
    {
        if (m_ListModal.Count > 0)
        {
            var go = m_ListModal[m_ListModal.Count - 1];
            if (go != null)
            {
                go.SendMessage("OnGlobalKeyClick", key, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    internal virtual void CloseDlg(bool escape)
    {
    }

    internal static bool isActiveModalDialog
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Builds the message parameters; the building's display name goes under the "building" key.
    /// </summary>
    internal static Dictionary<string, object> GetUpgradeErrorParamsTable(Ecurrency currency, EBuildings bld, PriceHolder check)
    {
        string buildname = World.GetBuildingName(bld);
        Dictionary<string, object> table = new Dictionary<string, object>();

        table.Add("building", buildname);



        return table;
    }

    /// <summary>
    /// Turns the screen into its building and uses the building-based overload.
    /// </summary>
    internal static Dictionary<string, object> GetUpgradeErrorParamsTable(Ecurrency currency, EScreenID id, PriceHolder check)
    {
        EBuildings bld = World.BuildingFromScreen(id);
        return GetUpgradeErrorParamsTable(currency, bld, check);
    }

    /// <summary>
    /// Fade-in length in seconds, read once in PostCtor into m_CurrTimeFideIn.
    /// </summary>
    protected virtual float GetTimeFadeIn()
    {
        return 2f;
    }

    internal void DrawSpecDialogs()
    {
    }

    internal virtual void Draw()
    {
    }

    /// <summary>
    /// False only on the two battlefield screens.
    /// </summary>
    private bool IsShowDlg()
    {
        return ScreenID != EScreenID.battlefield_quest && ScreenID != EScreenID.battlefield;
    }

    /// <summary>
    /// Teardown order: modal dialogs, the update window (deleted and cleared), the fade texture,
    /// listeners deactivated, OnDestroy for analytics timing, then the scene object and the screen
    /// object. m_Interior is cleared last.
    /// </summary>
    internal void Destroy()
    {
        foreach (GameObject go in m_ListModal)
        {
            if (go != null)
            {
                GameObject.Destroy(go);
            }
        }

        m_ListModal.Clear();

        if (m_UpdateWnd != null)
        {
            m_UpdateWnd.Delete(true);
            m_UpdateWnd = null;
        }

        m_FadeInTexture = null;

        FreeResources();

        foreach (ListenerBase ls in m_listens)
        {
            ls.DeActivate();
        }

        OnDestroy();

        GameObject.Destroy(m_SceneGameObject);
        if (World.GetCharacter().IsActive())
        {
            GameObject.Destroy(m_ScreenGameObject);
        }
         else
        {
            GameObject.Destroy(m_ScreenGameObject);
            
        }
        
        m_Interior = null;
    }

    /// <summary>
    /// Activates the listener and records it, so Destroy can deactivate it later.
    /// </summary>
    protected void Listen(ListenerBase ls)
    {
        ls.Activate();
        m_listens.Add(ls);
    }

    private void FreeResources()
    {
    }

    internal void SendMessage(string functionName)
    {
        SendMessage(functionName, null);
    }

    /// <summary>
    /// Does nothing when there is no screen object or no function name. Unity's default SendMessage
    /// options require a receiver, so an unhandled name logs an error.
    /// </summary>
    internal void SendMessage(string functionName, object param)
    {
        if (m_ScreenGameObject != null && !string.IsNullOrEmpty(functionName))
        {
            m_ScreenGameObject.SendMessage(functionName, param);
        }
    }



    /// <summary>
    /// Asking for the current screen returns the existing instance. Any other id stops the current
    /// screen's spinner and builds a new screen, which also runs the base constructor's analytics
    /// and setup. Unknown ids fall back to VillageScreen. Both stithy ids map to
    /// ForgeVillageStithyLegacyScreen, and guild_arena maps to GuardScreen.
    /// </summary>
    internal static ScreenBase GetScreenByID(EScreenID id)
    {
        if (id == World.GetCurrentScreen())
        {
            return World.GetCurrentScreenBase();
        }

        ScreenBase currScreen = World.GetCurrentScreenBase();

        if (currScreen != null)
        {
            World.Instance.m_SpinnerHandler.StopSpinner(currScreen.ScreenID.ToString(), false);
        }

        switch (id)
        {
            case EScreenID.arena:
                return new ArenaScreen();
            case EScreenID.cage:
                return new CageScreen();
            case EScreenID.craft_hero:
                return new CraftHeroScreen();
            case EScreenID.init:
                return new InitScreen();
            case EScreenID.mansion:
                return new MansionScreen();
            case EScreenID.tower:
                return new TowerScreen();
            case EScreenID.shrooms_treasury:
                return new ShroomsTreasuryScreen();
            case EScreenID.gold_treasury:
                return new GoldTreasuryScreen();
            case EScreenID.village:
                return new VillageScreen();
            case EScreenID.golden_mine:
                return new GoldenMineScreen();
            case EScreenID.guard:
                return new GuardScreen2();
            case EScreenID.hero:
                return new HeroScreen();
            case EScreenID.inf_board:
                return new InfoBoardScreen();
            case EScreenID.market:
                return new MarketScreen();
            case EScreenID.merchant:
                return new MerchantScreen();
            case EScreenID.shrooms:
                return new ShroomsScreen();
            case EScreenID.tavern:
                return new TavernScreen();
            case EScreenID.forge_village:
                return new ForgeVillageScreen();
            case EScreenID.treasury:
                return new TreasuryScreen();
            case EScreenID.battle_debriefing:
                return new BattleDebriefingScreen();
            case EScreenID.cave:
                return new CaveScreen();
            case EScreenID.shroomsmine:
                return new MiningScreen();
            case EScreenID.bartender:
                return new TavernBartenderScreen();
            case EScreenID.suspicious_stranger:
                return new SuspiciousStrangerScreen();
            case EScreenID.hero_edit:
                return new HeroEditScreen();
            case EScreenID.battlefield:
                return new BattlefieldScreen();
            case EScreenID.quest:
                return new QuestScreen();
            case EScreenID.battlefield_quest:
                return new BattlefieldQuestScreen();
            case EScreenID.intro:
                return new IntroScreen();
            case EScreenID.chat:
                return new ChatScreen();
            case EScreenID.tasks:
                return new TasksScreen2();
            case EScreenID.guarding:
                return new GuardingScreen();
            case EScreenID.slot_mashine:
                return new SlotMachineScreen();
            case EScreenID.online:
                return new OnlineScreen();
            case EScreenID.alchemy_room:
                return new AlchemyRoomScreen();
            case EScreenID.alchemy:
                return new AlchemyScreen();
            case EScreenID.alchemy_cauld:
                return new AlchemyCauldronScreen();
            case EScreenID.guild:
                return new GuildScreen();
            case EScreenID.guild_barracks:
                return new GuildBarracksScreen();
            case EScreenID.guild_walls:
                return new GuildWallsScreen();
            case EScreenID.guild_hq:
                return new GuildHqScreen();
            case EScreenID.guild_treasury:
                return new GuildTreasuryScreen();
            case EScreenID.guild_infoboard:
                return new GuildInfoBoardScreen();
            case EScreenID.guild_falg_editor:
                return new GuildFlagEditorScreen();
            case EScreenID.fair:
                return new FairScreen();
            case EScreenID.fair_games:
                return new FairGamesScreen();
            case EScreenID.fair_tournaments:
                return new FairTournamentsScreen();
            case EScreenID.tournament_weekly:
                return new TournamentWeeklyScreen();
            case EScreenID.game_shell:
                return new ShellScreen();
            case EScreenID.game_fortune:
                return new FortuneScreen();
            case EScreenID.game_bow:
                return new BowScreen();
            case EScreenID.game_dragon:
                return new DragonScreen();
            case EScreenID.forge_village_rent:
                return new ForgeVillageRentScreen();
            case EScreenID.forge_village_forger:
                return new ForgeVillageForgerScreen();
            case EScreenID.game_forge_metal:
                return new GameForgeMetalScreen();
            case EScreenID.game_forge_ore:
                return new GameForgeOreScreen();
            case EScreenID.forge_village_stithy:
                return new ForgeVillageStithyLegacyScreen();
            case EScreenID.game_forge_ore_man:
                return new GameForgeOreManScreen();
            case EScreenID.game_forge_metal_man:
                return new ForgeMetalManScreen();
            case EScreenID.forge_mansion_stithy:
                return new ForgeVillageStithyLegacyScreen();
            case EScreenID.forge_mansion_rent:
                return new ForgeMansionRentScreen();
            case EScreenID.tower_defence:
                return new TowerDefenceScreen();
            case EScreenID.minig_game:
                return new MiningGameScreen();
            case EScreenID.tournament_archery:
                return new TournamentArcheryScreen();
            case EScreenID.oracul:
                return new OraculScreen();
            case EScreenID.guild_arena:
                return new GuardScreen();
            case EScreenID.guild_arena_battle:
                return new GuildArenaBattleScreen();
            default:
                return new VillageScreen();
        }
    }

    internal static void OnClose(object sender, EventArgs e)
    {
    }

    private GAUserTimer userTimer;

}
