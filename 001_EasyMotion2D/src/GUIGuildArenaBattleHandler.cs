/*
 * Plays a recorded guild arena battle and then shows its result. Init fills names, life bars,
 * booster icons and gift boxes from the battle log, then loads both fighters' sprite clips. Each
 * clip is handled either through its Loaded callback or at once. Each loaded fighter reports to
 * ReadyForBattle, which waits for both, hands fighters, log and bars to the camera's
 * AnimationEventController and starts play. When that controller's end event fires or Skip is
 * pressed, SkipAnimation stops play and opens a zombie, quest or arena debriefing popup. OnDestroy
 * tears down the fighters and the popup.
 */
using UnityEngine;
using GUIJalrizo;

public class GUIGuildArenaBattleHandler : BaseScreenHandler
{
    /// <summary>
    /// Static so other code can tell whether a battle screen exists; Awake sets it and OnDestroy
    /// clears it.
    /// </summary>
    public static bool IsActive=false;
    public UITexture textureBg;
    public Transform boostsChar;
    public Transform boostsOpponent;
    public UIProgressBarColored lifePrChar;
    public UIProgressBarColored lifePrOpponent;
    public UILabel labelNameChar;
    public UILabel labelNameOpponent;
    public UISprite healthSprite;
    public Transform ButtonSkip;
    public GiftBoxHandler giftBoxChar;
    public GiftBoxHandler giftBoxOpponent;
    public GuildFlag flagChar;
    public GuildFlag flagOpponent;
    public string m_BoostAtlasName = "windows_atlas";
    AnimationEventController animationHandler;
    /// <summary>
    /// Counts fighters whose animations finished Init; play starts when it reaches 2.
    /// </summary>
    int animationsPlay = 0;
    GUIJalrizo.AnimationsGUI hero;
    GUIJalrizo.AnimationsGUI opponent;
    internal Transform parentScreen;
    public bool fromInfBoard=false;
    BattleLog log;
    GameObject popup;
    /// <summary>
    /// Init builds the background name from this; with 1 it loads "guild_location1_fight".
    /// </summary>
    int guildId=1;
    SpriteAnimationClip clip2;
    SpriteAnimationClip clip1;

    void Awake()
    {
        IsActive = true;
        World.Instance.m_SpinnerHandler.Show("arena_battle", true);
        // Skip stays off until ReadyForBattle, so SkipAnimation cannot run before both fighters
        // are set up.
        ButtonSkip.GetComponent<UIButtonColored>().IsEnable = false;
    }

	protected override void Start () {
        base.Start();
	}

    internal void Init(BattleLog _log)
    {
        World.UpdateWindowState(ViewVisibilityMode.hide);

        log = _log;
        labelNameChar.text = log.Hero_info.GetLocale();
        labelNameOpponent.text = log.Opponent_info.GetLocale();
        lifePrChar.MaxValue = log.Hero_info.GetItemChance();
        lifePrChar.Value = log.Hero_info.GetLife();
        lifePrOpponent.MaxValue = log.Opponent_info.GetItemChance();
        lifePrOpponent.Value = log.Opponent_info.GetLife();

        SetItems(log.Hero_info, boostsChar);
        SetItems(log.Opponent_info, boostsOpponent);

        if (giftBoxChar != null)
        {
            giftBoxChar.SetPlayer(log.Hero_info);
        }
        if (giftBoxOpponent != null)
        {
            // A zombie opponent gets no gift box; its object is deactivated instead of filled.
            if (log.Opponent_info.CurrRace == ERace.zombie)
            {
                TransformTools.SetActiveRecursively(giftBoxOpponent.gameObject, false);
            }
            else
            {
                giftBoxOpponent.SetPlayer(log.Opponent_info);
            }
        }
        CreateAnimations();
        // Asks each group to lay out the booster icons SetItems just added.
        boostsChar.GetComponent<UIButtonsGroup>().repositionNow = true;
        boostsOpponent.GetComponent<UIButtonsGroup>().repositionNow = true;
        SetBgTexture(guildId);
    }

    private void SetBgTexture(int id)
    {
        textureBg.TextureName = "guild_location"+id.ToString()+"_fight";
    }

    private void SetItems(CharacterInfo player, Transform boostsGroup)
    {
        var items = player.GetItemBag().GetBoosters();
        // When the player is the current character and the opponent is not a zombie, magic
        // boosters get no icon. Walking backwards keeps RemoveAt from shifting items not yet
        // checked.
        if (player.m_UserID == World.GetCharacter().m_UserID && log.Opponent_info.CurrRace!=ERace.zombie)
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i] != null && items[i].IsMagic())
                    items.RemoveAt(i);
            }
        }

        foreach (var itemInfo in items)
        {
            var boostName = itemInfo.displayName;

            // Items with no display name are skipped, since the sprite name is "i_" plus that
            // name.
            if (boostName == string.Empty)
                continue;

            GameObject go = new GameObject("boost");
            go.transform.parent = boostsGroup;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            var boost = go.AddComponent<UISprite>();
            boost.AutoPixelPerfect = true;
            boost.mAtlasName = m_BoostAtlasName;
            boost.transform.localPosition = Vector3.zero;
            boost.spriteName = "i_" + boostName;
            boost.MakePixelPerfect();
            go.AddComponent<UIDragPanelContents>();

            // The icon gets a non-trigger collider, and UIDragPanelContents passes drags on it to
            // its panel.
            var m = NGUITools.AddWidgetCollider(go);
            m.isTrigger = false;
        }
    }

    private void OnSkipClick(GameObject go)
    {
        // The button disables itself so a skip is handled once.
        go.GetComponent<UIButtonColored>().IsEnable = false;
        SkipAnimation();
    }

    private void CreateAnimations()
    {
        hero = new GUIJalrizo.AnimationsGUI(base.transform);
        opponent = new GUIJalrizo.AnimationsGUI(base.transform);

        hero.Rect = new Rect(0, 0, 100, 100);
        opponent.Rect = new Rect(0, 0, 100, 100);

        StartAnimation();
    }

    private void StartAnimation()
    {
        animationHandler = Camera.main.GetComponent<AnimationEventController>();
        // Reset here because both LoadedHero and LoadedOpponent feed this counter through
        // ReadyForBattle.
        animationsPlay = 0;
        clip2 = log.HeroClip;
        clip2.isHero = true;
        clip2.SetAtlas(log.Hero_info.GetAtlasName());
        clip2.SetTextures(log.Hero_info.GetBoneItems());

        if (clip2 == null)
            return;

        // A clip whose atlas is not ready defers to its Loaded callback; otherwise the handler
        // runs now, so each fighter reaches Init either way.
        if (clip2.atlas == null)
            clip2.Loaded = LoadedHero;
        else
            LoadedHero(null, null);
        clip1 = log.OpponentClip;
        clip1.SetAtlas(log.Opponent_info.GetAtlasName());
        if(log.Opponent_info.CurrRace==ERace.zombie){LoadedZombie(log);}
        clip1.SetTextures(log.Opponent_info.GetBoneItems());

        if (clip1.atlas == null)
            clip1.Loaded = LoadedOpponent;
        else
            LoadedOpponent(null, null);
    }

    private void LoadedZombie(BattleLog log)
    {
    }

    private void LoadedHero(object sender, System.EventArgs e)
    {
        // `this == null` is Unity's test for a destroyed component, so a load finishing after the
        // screen closed does nothing.
        if ((hero == null)||(this==null)) return;
        hero.SpriteClip = clip2;
        hero.Init(base.transform, new System.EventHandler(ReadyForBattle));
    }

    private void LoadedOpponent(object sender, System.EventArgs e)
    {
        if ((opponent == null) || (this == null)) return;
        opponent.SpriteClip = clip1;
        opponent.Init(base.transform, new System.EventHandler(ReadyForBattle));
    }

    private void SkipAnimation(object sender, System.EventArgs eventData)
    {
        SkipAnimation();
    }

    private void SkipAnimation()
    {
        hero.Stop();
        opponent.Stop();

        // While the character IsActive, the tutorial panel, when found, is told the action is
        // done.
        if (World.Instance.Character.IsActive())
        {
            GameObject obj = GameObject.Find(PanelNames.GetTutorialPanel());
            if (obj != null)
            {
                TutorialHandler t = obj.GetComponent<TutorialHandler>();
                t.ActionDone();
            }
        }
        // A zombie battle looks for the first rare won item. If there is one, the zombie popup
        // shows it; if not, the quest debriefing opens. Both return through OnBackClick.
        if (log.Opponent_info.CurrRace == ERace.zombie) 
        {

            Item zombieItem = null;
            foreach (var item in log.won_items)
            {
                if (item.isRare)
                {
                    zombieItem = item;
                    break;
                }
            }
            if (zombieItem != null) 
            {
                popup = World.LoadGuiObjectWithSnap("GUIInterface/GUIPopupZombie", PanelNames.GetGameBattlePanel(), true, true);
                DialogZombiHandler handle = popup.GetComponent<DialogZombiHandler>();
                handle.Init(log, zombieItem, OnBackClick);
            }
            else
            {
                popup = World.LoadGuiObjectWithSnap("GUIInterface/GUIQuestDebriefing", PanelNames.GetGameBattlePanel(), true, true);
                QuestDebriefingHandler handle = popup.GetComponent<QuestDebriefingHandler>();
                handle.Init(log, string.Empty, OnBackClick);
            }
        }
        else
        {
            // The debriefing reads its log and origin from static fields, so they are set before
            // the popup loads.
            ArenaDebriefingHandler.log = log;
            ArenaDebriefingHandler.fromInfBoard = fromInfBoard;
            // Stack handling is off exactly when the character IsActive, and then the popup is
            // also moved 10 units lower in z.
            bool stackManaged = World.GetCharacter().IsActive() ? false : true;
            popup = World.LoadGuiObject("GUIInterface/GUIDebriefing", PanelNames.GetArenaBattlePanel(), stackManaged);
            popup.GetComponent<ArenaDebriefingHandler>().arenaObj = this.transform;
            if (World.GetCharacter().IsActive())
            {
                var v = popup.transform.localPosition;
                v.z -= 10.0f;    
                popup.transform.localPosition = v;
            }
        }
    }

    private bool OnBackClick(object sender, EButton e)
    {
         // From the info board with a parent, the parent is brought forward and only this screen
         // is destroyed; otherwise the world goes back one screen.
         if (fromInfBoard && parentScreen!=null)
         {
             parentScreen.SendMessage("MoveToForward");
             Destroy(this.gameObject);
         }
         else
         {
             World.GoBackScreen();           
         }

        return true;
    }

     private void ReadyForBattle(object sender, System.EventArgs e)
    {
        animationsPlay++;
        // Each fighter's Init reports here. For example, the hero reports first (count 1) and the
        // opponent second (count 2), which starts play.
        if (animationsPlay == 2)
        {
            World.Instance.m_SpinnerHandler.Show("arena_battle", false);        
            ButtonSkip.GetComponent<UIButtonColored>().IsEnable = true;
            animationHandler.hero = hero;
            animationHandler.opponent = opponent;
            animationHandler.battleLog = log;
            animationHandler.Log = log.Log;
            if (animationHandler.Log == null)
            {
                ErrorReportException.SentFormattedMSG("log.Log == null", "test - 1");
            }
            // The battle's end takes the same path as the Skip button, so the debriefing opens
            // either way.
            animationHandler.EndBattleEvent = SkipAnimation;
            animationHandler.barHero = lifePrChar;
            animationHandler.barOpponent = lifePrOpponent;
            // Only the opponent is rotated before both start.
            opponent.Rotate();
            hero.Start(0);
            opponent.Start(0);
        }
    }

    void OnDestroy()
    {
         IsActive = false;
        if (fromInfBoard && parentScreen != null)
         {
             parentScreen.SendMessage("MoveToForward");
         }
         // Sends ResetCamera2D to the main camera when one exists.
         if (Camera.mainCamera != null) Camera.mainCamera.SendMessage("ResetCamera2D");
        if (opponent != null) opponent.Delete();
        if (hero != null) hero.Delete();

        SpriteAnimationUtility.ClearDontDestroyOnLoad();

        // The debriefing popup is destroyed along with the screen.
        if (popup != null) Destroy(popup.gameObject);
    }
}
