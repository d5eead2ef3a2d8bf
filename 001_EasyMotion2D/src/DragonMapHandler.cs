/*
 * Runs the dragon battle screen. The player launches bombs at an AI-driven dragon, the dragon
 * fires shots back, and consumables (two bomb kinds, shells, trajectory aids, health) are bought
 * from an in-screen shop or quick-buy buttons. Awake subscribes to character and guildData events
 * and asks the server for the dragon state. Start adds the remaining listeners, starts the
 * exit-polling coroutine and syncs every counter label, and OnDestroy removes the same handlers
 * and sends an exit packet. Local actions collect in m_PendingPackets and are sent as one
 * HitsPacket when a batch passes HitsToNextPhase, when the dragon or player dies, or before a
 * purchase or rating request. Stats is updated just before each send and reset just after. Update
 * runs the idle timeout, the dragon-timer check, the rating cooldown and the tower blink effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DragonMapHandler : BaseScreenHandler
{
	const float RatingCooldown = 60f;
	// 1 second
	const float TowerBlinkInterval = 1.0f;
	const int IdleTimeout = 30;

	internal static bool IsActive;

	[SerializeField]
	UILabel m_CurrrCountlabel;

	[SerializeField]
	UITexture m_TextureShopIco;

	[SerializeField]
	UITable m_Table;

	[SerializeField]
	UISprite m_UseTrajectory;

	[SerializeField]
	UISprite m_UseShield;
	//---------------------------------------------
	[SerializeField]
	UITable m_TabBtns;

	[SerializeField]
	UITable m_Buttons;

	[SerializeField]
	Transform m_Shop;

	[SerializeField]
	BoxCollider m_ShopCollider;

	[SerializeField]
	UILabel m_ShopDescription;

	[SerializeField]
	UILabel[] m_ShopCost;

	[SerializeField]
	UIButtonColored[] m_ButtonsBuy;
	//---------------------------------------------

	int m_ShopTab;

	/// <summary>
	/// Cleared when OnShotFinished or OnBombDestroyed queues a threshold batch, and set again in
	/// OnHitsResult, so at most one such batch waits for a reply at a time; other flushes ignore
	/// this flag.
	/// </summary>
	bool m_CanSendHits = true;
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; the static paths WaitTimer and OnEndDialogResult use
	/// it to reach the live screen.
	/// </summary>
	private static DragonMapHandler s_Instance;
	/// <summary>
	/// True from OnDragonFireBall until OnShotFinished; IsShotIdle reads it to block leaving for
	/// the hero or chat screen while a dragon shot is flying.
	/// </summary>
	static bool s_ShotInFlight;
	/// <summary>
	/// Player low-life warning stage used by OnUserLifeChanged: invalid above 30 percent, phase_2
	/// at 30 percent or less, phase_3 at 10 percent or less, and only reached from phase_2.
	/// </summary>
	DragonPhase2 m_LowHealthPhase = DragonPhase2.invalid;

	/// <summary>
	/// Set after the first OnUserLifeChanged call; with m_Started it keeps the low-life stage logic
	/// from running on the initial sync.
	/// </summary>
	bool m_LifeInitialized;

	/// <summary>
	/// Set at the very end of Start, so the RefreshCounters call inside Start still skips the
	/// low-life stage logic.
	/// </summary>
	bool m_Started;

	/// <summary>
	/// Pointed at OnRatingChanged in Awake, so code holding only the static delegate can push a
	/// rating number into the current screen's label.
	/// </summary>
	internal static IntHandler RatingChanged;
	/// <summary>
	/// Counter behind GetID; reset to 0 in Start, so ids restart from 1 on each screen.
	/// </summary>
	static int s_LastID;
	/// <summary>
	/// Seconds left before another top-5 request is allowed; RequestTop5 sets it to 60 and Update
	/// counts it down.
	/// </summary>
	float m_RatingCooldown;
	/// <summary>
	/// Cleared by RequestTop5 and set again by Update once the cooldown drops below zero.
	/// </summary>
	bool m_RatingReady = true;

	[SerializeField]
	UILabel mLabelMessagesCount;

	[SerializeField]
	UILabel mLabelTooltipReward;

	[SerializeField]
	Transform m_BonusTemplate;

	[SerializeField]
	TweenScale m_ProgressDrg;

	[SerializeField]
	Transform m_HeroBtn;

	[SerializeField]
	UILabel m_DragonName;

	[SerializeField]
	Transform m_StarHit;

	[SerializeField]
	Transform m_HelthLow;

	[SerializeField]
	Transform m_NoEnoughtSlots;

	[SerializeField]
	DragonTutorial m_Tutorial;

	[SerializeField]
	UIButtonsGroup m_LeftGroup;

	[SerializeField]
	UIButtonsGroup m_RightGroup;

	/// <summary>
	/// Used only for the player's low-life warning stage.
	/// </summary>
	enum DragonPhase2
	{
		phase_1,
		phase_2,
		phase_3,
		invalid
	}

	public enum CurrScaleState
	{
		normal,
		reverse
	}

	/// <summary>
	/// Toggled by OnScaleAfterTurn, which mirrors the dragon root along x to match the stored
	/// state.
	/// </summary>
	public CurrScaleState MCurrScaleState
	{
		get { return m_ScaleState; }
		set { m_ScaleState = value; }
	}

	/// <summary>
	/// Cleared by OnScaleAfterTurn once the mirror flip is applied.
	/// </summary>
	internal bool IsTurning;

	CurrScaleState m_ScaleState;

	/// <summary>
	/// Inspector trigger: when set, the next Update clears it and fires one dragon shot through
	/// OnDragonFireBall.
	/// </summary>
	[SerializeField]
	public bool shot_fire;

	/// <summary>
	/// Seconds since the last tower blink pick; Update resets it once it passes TowerBlinkInterval.
	/// </summary>
	float m_TowerBlinkTimer;

	/// <summary>
	/// Per-batch action counters: UpdateCounters runs on the pending entries before each HitsPacket
	/// is built and ResetBatchCounts runs after, and the Correct* filters subtract its fields.
	/// </summary>
	internal ActionCounters Stats = new ActionCounters();

	[SerializeField]
	internal DragonFlyHandler m_DragonFly;

	/// <summary>
	/// Actions not yet sent to the server, keyed by GetID ids or by a bomb's multiID or
	/// tmpInternalID; Dictionary.Add throws ArgumentException if a key is already present.
	/// </summary>
	Dictionary<int, PacketDataBase> m_PendingPackets = new Dictionary<int, PacketDataBase>();
	/// <summary>
	/// Bombs launched and not yet destroyed: a grouped bomb is held once under its multiID, a
	/// single bomb under its tmpInternalID. SetDamage looks hits up here.
	/// </summary>
	Dictionary<int, BombHandler> m_ActiveBombs = new Dictionary<int, BombHandler>();

	// Towers	
	[SerializeField]
	UITexture m_tow1;
	[SerializeField]
	UITexture m_tow2;
	[SerializeField]
	UITexture m_tow3;

	[SerializeField]
	UIProgressBarColored m_ProgressHealth;

	[SerializeField]
	UILabel m_RatingNum;

	[SerializeField]
	UILabel m_RewardCount;

	[SerializeField]
	Transform m_RewardPanel;

	/// <summary>
	/// Keeps the reward panel's scale-in tween from replaying on every later reward change.
	/// </summary>
	bool m_RewardShown;

	[SerializeField]
	UISlicedSprite m_RatingArrow;

	// Left slide attach tooltip
	[SerializeField]
	Transform m_LeftAttachTooltip;

	// Right slide attach tooltip
	[SerializeField]
	Transform m_RightAttachTooltip;

	[SerializeField]
	UILabel m_CountBomb1;

	[SerializeField]
	UILabel m_CountBomb2;

	[SerializeField]
	UILabel m_CountShell;

	[SerializeField]
	UILabel m_CountTraj;

	[SerializeField]
	UILabel m_CountHealth;

	[SerializeField]
	UIProgressBarColored m_UserLife;

	// Damage template

	[SerializeField]
	DamageHandler m_DamageTemplate;

	[SerializeField]
	Transform m_Shot;

	[SerializeField]
	Transform m_DragonShotDummy;

	[SerializeField]
	UIWidget m_TextureShell;

	/// <summary>
	/// True while the shell controller's switch-on animation runs; UpdateTooltip ignores shield
	/// toggles until OnShellScaleFinished clears it.
	/// </summary>
	bool m_ShellAnimating;

	[SerializeField]
	DragonShellController m_ShellController;

	Transform m_ParkedTransform;

	/// <summary>
	/// Screen instance used by the static OnRatingChanged; set in Awake.
	/// </summary>
	static DragonMapHandler s_Current;
	List<ReservedMarker> m_Reserved = new List<ReservedMarker>();
	/// <summary>
	/// Reload flags for bomb slots 0 to 2: StartReload clears the one for the fired bomb,
	/// OnFinishTween sets it again, and CanUseBomb returns it.
	/// </summary>
	bool m_Slot1Ready = true;
	bool m_Slot2Ready = true;
	bool m_Slot3Ready = true;

	/// <summary>
	/// Reload lengths for the three bomb slots, passed as the duration to UITweener.Begin in
	/// StartReload.
	/// </summary>
	[SerializeField]
	int m_TimeOutBomb_1 = 1;
	[SerializeField]
	int m_TimeOutBomb_2 = 2;
	[SerializeField]
	int m_TimeOutBomb_3 = 3;

	/// <summary>
	/// Objects the reload tweens run on; their m_ID (0, 1, 2) is what OnFinishTween uses to pick
	/// the slot to re-arm.
	/// </summary>
	[SerializeField]
	TweenValueParams m_Slot1;
	[SerializeField]
	TweenValueParams m_Slot2;
	[SerializeField]
	TweenValueParams m_Slot3;

	/// <summary>
	/// Slot last picked through OnTooltip: 0 to 2 are bomb slots, 3 toggles the shield, 4 toggles
	/// the trajectory aid and 5 opens the shop.
	/// </summary>
	public int m_CurrSelectedSlot;

	/// <summary>
	/// Current selected bomb type. Use for drag and drop allow bomb
	/// </summary>
	public int m_CurrSelectedBomb;


	// Flame

	[SerializeField]
	Transform m_FlameRoot;

	[SerializeField]
	UITexture m_Avatar;

	[SerializeField]
	UISlicedSprite m_AvatarBG;

	[SerializeField]
	UnityEngine.Transform m_Cannon;

	[SerializeField]
	UICheckBoxTwoUITextures[] m_LeftButtons;

	[SerializeField]
	UICheckBoxTwoUITextures[] m_RightButtons;

	/// <summary>
	/// Taken from m_Cannon in Awake; StartReload and OnFinishTween switch its firing on and off.
	/// </summary>
	GunHandler m_Gun;

	[SerializeField]
	Transform m_ToolTipReward;

	/// <summary>
	/// Finish callback named by OnToolTipClick's tween, so the reward tooltip hides itself when the
	/// tween ends.
	/// </summary>
	void OnHideRewardToolTip()
	{
		TransformTools.SetActiveRecursively(m_ToolTipReward.gameObject, false);
	}

	/// <summary>
	/// Only acts while the tooltip is hidden, so clicking while it shows does not restart the
	/// tween.
	/// </summary>
	void OnToolTipClick()
	{
		if (!m_ToolTipReward.gameObject.active)
		{
			TransformTools.SetActiveRecursively(m_ToolTipReward.gameObject, true);
			// The tween runs from 0 to 1 and names OnHideRewardToolTip as its finish callback.
			var tw = TweenValue.Begin(m_ToolTipReward.gameObject, 5, 1);
			tw.from = 0;
			tw.to = 1;
			tw.callWhenFinished = "OnHideRewardToolTip";
		}
	}

	/// <summary>
	/// Off until the first player hit; OnShotFinished turns it off around its own SetLife call so
	/// CorrectLife does not subtract the miss count from that write.
	/// </summary>
	bool m_ApplyLifeCorrection;

	// Use Bomb
	public bool m_UseCorrectionB1 = false;
	public bool m_UseCorrectionB2 = false;
	/// <summary>
	/// Turned off by OnShotFinished around its own shell decrement, so CorrectShell leaves that
	/// write untouched.
	/// </summary>
	bool m_ApplyShellCorrection;
	public bool m_UseCorrectionTraj = false;

	/// <summary>
	/// Set by OnShopBuyClick and reported, then zeroed, in OnBuyResult; quick-buy purchases through
	/// OnBuyBtnClick leave it at 0.
	/// </summary>
	int m_PurchaseCost;
	string m_PurchaseType = string.Empty;
	bool m_Destroyed;
	/// <summary>
	/// Set by SendInitialRequest and polled once a second by WaitTimer, which closes the screen;
	/// Start resets it.
	/// </summary>
	static bool s_ExitRequested;

	/// <summary>
	/// Seconds until the idle dialog opens. The value -10 pauses the countdown while a server reply
	/// or dialog is pending; Update opens the dialog when the value reaches zero or below.
	/// </summary>
	float m_IdleTime;
	internal static bool IsClosing;
	/// <summary>
	/// Five unit directions, 72 degrees apart, filled by InitDamageDirections and used in turn by
	/// ShowDamage for the dragon damage numbers.
	/// </summary>
	Vector3[] m_DamageDirections = new Vector3[5];
	int m_DamageDirIndex;
	/// <summary>
	/// Set when local dragon health reaches zero or a reply shows it dead; OnHitsResult consumes it
	/// and closes the screen if the dragon is still dead.
	/// </summary>
	bool m_CheckDragonDead;

	/// <summary>
	/// True until the first bomb is registered; the starting value comes from whether the
	/// ALREADY_PLAY_DRAGON key exists.
	/// </summary>
	bool m_ShowTutorial = true;

	/// <summary>
	/// Number of replayed dragon shots from ResumeShots that have not landed yet; each landing in
	/// OnShotFinished takes one off.
	/// </summary>
	float m_PendingShots;
	/// <summary>
	/// Damage of dragon shots launched but not applied; saved to PlayerPrefs in OnDestroy and read
	/// back in Awake, so ResumeShots can replay those shots.
	/// </summary>
	float m_ShotDamage;
	/// <summary>
	/// Keeps OnStatsLoaded to a single ResumeShots call.
	/// </summary>
	bool m_Loading = true;
	/// <summary>
	/// Open rating window; OnRatingResult opens no second one while this is set.
	/// </summary>
	GameObject m_RatingWindow;
	/// <summary>
	/// Counts down to the next once-per-second dragon-timer check in Update.
	/// </summary>
	float m_AliveCheckTimer = 1f;
	/// <summary>
	/// Every dragon shot spawned, kept so OnDestroy can destroy any still alive.
	/// </summary>
	List<GameObject> m_SpawnedShots = new List<GameObject>();

	/// <summary>
	/// Re-arms the slot whose reload tween finished and switches firing back on; a null tween or an
	/// m_ID of 3 or more changes nothing.
	/// </summary>
	void OnFinishTween(TweenValueParams tw)
	{
		if (tw == null) return;
		if (tw.m_ID == 0)
			m_Slot1Ready = true;
		if (tw.m_ID == 1)
			m_Slot2Ready = true;
		if (tw.m_ID == 2)
			m_Slot3Ready = true;
		if (tw.m_ID < 3)
			m_Gun.EnableShot(true);
	}

	/// <summary>
	/// Refused while a dragon shot is flying; held bonuses are dropped before the hero screen
	/// opens.
	/// </summary>
	void OnClickHero()
	{
		if (!IsShotIdle()) return;
		World.GetCharacter().guildData.DropHeldBonuses();
		World.ShowScreenWithData(EScreenID.hero, new ScreenSaveData());
	}

	/// <summary>
	/// Forwards the close request to both slide tooltips, skipping any that is not assigned.
	/// </summary>
	internal void Closetoolip()
	{
		if (this.m_LeftAttachTooltip != null)
			this.m_LeftAttachTooltip.gameObject.SendMessage("Closetoolip");
		if (this.m_RightAttachTooltip != null)
			this.m_RightAttachTooltip.gameObject.SendMessage("Closetoolip");
	}

	/// <summary>
	/// Takes the bomb index from the checkbox that raised the event, whether or not it is checked.
	/// </summary>
	void OnActivateLeftPane(bool ischecked)
	{
		m_CurrSelectedBomb = UICheckBoxTwoUITextures.current.ID;
	}

	/// <summary>
	/// Right-pane checkboxes with IDs 3 to 5 are unchecked at once, so they never stay checked.
	/// </summary>
	void OnActivateRightPane(bool ischecked)
	{
		if (UICheckBoxTwoUITextures.current.ID > 2 &&
			UICheckBoxTwoUITextures.current.ID < 6)
		{
			UICheckBoxTwoUITextures.current.isChecked = false;
		}
	}

	// Logic

	internal static bool IsShotIdle()
	{
		return s_ShotInFlight == false;
	}

	/// <summary>
	/// Life percent is life over GetItemChance, which this class uses as the player's max life.
	/// Example: 2 of 100 gives 2 percent, below 3, so the result is low_life; the level check runs
	/// only if life passes.
	/// </summary>
	internal static bool CheckLaunchAllowed(out WarningKind reasone)
	{
		float life = (float)World.GetCharacter().GetLife() / (float)World.GetCharacter().GetItemChance() * 100f;
		if (life < 3f)
		{
			reasone = WarningKind.low_life;
			return false;
		}
		if (World.GetCharacter().GetLevel() < GameSettings.dragon_min_level)
		{
			reasone = WarningKind.low_level;
			return false;
		}
		reasone = WarningKind.invalid;
		return true;
	}

	void DragonAway()
	{
		m_DragonFly.DragonAway();
	}

	internal bool IsDragonReady()
	{
		return m_DragonFly.HasArrived();
	}

	/// <summary>
	/// Life filter added in Awake. While correction is on, it subtracts the misses counted since
	/// the last batch and zeroes the counter, so each miss is taken off once; it always returns
	/// true.
	/// </summary>
	bool CorrectLife(ref int vl)
	{
		if (m_ApplyLifeCorrection)
		{
			vl = vl - Stats.missCount;
			Stats.missCount = 0;
		}
		return true;
	}

	/// <summary>
	/// Hides the shell texture when the shield is off or no shells remain. Otherwise it starts the
	/// shell switch-on animation and listens to the static ScaleFinished event until
	/// OnShellScaleFinished unsubscribes.
	/// </summary>
	void OnUseShieldChanged(bool use)
	{
		m_UseShield.enabled = use;
		if (!use || World.GetCharacter().guildData.CountShell == 0)
		{
			m_TextureShell.color = new Color(1f, 1f, 1f, 0f);
		}
		else
		{
			TransformTools.SetActiveRecursively(m_ShellController.gameObject, true);
			DragonShellController.ScaleFinished += OnShellScaleFinished;
			m_ShellAnimating = true;
			m_ShellController.SwitchOn();
		}
	}

	/// <summary>
	/// Unsubscribes itself, so each switch-on animation is handled once.
	/// </summary>
	void OnShellScaleFinished(object sender, System.EventArgs e)
	{
		m_ShellAnimating = false;
		DragonShellController.ScaleFinished -= OnShellScaleFinished;
	}

	void OnUseTrajectoryChanged(bool use)
	{
		m_UseTrajectory.enabled = use;
	}

	/// <summary>
	/// While on, takes the batch's fireCount off the bomb-1 value; example: 10 with fireCount 3
	/// gives 7. Unlike CorrectLife it does not zero the counter, which ResetBatchCounts resets when
	/// a batch is sent.
	/// </summary>
	bool CorrectBomb1(ref int vl)
	{
		if (m_UseCorrectionB1)
		{
			vl = vl - Stats.fireCount;
		}
		return true;
	}

	/// <summary>
	/// Same pattern as CorrectBomb1, using shotCount.
	/// </summary>
	bool CorrectBomb2(ref int vl)
	{
		if (m_UseCorrectionB2)
		{
			vl = vl - Stats.shotCount;
		}
		return true;
	}

	/// <summary>
	/// Same pattern, using otherCount, which OnShotFinished raises once per shell used.
	/// </summary>
	bool CorrectShell(ref int vl)
	{
		if (m_ApplyShellCorrection)
		{
			vl = vl - Stats.otherCount;
		}
		return true;
	}

	/// <summary>
	/// Same pattern, using attackCount.
	/// </summary>
	bool CorrectTrajectory(ref int vl)
	{
		if (m_UseCorrectionTraj)
		{
			vl = vl - Stats.attackCount;
		}
		return true;
	}

	/// <summary>
	/// Switching tabs refreshes both the price buttons and the description, icon and count for the
	/// new tab.
	/// </summary>
	void OnShopTabClick(int index)
	{
		m_ShopTab = index;
		UpdateShopPrices();
		UpdateShopInfo();
	}

	/// <summary>
	/// Text, icon and stock count all come from the current tab index 0 to 3.
	/// </summary>
	void UpdateShopInfo()
	{
		m_ShopDescription.text = GetShopText(m_ShopTab);
		m_TextureShopIco.TextureName = GetShopIcon(m_ShopTab);
		m_CurrrCountlabel.text = GetItemCount(m_ShopTab).ToString();
	}

	/// <summary>
	/// All three buy buttons are disabled first, then each pack of 1, 5 or 10 is enabled only if
	/// GetMoneyTwo covers it. Example: firePrice 20 and money 120 enable the 20 and 100 packs but
	/// not the 200 pack. A tab outside 0 to 3 leaves every button disabled and the cost labels
	/// unchanged.
	/// </summary>
	void UpdateShopPrices()
	{
		m_ButtonsBuy[0].SetEnable(false);
		m_ButtonsBuy[1].SetEnable(false);
		m_ButtonsBuy[2].SetEnable(false);
		switch (m_ShopTab)
		{
			case 0: m_ShopCost[0].text = Locale.GetText(2134).Replace("&cost", World.GetCharacter().guildData.firePrice.ToString());
				m_ShopCost[1].text = Locale.GetText(2134).Replace("&cost", (World.GetCharacter().guildData.firePrice * 5).ToString());
				m_ShopCost[2].text = Locale.GetText(2134).Replace("&cost", (World.GetCharacter().guildData.firePrice * 10).ToString());
				if (World.GetCharacter().GetMoneyTwo() >= World.GetCharacter().guildData.firePrice)
				{
					m_ButtonsBuy[0].SetEnable(true);
				}
				if (World.GetCharacter().GetMoneyTwo() >= World.GetCharacter().guildData.firePrice * 5)
				{
					m_ButtonsBuy[1].SetEnable(true);
				}
				if (World.GetCharacter().GetMoneyTwo() >= World.GetCharacter().guildData.firePrice * 10)
				{
					m_ButtonsBuy[2].SetEnable(true);
				}
				break;
			case 1: m_ShopCost[0].text = Locale.GetText(2134).Replace("&cost", World.GetCharacter().guildData.shotPrice.ToString());
				m_ShopCost[1].text = Locale.GetText(2134).Replace("&cost", (World.GetCharacter().guildData.shotPrice * 5).ToString());
				m_ShopCost[2].text = Locale.GetText(2134).Replace("&cost", (World.GetCharacter().guildData.shotPrice * 10).ToString());
				if (World.GetCharacter().GetMoneyTwo() >= World.GetCharacter().guildData.shotPrice)
				{
					m_ButtonsBuy[0].SetEnable(true);
				}
				if (World.GetCharacter().GetMoneyTwo() >= World.GetCharacter().guildData.shotPrice * 5)
				{
					m_ButtonsBuy[1].SetEnable(true);
				}
				if (World.GetCharacter().GetMoneyTwo() >= World.GetCharacter().guildData.shotPrice * 10)
				{
					m_ButtonsBuy[2].SetEnable(true);
				}
				break;
			case 2: m_ShopCost[0].text = Locale.GetText(2134).Replace("&cost", World.GetCharacter().guildData.shieldPrice.ToString());
				m_ShopCost[1].text = Locale.GetText(2134).Replace("&cost", (World.GetCharacter().guildData.shieldPrice * 5).ToString());
				m_ShopCost[2].text = Locale.GetText(2134).Replace("&cost", (World.GetCharacter().guildData.shieldPrice * 10).ToString());
				if (World.GetCharacter().GetMoneyTwo() >= World.GetCharacter().guildData.shieldPrice)
				{
					m_ButtonsBuy[0].SetEnable(true);
				}
				if (World.GetCharacter().GetMoneyTwo() >= World.GetCharacter().guildData.shieldPrice * 5)
				{
					m_ButtonsBuy[1].SetEnable(true);

				}
				if (World.GetCharacter().GetMoneyTwo() >= World.GetCharacter().guildData.shieldPrice * 10)
				{
					m_ButtonsBuy[2].SetEnable(true);

				}
				break;
			case 3: m_ShopCost[0].text = Locale.GetText(2134).Replace("&cost", World.GetCharacter().guildData.trajectoryPrice.ToString());
				m_ShopCost[1].text = Locale.GetText(2134).Replace("&cost", (World.GetCharacter().guildData.trajectoryPrice * 5).ToString());
				m_ShopCost[2].text = Locale.GetText(2134).Replace("&cost", (World.GetCharacter().guildData.trajectoryPrice * 10).ToString());
				if (World.GetCharacter().GetMoneyTwo() >= World.GetCharacter().guildData.trajectoryPrice)
				{
					m_ButtonsBuy[0].SetEnable(true);

				}
				if (World.GetCharacter().GetMoneyTwo() >= World.GetCharacter().guildData.trajectoryPrice * 5)
				{
					m_ButtonsBuy[1].SetEnable(true);

				}
				if (World.GetCharacter().GetMoneyTwo() >= World.GetCharacter().guildData.trajectoryPrice * 10)
				{
					m_ButtonsBuy[2].SetEnable(true);

				}
				break;
		}
	}

	/// <summary>
	/// Builds a purchase for the current tab with a count of 1, 5 or 10 from the button index, then
	/// sends it together with everything already pending in one HitsPacket.
	/// </summary>
	void OnShopBuyClick(int index)
	{
		var buy_item = new BuyPacketData();
		switch (m_ShopTab)
		{
			case 0: buy_item.Item = BuyPacketData.BuyType.fire; break;
			case 1: buy_item.Item = BuyPacketData.BuyType.shot; break;
			case 2: buy_item.Item = BuyPacketData.BuyType.shield; break;
			case 3: buy_item.Item = BuyPacketData.BuyType.trajectory; break;
		}
		if (index == 0) buy_item.Count = 1;
		if (index == 1) buy_item.Count = 5;
		if (index == 2) buy_item.Count = 10;


		// GetID gives a fresh key, so the purchase cannot overwrite a pending action.
		m_PendingPackets.Add(GetID(), buy_item);
		Stats.UpdateCounters(m_PendingPackets);
		Packet p = new HitsPacket(m_PendingPackets, true);
		m_PendingPackets.Clear();
		Stats.ResetBatchCounts();

		// Pauses the idle countdown until OnBuyResult sets it back to 30.
		SetIdleTime(-10f);

		// Cost and type are recorded for the analytics report in OnBuyResult.
		m_PurchaseCost = World.GetCharacter().guildData.CalculatePrice(buy_item.Item, buy_item.Count);
		m_PurchaseType = buy_item.Item.ToString();

		ServerHandler.QueuePacket(p, OnBuyResult);
	}

	/// <summary>
	/// Health corrections always pass the value through unchanged.
	/// </summary>
	bool CorrectHealth(ref int vl)
	{
		return true;
	}


	/// <summary>
	/// Sender is a map from bonus type to amount. For each entry, a copy of the bonus template
	/// starts at the dragon's position and flies to the button for that type; the map is then
	/// cleared so the same bonuses are not spawned again. The this == null test uses Unity's
	/// destroyed-object comparison.
	/// </summary>
	void OnBonusReceived(object sender, System.EventArgs e)
	{
		if (this == null || sender == null) return;
		Dictionary<BuyPacketData.BuyType, int> bonus = (Dictionary<BuyPacketData.BuyType, int>)sender;
		if (bonus != null && bonus.Count > 0)
		{
			foreach (var kp in bonus)
			{
				Transform bonus_at = (Transform)GameObject.Instantiate(m_BonusTemplate);
				bonus_at.parent = transform;
				bonus_at.localScale = Vector3.one;
				bonus_at.localPosition = m_DragonFly.transform.localPosition;

				DragonBonusHandler bonus_handler = bonus_at.GetComponent<DragonBonusHandler>();
				bonus_handler.IsTemplate = false;

				// Find target 
				Transform target = GetBonusTarget(kp.Key);

				// The target button's world position is turned into this screen's local space, the
				// same space as the start point.
				Vector3 obj_pos = transform.InverseTransformPoint(target.position);

				// OnBonusArrived is handed to the bonus so held bonuses are released when it
				// lands.
				BuyRequest flash = new BuyRequest(OnBonusArrived, kp.Value, kp.Key);

				bonus_handler.Init(m_DragonFly.transform.localPosition, kp, OnBonusFlightDone, obj_pos,
					flash,
					target);
			}
			bonus.Clear();
		}
	}

	/// <summary>
	/// Releases the bonuses guildData kept back while the flight animation ran.
	/// </summary>
	void OnBonusArrived(object sender, System.EventArgs e)
	{
		World.GetCharacter().guildData.ReleaseHeldBonuses();
	}

	/// <summary>
	/// Types without their own button, such as health, fly to the default bomb button.
	/// </summary>
	UnityEngine.Transform GetBonusTarget(BuyPacketData.BuyType tp)
	{
		switch (tp)
		{
			case BuyPacketData.BuyType.fire: return m_LeftButtons[1].transform;
			case BuyPacketData.BuyType.shot: return m_LeftButtons[2].transform;
			case BuyPacketData.BuyType.shield: return m_RightButtons[0].transform;
			case BuyPacketData.BuyType.trajectory: return m_RightButtons[1].transform;
			default:
				return m_LeftButtons[0].transform;
		}
	}

	void OnBonusFlightDone(object sender, System.EventArgs e)
	{
		if (sender == null || this == null) return;
		KeyValuePair<BuyPacketData.BuyType, int> kp = (KeyValuePair<BuyPacketData.BuyType, int>)sender;
	}


	/// <summary>
	/// Saves outstanding shot damage for the next visit, unsubscribes every handler added in Awake
	/// and Start, tells the server the screen is closing and destroys any dragon shots still alive.
	/// m_Destroyed is set first so bomb callbacks raised during teardown return early.
	/// </summary>
	void OnDestroy()
	{
		// The int cast drops the fraction, so 12.7 outstanding damage is stored as 12.
		PlayerPrefs.SetInt("DRAGON_SHOTDAMAGE_V1", (int)GetShotDamage());
		PlayerPrefs.Save();
		m_Destroyed = true;
		if (World.GetCharacter() != null)
		{
			World.GetCharacter().RemoveMoneyOneChanged(OnMinesChanged);
			World.GetCharacter().RemoveMoneyTwoChanged(OnMoneyChanged);
			World.GetCharacter().RemoveMailCountChanged(OnMessagesCountChanged);
		}

		EntryCollection.RemoveEntriesUpdated(OnEntriesChanged);
		if (World.GetCharacter() != null)
		{
			World.GetCharacter().RemoveLifeFilter(CorrectLife);
			World.GetCharacter().guildData.m_BonusEvent -= OnBonusReceived;
		}

		EntryCollection.RemoveOwnEntryAdded(OnRatingVisible);

		m_DragonFly.m_AI.m_DragonSkinChanged -= OnDragonSkinChanged;
		m_DragonFly.m_AI.m_DragonHealthChanged -= OnDragonHealthChanged;
		m_DragonFly.m_AI.m_DragonMaxHealthChanged -= OnDragonMaxHealthChanged;
		m_DragonFly.m_AI.m_DragonNameChanged -= OnDragonNameChanged;

		if (World.GetCharacter() != null)
		{
			World.GetCharacter().guildData.m_UserRewardExperienceChanged -= this.OnRewardChanged;
			World.GetCharacter().guildData.m_UserRewardMoney1Changed -= this.OnRewardChanged;
			World.GetCharacter().guildData.m_UserRewardMoney2Changed -= this.OnRewardChanged;

			World.GetCharacter().guildData.m_UserBomb1Changed -= OnBomb1Changed;
			World.GetCharacter().guildData.m_UserBomb2Changed -= OnBomb2Changed;

			World.GetCharacter().guildData.m_UserCountShellChanged -= OnShellCountChanged;
			World.GetCharacter().guildData.m_UserCountTrajectoryChanged -= OnTrajectoryCountChanged;
			World.GetCharacter().guildData.m_UserHealthChanged -= OnHealthCountChanged;

			World.GetCharacter().guildData.m_UseShield -= OnUseShieldChanged;
			World.GetCharacter().guildData.m_Usetrajectory -= OnUseTrajectoryChanged;

			World.GetCharacter().guildData.m_Bomb1Correction -= CorrectBomb1;
			World.GetCharacter().guildData.m_Bomb2Correction -= CorrectBomb2;
			World.GetCharacter().guildData.m_UserCountShellCorrection -= CorrectShell;
			World.GetCharacter().guildData.m_UserCountTrajectoryCorrection -= CorrectTrajectory;
			World.GetCharacter().guildData.m_UserHealthCorrection -= CorrectHealth;

			World.GetCharacter().RemoveLifeChanged(OnUserLifeChanged);

			World.GetCharacter().guildData.DropHeldBonuses();
		}

		// The exit packet is queued even when no actions are pending.
		ServerHandler.QueuePacket(new DragonExitPacket(m_PendingPackets), null);

		m_DragonFly.m_AI.Destroy();

		for (int i = 0; i < m_SpawnedShots.Count; i++)
		{
			Destroy(m_SpawnedShots[i]);
		}
		m_SpawnedShots.Clear();

		s_Instance = null;
		IsActive = false;

		// WaitTimer was started by name in Start, so it has to be stopped by the same name.
		StopCoroutine("WaitTimer");

		IsClosing = true;
	}

	/// <summary>
	/// Static event handler: only the first call after Start queues a packet; every call sets the
	/// flag WaitTimer is polling.
	/// </summary>
	internal static void SendInitialRequest(object sender, System.EventArgs e)
	{
		// Need inform server about exit from dragon dmg
		if (!s_ExitRequested)
		{
			ServerHandler.QueuePacket(new BlankPacket());
		}
		s_ExitRequested = true;
	}

	/// <summary>
	/// Checks the exit flag once a second; when it is set, it destroys the live screen, goes back
	/// one screen and ends.
	/// </summary>
	IEnumerator WaitTimer()
	{
		while (true)
		{
			if (s_ExitRequested)
			{
				if (s_Instance != null)
				{
					Destroy(s_Instance.gameObject);
				}

				World.GoBackScreen();
				yield return 0;
				break;
			}
			else
			{
				yield return new WaitForSeconds(1f);
			}
		}
	}

	/// <summary>
	/// Calls each change handler with a previous value of 0. This also runs their first-time
	/// effects: shell switch-on when the shield is on, the trajectory sound when any are held, and
	/// a fallback to the default bomb if bomb stock is 0.
	/// </summary>
	void RefreshCounters()
	{
		OnBomb1Changed(0, World.GetCharacter().guildData.Bomb1);
		OnBomb2Changed(0, World.GetCharacter().guildData.Bomb2);
		OnShellCountChanged(0, World.GetCharacter().guildData.CountShell);
		OnTrajectoryCountChanged(0, World.GetCharacter().guildData.CountTrajectory);
		OnHealthCountChanged(0, World.GetCharacter().guildData.CountHealth);
		OnUserLifeChanged(World.GetCharacter().GetLife(), World.GetCharacter().GetItemChance());
		OnUserMaxLifeChanged(0, World.GetCharacter().GetItemChance());
	}

	/// <summary>
	/// Static so the RatingChanged delegate can update the label without holding a screen
	/// reference; it does nothing if no screen or label exists.
	/// </summary>
	static void OnRatingChanged(int val)
	{
		if (s_Current != null && s_Current.m_RatingNum != null)
		{
			s_Current.m_RatingNum.text = val.ToString();
		}
	}

	float GetIdleTime()
	{
		return m_IdleTime;
	}

	void SetIdleTime(float value)
	{
		m_IdleTime = value;
	}

	/// <summary>
	/// Set-up that has to happen before Start. It resets the in-flight flag, restores the saved
	/// shot damage, registers the life filter and every guildData and AI listener, then asks the
	/// server for the dragon state with a spinner lock held until OnDragonIndex replies.
	/// </summary>
	void Awake()
	{
		World.GetCharacter().guildData.DropHeldBonuses();
		ServerHandler.QueuePacket(new SyncTimePacket());

		s_ShotInFlight = false;

		// PlayerPrefs.GetInt returns 0 when the key is missing, so a first visit starts with no
		// shots to replay.
		SetShotDamage((float)PlayerPrefs.GetInt("DRAGON_SHOTDAMAGE_V1"));

		m_Table.Reposition(true);

		TransformTools.SetActiveRecursively(m_StarHit.gameObject, false);
		TransformTools.SetActiveRecursively(m_BonusTemplate.gameObject, false);
		TransformTools.SetActiveRecursively(m_ToolTipReward.gameObject, false);


		TransformTools.SetActiveRecursively(m_RewardPanel.gameObject, false);

		m_Avatar.TextureName = World.Instance.Character.appearanceCatalog.GetAvatarName();
		m_AvatarBG.color = ColorManager.GetRaceColor(World.Instance.Character.CurrRace);

		IsClosing = false;

		SetIdleTime(30F);

		s_Instance = this;

		World.GetCharacter().AddLifeFilter(CorrectLife);

		// A tutorial panel left open is told its action is done and then removed.
		GameObject tut_obj = GameObject.Find(PanelNames.bln());
		if (tut_obj != null)
		{
			TutorialHandler th = tut_obj.GetComponent<TutorialHandler>();
			th.ActionDone();

			GameObject.Destroy(tut_obj);
		}

		s_Current = this;
		RatingChanged = OnRatingChanged;

		m_Gun = m_Cannon.GetComponent<GunHandler>();

		m_DragonFly.m_AI.m_DragonHealthChanged += new ProgressHandler(OnDragonHealthChanged);
		m_DragonFly.m_AI.m_DragonMaxHealthChanged += new ProgressHandler(OnDragonMaxHealthChanged);
		m_DragonFly.m_AI.m_DragonNameChanged += new NameHandler(OnDragonNameChanged);


		World.GetCharacter().guildData.m_UserRewardExperienceChanged += this.OnRewardChanged;
		World.GetCharacter().guildData.m_UserRewardMoney1Changed += this.OnRewardChanged;
		World.GetCharacter().guildData.m_UserRewardMoney2Changed += this.OnRewardChanged;


		World.GetCharacter().guildData.m_UserBomb1Changed += OnBomb1Changed;
		World.GetCharacter().guildData.m_UserBomb2Changed += OnBomb2Changed;


		World.GetCharacter().guildData.m_UserCountShellChanged += OnShellCountChanged;
		World.GetCharacter().guildData.m_UserCountTrajectoryChanged += OnTrajectoryCountChanged;
		World.GetCharacter().guildData.m_UserHealthChanged += OnHealthCountChanged;

		World.GetCharacter().guildData.m_UseShield += OnUseShieldChanged;
		World.GetCharacter().guildData.m_Usetrajectory += OnUseTrajectoryChanged;

		World.GetCharacter().guildData.m_Bomb1Correction += CorrectBomb1;
		World.GetCharacter().guildData.m_Bomb2Correction += CorrectBomb2;
		World.GetCharacter().guildData.m_UserCountShellCorrection += CorrectShell;
		World.GetCharacter().guildData.m_UserCountTrajectoryCorrection += CorrectTrajectory;
		World.GetCharacter().guildData.m_UserHealthCorrection += CorrectHealth;

		World.GetCharacter().AddMoneyOneChanged(OnMinesChanged);
		World.GetCharacter().AddMoneyTwoChanged(OnMoneyChanged);
		World.GetCharacter().AddLifeChanged(OnUserLifeChanged);

		// Runs only after every guildData listener above is attached.
		World.GetCharacter().guildData.Init();


		World.Instance.m_SpinnerHandler.SetLock("LOCK_WAIT_RESPONSE", true);

		m_RightAttachTooltip.SendMessage("FadeOut");

		// OnStatsLoaded removes itself after the first call.
		PlayerStats.AddStatsLoaded(OnStatsLoaded);
		ServerHandler.QueuePacket(new DragonIndexPacket(), OnDragonIndex);

		// The tutorial shows only until RegisterBomb stores ALREADY_PLAY_DRAGON.
		m_ShowTutorial = !PlayerPrefs.HasKey("ALREADY_PLAY_DRAGON");
		TransformTools.SetActiveRecursively(m_Tutorial.gameObject, m_ShowTutorial);

		m_LeftGroup.Reposition();
		m_RightGroup.Reposition();

	}

	/// <summary>
	/// Replays saved dragon shots once, the first time player stats arrive.
	/// </summary>
	void OnStatsLoaded(object sender, System.EventArgs e)
	{
		PlayerStats.RemoveStatsLoaded(OnStatsLoaded);
		if (m_Loading)
		{
			m_Loading = false;
			ResumeShots();
		}
	}

	void OnMinesChanged(int old_count, int new_count)
	{
	}

	/// <summary>
	/// Prices are checked again on every money change, so buy buttons follow the balance.
	/// </summary>
	void OnMoneyChanged(int old_count, int new_count)
	{
		UpdateShopPrices();
	}

	/// <summary>
	/// The spinner lock is released before the destroyed-screen check, so it is not left locked on
	/// any reply. Error 11003 repeats the request, and error 13901 sends the player to the village
	/// only while the dragon screen is current. A successful reply holds the dragon state under the
	/// "dragon" key.
	/// </summary>
	void OnDragonIndex(object sender, System.EventArgs e)
	{
		World.Instance.m_SpinnerHandler.SetLock("LOCK_WAIT_RESPONSE", false);
		if (this == null || sender == null) return;
		if (sender is ServerResponse)
		{
			ServerResponse err = (ServerResponse)sender;
			if (World.UseDebugLog) Debug.Log(" OnDragonIndex err = " + err.error);
			if (err.error == 11003)
			{
				ServerHandler.QueuePacket(new DragonIndexPacket(), OnDragonIndex);
			}
			if (err.error == 13901 && World.GetCurrentScreen() == EScreenID.game_dragon)
			{
				World.ShowScreen(EScreenID.village);
			}
		}
		else
		{
			Dictionary<string, object> a = (Dictionary<string, object>)sender;
			if (a != null)
			{
				a = (Dictionary<string, object>)a["dragon"];
				m_DragonFly.m_AI.Update(a);
			}
		}
	}

	/// <summary>
	/// Returns early while the max value is 0, which avoids dividing by zero. Example: 1234 of 5000
	/// shows "24.68%". The bar colour follows the AI's current phase.
	/// </summary>
	void OnDragonHealthChanged(int last, int curr)
	{
		if (m_ProgressHealth.MaxValue == 0) return;
		m_ProgressHealth.SetValue((int)curr);
		float pr = 100f * ((float)curr / (float)m_ProgressHealth.MaxValue);
		m_ProgressHealth.SetCustomText(pr.ToString("0.##") + "%");
		m_ProgressHealth.foreground.GetComponent<UISlicedSprite>().color = m_DragonFly.m_AI.GetPhaseColor();
	}

	/// <summary>
	/// Only the bar's maximum changes; the shown percentage updates on the next health change.
	/// </summary>
	void OnDragonMaxHealthChanged(int last, int curr)
	{
		m_ProgressHealth.SetMaxValue(curr);
	}

	/// <summary>
	/// A new name also starts the health bar's scale tween toward full size.
	/// </summary>
	void OnDragonNameChanged(string str)
	{
		m_DragonName.text = str;
		m_ProgressDrg.to = Vector3.one;
		m_ProgressDrg.enabled = true;
	}

	void SelectDefaultBomb()
	{
		m_LeftButtons[0].isChecked = true;
	}

	/// <summary>
	/// When bomb-1 stock reaches 0, the selection falls back to the default bomb slot. The shop
	/// count label follows only while shop tab 0 is open.
	/// </summary>
	void OnBomb1Changed(int last, int curr)
	{
		if (curr == 0)
		{
			m_CurrSelectedBomb = 0;
			m_CurrSelectedSlot = 0;
			SelectDefaultBomb();
		}
		if (m_CountBomb1 != null)
		{
			m_CountBomb1.text = curr.ToString();
		}

		if (m_ShopTab == 0 && m_CurrrCountlabel != null)
		{
			m_CurrrCountlabel.text = curr.ToString();
		}
	}

	/// <summary>
	/// The tooltip always shows the first money amount. The full reward line shows only when a
	/// money amount or the experience is non-zero, and the panel scales in from zero only the first
	/// time; money needs at least two entries.
	/// </summary>
	void OnRewardChanged(int[] money, int experience)
	{
		mLabelTooltipReward.text = money[0].ToString();

		if (money[0] != 0 || money[1] != 0 || experience != 0)
		{
			string reward_str = Locale.GetText(1982) + CostFormatter.FormatCost(money) +
				"  " + CostFormatter.FormatExperience(experience);
			m_RewardCount.text = reward_str;
			m_RewardCount.MarkAsChanged();
			if (!m_RewardShown)
			{
				m_RewardShown = true;
				TransformTools.SetActiveRecursively(m_RewardPanel.gameObject, true);
				TweenScale ts = TweenScale.Begin(m_RewardPanel.gameObject, 1f, Vector3.one);
				ts.from = Vector3.zero;
				ts.to = Vector3.one;
				ts.enabled = true;
			}
		}
	}

	/// <summary>
	/// Sender carries the unread message count as a boxed int.
	/// </summary>
	void OnMessagesCountChanged(object sender, System.EventArgs e)
	{
		HudHandler.SetMessageCount((int)sender, mLabelMessagesCount);
	}

	/// <summary>
	/// Same guard and bonus drop as OnClickHero, for the chat screen.
	/// </summary>
	void OnClickChat()
	{
		if (!IsShotIdle()) return;
		World.GetCharacter().guildData.DropHeldBonuses();
		World.ShowScreenWithData(EScreenID.chat, new ScreenSaveData());
	}

	/// <summary>
	/// Same fallback as OnBomb1Changed; the shop label follows while tab 1 is open.
	/// </summary>
	void OnBomb2Changed(int last, int curr)
	{
		if (curr == 0)
		{
			m_CurrSelectedBomb = 0;
			m_CurrSelectedSlot = 0;
			SelectDefaultBomb();
		}
		m_CountBomb2.text = curr.ToString();
		if (m_ShopTab == 1)
		{
			m_CurrrCountlabel.text = curr.ToString();
		}
	}

	/// <summary>
	/// Going from 0 to some shells with the shield on plays the switch-on animation; with the
	/// shield off in that case, the alpha is left as it is. In any other change the texture alpha
	/// follows GetShellAlpha while the shield is on and is 0 otherwise.
	/// </summary>
	void OnShellCountChanged(int last, int curr)
	{
		if (last == 0 && curr > 0)
		{
			if (World.GetCharacter().guildData.UseShield)
			{
				TransformTools.SetActiveRecursively(m_ShellController.gameObject, true);
				m_ShellController.SwitchOn();
			}
		}
		else
			if (World.GetCharacter().guildData.UseShield)
		{
			m_TextureShell.alpha = DragonShellController.GetShellAlpha(curr);
		}
		else
		{
			m_TextureShell.alpha = 0f;
		}


		m_CountShell.text = curr.ToString();

		if (m_ShopTab == 2)
		{
			m_CurrrCountlabel.text = curr.ToString();
		}
	}

	/// <summary>
	/// The trace sound plays only when trajectory stock rises from 0.
	/// </summary>
	void OnTrajectoryCountChanged(int last, int curr)
	{
		if (last == 0 && curr != 0)
			World.PlayFx("mg_dragon_trace");
		m_CountTraj.text = curr.ToString();

		if (m_ShopTab == 3)
		{
			m_CurrrCountlabel.text = curr.ToString();
		}
	}

	void OnHealthCountChanged(int last, int curr)
	{
		m_CountHealth.text = curr.ToString();

	}

	/// <summary>
	/// Negative life is clamped to 0, and max must not be 0 because the percent uses integer
	/// division. Example: life falling from 50 to 8 percent in one call only moves the stage to
	/// phase_2; a later call at 10 percent or less moves it to phase_3. At life 0, any pending
	/// actions are sent at once.
	/// </summary>
	void OnUserLifeChanged(int curr, int max)
	{
		if (curr < 0) curr = 0;
		m_UserLife.SetMaxValue(max);
		m_UserLife.SetValue(curr);
		int percent = curr * 100 / max;

		m_UserLife.SetCustomText(string.Empty);

		if (m_Started && m_LifeInitialized)
		{
			if (percent > 30f)
			{
				m_LowHealthPhase = DragonPhase2.invalid;
			}


			if (m_LowHealthPhase == DragonPhase2.invalid)
			{
				if (percent <= 30f)
				{
					m_LowHealthPhase = DragonPhase2.phase_2;
				}
			}
			else
				if (m_LowHealthPhase == DragonPhase2.phase_2 &&
				percent <= 10f)
			{
				m_LowHealthPhase = DragonPhase2.phase_3;
			}
			m_HelthLow.parent.GetComponent<UITable>().Reposition(true);
		}

		// Sends the batch at death so the server gets every action made before it.
		if (curr == 0 && m_PendingPackets.Count > 0)
		{
			Stats.UpdateCounters(m_PendingPackets);
			HitsPacket p = new HitsPacket(m_PendingPackets);
			SetIdleTime(-10f);
			ServerHandler.QueuePacket(p, OnHitsResult);
			m_PendingPackets.Clear();
			Stats.ResetBatchCounts();
		}

		m_LifeInitialized = true;
	}

	void OnUserMaxLifeChanged(int last, int curr)
	{
		m_UserLife.SetMaxValue(curr);
	}

	/// <summary>
	/// Zero damage spawns nothing. Each number starts at the template's position, moved into
	/// UI-root space, and drifts along the next of the five directions, wrapping after the fifth.
	/// </summary>
	void ShowDamage(float dm)
	{
		if (dm != 0)
		{
			GameObject obj = (GameObject)GameObject.Instantiate(m_DamageTemplate.gameObject);
			obj.transform.parent = World.GetUiRoot().transform;
			obj.transform.localScale = Vector3.one * 25f;

			DamageHandler dmh = obj.GetComponent<DamageHandler>();
			dmh.isTemplate = false;
			dmh.m_Direction = m_DamageDirections[m_DamageDirIndex];

			dmh.m_SpeedCoeff = 200f;

			Vector3 ab_pos = m_DamageTemplate.transform.TransformPoint(Vector3.zero);
			obj.transform.localPosition = World.GetUiRoot().transform.InverseTransformPoint(ab_pos);
			obj.SendMessage("SetValue", dm.ToString());

			m_DamageDirIndex ++;
			if (m_DamageDirIndex >= m_DamageDirections.Length) m_DamageDirIndex = 0;
		}
	}

	/// <summary>
	/// Handles one bomb hitting the dragon: plays the hit effect, adds the damage to the bomb's hit
	/// data and lowers the dragon's local health. A bomb missing from m_ActiveBombs deals 0.
	/// </summary>
	public void SetDamage(BombHandler bh)
	{
		World.PlayFx("mg_dragon_hit_dragon");
		m_DragonFly.SetDamage();

		if (bh.m_pin != null)
		{
			Transform rew = (Transform)GameObject.Instantiate(m_StarHit);
			TransformTools.SetActiveRecursively(rew.gameObject, true);
			rew.gameObject.GetComponent<DragonStarHitHandler>().isTemplate = false;
			rew.parent = transform;
			rew.localScale = Vector3.one;
			rew.localPosition = transform.InverseTransformPoint(bh.transform.TransformPoint(Vector3.zero));
		}

		int damage = 0;

		// A grouped bomb adds each member's damage into the shared record; a single bomb's record
		// is overwritten with its one hit.
		if (bh.isMultiTouch)
		{
			if (m_ActiveBombs.ContainsKey(bh.multiID))
			{
				HitData bb = m_ActiveBombs[bh.multiID].m_WeaponInfo;
				damage = World.GetCharacter().guildData.GetHitDamage(bh.m_Target, bb.m_weapon);
				bb.m_Hit = bh.m_Target;
				bb.m_Damage += damage;
				Stats.dodgeCount += damage;
			}
		}
		else
		{
			if (m_ActiveBombs.ContainsKey(bh.tmpInternalID))
			{
				if (m_ActiveBombs[bh.tmpInternalID] != null)
				{
					HitData bb = m_ActiveBombs[bh.tmpInternalID].m_WeaponInfo;
					damage = World.GetCharacter().guildData.GetHitDamage(bh.m_Target, bb.m_weapon);
					bb.m_Hit = bh.m_Target;
					bb.m_Damage = damage;
					Stats.dodgeCount += damage;
				}
			}
		}

		m_DragonFly.m_AI.CurrHealth = m_DragonFly.m_AI.CurrHealth - damage;

		ShowDamage((float)damage);

		// At local death the batch is sent now, and m_CheckDragonDead makes OnHitsResult close the
		// screen if the server agrees.
		if (m_DragonFly.m_AI.CurrHealth <= 0)
		{
			SetIdleTime(-10f);
			Stats.UpdateCounters(m_PendingPackets);
			m_CheckDragonDead = true;

			HitsPacket hits_packet = new HitsPacket(m_PendingPackets);
			ServerHandler.QueuePacket(hits_packet, OnHitsResult);

			m_PendingPackets.Clear();
			Stats.ResetBatchCounts();
		}
	}

	void OnRatingVisible(object sender, System.EventArgs e)
	{
		ShowRating(true);
	}

	void ShowRating(bool show)
	{
		TransformTools.SetActiveRecursively(m_RatingNum.transform.parent.gameObject, show);
	}

	/// <summary>
	/// Rotates the up vector about z by 0, 72, 144, 216 and 288 degrees; for example i = 1 gives
	/// about (-0.951, 0.309, 0).
	/// </summary>
	void InitDamageDirections()
	{
		for (int i = 0; i < 5; i++)
		{
			float angle = i * 72;
			Quaternion new_quator = Quaternion.AngleAxis(angle, Vector3.forward);
			Vector3 offset = new Vector3(0f, 1f, 0f);

			offset = new_quator * offset;
			offset.Normalize();
			m_DamageDirections[i] = offset;
		}
	}

	internal float GetShotDamage()
	{
		return m_ShotDamage;
	}

	internal void SetShotDamage(float value)
	{
		m_ShotDamage = value;
	}

	void OnEntriesChanged(object sender, System.EventArgs e)
	{
	}

	/// <summary>
	/// Removes two saved keys if present and restarts the id counter before base.Start. It starts
	/// WaitTimer and syncs every counter, and sets m_Started last so that sync skips the low-life
	/// stage logic.
	/// </summary>
	protected override void Start()
	{
		if (PlayerPrefs.HasKey("DRAGON_SHOTDAMAGE"))
		{
			PlayerPrefs.DeleteKey("DRAGON_SHOTDAMAGE");
		}

		m_Loading = true;

		if (PlayerPrefs.HasKey("DRAGON_DO_SHOT"))
		{
			PlayerPrefs.DeleteKey("DRAGON_DO_SHOT");
			PlayerPrefs.Save();
		}
		m_Table.Reposition(true);
		World.Instance.Character.AddMailCountChanged(OnMessagesCountChanged);

		ShowRating(true);

		TransformTools.SetActiveRecursively(m_NoEnoughtSlots.gameObject, false);

		EntryCollection.AddEntriesUpdated(OnEntriesChanged);
		World.GetCharacter().guildData.m_BonusEvent += OnBonusReceived;

		s_ExitRequested = false;

		StartCoroutine("WaitTimer");

		InitDamageDirections();

		m_UserLife.LabelStyle = UIProgressBarColored.ELabelStyle.CustomText;

		int cur_pos = World.GetCharacter().GetItemBag().CountFreeSlots(HeroBagFiltr.bag);

		// The no-free-slots notice shows only when the hero bag has zero free slots.
		TransformTools.SetActiveRecursively(m_NoEnoughtSlots.gameObject, (cur_pos == 0));
		TransformTools.SetActiveRecursively(m_HelthLow.gameObject, false);
		m_HelthLow.parent.GetComponent<UITable>().repositionNow = true;

		m_ProgressHealth.LabelStyle = UIProgressBarColored.ELabelStyle.CustomText;
		EntryCollection.AddOwnEntryAdded(OnRatingVisible);

		s_LastID = 0;
		base.Start();

		m_FlameRoot.gameObject.SendMessage("OnEmmit", "0");

		RefreshCounters();

		m_DragonFly.m_AI.m_DragonSkinChanged += OnDragonSkinChanged;

		// Removes the panel found by the first name if it exists, and otherwise the one found by
		// the second.
		GameObject resurrect_tut = GameObject.Find(PanelNames.bnw());
		if (resurrect_tut != null)
		{
			Destroy(resurrect_tut);
		}
		else
		{
			resurrect_tut = GameObject.Find(PanelNames.bnz());
			if (resurrect_tut != null)
			{
				Destroy(resurrect_tut);
			}
		}

		m_Started = true;
	}

	/// <summary>
	/// At 1 percent life or less a shot is allowed only if the shield is on and at least one shell
	/// is left. Example: 1 of 200 is 0.5 percent, so with no shells the shot is refused.
	/// </summary>
	internal bool CanFireShot()
	{
		float health = (float)World.GetCharacter().GetLife() * 100f / (float)World.GetCharacter().GetItemChance();
		if (health <= 1f)
		{
			if (World.GetCharacter().guildData.CountShell == 0 ||
				!World.GetCharacter().guildData.UseShield)
				return false;
		}
		return true;
	}

	/// <summary>
	/// Turns saved damage back into a number of shots: ceil(saved / (100 / damage_percent_to_user ×
	/// max life)). Example: saved 120, percent 25, max life 300 gives 120 / 1200 = 0.1, so 1 shot.
	/// With nothing saved, one shot fires only if the AI has reached its stage.
	/// </summary>
	void ResumeShots()
	{
		if (GetShotDamage() > 0f && m_DragonFly != null)
		{
			int count_packets = Mathf.CeilToInt(GetShotDamage() / (100f / World.GetCharacter().guildData.damage_percent_to_user * World.GetCharacter().GetItemChance()));
			m_PendingShots = count_packets;
			while (count_packets > 0)
			{
				count_packets--;
				m_DragonFly.OnDragonShot(null, null);
			}

		}
		else if (m_DragonFly != null && m_DragonFly.m_AI != null && m_DragonFly.m_AI.HasReachedStage())
		{
			m_DragonFly.OnDragonShot(null, null);
		}
	}

	void OnDragonSkinChanged(int val)
	{
	}

	/// <summary>
	/// Bomb index is cast straight to ProjectileKind, so the two numberings must match.
	/// </summary>
	internal ProjectileKind GetSelectedBombType()
	{
		return (ProjectileKind)m_CurrSelectedBomb;
	}

	/// <summary>
	/// Pending actions are sent first and the top-5 request goes in that reply's callback, so the
	/// ranking includes them; with nothing pending the request goes at once.
	/// </summary>
	void OnRatingClick()
	{
		// Rating
		if (m_PendingPackets.Count > 0)
		{
			Stats.UpdateCounters(m_PendingPackets);
			HitsPacket p = new HitsPacket(m_PendingPackets, true);
			m_PendingPackets.Clear();
			Stats.ResetBatchCounts();

			SetIdleTime(-10f);
			ServerHandler.QueuePacket(p, RequestTop5);
		}
		else
		{
			RequestTop5(null, null);
		}
	}

	/// <summary>
	/// Starts the 60-second cooldown that Update counts down.
	/// </summary>
	void RequestTop5(object sender, System.EventArgs e)
	{
		Packet s = new Top5Packet();
		ServerHandler.QueuePacket(s, OnRatingResult);

		m_RatingReady = false;
		m_RatingCooldown = 60f;
	}

	/// <summary>
	/// Opens at most one rating window. A null sender keeps the cityData already stored instead of
	/// reloading it.
	/// </summary>
	void OnRatingResult(object sender, System.EventArgs e)
	{
		if (this == null) return;

		if (m_RatingWindow != null)
		{
			return;
		}

		SetIdleTime(-10f);

		m_RatingWindow = World.LoadGuiObjectWithSnap("GUIDragonRating", PanelNames.bke(), false, true);
		m_RatingWindow.transform.parent = transform;
		Vector3 old_pos = m_RatingWindow.transform.localPosition;
		old_pos.z = -100f;
		m_RatingWindow.transform.localPosition = old_pos;
		DragonRatingTablHandler rating = m_RatingWindow.GetComponent<DragonRatingTablHandler>();

		if (sender != null)
		{
			World.GetCharacter().cityData.Init(sender);
		}
		rating.Init(World.GetCharacter().cityData, m_DragonFly.m_AI.CurrItem, OnRatingClosed);
	}

	/// <summary>
	/// Closing the rating window restarts the 30-second idle countdown.
	/// </summary>
	void OnRatingClosed(object sender, System.EventArgs e)
	{
		SetIdleTime(30f);
	}

	/// <summary>
	/// Quick buy of one unit. Parameter 0 does nothing. Health is refused at full life, and each
	/// type is refused when its unit price is over GetMoneyTwo. The slide tooltips stay blocked
	/// until OnBuyResult sends ButtonBlock 0; RequireReceiver makes Unity log an error if no
	/// receiver exists.
	/// </summary>
	void OnBuyBtnClick(int param)
	{
		// Refreshed before the checks, so even a refused click gives 90 idle seconds.
		SetIdleTime(90f);
		if (param == 0) return;
		BuyPacketData.BuyType bt = (BuyPacketData.BuyType)param;
		if (bt == BuyPacketData.BuyType.health &&
			World.GetCharacter().GetLife() == World.GetCharacter().GetItemChance())
		{
			return;
		}
		if (bt == BuyPacketData.BuyType.fire &&
			World.GetCharacter().guildData.firePrice > World.GetCharacter().GetMoneyTwo()) return;

		if (bt == BuyPacketData.BuyType.shield &&
			World.GetCharacter().guildData.shieldPrice > World.GetCharacter().GetMoneyTwo()) return;
		if (bt == BuyPacketData.BuyType.health &&
			World.GetCharacter().guildData.healthPrice > World.GetCharacter().GetMoneyTwo()) return;
		if (bt == BuyPacketData.BuyType.shot &&
			World.GetCharacter().guildData.shotPrice > World.GetCharacter().GetMoneyTwo()) return;
		if (bt == BuyPacketData.BuyType.trajectory &&
			World.GetCharacter().guildData.trajectoryPrice > World.GetCharacter().GetMoneyTwo()) return;
		if (bt == BuyPacketData.BuyType.health)
		{
			World.PlayFx("ui_drink");
		}

		BuyPacketData dragon_buy_per = new BuyPacketData();

		dragon_buy_per.Item = bt;

		m_PendingPackets.Add(GetID(), dragon_buy_per);


		// Inform server
		Stats.UpdateCounters(m_PendingPackets);
		Packet p = new HitsPacket(m_PendingPackets, true);
		m_PendingPackets.Clear();
		Stats.ResetBatchCounts();

		SetIdleTime(-10f);

		ServerHandler.QueuePacket(p, OnBuyResult);

		m_LeftAttachTooltip.SendMessage("ContinueShow", 5, SendMessageOptions.RequireReceiver);
		m_RightAttachTooltip.SendMessage("ContinueShow", 5, SendMessageOptions.RequireReceiver);
		m_LeftAttachTooltip.SendMessage("ButtonBlock", 1, SendMessageOptions.RequireReceiver);
		m_RightAttachTooltip.SendMessage("ButtonBlock", 1, SendMessageOptions.RequireReceiver);
	}

	/// <summary>
	/// Restarts the idle countdown and unblocks the tooltip buttons, then reprices the shop against
	/// the new balance.
	/// </summary>
	void OnBuyResult(object sender, System.EventArgs e)
	{
		SetIdleTime(30f);
		if (this == null) return;
		Dictionary<string, object> dict = new Dictionary<string, object>();
		if (dict.ContainsKey("dragon"))
		{
			Dictionary<string, object> skdict = (Dictionary<string, object>)dict["dragon"];
			m_DragonFly.m_AI.Update(skdict);
		}
		if (dict.ContainsKey("top5"))
		{
			World.GetCharacter().cityData.Init((System.Collections.ArrayList)dict["top5"]);
		}
		if (dict.ContainsKey("dragonuser"))
		{
			World.GetCharacter().guildData.Update((Dictionary<string, object>)dict["dragonuser"]);
		}
		m_LeftAttachTooltip.SendMessage("ButtonBlock", 0, SendMessageOptions.RequireReceiver);
		m_RightAttachTooltip.SendMessage("ButtonBlock", 0, SendMessageOptions.RequireReceiver);

		UpdateShopPrices();

		if (m_PurchaseCost > 0)
		{
			// Reported once, then zeroed, so a later quick-buy reply does not report it again.
			GoogleAnalytics.instance.TrackEvent("Shrooms", "Pay", "DragonBuy:" + m_PurchaseType, m_PurchaseCost);
			m_PurchaseCost = 0;
		}
	}

	/// <summary>
	/// Only parameters below 3 change the selected bomb; higher ones are toggle or shop slots.
	/// </summary>
	void OnTooltip(int param)
	{
		m_CurrSelectedSlot = param;
		if (param < 3)
		{
			m_CurrSelectedBomb = param;
		}
		UpdateTooltip();
	}

	/// <summary>
	/// Second step of opening the shop, after UpdateTooltip's 0.3-second move to y -150. This
	/// 0.2-second move to y -172 finishes in OnShopMoveDone2.
	/// </summary>
	void OnShopMoveDone1()
	{
		TweenPosition tp;
		tp = TweenPosition.Begin(m_Shop.gameObject, 0.2f, new Vector3(0f, -172f, -10f));
		tp.callWhenFinished = "OnShopMoveDone2";
		tp.eventReceiver = gameObject;
	}

	/// <summary>
	/// The shop collider stops being a trigger only once the opening slide ends.
	/// </summary>
	void OnShopMoveDone2()
	{
		m_ShopCollider.isTrigger = false;
	}

	/// <summary>
	/// The collider becomes a trigger before the 0.2-second slide down to y -420 starts.
	/// </summary>
	void OnHideShop()
	{
		m_ShopCollider.isTrigger = true;
		TweenPosition tp;
		tp = TweenPosition.Begin(m_Shop.gameObject, 0.2f, new Vector3(0f, -420f, -10f));
		tp.callWhenFinished = "OnHideShopDone";
		tp.eventReceiver = gameObject;
	}

	/// <summary>
	/// Hiding the shop restarts the idle countdown that opening it paused.
	/// </summary>
	void OnHideShopDone()
	{
		m_ShopCollider.isTrigger = true;
		SetIdleTime(30f);
	}

	/// <summary>
	/// Fills tooltip text and button state for the picked slot and runs slot actions: slot 3
	/// toggles the shield, slot 4 toggles the trajectory aid, and slot 5 slides the shop open. Each
	/// toggle is queued as a pending action for the server.
	/// </summary>
	void UpdateTooltip()
	{
		BallonCornerInfo hp = new BallonCornerInfo();
		hp.m_text = GetSlotText(m_CurrSelectedSlot);
		hp.m_Align = BallonCorner.ECornerAlign.centr;

		if (m_CurrSelectedSlot != 0)
		{
			hp.m_ShowBuyBtn = true;
		}
		// FIRE
		if (m_CurrSelectedSlot == 1)
		{
			// The buy button is disabled when the unit price is above GetMoneyTwo.
			if (World.GetCharacter().GetMoneyTwo() < World.GetCharacter().guildData.firePrice)
			{
				hp.m_DisableBtn = true;
			}
			hp.m_text = hp.m_text.Replace("&cost", World.GetCharacter().guildData.firePrice.ToString());
		}
		// SHOT
		if (m_CurrSelectedSlot == 2)
		{
			if (World.GetCharacter().GetMoneyTwo() < World.GetCharacter().guildData.shotPrice) hp.m_DisableBtn = true;
			hp.m_text = hp.m_text.Replace("&cost", World.GetCharacter().guildData.shotPrice.ToString());
		}
		// SHIELD
		if (m_CurrSelectedSlot == 3)
		{
			// While the shell animation runs the click is dropped, and no toggle is queued.
			if (m_ShellAnimating) return;

			World.GetCharacter().guildData.UseShield = !World.GetCharacter().guildData.UseShield;
			if (!World.GetCharacter().guildData.UseShield ||
				World.GetCharacter().guildData.CountShell == 0)
			{
				m_TextureShell.alpha = 0f;
			}
			else
			{
				TransformTools.SetActiveRecursively(m_ShellController.gameObject, true);
				m_ShellController.SwitchOn();
			}

			m_PendingPackets.Add(GetID(), new SwitchTumblerData(SwitchTumblerData.SwitchEnum.shield));
		}
		// TRAJECTORY
		if (m_CurrSelectedSlot == 4)
		{
			World.GetCharacter().guildData.UseTrajectory =
				!World.GetCharacter().guildData.UseTrajectory;
			m_PendingPackets.Add(GetID(), new SwitchTumblerData(SwitchTumblerData.SwitchEnum.trajectory));
		}

		// BUY SWITCH
		if (m_CurrSelectedSlot == 5)
		{
			// The idle countdown stays paused until OnHideShopDone.
			SetIdleTime(-10f);
			m_Buttons.repositionNow = true;
			m_TabBtns.repositionNow = true;

			TweenPosition tp;
			tp = TweenPosition.Begin(m_Shop.gameObject, 0.3f, new Vector3(0f, -150f, -10f));
			tp.callWhenFinished = "OnShopMoveDone1";
			tp.eventReceiver = gameObject;

			UpdateShopPrices();
			UpdateShopInfo();
		}

		if (m_CurrSelectedSlot == 0 || m_CurrSelectedSlot == 3)
		{
			hp.m_Align = BallonCorner.ECornerAlign.left;
		}
		if (m_CurrSelectedSlot == 2 || m_CurrSelectedSlot == 5)
		{
			hp.m_Align = BallonCorner.ECornerAlign.right;
		}
	}

	/// <summary>
	/// Text key is a base plus the slot id; for example slot 2 reads key 1987.
	/// </summary>
	string GetSlotText(int id)
	{
		int text_key = 1985;
		return Locale.GetText(id + text_key);
	}

	/// <summary>
	/// Same scheme from base 2126; for example tab 3 reads 2129.
	/// </summary>
	string GetShopText(int id)
	{
		int text_key = 2126;
		return Locale.GetText(id + text_key);
	}

	/// <summary>
	/// Splits the localized text on ';' and scales the entry at id. Example: "5;8;12" with id 1 and
	/// coeff 5 gives "40"; a missing or non-numeric entry gives an empty string.
	/// </summary>
	string GetPriceText(int id, int coeff)
	{
		string price = Locale.GetText(2139);
		string[] price_mines = price.Split(';');
		int price_id = -1;
		if (price_mines != null &&
			price_mines.Length > id &&
			int.TryParse(price_mines[id], out price_id))
		{
			return (price_id * coeff).ToString();
		}
		return string.Empty;

	}

	/// <summary>
	/// Any id other than 0 to 2 uses the same icon as tab 3.
	/// </summary>
	string GetShopIcon(int id)
	{
		if (id == 0)
		{
			return "dragon_slot_fireball";
		}
		if (id == 1)
		{
			return "dragon_slot_bombing";
		}
		if (id == 2)
		{
			return "dragon_slot_shell";
		}
		if (id == 3)
		{
			return "dragon_slot_line";
		}
		return "dragon_slot_line";
	}

	/// <summary>
	/// Ids outside 0 to 3 report 0.
	/// </summary>
	int GetItemCount(int id)
	{
		switch (id)
		{
			case 0: return World.GetCharacter().guildData.Bomb1;
			case 1: return World.GetCharacter().guildData.Bomb2;
			case 2: return World.GetCharacter().guildData.CountShell;
			case 3: return World.GetCharacter().guildData.CountTrajectory;
			default: return 0;
		}
	}

	void OnParkObject(object sender, System.EventArgs e)
	{
		m_ParkedTransform.localPosition = new Vector3(0f, 0f, 2000f);
	}

	/// <summary>
	/// Starts the reload of the fired bomb's slot: the slot's value tweens from 1 to 0 over that
	/// slot's timeout while the gun cannot fire. A bomb index of 3 or more starts no reload and
	/// leaves the gun enabled.
	/// </summary>
	void StartReload()
	{
		// Gun recharge
		if (m_CurrSelectedBomb == 0)
		{
			m_Slot1Ready = false;

			TweenValueParams tw = UITweener.Begin<TweenValueParams>(m_Slot1.gameObject, m_TimeOutBomb_1);
			tw.from = 1;
			tw.to = 0;
			tw.Value = 1;
			tw.enabled = true;
		}
		else if (m_CurrSelectedBomb == 1)
		{
			m_Slot2Ready = false;
			TweenValueParams tw = UITweener.Begin<TweenValueParams>(m_Slot2.gameObject, m_TimeOutBomb_2);
			tw.from = 1;
			tw.to = 0;
			tw.Value = 1;
			tw.enabled = true;
		}
		else
			if (m_CurrSelectedBomb == 2)
		{
			m_Slot3Ready = false;
			TweenValueParams tw = UITweener.Begin<TweenValueParams>(m_Slot3.gameObject, m_TimeOutBomb_3);
			tw.from = 1;
			tw.to = 0;
			tw.Value = 1;
			tw.enabled = true;
		}

		if (m_CurrSelectedBomb < 3)
		{
			m_Gun.EnableShot(false);
		}
	}

	/// <summary>
	/// Ids start at 1 after Start resets the counter, and 0 is skipped so it is never returned.
	/// </summary>
	static internal int GetID()
	{
		s_LastID++;
		if (s_LastID == 0) s_LastID++;
		return s_LastID;
	}

	/// <summary>
	/// Called for each bomb launched: starts the reload, refreshes the idle countdown unless it is
	/// paused at -10, and files the bomb in m_ActiveBombs. The first bomb also hides the tutorial
	/// and stores that it was seen.
	/// </summary>
	internal void RegisterBomb(BombHandler tr)
	{
		if (m_DragonFly != null && tr != null)
		{
			StartReload();

			if (GetIdleTime() != -10f)
			{
				SetIdleTime(30f);
			}

			// A grouped bomb is stored once, under its shared multiID key. Only the first bomb of a
			// group adds it, so later members do not collide in the dictionary.
			tr.tmpInternalID = GetID();
			// A single bomb's key comes from a fresh GetID, so it cannot collide with other GetID
			// keys.
			if (tr.isMultiTouch)
			{
				if (!m_ActiveBombs.ContainsKey(tr.multiID))
				{
					m_ActiveBombs.Add(tr.multiID, tr);
				}
			}
			else
			{
				m_ActiveBombs.Add(tr.tmpInternalID, tr);


			}
		}

		if (m_ShowTutorial)
		{
			m_ShowTutorial = false;
			TransformTools.SetActiveRecursively(m_Tutorial.gameObject, false);
			PlayerPrefs.SetInt("ALREADY_PLAY_DRAGON", 1);
			PlayerPrefs.Save();
		}

	}

	/// <summary>
	/// Re-enables threshold sends and the idle countdown before the destroyed-screen check. Error
	/// replies and int replies change nothing else. A dictionary reply updates the dragon, and a
	/// dead dragon clears pending state and closes the screen.
	/// </summary>
	void OnHitsResult(object sender, System.EventArgs e)
	{
		m_CanSendHits = true;
		SetIdleTime(30f);
		if (this == null || sender == null) return;

		if (sender is ServerResponse)
		{
			return;
		}
		if (sender is int)
		{
			return;
		}

		Dictionary<string, object> buy_result = (Dictionary<string, object>)sender;
		if (buy_result != null)
		{
			buy_result = (Dictionary<string, object>)buy_result["dragon"];
			m_DragonFly.m_AI.Update(buy_result);
			if (m_DragonFly.m_AI.CurrHealth <= 0)
			{
				m_CheckDragonDead = true;
			}
		}

		if (m_CheckDragonDead)
		{
			m_CheckDragonDead = false;
			if (m_DragonFly.m_AI.CurrHealth <= 0)
			{
				m_PendingPackets.Clear();
				Stats.ResetBatchCounts();

				IsClosing = true;

				// The screen is destroyed in ToPrevScreen; the dragon timer is reset right after
				// the coroutine starts.
				StartCoroutine("ToPrevScreen");

				World.SetDragonTimer(0);
				return;
			}
		}
	}

	/// <summary>
	/// Static dialog callback: the Back button leaves through the live screen's coroutine, or goes
	/// back directly if no screen exists. It always returns true.
	/// </summary>
	internal static bool OnEndDialogResult(object sender, EButton bt)
	{
		ServerHandler.QueuePacket(new SyncTimePacket());
		if (bt == EButton.Back)
		{
			if (s_Instance != null)
			{
				s_Instance.StartCoroutine("ToPrevScreen");
			}
			else
			{
				World.GoBackScreen();
			}
		}
		return true;
	}

	/// <summary>
	/// A selected bomb guildData reports not ready falls back to slot 0 first. At 3 percent life or
	/// less it opens dialog 250 and refuses; otherwise it returns the slot's reload flag, and
	/// indexes of 3 or more are refused.
	/// </summary>
	internal bool CanUseBomb()
	{
		if (!World.GetCharacter().guildData.IsBombReady(m_CurrSelectedBomb))
		{
			m_CurrSelectedBomb = 0;
			m_CurrSelectedSlot = 0;
			m_LeftButtons[0].isChecked = true;
		}

		float health = World.GetCharacter().GetLife() / (float)World.GetCharacter().GetItemChance();
		if (health <= 0.03f)
		{
			DialogManager.ShowDialogWindowNGUI(250, OnEndDialogResult);
			return false;
		}

		if (m_CurrSelectedBomb == 0)
		{
			return m_Slot1Ready;
		}
		if (m_CurrSelectedBomb == 1)
		{
			return m_Slot2Ready;
		}
		if (m_CurrSelectedBomb == 2)
		{
			return m_Slot3Ready;
		}
		return false;
	}

	/// <summary>
	/// Any button on the idle dialog leaves the screen.
	/// </summary>
	bool OnIdleDialogResult(object sender, EButton bt)
	{
		if (this != null)
		{
			StartCoroutine("ToPrevScreen");
		}

		return true;
	}

	/// <summary>
	/// Waits 0.05 seconds before destroying the screen and going back one screen.
	/// </summary>
	IEnumerator ToPrevScreen()
	{
		yield return new WaitForSeconds(0.05f);
		Destroy(gameObject);
		World.GoBackScreen();
		yield return 0;
	}

	void Update()
	{
		// The dragon-timer check runs once a second rather than every frame.
		m_AliveCheckTimer -= Time.deltaTime;
		if (m_AliveCheckTimer < 0f)
		{
			m_AliveCheckTimer = 1f;
			// Leaves when the dragon timer is 0 or the stored end time is at or before server
			// time.
			if (World.Instance.TimerService.GetTimerValue(ETimer.dragon_timer) == 0f ||
				World.GetDragonTimer() <= World.GetServerTime())
			{
				World.GoBackScreen();
				Destroy(gameObject);
			}
		}

		// While the help overlay is open the idle time is held at 30, which also ends a -10 pause.
		if (GUIHelpHandler.isActive)
			SetIdleTime(30f);

		if (GetIdleTime() > 0f)
		{
			SetIdleTime(GetIdleTime() - Time.deltaTime);
		}
		else
			if (GetIdleTime() != -10f)
		{
			// Setting -10 first keeps the dialog from opening again next frame; the return skips
			// the rest of this frame.
			SetIdleTime(-10f);
			WrapWndParams wp = DialogManager.GetWndParams(251, OnIdleDialogResult);
			wp.FlagTwo = true;
			DialogManager.ShowDialogWindowNGUI(wp);
			return;
		}

		if (!m_RatingReady)
		{
			m_RatingCooldown -= Time.deltaTime;
			if (m_RatingCooldown < 0f)
			{
				m_RatingCooldown = 0f;
				m_RatingReady = true;
			}
		}

		if (shot_fire)
		{
			shot_fire = false;
			OnDragonFireBall("1");
		}

		m_TowerBlinkTimer += Time.deltaTime;
		if (m_TowerBlinkTimer > TowerBlinkInterval)
		{
			m_TowerBlinkTimer = 0f;
			// Random.Range with int bounds excludes 4, so r is 0 to 3. A 0 skips the blink, and
			// each other value flashes one tower from white at scale 22 to clear at scale 80 in
			// half a second.
			int r = Random.Range(0, 4);

			if (r == 0) return;
			switch (r)
			{
				case 1:
					m_tow1.color = Color.white;
					TweenColor.Begin(m_tow1.gameObject, 0.5f, new Color(1, 1, 1, 0));
					m_tow1.transform.localScale = new Vector3(22, 22, 1);
					TweenScale.Begin(m_tow1.gameObject, 0.5f, new Vector3(80, 80, 1));
					break;
				case 2:
					m_tow2.color = Color.white;
					TweenColor.Begin(m_tow2.gameObject, 0.5f, new Color(1, 1, 1, 0));
					m_tow2.transform.localScale = new Vector3(22, 22, 1);
					TweenScale.Begin(m_tow2.gameObject, 0.5f, new Vector3(80, 80, 1));
					break;
				case 3:
					m_tow3.color = Color.white;
					TweenColor.Begin(m_tow3.gameObject, 0.5f, new Color(1, 1, 1, 0));
					m_tow3.transform.localScale = new Vector3(22, 22, 1);
					TweenScale.Begin(m_tow3.gameObject, 0.5f, new Vector3(80, 80, 1));
					break;
			}
		}
	}

	/// <summary>
	/// Applies one dragon shot that landed. The shot's hit data joins the pending batch, a shell
	/// absorbs the hit if the shield allows, otherwise player life drops, then the outstanding shot
	/// damage is reduced.
	/// </summary>
	void OnShotFinished(object sender, System.EventArgs e)
	{
		if (World.GetCharacter().guildData.CountShell > 0 && World.GetCharacter().guildData.UseShield)
		{
			World.PlayFx("mg_dragon_shield");
		}
		else
		{
			World.PlayFx("mg_dragon_hit_user");
		}
		float overdamage = 0f;
		DragonShot dsh = (DragonShot)sender;
		bool sendmsg = true;
		if (dsh != null && dsh.owner != null)
		{
			int id = GetID();
			m_PendingPackets.Add(id, dsh.owner);

			int limit_pack_count = m_DragonFly.m_AI.HitsToNextPhase();
			// Sends the batch once it passes the hits left to the next phase and no threshold
			// batch is awaiting a reply; sendmsg then keeps this hit's damage out of the
			// just-reset missCount.
			if (m_PendingPackets.Count > limit_pack_count && m_CanSendHits)
			{
				sendmsg = false;
				Stats.UpdateCounters(m_PendingPackets);
				SetIdleTime(-10f);
				m_CanSendHits = false;
				HitsPacket p = new HitsPacket(m_PendingPackets);
				ServerHandler.QueuePacket(p, OnHitsResult);

				m_PendingPackets.Clear();
				Stats.ResetBatchCounts();
			}
		}

		bool is_shell = false;

		if (World.GetCharacter().guildData.UseShield)
		{
			// TakeHeldShield is called only when no shells are in stock, because of short-circuit
			// evaluation.
			if (World.GetCharacter().guildData.CountShell > 0 || World.GetCharacter().guildData.TakeHeldShield())
			{
				is_shell = true;
				m_ApplyShellCorrection = false;
				World.GetCharacter().guildData.CountShell = World.GetCharacter().guildData.CountShell - 1;
				m_ApplyShellCorrection = true;

				Stats.otherCount++;
			}
		}

		if (!is_shell)
		{
			// Damage beyond the remaining life, as a value of 0 or less. Example: life 30 and
			// damage 50 give -20.
			overdamage = World.GetCharacter().GetLife() - (int)dsh.owner.Damage;
			if (overdamage > 0f) overdamage = 0f;

			// Counts the hit's damage as a miss so CorrectLife can take it off a later life value.
			if (sendmsg)
				Stats.missCount += (int)dsh.owner.Damage;

			m_ApplyLifeCorrection = false;
			CharacterInfo character = World.GetCharacter();
			character.SetLife(character.GetLife() - (int)dsh.owner.Damage);
			m_ApplyLifeCorrection = true;

		}

		if (m_DamageTemplate != null)
		{
			GameObject obj = (GameObject)GameObject.Instantiate(m_DamageTemplate.gameObject);
			obj.transform.parent = World.GetUiRoot().transform;
			obj.transform.localScale = Vector3.one * 15f;

			DamageHandler dmh = obj.GetComponent<DamageHandler>();
			dmh.isTemplate = false;
			dmh.m_TimeTolive = 2f;
			dmh.m_Direction = new Vector3(1f, 1f, 0f).normalized;
			dmh.m_SpeedCoeff = 100f;

			Vector3 pos = m_Cannon.localPosition;
			obj.transform.localPosition = pos;

			// A hit absorbed by a shell shows "0" instead of the negated damage.
			string val_index = "-" + dsh.owner.Damage.ToString();
			if (is_shell)
			{
				val_index = "0";
			}
			obj.SendMessage("SetValue", val_index);
		}

		// Takes the landed damage off the outstanding total and adds back the overflow. Example:
		// outstanding 50, damage 50, overflow -20 gives 20. A replayed shot takes the damage off
		// once more, and the result is clamped at 0.
		SetShotDamage(GetShotDamage() - dsh.owner.Damage);
		SetShotDamage(GetShotDamage() + (overdamage * -1f));

		if (m_PendingShots > 0f)
		{
			m_PendingShots--;
			SetShotDamage(GetShotDamage() - dsh.owner.Damage);
		}

		if (m_PendingShots < 0f)
		{
			m_PendingShots = 0f;
		}

		if (GetShotDamage() < 0f) SetShotDamage(0f);

		s_ShotInFlight = false;

		// If the player can no longer be shot, the dragon's queued fireballs are removed.
		if (!CanFireShot())
		{
			m_DragonFly.RemoveFireballs();
		}

		m_DragonFly.m_AI.shotCount = 0;
		PlayerPrefs.SetInt("USER_SHOT", 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Records a bomb once it is gone. A group is recorded only when its last member is destroyed,
	/// under its multiID; the batch is then sent on the same threshold as in OnShotFinished.
	/// </summary>
	internal void OnBombDestroyed(object sender, System.EventArgs e)
	{
		if (this == null || m_Destroyed) return;
		BombHandler bh = (BombHandler)sender;
		if (bh.isMultiTouch)
		{
			bh.m_WeaponInfo.group_count--;
			if (bh.m_WeaponInfo.group_count <= 0)
			{
				m_ActiveBombs.Remove(bh.multiID);
				m_PendingPackets.Add(bh.multiID, bh.m_WeaponInfo);
			}
		}
		else
		{
			m_ActiveBombs.Remove(bh.tmpInternalID);
			m_PendingPackets.Add(bh.tmpInternalID, bh.m_WeaponInfo);
		}

		int limit_pack_count = m_DragonFly.m_AI.HitsToNextPhase();
		if (m_PendingPackets.Count > limit_pack_count && m_CanSendHits)
		{
			m_CanSendHits = false;
			Stats.UpdateCounters(m_PendingPackets);
			SetIdleTime(-10f);
			HitsPacket p = new HitsPacket(m_PendingPackets);
			ServerHandler.QueuePacket(p, OnHitsResult);

			m_PendingPackets.Clear();
			Stats.ResetBatchCounts();
		}
	}

	/// <summary>
	/// Dragon shot damage is max life divided by damage_percent_to_user, rounded up; for example
	/// 500 / 10 gives 50.
	/// </summary>
	float GetShotPower()
	{
		int ret_val = Mathf.CeilToInt(World.GetCharacter().GetItemChance() / World.GetCharacter().guildData.damage_percent_to_user);
		return ret_val;
	}

	/// <summary>
	/// The string argument is ignored; the call goes straight to the fly handler.
	/// </summary>
	void OnDragonUpBytakeoff(string on)
	{
		m_DragonFly.OnDragonUpBytakeoff();
	}

	/// <summary>
	/// Passes the on or off argument to the flame root's OnEmmit.
	/// </summary>
	void OnFlame(string on)
	{
		m_FlameRoot.gameObject.SendMessage("OnEmmit", on);
	}

	/// <summary>
	/// Fires one dragon shot. If the player cannot be shot, it clears queued fireballs instead.
	/// Otherwise it spawns the shot at the dummy's position, listens for its Finished event and
	/// adds its damage to the outstanding total that OnDestroy saves.
	/// </summary>
	void OnDragonFireBall(string on)
	{
		if (!CanFireShot())
		{
			m_DragonFly.RemoveFireballs();
			return;
		}

		s_ShotInFlight = true;
		// Instantiate shot
		GameObject shot = (GameObject)GameObject.Instantiate(m_Shot.gameObject);
		m_SpawnedShots.Add(shot);

		shot.transform.parent = transform;
		shot.transform.localScale = Vector3.one;
		shot.transform.position = m_DragonShotDummy.transform.TransformPoint(Vector3.zero);
		DragonShot ds = shot.GetComponent<DragonShot>();

		ds.Finished += OnShotFinished;
		ds.m_IsUpdate = true;

		ds.Launch(m_Cannon, transform);

		DragonHitData dss = new DragonHitData();
		dss.Damage = GetShotPower();
		ds.owner = dss;
		SetShotDamage(GetShotDamage() + dss.Damage);
	}

	/// <summary>
	/// Each call flips the dragon root along x and the stored scale state together, then ends the
	/// turn.
	/// </summary>
	void OnScaleAfterTurn(string prm)
	{
		if (MCurrScaleState == CurrScaleState.normal)
		{
			MCurrScaleState = CurrScaleState.reverse;
			m_DragonFly.m_RootObject.localScale = new Vector3(-1f, 1f, 1f);
		}
		else
		{
			MCurrScaleState = CurrScaleState.normal;
			m_DragonFly.m_RootObject.localScale = new Vector3(1f, 1f, 1f);
		}
		IsTurning = false;
	}
}
