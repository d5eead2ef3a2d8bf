/*
 * Runs the quest battle screen from a loaded battle log through to the debriefing. Awake turns the
 * quest_battle spinner on and disables the skip button, and Start marks the screen active and
 * picks the background. Init fills names, life bars and boost icons, then starts loading both
 * fighters' sprite clips. Both AnimationsGUI wrappers get OnStart as their callback; on its second
 * call OnStart ends the spinner, enables skip, wires the main camera's AnimationEventController
 * and starts playback. The controller's end event or the skip button leads to OnAnimationsDone,
 * which opens the debriefing.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestBattleFieldHandler : BaseScreenHandler
{
    public UnityEngine.Transform boostsChar;
    public UnityEngine.Transform boostsOpponent;

    public UIProgressBarColored lifePrChar;
    public UIProgressBarColored lifePrOpponent;

    public UILabel labelNameChar;
    public UILabel labelNameOpponent;
    public UISprite healthSprite;
    public UITexture BgTexture;
    public GiftBoxHandler giftBoxChar;

    /// <summary>
    /// Atlas for the icons InitBoosts creates; sprites in it are named "i_" plus the item's display
    /// name.
    /// </summary>
    public string m_BoostAtlasName = "windows_atlas";
    private AnimationEventController aec_1;

    /// <summary>
    /// Counts OnStart calls; playback begins when it reaches 2, one call for each fighter.
    /// StartAnimation resets it.
    /// </summary>
    private int start_counter = 0;
    private GUIJalrizo.AnimationsGUI anim_hero_01;
    private GUIJalrizo.AnimationsGUI anim_hero_02;

    public static bool IsActive = false;

    private int m_QuestID;
    internal void SetLocation(int id) 
    {
        m_QuestID = id;
    }

    internal static int openCount = 0;

    /// <summary>
    /// When true, the background uses m_QuestID and closing returns to callWhenClose instead of the
    /// previous screen.
    /// </summary>
    public bool fromInfBoard = false;
    public UnityEngine.Transform callWhenClose;
    public string _revardStr = string.Empty;

    public UnityEngine.Transform ButtonSkip;
    private QuestDebriefingHandler questDebriefingHandler;
    void Awake()
    {
        World.Instance.m_SpinnerHandler.Set("quest_battle", true);
        // Skip stays disabled until both fighters are ready; OnStart enables it.
        ButtonSkip.GetComponent<UIButtonColored>().IsEnable = false;
    }

    BattleLog battleLog;

    private SpriteAnimationClip battleGroundClipHero;
    private SpriteAnimationClip battleGroundClipOpponent;

    protected override void Start()
    {
        base.Start();
        QuestBattleFieldHandler.IsActive = true;
        World.UpdateWindowState(ViewVisibilityMode.hide);
        // The background name is "quest_location" + id + "_fight", so location 3 gives
        // "quest_location3_fight". The id comes from SetLocation when the screen is opened from
        // the info board or no quest is current, and otherwise from the current quest.
        if (World.CurrentQuest != null)
        {
            BgTexture.TextureName = "quest_location" + ((fromInfBoard == true) ? m_QuestID.ToString() : World.CurrentQuest.Location.ToString()) + "_fight";
        }
        else
        {
            BgTexture.TextureName = "quest_location" + m_QuestID.ToString() + "_fight";
        }
    }

    internal void Init(BattleLog _log)
    {
        if (this == null || _log == null || _log.Opponent_info == null)
        {
            Debug.LogError("this == null || _log == null || log.Opponent_info");
            return;
        }

        battleLog = _log;
        labelNameChar.text = battleLog.Hero_info.GetLocale();
        labelNameOpponent.text = battleLog.Opponent_info.GetLocale();

        // Each bar's maximum comes from GetItemChance and its current value from GetLife.
        lifePrChar.MaxValue = battleLog.Hero_info.GetItemChance();
        lifePrChar.Value = battleLog.Hero_info.GetLife();

        lifePrOpponent.MaxValue = battleLog.Opponent_info.GetItemChance();
        lifePrOpponent.Value = battleLog.Opponent_info.GetLife();

        InitBoosts(battleLog.Hero_info, boostsChar);
        InitBoosts(battleLog.Opponent_info, boostsOpponent);

        if (giftBoxChar != null)
            giftBoxChar.SetPlayer(battleLog.Hero_info);

        InitSpriteAnimation();


        boostsChar.GetComponent<UIButtonsGroup>().repositionNow = true;
        boostsOpponent.GetComponent<UIButtonsGroup>().repositionNow = true;
    }


    /// <summary>
    /// Adds one draggable sprite with a collider for each dressed boost whose display name is not
    /// empty; an item named "shield" gets sprite "i_shield".
    /// </summary>
    void InitBoosts(CharacterInfo player, Transform boostsGroup)
    {
        List<Item> list = player.GetItemBag().GetDressedBoosts();

        foreach (Item item in list)
        {
            string icon_name = item.displayName;
            if (icon_name != string.Empty)
            {
                GameObject icon = new GameObject("boost");
                icon.transform.parent = boostsGroup;
                icon.transform.localScale = Vector3.one;
                icon.transform.localPosition = Vector3.zero;
                UISprite sprite_2 = icon.AddComponent<UISprite>();
                sprite_2.AutoPixelPerfect = true;
                sprite_2.mAtlasName = m_BoostAtlasName;
                sprite_2.transform.localPosition = Vector3.zero;
                sprite_2.spriteName = "i_" + icon_name;
                sprite_2.MakePixelPerfect();
                icon.AddComponent<UIDragPanelContents>();
                NGUITools.AddWidgetCollider(icon).isTrigger = false;
            }
        }
    }

    /// <summary>
    /// Disables the clicked button first so a second click cannot open another debriefing, then
    /// ends the battle at once.
    /// </summary>
    void OnSkipClick(GameObject go)
    {
        go.GetComponent<UIButtonColored>().IsEnable = false;
        OnAnimationsDone();
    }

    void InitSpriteAnimation()
    {
        // Both wrappers exist before StartAnimation, since a clip whose atlas is already loaded
        // runs its handler immediately and uses them.
        anim_hero_02 = new GUIJalrizo.AnimationsGUI(transform);
        anim_hero_01 = new GUIJalrizo.AnimationsGUI(transform);

        anim_hero_02.Rect = new Rect(0, 0, 100, 100);
        anim_hero_01.Rect = new Rect(0, 0, 100, 100);

        StartAnimation();
    }

    void StartAnimation()
    {
        if (World.UseDebugLog)
            Debug.LogWarning("StartAnimation");

        start_counter = 0;
        battleGroundClipHero = battleLog.HeroClip;
        aec_1 = Camera.main.GetComponent<AnimationEventController>();


        battleGroundClipHero.isHero = true;

        battleGroundClipHero.SetAtlas(battleLog.Hero_info.GetAtlasName());
        battleGroundClipHero.SetTextures(battleLog.Hero_info.GetBoneItems());



        if (battleGroundClipHero == null)
            return;

        // An atlas still loading defers the handler to the clip's Loaded event; otherwise the
        // handler runs now with null arguments.
        if (battleGroundClipHero.atlas == null)
            battleGroundClipHero.Loaded = OnHeroLoaded;
        else
            OnHeroLoaded(null, null);






        battleGroundClipOpponent = battleLog.OpponentClip;
        battleGroundClipOpponent.SetAtlas(battleLog.Opponent_info.GetAtlasName());
        battleGroundClipOpponent.SetTextures(battleLog.Opponent_info.GetBoneItems());


        if (battleGroundClipOpponent.atlas == null)
            battleGroundClipOpponent.Loaded = OnOpponentLoaded;
        else
            OnOpponentLoaded(null, null);
    }

    void OnHeroLoaded(object sender, System.EventArgs e)
    {
        anim_hero_01.SpriteClip = battleGroundClipHero;
        anim_hero_01.Init(transform,new System.EventHandler (OnStart));
    }

    void OnOpponentLoaded(object sender, System.EventArgs e)
    {
        anim_hero_02.SpriteClip = battleGroundClipOpponent;
        anim_hero_02.Init(transform,new System.EventHandler (OnStart));
    }

    /// <summary>
    /// EventHandler form so it can serve as the controller's EndBattleEvent.
    /// </summary>
    private void OnAnimationsDone(object sender,System.EventArgs eventData)
    {
        OnAnimationsDone();
    }
    private void OnAnimationsDone()
    {
        // Stops the controller's pending events before the debriefing loads; OnClose goes to the
        // debriefing as its close callback, along with the log and reward text.
        if(aec_1 != null)
            aec_1.StopAll();

        GameObject go = World.LoadGuiObjectWithSnap("GUIInterface/GUIQuestDebriefing", PanelNames.GetTimer150(), true, true);
        questDebriefingHandler = go.GetComponent<QuestDebriefingHandler>();
        questDebriefingHandler.Init(battleLog, _revardStr, OnClose);
    }

    /// <summary>
    /// From the info board with a target set, it tells the target to MoveToForward, clears
    /// callWhenClose so OnDestroy does not send it again, and destroys this screen. Otherwise it
    /// goes back a screen. It returns true in both cases.
    /// </summary>
    bool OnClose(System.Object sender, EButton e)
    {
        if (fromInfBoard == true && callWhenClose != null)
        {
            callWhenClose.SendMessage("MoveToForward");
            callWhenClose = null;
            UnityEngine.Object.Destroy(gameObject);
        }
        else
        {
            World.GoBackScreen();
        }

        return true;
    }

    void OnStart(object sender, System.EventArgs e)
    {
        start_counter++;
        // Exact match, so only the second call starts playback; later calls only raise the
        // counter.
        if (start_counter == 2)
        {
            World.SetTransitionVisible(false);

			// Turns off the spinner that Awake turned on.
			World.Instance.m_SpinnerHandler.Set("quest_battle", false);
            ButtonSkip.GetComponent<UIButtonColored>().IsEnable = true;
            aec_1.hero = anim_hero_01;
            aec_1.opponent = anim_hero_02;
            aec_1.battleLog = battleLog;
            aec_1.Log = battleLog.Log;
            if (aec_1.Log == null)
            {
                ErrorReportException.SentFormattedMSG("log.Log == null","test - 1");
            }
            aec_1.EndBattleEvent = OnAnimationsDone;
            aec_1.barHero = lifePrChar;
            aec_1.barOpponent = lifePrOpponent;

            // Only the opponent animation is rotated; then both start at 0.
            anim_hero_02.Rotate();
            anim_hero_01.Start(0);
            anim_hero_02.Start(0);
        }
    }

    /// <summary>
    /// Resets the static flags and notifies callWhenClose if OnClose has not already done so. It
    /// then resets the main camera, deletes both animations and calls SpriteAnimationUtility.Clear.
    /// </summary>
    void OnDestroy()
    {
        openCount = 0;
        QuestBattleFieldHandler.IsActive = false;
        if(this.fromInfBoard == true && callWhenClose != null)
        {
            callWhenClose.SendMessage("MoveToForward");
        }
        Camera.mainCamera.SendMessage("ResetCamera2D");
        if (anim_hero_02 != null)
            anim_hero_02.Delete();
        if (anim_hero_01 != null)
            anim_hero_01.Delete();

        SpriteAnimationUtility.Clear();
    }
}
