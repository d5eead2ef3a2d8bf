/*
 * A shortcut slot that opens a game screen when released, and that can also be inserted, dragged
 * or deleted inside a keys panel. m_Param names the target screen. UpdateSlotState turns it into
 * the sprite, the label, the lock state and the hit bounds. It reruns on enabling, on a parameter
 * change, on subscribed character or timer events, and on a periodic poll for some screens. Awake
 * subscribes to events and sets mActive, which OnPress requires before acting. The parent and
 * ShortKeyController are driven through SendMessage and BroadcastMessage with method names given
 * as strings.
 */
using System;
using UnityEngine;


public class ShortItem : MonoBehaviour
{
	/// <summary>
	/// When set, CheckLockState returns at once, so the lock visuals stay as Init or an earlier
	/// SetLocked left them.
	/// </summary>
	[SerializeField] public bool					IsTemplate;
	[SerializeField] public bool					m_IsLocked;
	/// <summary>
	/// Child widget bounds scaled by localScale, filled by RecalBounds; ContainsPoint uses only
	/// size.x.
	/// </summary>
	public			 Bounds							m_Bounds;
	/// <summary>
	/// While set, InsertItem and OnPressDown do nothing, and OnPress may start a drag when the keys
	/// panel is open.
	/// </summary>
	[SerializeField] public	bool					m_IsCaptured;
	[SerializeField] public	bool					m_IsReplaced;
	/// <summary>
	/// Target screen and optional label locale; Awake reads m_Param.m_Screen through Init, so it
	/// must already hold a value then.
	/// </summary>
	[SerializeField]		public PressPrm			m_Param;
	
	[SerializeField]				Transform		m_View;
	[SerializeField]				TweenScale		m_Scale;
	/// <summary>
	/// Receives OnPressItem on each completed press; without it a release never switches screens.
	/// </summary>
	[SerializeField]				Transform		m_target;
	[SerializeField]				UILabel			m_label;
	[SerializeField]				UISprite		m_SpriteBG;
	[SerializeField]				Transform		m_Lock;
	[SerializeField]				Transform		m_Delete;
	/// <summary>
	/// Rotation tween used both for delete mode and for sway.
	/// </summary>
	[SerializeField]				TweenRotation	m_Rotation;
	[SerializeField]				BoxCollider		m_GlobalCollider;
	
	/// <summary>
	/// Gate for OnPress; set by OnAvailabilityChanged (run from Awake) and by ResetWithParam.
	/// </summary>
	private				bool			mActive		= false;
	/// <summary>
	/// Set by the first successful InsertItem and never cleared in this class, so each slot accepts
	/// one insertion.
	/// </summary>
	private				bool			mIsPressed	= false;
	private	const		float			m_UPDATE_TIME	= 1.0f;
	private				float			m_UpdateTimer	= 0.0f;
	/// <summary>
	/// Seconds between lock rechecks in Update, used only while m_IsPossibleRepainting is set.
	/// </summary>
	private				float			m_UpdateBarPeriod = 15.0f;
	private				bool			m_IsPossibleRepainting = false;
	/// <summary>
	/// True between a press and its release; OnPress acts on a release only if this was set, and
	/// ClearPressed drops a pending release.
	/// </summary>
	[SerializeField]		bool						pressed = false;
	private float				m_HoldTimer	= 0.0f;


	/// <summary>
	/// Swaps the target and enables input without refreshing visuals or subscriptions, and drops
	/// any pending press.
	/// </summary>
	internal void ResetWithParam(PressPrm p)
	{
		m_Param		= p;
		pressed		= false;
		mActive		= true;
	}
	
	
	/// <summary>
	/// with_drop goes through AssignParam, which also shows the view, hides the delete icon,
	/// broadcasts Sway false and clears the pending press; otherwise only the parameter and the
	/// visuals derived from it change.
	/// </summary>
	internal static void TransferItem(ShortItem from, ShortItem to, bool with_drop)
	{
		if(with_drop)
		{
			to.AssignParam(from.m_Param);
		}
		else
		{
			to.m_Param = from.m_Param;
			to.UpdateSlotState();
		}
	}

	/// <summary>
	/// Bounds of the child widgets relative to this transform, scaled per axis; e.g. min
	/// (-10,-10,0) with localScale (2,2,1) becomes (-20,-20,0).
	/// </summary>
	void RecalBounds()
	{
		Bounds ret   = NGUIMath.CalculateRelativeWidgetBounds(transform);
		Vector3 scale = transform.localScale;
		
		ret.min	= Vector3.Scale(ret.min, scale);
		ret.max = Vector3.Scale(ret.max, scale);
		
		m_Bounds= ret;
	}
	
	
	/// <summary>
	/// pos must be in the parent's space, like localPosition. The test uses a square centred there
	/// with half-width size.x; e.g. size.x 50 at (100,0) accepts x in [50,150) and y in [-50,50].
	/// </summary>
	internal bool ContainsPoint(Vector3 pos)
	{
		float sql = m_Bounds.size.x;
		bool ret = (pos.x >= transform.localPosition.x - sql) && (pos.x < transform.localPosition.x + sql) && (pos.y >= transform.localPosition.y - sql) && (pos.y <= transform.localPosition.y + sql);
		return ret;
	}

	/// <summary>
	/// Also run from Awake with null arguments; screen-specific events are subscribed before the
	/// refresh, and input is accepted only afterwards.
	/// </summary>
	internal void OnAvailabilityChanged(object sender, System.EventArgs e)
	{
		SubscribeSkillPointChanging(true);
		UpdateSlotState();
		mActive = true;
	}
	
	internal void ClearPressed()
	{
		pressed	= false;
	}

	internal void AssignParam(PressPrm prm)
	{
		m_Param				= prm;
		
		if(m_View)
		{
			TransformTools.SetActiveRecursively(m_View.gameObject, true);

			if(m_Delete != null)
			{
				TransformTools.SetActiveRecursively(m_Delete.gameObject, false);
			}
		}
		
		UpdateSlotState();
		ShortKeyController.Instance.transform.BroadcastMessage("Sway", false);
		ClearPressed();
	}
	
	
	/// <summary>
	/// Ignored for a captured slot or after a first insertion; otherwise shows the view and
	/// notifies the parent with ItemInserted.
	/// </summary>
	internal void InsertItem(PressPrm prm)
	{
		if(m_IsCaptured) return;
		
		if(mIsPressed) return;
		
		mIsPressed		= true;
		m_Param			= prm;
		
		if(m_View)
		{
			TransformTools.SetActiveRecursively(m_View.gameObject, true);
			
			if(m_Delete != null)
			{
				TransformTools.SetActiveRecursively(m_Delete.gameObject, false);
			}
		}
		
		UpdateSlotState();
		transform.parent.SendMessage("ItemInserted");
	}
	

	internal void OnTryOff()
	{
	}


	/// <summary>
	/// A slot counts as busy while another activity's timer runs; e.g. the quest slot is busy while
	/// guard_timer or shrooms_cave_timer runs. Arena is blocked by any of the three timers, and
	/// unlisted screens are never blocked.
	/// </summary>
	bool IsExclusivelyUsed()
	{
		if(m_Param.m_Screen == EScreenID.guarding) {
			return World.Instance.TimerService.IsTimerRunning(ETimer.shrooms_cave_timer) || World.Instance.TimerService.IsTimerRunning(ETimer.quest_timer);
		}
		
		if(m_Param.m_Screen == EScreenID.guard) {
			return World.Instance.TimerService.IsTimerRunning(ETimer.shrooms_cave_timer) || World.Instance.TimerService.IsTimerRunning(ETimer.quest_timer);
		}
		
		if(m_Param.m_Screen == EScreenID.quest) {
			return World.Instance.TimerService.IsTimerRunning(ETimer.guard_timer) || World.Instance.TimerService.IsTimerRunning(ETimer.shrooms_cave_timer);
		}
		
		if(m_Param.m_Screen == EScreenID.cave) {
			return World.Instance.TimerService.IsTimerRunning(ETimer.guard_timer) || World.Instance.TimerService.IsTimerRunning(ETimer.quest_timer);
		}
		
		if(m_Param.m_Screen == EScreenID.arena) {
			return World.Instance.TimerService.IsTimerRunning(ETimer.shrooms_cave_timer) || World.Instance.TimerService.IsTimerRunning(ETimer.quest_timer) || World.Instance.TimerService.IsTimerRunning(ETimer.guard_timer);
		}

		return false;
	}
	

	/// <summary>
	/// Unlocking with with_check reruns UpdateSlotState, which reruns CheckLockState;
	/// CheckLockState therefore passes false to avoid recursion.
	/// </summary>
	internal void SetLocked(bool _Lock, bool with_check)
	{
		m_IsLocked			= _Lock;
		
		TransformTools.SetActiveRecursively(m_Lock.gameObject, _Lock);
		m_SpriteBG.color	= _Lock? Color.grey: Color.white;

		if(!_Lock && with_check) UpdateSlotState();
	}

	
	/// <summary>
	/// Starts from whether the character can use this screen and clears that for each blocking
	/// condition; without a lock transform nothing changes.
	/// </summary>
	void CheckLockState()
	{
		if(IsTemplate) return;
		
		if(m_Lock != null)
		{
			bool possible = World.GetCharacter().IsPotionApplicable(m_Param.m_Screen, false);
			
			// The bow game and the listed active handlers lock every slot, whatever its target.
			if(World.GetCurrentScreen() == EScreenID.game_bow)
				possible = false;
			
			if(GUIQuestGameSelectorHandler.isActive || GUIUpgradeAnimationHandler.isActive || GUILevelUpAnimationHandler.isActive || GUIAlchemyGameHandler.isActive)
				possible = false;
			
			bool exclusive	 = IsExclusivelyUsed();
			if(exclusive)
			{
				possible = false;
			}
			
			// Any active character timer, or an intro, init or hero-creation screen, also locks
			// the slot.
			EScreenID scr = World.GetCurrentScreen();
			if(World.GetCharacter().HasActiveTimer() || scr == EScreenID.craft_hero || scr == EScreenID.intro || scr == EScreenID.init)
			{
				possible = false;
			}

			SetLocked(!possible, false);
		}
	}
	
	
	/// <summary>
	/// Update the label and lock state
	/// </summary>
	internal void UpdateSlotState()
	{
		// Sprite names must match the EScreenID member names.
		m_SpriteBG.spriteName = m_Param.m_Screen.ToString();

		// A nonzero LocaleID overrides the screen's default label.
		if(m_Param.LocaleID != 0)
		{
			m_label.LocaleID = m_Param.LocaleID;
		}
		else
		{
			m_label.LocaleID = World.GetScreenResourceId(m_Param.m_Screen);
		}
		
		CheckLockState();
		RecalBounds();
	}
	

	void PotionApplied(bool ct)
	{
		UpdateSlotState();
	}
	
	
	/// <summary>
	/// Every slot starts shown as locked and grey; a following UpdateSlotState unlocks it if
	/// CheckLockState allows.
	/// </summary>
	void Init()
	{
		m_SpriteBG.spriteName = m_Param.m_Screen.ToString();
		TransformTools.SetActiveRecursively(m_Lock.gameObject, true);
		m_SpriteBG.color	= Color.grey;

		if(m_Delete != null)
		{
			TransformTools.SetActiveRecursively(m_Delete.gameObject, false);
		}
		
		if(m_Delete != null) m_Rotation.enabled		= false;
		if(m_Delete != null) m_GlobalCollider.enabled= false;
	}

	
	/// <summary>
	/// Runs on each activation, so conditions that changed while the slot was inactive are picked
	/// up.
	/// </summary>
	void OnEnable()
	{
		Init();
		UpdateSlotState();
	}
	

	/// <summary>
	/// Unity calls Awake before the first OnEnable, so Init and UpdateSlotState both run twice on
	/// first activation.
	/// </summary>
	void Awake()
	{
		World.GetCharacter().AddActiveChanged(new BoolHandler(PotionApplied));
		Init();
		OnAvailabilityChanged(null, null);
	}
	
	
	/// <summary>
	/// The character may already be gone at teardown, hence the null check here and in
	/// SubscribeSkillPointChanging.
	/// </summary>
	void OnDestroy()
	{
		SubscribeSkillPointChanging(false);
		if(World.GetCharacter() != null)
			World.GetCharacter().RemoveActiveChanged(new BoolHandler(PotionApplied));
	}

	/// <summary>
	/// Chooses events by the screen in m_Param at call time, and each handler just reruns
	/// UpdateSlotState. Level-ups matter for the tournament, slot machine, mine, alchemy and cave
	/// slots. Timer changes matter for the cave, arena, guard, stranger and bartender slots. Life
	/// changes matter for the dragon slot.
	/// </summary>
	void SubscribeSkillPointChanging(bool subscribe)
	{
		if(World.GetCharacter() == null)
			return;
		
		switch(m_Param.m_Screen)
		{
		case EScreenID.tournament_weekly:
			if (subscribe)
				World.GetCharacter().AddLevelUp(new IntHandler(LevelUp));
			else 
				World.GetCharacter().RemoveLevelUp(new IntHandler(LevelUp));
			break;
		case EScreenID.tournament_archery:
			if (subscribe)
				World.GetCharacter().AddLevelUp(new IntHandler(LevelUp));
			else 
				World.GetCharacter().RemoveLevelUp(new IntHandler(LevelUp));
			break;
		case EScreenID.slot_mashine:
			if (subscribe)
				World.GetCharacter().AddLevelUp(new IntHandler(LevelUp));
			else 
				World.GetCharacter().RemoveLevelUp(new IntHandler(LevelUp));
			break;
		case EScreenID.shroomsmine:
			if (subscribe)
				World.GetCharacter().AddLevelUp(new IntHandler(LevelUp));
			else 
				World.GetCharacter().RemoveLevelUp(new IntHandler(LevelUp));
			break;
		case EScreenID.cave:
			if (subscribe)
			{
				World.GetCharacter().AddLevelUp(new IntHandler(LevelUp));
				TimerManager.AddTimerChanged(new TimerHandler2(UpdateTimerState));
			}
			else 
			{
				World.GetCharacter().RemoveLevelUp(new IntHandler(LevelUp));
				TimerManager.RemoveTimerChanged(new TimerHandler2(UpdateTimerState));
			}
			break;
		case EScreenID.alchemy:
			if (subscribe)
				World.GetCharacter().AddLevelUp(new IntHandler(LevelUp));
			else 
				World.GetCharacter().RemoveLevelUp(new IntHandler(LevelUp));
			break;
		case EScreenID.game_dragon:
			if (subscribe)
				World.GetCharacter().AddLifeChanged(new ProgressHandler(OnProgressChanged));
			else 
				World.GetCharacter().RemoveLifeChanged(new ProgressHandler(OnProgressChanged));
			// Set on unsubscribe too; it only enables the poll in Update.
			m_IsPossibleRepainting = true;
			break;
		case EScreenID.game_fortune:
			m_IsPossibleRepainting = true;
			break;
		case EScreenID.arena:
			if (subscribe)
				TimerManager.AddTimerChanged(new TimerHandler2(UpdateTimerState));
			else 
				TimerManager.RemoveTimerChanged(new TimerHandler2(UpdateTimerState));
			break;
		case EScreenID.guarding:
			if (subscribe)
				TimerManager.AddTimerChanged(new TimerHandler2(UpdateTimerState));
			else 
				TimerManager.RemoveTimerChanged(new TimerHandler2(UpdateTimerState));
			break;
		case EScreenID.guard:
			if (subscribe)
				TimerManager.AddTimerChanged(new TimerHandler2(UpdateTimerState));
			else 
				TimerManager.RemoveTimerChanged(new TimerHandler2(UpdateTimerState));
			break;
		case EScreenID.suspicious_stranger:
			if (subscribe)
				TimerManager.AddTimerChanged(new TimerHandler2(UpdateTimerState));
			else 
				TimerManager.RemoveTimerChanged(new TimerHandler2(UpdateTimerState));
			break;
		case EScreenID.bartender:
			if (subscribe)
				TimerManager.AddTimerChanged(new TimerHandler2(UpdateTimerState));
			else 
				TimerManager.RemoveTimerChanged(new TimerHandler2(UpdateTimerState));
			break;
		}
	}
	
	/// <summary>
	/// The reset discards any overshoot, so each recheck comes at slightly over 15 seconds.
	/// </summary>
	void Update()
	{
		if(m_IsPossibleRepainting)
		{
			m_UpdateTimer += Time.deltaTime;
			if(m_UpdateTimer > m_UpdateBarPeriod)
			{
				m_UpdateTimer = 0.0f;
				CheckLockState();
			}
		}
	}


	/// <summary>
	/// Turns on the rotation tween, the full-area collider and the delete icon; OnResetDeleteMode
	/// turns each back off.
	/// </summary>
	void DoActivateDeleteMode()
	{
		m_Rotation.enabled		= true;
		m_GlobalCollider.enabled= true;
		
		TransformTools.SetActiveRecursively(m_Delete.gameObject, true);
	}


	/// <summary>
	/// Captured slots are dragged instead, so a press on them does not enter delete mode.
	/// </summary>
	void OnPressDown()
	{
		if(m_IsCaptured) return;
		transform.parent.SendMessage("TranslateDelMode");
	}

	/// <summary>
	/// A tween chain wired by method name: the view grows to 1.2 over 0.2 s, OnScaleDel1Done
	/// shrinks it to zero over 0.1 s, and OnDeleteScaleDone finishes. Renaming any of these methods
	/// breaks the chain.
	/// </summary>
	void OnDeleteClick()
	{
		TweenScale ts = TweenScale.Begin(m_View.gameObject, 0.2f, Vector3.one*1.2f);
		ts.callWhenFinished	= "OnScaleDel1Done";
		ts.enabled			= true;
	}
	
	void OnScaleDel1Done()
	{
		TweenScale ts = TweenScale.Begin(m_View.gameObject, 0.1f, Vector3.zero);
		ts.callWhenFinished	= "OnDeleteScaleDone";
		ts.enabled			= true;
	}

	void OnResetDeleteMode()
	{
		m_GlobalCollider.enabled	= false;
		m_Rotation.enabled			= false;
		// Disabling the tween keeps its last angle, so the rotation is zeroed explicitly.
		transform.localRotation		= Quaternion.Euler(0,0,0);
	
		TransformTools.SetActiveRecursively(m_Delete.gameObject, false);
		UpdateSlotState();
	}



	/// <summary>
	/// Acts on release. The release sends OnPressItem to m_target and then tries a screen switch,
	/// while a locked slot calls IsPotionApplicable with true instead.
	/// </summary>
	void OnPress(bool press)
	{
		if(!mActive) return;
		
		if(press)
		{
			pressed		= true;
			m_HoldTimer	= 0.0f;
		}

		if(pressed && !press)
		{
			pressed	= false;

			if(m_target != null)
			{
				m_target.SendMessage("OnPressItem", m_Param, SendMessageOptions.RequireReceiver);
				
				if(!m_IsLocked && !ShortKeyController.IsAnyKeyPanelOpen)
				{
					if(DialogManager.ContainsOpenedDialogs())
					{
						return;
					}
					
					if(IsPossibleChangeScreen())
					{
						ScorePoint _q_param			= null;
						EScreenID _q_postredictked_parent		  = EScreenID.invalid;
						// Mansion areas open the mansion with a ScorePoint naming the area, and
						// the cave slot opens the cave with the mine as its point; other slots
						// open their own screen without a point.
						if(m_Param.m_Screen == EScreenID.road)
						{
							_q_param		= new ScorePoint(-1, Vector3.zero);
							_q_param.Screen		= EScreenID.road;
							_q_postredictked_parent					= EScreenID.mansion;
						}
						else if(m_Param.m_Screen == EScreenID.landscape)
						{
							_q_param		= new ScorePoint(-1, Vector3.zero);
							_q_param.Screen		  = EScreenID.landscape;
							_q_postredictked_parent				  = EScreenID.mansion;
						}
						else if(m_Param.m_Screen == EScreenID.stable)
						{
							_q_param		= new ScorePoint(-1, Vector3.zero);
							_q_param.Screen		= EScreenID.stable;
							_q_postredictked_parent					= EScreenID.mansion;
						}
						else if(m_Param.m_Screen == EScreenID.wall)
						{
							_q_postredictked_parent					= EScreenID.mansion;
							_q_param		= new ScorePoint(-1, Vector3.zero);
							_q_param.Screen		= EScreenID.wall;
						}
						else if(m_Param.m_Screen == EScreenID.cave)
						{
							_q_param		= new ScorePoint(1, Vector3.zero);
							_q_param.Screen		= EScreenID.shroomsmine;
							_q_postredictked_parent					= EScreenID.cave;
						}

						// invalid means no mapping applied, so the slot's own screen is the
						// target.
						_q_postredictked_parent			= _q_postredictked_parent == EScreenID.invalid? m_Param.m_Screen: _q_postredictked_parent;

						// If the dragon launch is refused, low life shows dialog 250 and any other
						// reason shows 261; a dragon timer below its limit aborts without a
						// dialog.
						if(_q_postredictked_parent == EScreenID.game_dragon)
						{
							WarningKind attempt = WarningKind.invalid;
							if(!DragonMapHandler.CheckLaunchAllowed(out attempt))
							{
								if(attempt == WarningKind.low_life)
								{
									DialogManager.ShowDialogWindowNGUI(250);
								}
								else
								{
									DialogManager.ShowDialogWindowNGUI(261);
								}
								return;
							}
							else if(World.IsDragonTimerBelowLimit())
							{
								return;
							}
						}
						if(_q_postredictked_parent != World.GetCurrentScreen())
						{
							ScreenSaveData _sv_data		= null;
							// The fortune game is entered with save data pointing at fair_games.
							if(_q_postredictked_parent == EScreenID.game_fortune)
							{
								_sv_data		= new ScreenSaveData();
								_sv_data.ScreenID = EScreenID.fair_games;
							}
								
							// Potion end timers and screen history are dropped before the jump;
							// leaving the arena for oracul first sends BackUpOpponent to the
							// arena's screen object.
							if(World.GetWindow() != null)
								World.GetWindow().DestroyPotionsEndTimers();
							
							World.Instance.screenHistory.Clear();
							if(World.GetCurrentScreen() == EScreenID.arena)
								if(_q_postredictked_parent == EScreenID.oracul)
								{
									ScreenBase sb		= World.GetCurrentScreenBase();
									if(sb != null)
									{
										GameObject gobj	= sb.GetScreenGameObject();

										if(gobj != null) gobj.SendMessage("BackUpOpponent");
									}
								}
								
							World.ShowScreenWithTag(_q_postredictked_parent, _sv_data, _q_param);
						}
					}
				}
				else if(m_IsLocked)
				{
					World.GetCharacter().IsPotionApplicable(m_Param.m_Screen, true);
				}
			}
		}
		
		// Runs after the tap logic, on both press and release, only while the keys panel is open;
		// a press passes the slot's world origin to StartDrag.
		if(m_IsCaptured && ShortKeyController.Instance.IsPanelOpen)
		{
			if(press)
			{
				ShortKeyController.Instance.StartDrag(this, transform.TransformPoint(Vector3.zero));
			}
			ShortKeyController.Instance.transform.BroadcastMessage("Sway", press);
		}
	}

	private bool need_magic(EScreenID scr)
	{
		return ((scr == EScreenID.quest) || (scr == EScreenID.suspicious_stranger));	
	}
	/// <summary>
	/// Refuses while a dragon shot is not idle or the target is the current screen. While
	/// quest_timer runs, it also refuses bartender, and refuses quest or stranger from bartender,
	/// quest or stranger. Otherwise the current screen handler decides.
	/// </summary>
	private bool IsPossibleChangeScreen()
	{
		if(!DragonMapHandler.IsShotIdle())
			return false;
		
		EScreenID		_cur_screen_id		= World.GetCurrentScreen();
		if(m_Param.m_Screen == _cur_screen_id)	return false;

		if(need_magic(m_Param.m_Screen)){
			if(_cur_screen_id == EScreenID.bartender || _cur_screen_id == EScreenID.quest	|| _cur_screen_id == EScreenID.suspicious_stranger)
				if(World.Instance.TimerService.IsTimerRunning(ETimer.quest_timer)) return false;
		}
		if(m_Param.m_Screen == EScreenID.bartender)
			if(World.Instance.TimerService.IsTimerRunning(ETimer.quest_timer)) return false;

		return ScreenHandler.currentScreen.IsPossibleChangeScreen(m_Param.m_Screen, false);
	}
	
	
	/// <summary>
	/// Scale is restored after hiding so the view is normal size when shown again; the parent then
	/// receives this slot through ItemDeleted.
	/// </summary>
	void OnDeleteScaleDone()
	{
		TransformTools.SetActiveRecursively(m_View.gameObject, false);
		m_View.transform.localScale	= Vector3.one;
		
		transform.parent.SendMessage("ItemDeleted", this);
	}

	/// <summary>
	/// Stopping the sway zeroes the rotation because the tween keeps its last angle.
	/// </summary>
	internal void SetSway(bool sway)
	{
		m_Rotation.enabled	= sway;
		
		if(!sway)
		{
			transform.localRotation = Quaternion.Euler(0,0,0);
		}
	}

	void LevelUp(int lvl)
	{
		UpdateSlotState();
	}

	void OnProgressChanged(int old_val, int new_val)
	{
		UpdateSlotState();
	}
	
	void UpdateTimerState(ETimer tm)
	{
		UpdateSlotState();
	}
}
