/*
 * Plays back an arena battle from a BattleLog. Init fills in names, life bars, boost icons and
 * gift boxes. StartAnimation then binds each side's sprite clip and sets up a hero and an opponent
 * AnimationsGUI, and both report to AnimationRoundsEnd. Once both have reported, it hands the
 * animations, log and life bars to the camera's AnimationEventController, enables Skip and starts
 * playback. EndBattle is reached from the controller's end event or from Skip; it stops both
 * animations and opens a result dialog chosen by the opponent's race. OnDestroy releases the
 * animations, resets the camera and closes that dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ArenaBattleFieldHandler : BaseScreenHandler
{
    /// <summary>
    /// Static flag, true from Awake until OnDestroy, so other classes can check it without a
    /// reference.
    /// </summary>
    public static bool IsActive = false;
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
    
    public string m_BoostAtlasName = "windows_atlas";

    private AnimationEventController m_AnimationEventController;
    /// <summary>
    /// Counts AnimationRoundsEnd calls since StartAnimation reset it; playback starts when it
    /// reaches 2, one call per side.
    /// </summary>
    private int m_CountLoad = 0;
    private GUIJalrizo.AnimationsGUI m_AnimationOpponent;
    private GUIJalrizo.AnimationsGUI m_AnimationHero;
    internal Transform ParentTransform;
    public bool fromInfBoard;
    private BattleLog m_Log;

    private GameObject dialogDebriefing;

    private SpriteAnimationClip m_OpponentClip;

    private SpriteAnimationClip m_HeroClip;
    
    private void Awake()
    {
        IsActive = true;
        World.Instance.m_SpinnerHandler.SetSpinnerPanel("arena_battle", true);
        // Skip stays disabled until AnimationRoundsEnd has had both calls, so Skip cannot reach
        // EndBattle before playback is set up.
        ButtonSkip.GetComponent<UIButtonColored>().IsEnable = false;
    }

    protected override void Start()
    {
        base.Start();
    }

    internal void Init(BattleLog _log)
    {
        World.UpdateWindowState(ViewVisibilityMode.hide);
        
        m_Log = _log;
        labelNameChar.text = (m_Log.Hero_info.GetLocale());
        labelNameOpponent.text = (m_Log.Opponent_info.GetLocale());

        lifePrChar.MaxValue = m_Log.Hero_info.GetItemChance();
        lifePrChar.Value = (m_Log.Hero_info.GetLife());
        lifePrOpponent.MaxValue = m_Log.Opponent_info.GetItemChance();
        lifePrOpponent.Value = (m_Log.Opponent_info.GetLife());

        InitBoost(m_Log.Hero_info, boostsChar);
        InitBoost(m_Log.Opponent_info, boostsOpponent);
        
        if(this.giftBoxChar!=null){
            this.giftBoxChar.SetPlayer(m_Log.Hero_info);
        }

        if(this.giftBoxOpponent!=null){
            // A zombie opponent gets no gift box; its object is deactivated instead of being given
            // a player.
            if(this.m_Log.Opponent_info.CurrRace == ERace.zombie)
                TransformTools.SetActiveRecursively(giftBoxOpponent.gameObject,false);
            else
                this.giftBoxOpponent.SetPlayer(m_Log.Opponent_info);
        }
        
        InitAnimation();
        // Set after all icons have been added, so each group lays out its new children.
        boostsChar.GetComponent<UIButtonsGroup>().repositionNow = true;
        boostsOpponent.GetComponent<UIButtonsGroup>().repositionNow = true;
    }
	
    void InitBoost(CharacterInfo player, Transform boostsGroup)
    {
        List<Item> boosts = player.GetItemBag().GetBoostsAndResources();

        // Magic items are removed only for the local player's own side and only against non-zombie
        // opponents. The loop runs backwards so RemoveAt does not shift entries not yet visited.
        if (player.m_UserID == World.GetCharacter().m_UserID && m_Log.Opponent_info.CurrRace != ERace.zombie)
        {
            for (int i = boosts.Count-1; i >= 0; i--)
            {
                if (boosts[i] != null && boosts[i].IsMagic())
                {
                    boosts.RemoveAt(i);
                }
            }
        }
        
        foreach (Item item in boosts)
        {
            string boostname = item.displayName;
            
            // Items with an empty display name get no icon. Others use the boost atlas sprite
            // named "i_" plus the name, so a name "x" gives "i_x".
            if (boostname != string.Empty)
            {
                GameObject boostGO = new GameObject("boost");
				boostGO.transform.parent = boostsGroup;
				boostGO.transform.localScale = Vector3.one;
				boostGO.transform.localPosition = Vector3.zero;

                UISprite boostSprite = boostGO.AddComponent<UISprite>();
								boostSprite.AutoPixelPerfect = true;
								boostSprite.mAtlasName = m_BoostAtlasName;
                boostSprite.transform.localPosition = Vector3.zero;
                boostSprite.spriteName = "i_" + boostname;
                boostSprite.MakePixelPerfect();

                boostGO.AddComponent<UIDragPanelContents>();
                // The collider and UIDragPanelContents let the icon take part in dragging its
                // panel.
                NGUITools.AddWidgetCollider(boostGO).isTrigger = false;
            }
        }
	
    }

    void OnSkipClick(GameObject go)
    {
        // Disabling the button first keeps a second click from calling EndBattle again.
        go.GetComponent<UIButtonColored>().IsEnable = false;
        EndBattle();
    }

    private void InitAnimation()
    {
                
        m_AnimationHero = new GUIJalrizo.AnimationsGUI(transform);
        m_AnimationOpponent = new GUIJalrizo.AnimationsGUI(transform);
        
        m_AnimationHero.Rect = new Rect(0f, 0f, 100f, 100f);
        m_AnimationOpponent.Rect = new Rect(0f, 0f, 100f, 100f);
		
        StartAnimation();
    }
    


    void StartAnimation()
    {
        m_AnimationEventController = Camera.main.GetComponent<AnimationEventController>();
        m_CountLoad = 0;

        m_HeroClip = m_Log.HeroClip;
        m_HeroClip.isHero = true;
        m_HeroClip.SetAtlas(m_Log.Hero_info.GetAtlasName());
        m_HeroClip.SetTextures(m_Log.Hero_info.GetBoneItems());
        if (m_HeroClip == null) 
            return;
        // A clip without an atlas defers hero setup to its Loaded event; otherwise setup runs
        // right away. The opponent below follows the same pattern.
        if (m_HeroClip.atlas == null)
            m_HeroClip.Loaded = new EventHandler(AnimationCreaterHero_Loaded);
        else
            AnimationCreaterHero_Loaded(null, null);

		m_OpponentClip = m_Log.OpponentClip;
        m_OpponentClip.SetAtlas(m_Log.Opponent_info.GetAtlasName());
        if (m_Log.Opponent_info.CurrRace == ERace.zombie)
        {
            this.InitZombiHud(m_Log);
        }
        m_OpponentClip.SetTextures(m_Log.Opponent_info.GetBoneItems());
        if (m_OpponentClip.atlas == null)
            m_OpponentClip.Loaded = new EventHandler(this.AnimationCreaterOpponent_Loaded1);
        else
            AnimationCreaterOpponent_Loaded1(null, null);
    }
    
    //Zombi
    void InitZombiHud(BattleLog log)
	{
	}
    
    private void AnimationCreaterHero_Loaded(object sender, EventArgs e)
    {
        // this == null catches a component Unity has already destroyed by the time a deferred
        // Loaded event arrives.
        if (m_AnimationHero == null || this == null)
        {
            return;
        }
		m_AnimationHero.SpriteClip = m_HeroClip;
        // Both sides register AnimationRoundsEnd, which counts their calls.
        m_AnimationHero.Init(transform, new EventHandler(AnimationRoundsEnd));
    }
    
    private void AnimationCreaterOpponent_Loaded1(object sender, EventArgs e)
    {
        if (m_AnimationOpponent == null || this == null)
        {
            return;
        }
        m_AnimationOpponent.SpriteClip = m_OpponentClip;
        m_AnimationOpponent.Init(transform, new EventHandler(AnimationRoundsEnd));
    }

    /// <summary>
    /// Overload with the event signature, used as the controller's EndBattleEvent.
    /// </summary>
    void EndBattle(object sender, System.EventArgs eventData)
    {
        EndBattle();
    }
    
    void EndBattle()
    {
        m_AnimationHero.Stop();
        m_AnimationOpponent.Stop();

        if (World.Instance.Character.IsActive())
        {
            GameObject go = GameObject.Find(PanelNames.GetTutorialDialogName());
            if (go != null)
            {
                TutorialHandler handler = go.GetComponent<TutorialHandler>();
                handler.ActionDone();
            }
        }

        if (m_Log.Opponent_info.CurrRace == ERace.zombie)
        {
            Item botvaElement = null;

            // The first rare won item, if any, selects the zombie popup and is passed to it;
            // without one, the quest debriefing is shown instead.
            foreach (Item itemRes in m_Log.won_items)
            {
                if (itemRes.isRare)
                {
                    botvaElement = itemRes;
                    break;
                }
            }

            if (botvaElement != null)
            {
                this.dialogDebriefing = World.LoadGuiObjectWithSnap("GUIInterface/GUIPopupZombie",PanelNames.GetPopupsPanel(),true,true);
                DialogZombiHandler component = this.dialogDebriefing.GetComponent<DialogZombiHandler>();
                component.Init(this.m_Log, botvaElement, new ButtonResultHandler(onContinueClick));
            }
            else
            {
                this.dialogDebriefing = World.LoadGuiObjectWithSnap("GUIInterface/GUIQuestDebriefing",PanelNames.GetPopupsPanel(),true,true);
                QuestDebriefingHandler component = this.dialogDebriefing.GetComponent<QuestDebriefingHandler>();
                component.Init(this.m_Log, string.Empty, new ButtonResultHandler(onContinueClick));
            }
        }
        else
        {
            // ArenaDebriefingHandler reads these static fields, so they are set before its object
            // is loaded.
            ArenaDebriefingHandler.log = m_Log;
            ArenaDebriefingHandler.fromInfBoard = fromInfBoard;
            // state is the inverse of the character's IsActive and is passed to LoadGuiObject.
            bool state = (World.GetCharacter().IsActive())?false:true;
		    this.dialogDebriefing = World.LoadGuiObject("GUIInterface/GUIDebriefing",PanelNames.GetDebriefingPanel(),state);
		    this.dialogDebriefing.GetComponent<ArenaDebriefingHandler>().arenaObj = this.transform;
		    if(World.GetCharacter().IsActive())
		    {
                Vector3 m = dialogDebriefing.transform.localPosition;
                // For an active character the dialog is shifted 10 units lower in local z.
                m.z -= 10;
                dialogDebriefing.transform.localPosition = m;
		    }
        }
    }

    private bool onContinueClick(object sender, EButton e)
    {
        // From the info board with a parent, the parent is told to move forward and this battle
        // object destroys itself; otherwise the previous screen is restored.
        if (fromInfBoard && this.ParentTransform != null)
        {
            this.ParentTransform.SendMessage("MoveToForward");
            this.ParentTransform = null;
            Destroy(gameObject);
        }
        else
        {
            World.GoBackScreen();
        }
        return true;
    }

    void AnimationRoundsEnd(object sender, System.EventArgs e)
    {
        m_CountLoad++;
        // Only the second call proceeds; a third would not, because the check is equality.
        if (m_CountLoad == 2)
        {
            World.Instance.m_SpinnerHandler.SetSpinnerPanel("arena_battle", false);
            ButtonSkip.GetComponent<UIButtonColored>().IsEnable = true;

            m_AnimationEventController.hero = m_AnimationHero;
            m_AnimationEventController.opponent = m_AnimationOpponent;
            m_AnimationEventController.battleLog = m_Log;
            m_AnimationEventController.Log = m_Log.Log;
            // A null move log is reported through ErrorReportException, but setup still continues.
            if (m_AnimationEventController.Log == null)
            {
                ErrorReportException.SentFormattedMSG("log.Log == null","test - 1");
            }
            m_AnimationEventController.EndBattleEvent = new GUIJalrizo.ElementBase.ClickEventDelegate(EndBattle);
            
            m_AnimationEventController.barHero = lifePrChar;
            m_AnimationEventController.barOpponent = lifePrOpponent;
            
            m_AnimationOpponent.Rotate();
            
            m_AnimationHero.Start(0);
            m_AnimationOpponent.Start(0);
        }
    }
    
	
    void OnDestroy()
    {
        IsActive = false;
        // onContinueClick clears ParentTransform once it has sent MoveToForward, so the parent
        // gets the message only once on that path.
        if (fromInfBoard && this.ParentTransform != null)
        {
            this.ParentTransform.SendMessage("MoveToForward");
        }
        
        if (Camera.mainCamera != null)
            Camera.mainCamera.SendMessage("ResetCamera2D");

        if (m_AnimationOpponent != null)
            m_AnimationOpponent.Delete();

        if (m_AnimationHero != null)
            m_AnimationHero.Delete();
        
        // The debriefing dialog is destroyed along with the battle, so closing this object closes
        // it too.
        SpriteAnimationUtility.FreeStrip();
		if(this.dialogDebriefing!=null)
			GameObject.Destroy(this.dialogDebriefing.gameObject);
    }
}
