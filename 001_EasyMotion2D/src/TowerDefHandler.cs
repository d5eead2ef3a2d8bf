/*
 * Runs a minigame screen in which the player fires bombs from a cannon at a flying target while
 * enemy shots come back and use up shells, health items and life. Fired bombs, landed enemy shots
 * and purchases are gathered in the request dictionary under IDs from GetID. They go to the server
 * as a HitsPacket once ten entries pile up, when life reaches 0, or together with a purchase, and
 * the exit packet queued on destroy is built from whatever remains. Awake subscribes to the
 * character's guildData change events before Start pushes the current values through those same
 * handlers, and OnDestroy removes the subscriptions. Update drives the timers: group spawns every
 * 300 seconds, an inactivity countdown that opens a dialog, a rating cooldown and random tower
 * flashes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TowerDefHandler : BaseScreenHandler
{
	private const float tickUpdateTimer = 300f;

	private const float ratingPeriod = 60f;

	private const float plobming_timer = 1f;

	private const int RESTORE_STEP = 30;

	/// <summary>
	/// Seconds until the next group spawn in Update. It starts at 0, so the first Update spawns a
	/// group at once, and it is set back to 300 after each spawn.
	/// </summary>
	private float m_TickUpdateTimer;

	/// <summary>
	/// Low-life phase already signalled by OnUserMaxHealthChanged. invalid means life is above 30
	/// percent or no mark has been crossed yet; phase_2 and phase_3 record that the 30 and 10
	/// percent marks were passed, so each one triggers the warning once per descent.
	/// </summary>
	private TowerDefHandler.BossPhase m_DragonState = TowerDefHandler.BossPhase.invalid;

	/// <summary>
	/// Set at the end of every OnUserMaxHealthChanged call; together with WasInit it keeps the
	/// warning logic from running on the first call.
	/// </summary>
	private bool healthUpdated;

	/// <summary>
	/// Set only at the very end of Start, after the initial values have been pushed through the
	/// handlers.
	/// </summary>
	private bool WasInit;

	internal static IntHandler emptyCallback;

	/// <summary>
	/// Source of the IDs handed out by GetID. It is static and shared by all instances, and Start
	/// resets it to 0, so the first ID after that is 1.
	/// </summary>
	private static int global_counter = 0;

	/// <summary>
	/// Seconds before another rating request may be sent; Update counts it down only while
	/// CanSendRating is false.
	/// </summary>
	private float RatingTick;

	private bool CanSendRating = true;

	[SerializeField]
	private Transform m_PointsParent;

	/// <summary>
	/// Fly points found under m_PointsParent, sorted with FlyPointHandler.SortByName and handed to
	/// every spawned group.
	/// </summary>
	private List<FlyPointHandler> m_Points;

	[SerializeField]
	private Transform m_SpawnTemplate;

	[SerializeField]
	private Transform m_SpawnPoint;

	[SerializeField]
	private Transform m_StarHit;

	[SerializeField]
	private Transform m_HelthLow;

	[SerializeField]
	private Transform m_NoEnoughtSlots;

	[SerializeField]
	private DragonTutorial m_Tutorial;

	internal bool isScaledAfterTurn;

	private TowerDefHandler.CurrScaleState m_CurrScaleState = TowerDefHandler.CurrScaleState.normal;

	[SerializeField]
	public bool shot_fire;

	/// <summary>
	/// Inactivity countdown in seconds. Update counts a positive value down, and on the first frame
	/// it is at or below 0 but not exactly -10 it opens the life-balloon dialog and parks the value
	/// at -10. Registering a bomb, buying and the life-0 flush park it too; Awake and the buy
	/// response start it at 30.
	/// </summary>
	private float update_timer;

	internal ActionCounters damageStats = new ActionCounters();

	/// <summary>
	/// Pending entries for the next HitsPacket, keyed by IDs from GetID or by a bomb's multiID.
	/// Values are HitData for fired bombs, the DragonHitData of enemy shots that landed, or
	/// BuyPacketData for purchases. It is cleared after each flush, and Add throws if a key is
	/// already present.
	/// </summary>
	private Dictionary<int, PacketDataBase> request = new Dictionary<int, PacketDataBase>();

	[SerializeField]
	private UITexture m_tow1;

	[SerializeField]
	private UITexture m_tow2;

	[SerializeField]
	private UITexture m_tow3;

	[SerializeField]
	private Transform m_LeftAttachTooltip;

	[SerializeField]
	private Transform m_RightAttachTooltip;

	[SerializeField]
	private UILabel m_CountBomb1;

	[SerializeField]
	private UILabel m_CountBomb2;

	[SerializeField]
	private UILabel m_CountShell;

	[SerializeField]
	private UILabel m_CountTraj;

	[SerializeField]
	private UILabel m_CountHealth;

	[SerializeField]
	private UIProgressBarColored m_UserLife;

	[SerializeField]
	private DamageHandler m_DamageTemplate;

	[SerializeField]
	private Transform m_Shot;

	[SerializeField]
	private Transform m_DragonShotDummy;

	[SerializeField]
	private UITexture m_TextureShell;

	[SerializeField]
	private DragonShellController m_ShellController;

	private Transform Overlay;

	private static TowerDefHandler instance;

	private List<ReservedMarker> throwBtn = new List<ReservedMarker>();

	/// <summary>
	/// Ready flags for the three bomb slots. TweenSlot clears one when its bomb is fired,
	/// OnFinishTween sets it again, and CanFireSelectedBomb returns the flag of the selected slot.
	/// </summary>
	private bool slotTween1 = true;

	private bool slotTween2 = true;

	private bool slotTween3 = true;

	[SerializeField]
	private int m_TimeOutBomb_1 = 1;

	[SerializeField]
	private int m_TimeOutBomb_2 = 2;

	[SerializeField]
	private int m_TimeOutBomb_3 = 3;

	[SerializeField]
	private TweenValueParams m_Slot1;

	[SerializeField]
	private TweenValueParams m_Slot2;

	[SerializeField]
	private TweenValueParams m_Slot3;

	/// <summary>
	/// Last tooltip slot chosen. Slots 0 to 2 are the bombs; in SetTooltipData, 3 to 5 are priced
	/// as shield, trajectory and health.
	/// </summary>
	public int m_CurrSelectedSlot;

	/// <summary>
	/// Selected bomb, 0 to 2. It is cast to ProjectileKind when a bomb is registered and picks the
	/// cooldown slot. It falls back to 0 when a bomb count reaches 0 or the bomb is not ready.
	/// </summary>
	public int m_CurrSelectedBomb;

	[SerializeField]
	private Transform m_Cannon;

	[SerializeField]
	private UICheckBoxTwoUITextures[] m_LeftButtons;

	private TowerGunHandler m_Gun;

	/// <summary>
	/// Five unit directions for floating damage numbers. Rotate6Tutorial fills them in Start, and
	/// before that they are all zero vectors.
	/// </summary>
	private UnityEngine.Vector3[] vDirsDammage = new UnityEngine.Vector3[5];

	/// <summary>
	/// Index of the direction used by the next damage number; it wraps from 4 back to 0.
	/// </summary>
	private int currDir;

	/// <summary>
	/// Enemy shots spawned by OnDragonFireBall, kept so OnDestroy can destroy them along with the
	/// screen.
	/// </summary>
	private List<GameObject> m_shot = new List<GameObject>();

	/// <summary>
	/// Incremented when a multi-touch bomb opens a new request entry, and reset to 0 on each flush.
	/// </summary>
	private static int count = 0;

	/// <summary>
	/// Runs when a slot cooldown tween ends. An m_ID of 0 to 2 marks the matching slot ready and
	/// re-enables the gun that TweenSlot disabled; other IDs change nothing.
	/// </summary>
	private void OnFinishTween(TweenValueParams tw)
	{
		if (tw.m_ID == 0)
		{
			this.slotTween1 = true;
		}
		if (tw.m_ID == 1)
		{
			this.slotTween2 = true;
		}
		if (tw.m_ID == 2)
		{
			this.slotTween3 = true;
		}
		if (tw.m_ID < 3)
		{
			this.m_Gun.EnableShot(true);
		}
	}

	private void OnActivateLeftPane(bool ischecked)
	{
		// The checkbox ID becomes the bomb index as it is, so each left button's ID has to match
		// its bomb index.
		this.m_CurrSelectedBomb = UICheckBoxTwoUITextures.current.ID;
	}

	private void OnActivateRightPane(bool ischecked)
	{
		// Right-pane items with IDs 3 to 5 are unchecked straight away, so they act as one-shot
		// buttons instead of staying selected.
		if (UICheckBoxTwoUITextures.current.ID > 2 && UICheckBoxTwoUITextures.current.ID < 6)
		{
			UICheckBoxTwoUITextures.current.isChecked = false;
		}
	}

	/// <summary>
	/// Hit handler registered with the character in Awake. While healing is true, it lowers the
	/// incoming value by the stored missCount and zeroes the counter: vl 20 with missCount 7
	/// becomes 13. The return value is always true.
	/// </summary>
	private bool HitDragon(ref int vl)
	{
		if (this.healing)
		{
			vl -= this.damageStats.missCount;
			this.damageStats.missCount = 0;
		}
		return true;
	}

	/// <summary>
	/// Detaches the handlers attached in Awake and Start. A new delegate built from the same
	/// instance method compares equal to the one added, so each removal matches its subscription.
	/// </summary>
	private void OnDestroy()
	{
		EntryCollection.RemoveOwnEntryAdded(new EventHandler(this.OnBattleTimeout));
		if (World.GetCharacter() != null)
		{
			World.GetCharacter().RemoveHitHandler(new IntRefPredicate(this.HitDragon));
			World.GetCharacter().guildData.m_UserBomb1Changed -= this.OnUserBombChanged1;
			World.GetCharacter().guildData.m_UserBomb2Changed -= this.OnUserBombChanged2;
			World.GetCharacter().guildData.m_UserCountShellChanged -= this.OnUserShellChange;
			World.GetCharacter().guildData.m_UserCountTrajectoryChanged -= this.OnUserTrajectoryChanged;
			World.GetCharacter().guildData.m_UserHealthChanged -= this.OnUserHealthChanged;
			World.GetCharacter().RemoveHealthOutdateHandler(new ProgressHandler(this.OnUserMaxHealthChanged));
		}
		// Built from the request dictionary as it stands, so entries that were never flushed are
		// handed to the exit packet.
		ServerHandler.QueuePacket(new DragonExitPacket(this.request));
		for (int i = 0; i < this.m_shot.Count; i++)
		{
			UnityEngine.Object.Destroy(this.m_shot[i]);
		}
		this.m_shot.Clear();
		// Cleared so the static field no longer refers to the destroyed screen.
		TowerDefHandler.instance = null;
	}

	/// <summary>
	/// Pushes the current values through the change handlers, the counters with a previous value of
	/// 0 and the life with its maximum, so the labels, life bar and shield start in the right state.
	/// A shell count above 0 therefore switches the shield on if UseShield is set.
	/// </summary>
	private void DontSayAnything()
	{
		this.OnUserBombChanged1(0, World.GetCharacter().guildData.Bomb1);
		this.OnUserBombChanged2(0, World.GetCharacter().guildData.Bomb2);
		this.OnUserShellChange(0, World.GetCharacter().guildData.CountShell);
		this.OnUserTrajectoryChanged(0, World.GetCharacter().guildData.CountTrajectory);
		this.OnUserHealthChanged(0, World.GetCharacter().guildData.CountHealth);
		this.OnUserMaxHealthChanged(World.GetCharacter().GetLife(), World.GetCharacter().GetItemChance());
		this.OnUserReady(0, World.GetCharacter().GetItemChance());
	}

	private static void CanSetDamage(int val)
	{
	}

	private void Awake()
	{
		// The points are sorted here because Update hands this list to a group on its very first
		// frame.
		FlyPointHandler[] componentsInChildren = this.m_PointsParent.GetComponentsInChildren<FlyPointHandler>();
		this.m_Points = new List<FlyPointHandler>();
		this.m_Points.AddRange(componentsInChildren);
		this.m_Points.Sort(new Comparison<FlyPointHandler>(FlyPointHandler.SortByName));
		this.update_timer = 30f;
		TowerDefHandler.instance = this;
		// Paired with RemoveHitHandler in OnDestroy.
		World.GetCharacter().AddHitHandler(new IntRefPredicate(this.HitDragon));
		// A tutorial panel still in the scene is marked done and destroyed before this screen
		// takes over.
		GameObject gameObject = GameObject.Find(PanelNames.DragonTutorialPanel());
		if (gameObject != null)
		{
			TutorialHandler component = gameObject.GetComponent<TutorialHandler>();
			component.ActionDone();
			UnityEngine.Object.Destroy(gameObject);
		}
		TowerDefHandler.instance = this;
		TowerDefHandler.emptyCallback = new IntHandler(TowerDefHandler.CanSetDamage);
		// m_Gun has to be set before TweenSlot or OnFinishTween toggles shooting.
		this.m_Gun = this.m_Cannon.GetComponent<TowerGunHandler>();
		// The handlers are attached before guildData.Init runs, so change events raised during
		// Init, if any, already reach them.
		World.GetCharacter().guildData.m_UserBomb1Changed += this.OnUserBombChanged1;
		World.GetCharacter().guildData.m_UserBomb2Changed += this.OnUserBombChanged2;
		World.GetCharacter().guildData.m_UserCountShellChanged += this.OnUserShellChange;
		World.GetCharacter().guildData.m_UserCountTrajectoryChanged += this.OnUserTrajectoryChanged;
		World.GetCharacter().guildData.m_UserHealthChanged += this.OnUserHealthChanged;
		World.GetCharacter().AddHealthOutdateHandler(new ProgressHandler(this.OnUserMaxHealthChanged));
		World.GetCharacter().guildData.Init();
		this.m_RightAttachTooltip.SendMessage("FadeOut");
		// Requests the index data. DragonReceived sends the request again each time the server
		// answers with error 11003.
		ServerHandler.QueuePacket(new DragonIndexPacket(), new EventHandler(this.DragonReceived));
		// The tutorial shows until the ALREADY_PLAY_DRAGON key exists; RegisterBomb writes that
		// key after the first shot.
		this.showTutorial = !PlayerPrefs.HasKey("ALREADY_PLAY_DRAGON");
		TransformTools.SetActiveRecursively(this.m_Tutorial.gameObject, this.showTutorial);
	}

	private void DragonReceived(object sender, EventArgs e)
	{
		// Unity's overloaded equality makes this null once the component is destroyed, so a reply
		// that arrives after the screen closed is ignored.
		if (this == null || sender == null)
		{
			return;
		}
		if (sender is ServerResponse)
		{
			ServerResponse response = (ServerResponse)sender;
			if (response.error == 11003)
			{
				ServerHandler.QueuePacket(new DragonIndexPacket(), new EventHandler(this.DragonReceived));
			}
		}
		else
		{
			Dictionary<string, object> dictionary = sender as Dictionary<string, object>;
			if (dictionary != null)
			{
				dictionary = (dictionary["dragon"] as Dictionary<string, object>);
			}
		}
	}

	private void RestoreDragonMaxHP(int lastValue, int curValue)
	{
	}

	private void OnUserFuryChange(int lastValue, int curValue)
	{
	}

	private void OnUserNameChanged(string preValue)
	{
	}

	private void OnUserShellChange_Helper()
	{
		// Checks the first left button so the UI matches the reset selection of bomb 0.
		this.m_LeftButtons[0].isChecked = true;
	}

	private void OnUserBombChanged1(int lastValue, int curValue)
	{
		// When this bomb's count reaches 0, the selection falls back to bomb and slot 0 and the UI
		// follows.
		if (curValue == 0)
		{
			this.m_CurrSelectedBomb = 0;
			this.m_CurrSelectedSlot = 0;
			this.OnUserShellChange_Helper();
		}
		this.m_CountBomb1.text = curValue.ToString();
	}

	private void OnUserBombChanged2(int lastValue, int curValue)
	{
		if (curValue == 0)
		{
			this.m_CurrSelectedBomb = 0;
			this.m_CurrSelectedSlot = 0;
			this.OnUserShellChange_Helper();
		}
		this.m_CountBomb2.text = curValue.ToString();
	}

	private void OnUserShellChange(int lastValue, int curValue)
	{
		// Only the change from 0 to a positive count switches the shield on, and only if UseShield
		// is set; on that call the shell texture alpha is not touched. Every other change,
		// including dropping to 0, recomputes the alpha from the new count.
		if (lastValue == 0 && curValue > 0)
		{
			if (World.GetCharacter().guildData.UseShield)
			{
				TransformTools.SetActiveRecursively(this.m_ShellController.gameObject, true);
				this.m_ShellController.SwitchOn();
			}
		}
		else
		{
			this.m_TextureShell.alpha = DragonShellController.GetShellAlpha(curValue);
		}
		this.m_CountShell.text = curValue.ToString();
	}

	private void OnUserTrajectoryChanged(int lastValue, int curValue)
	{
		// The trace effect plays only when the count leaves 0, not on later changes.
		if (lastValue == 0 && curValue != 0)
		{
			World.PlayFx("mg_dragon_trace");
		}
		this.m_CountTraj.text = curValue.ToString();
	}

	private void OnUserHealthChanged(int lastValue, int curValue)
	{
		this.m_CountHealth.text = curValue.ToString();
	}

	private void OnUserMaxHealthChanged(int lastValue, int max)
	{
		this.m_UserLife.SetMaxValue(max);
		this.m_UserLife.SetValue(lastValue);
		// lastValue carries the current life and max the maximum. Integer percent, so max must not
		// be 0: life 45 of 150 gives 4500 / 150 = 30, which counts as at or below the 30 mark.
		int num = lastValue * 100 / max;
		this.m_UserLife.SetCustomText(string.Empty);
		// The warning is active only on the call that crosses a mark and is hidden on the next
		// call. From invalid: 25% goes to phase_2 and shows it, 20% hides it, 8% goes to phase_3
		// and shows it, 5% hides it, and above 30% it returns to invalid. A drop from 40% straight
		// to 5% reaches only phase_2 on that call.
		if (this.WasInit && this.healthUpdated)
		{
			bool active = false;
			if (num > 30)
			{
				this.m_DragonState = TowerDefHandler.BossPhase.invalid;
			}
			if (this.m_DragonState == TowerDefHandler.BossPhase.invalid)
			{
				if (num <= 30)
				{
					this.m_DragonState = TowerDefHandler.BossPhase.phase_2;
					active = true;
				}
			}
			else if (this.m_DragonState == TowerDefHandler.BossPhase.phase_2 && num <= 10)
			{
				this.m_DragonState = TowerDefHandler.BossPhase.phase_3;
				active = true;
			}
			TransformTools.SetActiveRecursively(this.m_HelthLow.gameObject, active);
			this.m_HelthLow.parent.GetComponent<UITable>().Reposition(true);
		}
		// Life at 0 sends any pending entries at once and parks the inactivity countdown.
		if (lastValue == 0 && this.request.Count > 0)
		{
			this.update_timer = -10f;
			HitsPacket value = new HitsPacket(this.request);
			ServerHandler.QueuePacket(value, new EventHandler(this.DragonHitServerResposce));
			this.request.Clear();
			this.damageStats.ClearDragon();
		}
		this.healthUpdated = true;
	}

	private void OnUserReady(int lastValue, int curValue)
	{
		// Sets only the life bar maximum; DontSayAnything calls it once at start-up.
		this.m_UserLife.SetMaxValue(curValue);
	}

	private void DragonBombExplosion(float dm)
	{
		// A damage of 0, such as a hit whose request entry was already flushed, spawns no number.
		if (dm != 0f && this.m_DamageTemplate != null)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(this.m_DamageTemplate.gameObject) as GameObject;
			gameObject.transform.parent = World.GetUiRoot().transform;
			gameObject.transform.localScale = UnityEngine.Vector3.one * 25f;
			DamageHandler component = gameObject.GetComponent<DamageHandler>();
			component.isTemplate = false;
			// Successive numbers fly out along the five directions in turn.
			component.m_Direction = this.vDirsDammage[this.currDir];
			component.m_SpeedCoeff = 200f;
			// The template's world position is converted into UI-root local space, so the copy
			// appears where the template sits.
			UnityEngine.Vector3 position = this.m_DamageTemplate.transform.TransformPoint(UnityEngine.Vector3.zero);
			gameObject.transform.localPosition = World.GetUiRoot().transform.InverseTransformPoint(position);
			gameObject.SendMessage("SetValue", dm.ToString());
			this.currDir++;
			if (this.currDir >= this.vDirsDammage.Length)
			{
				this.currDir = 0;
			}
		}
	}

	/// <summary>
	/// Called for a bomb that landed. The damage is rolled by CalcDamage from the weapon stored
	/// when the bomb was registered, then added to damageStats.dodgeCount and shown as a floating
	/// number.
	/// </summary>
	internal void SetDamage(BombHandler bh)
	{
		EHitTarget hit_target = bh.m_Target;
		World.PlayFx("mg_dragon_hit_dragon");
		// The star effect is placed at the bomb's position only when the bomb has a pin.
		if (bh.m_pin != null)
		{
			Transform transform = (Transform)UnityEngine.Object.Instantiate(this.m_StarHit);
			transform.parent = base.transform;
			transform.localScale = UnityEngine.Vector3.one;
			transform.localPosition = base.transform.InverseTransformPoint(bh.transform.TransformPoint(UnityEngine.Vector3.zero));
		}
		// Multi-touch bombs share one entry keyed by multiID and add to its damage, while a single
		// bomb's entry gets the rolled value. If a flush already removed the entry, damage stays
		// 0.
		int num = 0;
		if (bh.isMultiTouch)
		{
			if (this.request.ContainsKey(bh.multiID))
			{
				HitData hitData = (HitData)this.request[bh.multiID];
				num = this.CalcDamage(hit_target, hitData.m_weapon);
				hitData.m_Hit = hit_target;
				hitData.m_Damage += num;
				this.damageStats.dodgeCount += num;
			}
		}
		else if (this.request.ContainsKey(bh.tmpInternalID) && this.request[bh.tmpInternalID] is HitData)
		{
			HitData hitData2 = (HitData)this.request[bh.tmpInternalID];
			num = this.CalcDamage(hit_target, hitData2.m_weapon);
			hitData2.m_Hit = hit_target;
			hitData2.m_Damage = num;
			this.damageStats.dodgeCount += num;
		}
		this.DragonBombExplosion((float)num);
	}

	/// <summary>
	/// Random.Range with float bounds includes both ends. Rock rolls 75 to 126 and gives ceil(3.75)
	/// = 4 up to ceil(6.3) = 7, shot gives 2 to 3, fire rolls 125 to 226 and gives 7 to 12, and any
	/// other kind yields 0.
	/// </summary>
	private int CalcDamage(EHitTarget targ, ProjectileKind bt)
	{
		int result = 0;
		switch (bt)
		{
		case ProjectileKind.rock:
			result = Mathf.CeilToInt(UnityEngine.Random.Range(75f, 126f) * 5f / 100f);
			break;
		case ProjectileKind.shot:
			result = Mathf.CeilToInt(UnityEngine.Random.Range(75f, 126f) * 2f / 100f);
			break;
		case ProjectileKind.fire:
			result = Mathf.CeilToInt(UnityEngine.Random.Range(125f, 226f) * 5f / 100f);
			break;
		}
		return result;
	}

	/// <summary>
	/// Registered in Start and removed in OnDestroy.
	/// </summary>
	private void OnBattleTimeout(object sender, EventArgs e)
	{
		this.ShowTutorial(true);
	}

	private void ShowTutorial(bool show)
	{
	}

	/// <summary>
	/// Fills vDirsDammage with five unit vectors spaced 72 degrees apart around the Z axis,
	/// starting from (0, 1, 0); 5 x 72 covers the full circle.
	/// </summary>
	private void Rotate6Tutorial()
	{
		for (int i = 0; i < 5; i++)
		{
			float num = (float)(i * 72);
			Quaternion rotation = Quaternion.AngleAxis(num, UnityEngine.Vector3.forward);
			UnityEngine.Vector3 vector = new UnityEngine.Vector3(0f, 1f, 0f);
			vector = rotation * vector;
			this.vDirsDammage[i] = vector.normalized;
		}
	}

	protected override void Start()
	{
		// The directions are filled before anything can spawn a damage number.
		this.Rotate6Tutorial();
		this.m_UserLife.LabelStyle = UIProgressBarColored.ELabelStyle.CustomText;
		// -1 only marks that the bag has items; the no-slots notice shows when the bag filter
		// counts 0 items.
		int curValue = -1;
		if (World.GetCharacter().GetItemBag().GetCountItemsByFiltrID(HeroBagFiltr.bag) == 0)
		{
			curValue = 0;
		}
		TransformTools.SetActiveRecursively(this.m_NoEnoughtSlots.gameObject, curValue == 0);
		TransformTools.SetActiveRecursively(this.m_HelthLow.gameObject, false);
		this.m_HelthLow.parent.GetComponent<UITable>().repositionNow = true;
		EntryCollection.AddOwnEntryAdded(new EventHandler(this.OnBattleTimeout));
		if (World.GetCharacter().cityData.IsEmpty())
		{
			this.ShowTutorial(false);
		}
		// Restarts IDs at 1 for this screen.
		TowerDefHandler.global_counter = 0;
		// base.Start runs before the initial values are pushed, and WasInit is set last, so the
		// low-life warning stays off during that push.
		base.Start();
		this.DontSayAnything();
		// Only one leftover panel is removed: the tutorial panel if it exists, otherwise the bomb
		// panel.
		GameObject gameObject = GameObject.Find(PanelNames.TutorialPanel());
		if (gameObject != null)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
		else
		{
			gameObject = GameObject.Find(PanelNames.BombPanel());
			if (gameObject != null)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
		}
		this.m_HelthLow.parent.GetComponent<UITable>().Reposition(true);
		this.WasInit = true;
	}

	private void OnAfterShotHappen(int rez)
	{
	}

	internal ProjectileKind GetSelectedBombType()
	{
		// The bomb index is used as the ProjectileKind value.
		return (ProjectileKind)this.m_CurrSelectedBomb;
	}

	private void OnRatingClick()
	{
		// A Top5 request can go out once per 60 seconds. While the cooldown runs, OnRatingResult
		// is called directly with null arguments.
		if (this.CanSendRating)
		{
			Packet message = new Top5Packet();
			ServerHandler.QueuePacket(message, new EventHandler(this.OnRatingResult));
			this.CanSendRating = false;
			this.RatingTick = 60f;
		}
		else
		{
			this.OnRatingResult(null, null);
		}
	}

	private void OnRatingResult(object sender, EventArgs e)
	{
	}

	private void OnBuyBtnClick(int param)
	{
		// param is the BuyType value, and 0 is ignored. Each kind below is refused when its price
		// is above the current money.
		if (param == 0)
		{
			return;
		}
		BuyPacketData.BuyType buyType = (BuyPacketData.BuyType)param;
		// Health cannot be bought while life already equals the maximum life (GetItemChance),
		// which is also the maximum used for the life bar. SetTooltipData disables the button on
		// the same condition.
		if (buyType == BuyPacketData.BuyType.health && World.GetCharacter().GetLife() == World.GetCharacter().GetItemChance())
		{
			return;
		}
		if (buyType == BuyPacketData.BuyType.fire && World.GetCharacter().guildData.firePrice > World.GetCharacter().GetMoney())
		{
			return;
		}
		if (buyType == BuyPacketData.BuyType.shield && World.GetCharacter().guildData.shieldPrice > World.GetCharacter().GetMoney())
		{
			return;
		}
		if (buyType == BuyPacketData.BuyType.health && World.GetCharacter().guildData.healthPrice > World.GetCharacter().GetMoney())
		{
			return;
		}
		if (buyType == BuyPacketData.BuyType.shot && World.GetCharacter().guildData.shotPrice > World.GetCharacter().GetMoney())
		{
			return;
		}
		if (buyType == BuyPacketData.BuyType.trajectory && World.GetCharacter().guildData.trajectoryPrice > World.GetCharacter().GetMoney())
		{
			return;
		}
		if (buyType == BuyPacketData.BuyType.health)
		{
			World.PlayFx("ui_drink");
		}
		// The purchase joins the pending entries under a fresh ID, and the whole dictionary goes
		// out as one HitsPacket built with the extra true flag. The inactivity countdown stays
		// parked until OnDragonBuySuccessRespoce restarts it at 30.
		BuyPacketData buyData = new BuyPacketData();
		buyData.Item = buyType;
		this.request.Add(TowerDefHandler.GetID(), buyData);
		Packet message = new HitsPacket(this.request, true);
		this.request.Clear();
		this.damageStats.ClearDragon();
		this.update_timer = -10f;
		ServerHandler.QueuePacket(message, new EventHandler(this.OnDragonBuySuccessRespoce));
		// Both tooltips keep showing with their buttons blocked; with RequireReceiver, Unity logs
		// an error if a tooltip has no matching method.
		this.m_LeftAttachTooltip.SendMessage("ContinueShow", 5, SendMessageOptions.RequireReceiver);
		this.m_RightAttachTooltip.SendMessage("ContinueShow", 5, SendMessageOptions.RequireReceiver);
		this.m_LeftAttachTooltip.SendMessage("ButtonBlock", 1, SendMessageOptions.RequireReceiver);
		this.m_RightAttachTooltip.SendMessage("ButtonBlock", 1, SendMessageOptions.RequireReceiver);
	}

	private void OnDragonBuySuccessRespoce(object sender, EventArgs e)
	{
		// Restarts the inactivity countdown parked by the purchase.
		this.update_timer = 30f;
		if (this == null)
		{
			return;
		}
	}

	private void OnTooltip(int param)
	{
		// A slot below 3 is a bomb, so it also becomes the selected bomb; slots 3 to 5 keep the
		// current bomb.
		this.m_CurrSelectedSlot = param;
		if (param < 3)
		{
			this.m_CurrSelectedBomb = param;
		}
		this.SetTooltipData();
	}

	private void SetTooltipData()
	{
		// Builds the balloon for the selected slot, with its &cost placeholder replaced by the
		// item's price. Slot 0 gets no buy button. Slots 1 to 5 get one, disabled when money is
		// short and, for slot 5, also when life is full.
		BallonCornerInfo info = new BallonCornerInfo();
		info.m_text = this.GetTerm(this.m_CurrSelectedSlot);
		info.m_Align = BallonCorner.ECornerAlign.centr;
		if (this.m_CurrSelectedSlot != 0)
		{
			info.m_ShowBuyBtn = true;
		}
		if (this.m_CurrSelectedSlot == 1)
		{
			if (World.GetCharacter().GetMoney() < World.GetCharacter().guildData.firePrice)
			{
				info.m_DisableBtn = true;
			}
			info.m_text = info.m_text.Replace("&cost", "[dc66c2]" + World.GetCharacter().guildData.firePrice + "[-] [i:i_shroo]");
		}
		if (this.m_CurrSelectedSlot == 2)
		{
			if (World.GetCharacter().GetMoney() < World.GetCharacter().guildData.shotPrice)
			{
				info.m_DisableBtn = true;
			}
			info.m_text = info.m_text.Replace("&cost", "[dc66c2]" + World.GetCharacter().guildData.shotPrice + "[-] [i:i_shroo]");
		}
		if (this.m_CurrSelectedSlot == 3)
		{
			if (World.GetCharacter().GetMoney() < World.GetCharacter().guildData.shieldPrice)
			{
				info.m_DisableBtn = true;
			}
			info.m_text = info.m_text.Replace("&cost", "[dc66c2]" + World.GetCharacter().guildData.shieldPrice + "[-] [i:i_shroo]");
		}
		if (this.m_CurrSelectedSlot == 4)
		{
			if (World.GetCharacter().GetMoney() < World.GetCharacter().guildData.trajectoryPrice)
			{
				info.m_DisableBtn = true;
			}
			info.m_text = info.m_text.Replace("&cost", "[dc66c2]" + World.GetCharacter().guildData.trajectoryPrice + "[-] [i:i_shroo]");
		}
		if (this.m_CurrSelectedSlot == 5)
		{
			if (World.GetCharacter().GetLife() == World.GetCharacter().GetItemChance() || World.GetCharacter().GetMoney() < World.GetCharacter().guildData.healthPrice)
			{
				info.m_DisableBtn = true;
			}
			info.m_text = info.m_text.Replace("&cost", "[dc66c2]" + World.GetCharacter().guildData.healthPrice + "[-] [i:i_shroo]");
		}
		// Slots 0 and 3 align left, slots 2 and 5 align right, and the rest stay centered.
		if (this.m_CurrSelectedSlot == 0 || this.m_CurrSelectedSlot == 3)
		{
			info.m_Align = BallonCorner.ECornerAlign.left;
		}
		if (this.m_CurrSelectedSlot == 2 || this.m_CurrSelectedSlot == 5)
		{
			info.m_Align = BallonCorner.ECornerAlign.right;
		}
		// Slots 3 to 5 go to the right tooltip with the slot as id; bomb slots go to the left
		// tooltip with the bomb index as id.
		if (this.m_CurrSelectedSlot > 2)
		{
			info.id = this.m_CurrSelectedSlot;
			this.m_RightAttachTooltip.SendMessage("UpdateTooltip", info);
		}
		else
		{
			info.id = this.m_CurrSelectedBomb;
			this.m_LeftAttachTooltip.SendMessage("UpdateTooltip", info);
		}
	}

	private string GetTerm(int id)
	{
		// The locale text ID is the slot index added to a fixed base, so slots 0 to 5 read six
		// consecutive entries.
		int num = 1985;
		return Locale.GetText(id + num);
	}

	private void TutorialNextStep(object sender, EventArgs e)
	{
		this.Overlay.localPosition = new UnityEngine.Vector3(0f, 0f, 2000f);
	}

	private bool IsHeat(FlightState dragon, FlightState shell)
	{
		float num = (shell.StartX - dragon.StartX) / (dragon.Velocity - Mathf.Cos(shell.angle) * shell.Velocity);
		float num2 = (shell.StartY - dragon.StartY) / (dragon.Velocity - Mathf.Sin(shell.angle) * shell.Velocity);
		UnityEngine.Debug.Log(" IsHeat ---------- " + num + " " + num2);
		return true;
	}

	/// <summary>
	/// Starts the selected bomb's cooldown. The slot's ready flag is cleared, and a value tween
	/// runs from 1 to 0 over that slot's m_TimeOutBomb seconds (1, 2 and 3 by default). The gun
	/// stays disabled until OnFinishTween.
	/// </summary>
	private void TweenSlot()
	{
		if (this.m_CurrSelectedBomb == 0)
		{
			this.slotTween1 = false;
			TweenValueParams tweenValueParams = UITweener.Begin<TweenValueParams>(this.m_Slot1.gameObject, (float)this.m_TimeOutBomb_1);
			tweenValueParams.from = 1f;
			tweenValueParams.to = 0f;
			tweenValueParams.Value = 1f;
			tweenValueParams.enabled = true;
		}
		else if (this.m_CurrSelectedBomb == 1)
		{
			this.slotTween2 = false;
			TweenValueParams tweenValueParams2 = UITweener.Begin<TweenValueParams>(this.m_Slot2.gameObject, (float)this.m_TimeOutBomb_2);
			tweenValueParams2.from = 1f;
			tweenValueParams2.to = 0f;
			tweenValueParams2.Value = 1f;
			tweenValueParams2.enabled = true;
		}
		else if (this.m_CurrSelectedBomb == 2)
		{
			this.slotTween3 = false;
			TweenValueParams tweenValueParams3 = UITweener.Begin<TweenValueParams>(this.m_Slot3.gameObject, (float)this.m_TimeOutBomb_3);
			tweenValueParams3.from = 1f;
			tweenValueParams3.to = 0f;
			tweenValueParams3.Value = 1f;
			tweenValueParams3.enabled = true;
		}
		if (this.m_CurrSelectedBomb < 3)
		{
			this.m_Gun.EnableShot(false);
		}
	}

	/// <summary>
	/// Increments the shared counter and returns it, skipping 0. After int.MaxValue the unchecked
	/// increment wraps to int.MinValue, and when counting up reaches 0 it moves on to 1, so an ID
	/// is never 0.
	/// </summary>
	internal static int GetID()
	{
		TowerDefHandler.global_counter++;
		if (TowerDefHandler.global_counter == 0)
		{
			TowerDefHandler.global_counter++;
		}
		return TowerDefHandler.global_counter;
	}

	/// <summary>
	/// Called when a bomb is fired. It starts the slot cooldown, parks the inactivity countdown and
	/// stores a HitData with the selected weapon for SetDamage to fill later.
	/// </summary>
	internal void RegisterBomb(BombHandler tr)
	{
		if (tr != null)
		{
			this.TweenSlot();
			this.update_timer = -10f;
			HitData hitData = new HitData();
			hitData.m_weapon = (ProjectileKind)this.m_CurrSelectedBomb;
			tr.tmpInternalID = TowerDefHandler.GetID();
			// Every bomb gets a fresh tmpInternalID, but a multi-touch bomb adds an entry only the
			// first time its multiID is seen.
			if (tr.isMultiTouch)
			{
				if (!this.request.ContainsKey(tr.multiID))
				{
					TowerDefHandler.count++;
					this.request.Add(tr.multiID, hitData);
				}
			}
			else
			{
				this.request.Add(tr.tmpInternalID, hitData);
			}
			// The tenth pending entry sends the batch to the server.
			if (this.request.Count > 9)
			{
				HitsPacket value = new HitsPacket(this.request);
				ServerHandler.QueuePacket(value, new EventHandler(this.DragonHitServerResposce));
				this.request.Clear();
				this.damageStats.ClearDragon();
				TowerDefHandler.count = 0;
			}
		}
		// The first call, even with a null bomb, hides the tutorial and records in PlayerPrefs
		// that it was seen.
		if (this.showTutorial)
		{
			this.showTutorial = false;
			TransformTools.SetActiveRecursively(this.m_Tutorial.gameObject, false);
			PlayerPrefs.SetInt("ALREADY_PLAY_DRAGON", 1);
			PlayerPrefs.Save();
		}
	}

	private void DragonHitServerResposce(object sender, EventArgs e)
	{
		if (this == null || sender == null)
		{
			return;
		}
		// Error 13900, whether it comes in a ServerResponse or as a bare int, returns to the
		// previous screen; other replies are ignored.
		if (sender is ServerResponse)
		{
			ServerResponse response = (ServerResponse)sender;
			if (response.error == 13900)
			{
				World.GoBackScreen();
			}
		}
		else if (sender is int)
		{
			int num = (int)sender;
			if (num == 13900)
			{
				World.GoBackScreen();
			}
		}
	}

	/// <summary>
	/// Static, so it can serve as a dialog callback without an instance. A time sync is queued for
	/// every button; Ok leaves the screen and Merchant opens the merchant screen.
	/// </summary>
	internal static bool OnExitDialogResult(object sender, EButton bt)
	{
		ServerHandler.QueuePacket(new SyncTimePacket());
		if (bt == EButton.Ok)
		{
			World.GoBackScreen();
		}
		if (bt == EButton.Merchant)
		{
			World.ShowScreen(EScreenID.merchant);
		}
		return true;
	}

	internal bool CanFireSelectedBomb()
	{
		// A bomb that guildData reports as not ready makes the selection fall back to bomb 0
		// before the other checks.
		if (!World.GetCharacter().guildData.IsBombReady(this.m_CurrSelectedBomb))
		{
			this.m_CurrSelectedBomb = 0;
			this.m_CurrSelectedSlot = 0;
			this.m_LeftButtons[0].isChecked = true;
		}
		// Life at or below 3 percent of the maximum, for example 3 of 100, opens the life dialog
		// and refuses the shot.
		float num = (float)World.GetCharacter().GetLife() / (float)World.GetCharacter().GetItemChance();
		if (num <= 0.03f)
		{
			DialogManager.ShowDialogWindowNGUI(InformPanel.eLifeBallonReference, new ButtonResultHandler(TowerDefHandler.OnExitDialogResult));
			return false;
		}
		// Otherwise the selected slot's ready flag decides, and a selection outside 0 to 2 is
		// refused.
		if (this.m_CurrSelectedBomb == 0)
		{
			return this.slotTween1;
		}
		if (this.m_CurrSelectedBomb == 1)
		{
			return this.slotTween2;
		}
		return this.m_CurrSelectedBomb == 2 && this.slotTween3;
	}

	/// <summary>
	/// Callback of the dialog opened when the inactivity countdown runs out.
	/// </summary>
	private bool OnDragonBattleTimeout(object sender, EButton bt)
	{
		World.GoBackScreen();
		return true;
	}

	private void Update()
	{
		this.m_TickUpdateTimer -= Time.deltaTime;
		if (this.m_TickUpdateTimer < 0f)
		{
			this.m_TickUpdateTimer = 300f;
			// A copy of the spawn template is placed at m_SpawnPoint and given the sorted fly
			// points.
			Transform transform = (Transform)UnityEngine.Object.Instantiate(this.m_SpawnTemplate);
			transform.parent = base.transform;
			transform.localScale = UnityEngine.Vector3.one;
			transform.localPosition = this.m_SpawnPoint.localPosition;
			transform.GetComponent<GroupHandler>().Init(this.m_Points, 5, 100f);
		}
		if (this.update_timer > 0f)
		{
			this.update_timer -= Time.deltaTime;
		}
		else if (this.update_timer != -10f)
		{
			this.update_timer = -10f;
			DialogManager.ShowDialogWindowNGUI(InformPanel.eLifeBallonDropped, new ButtonResultHandler(this.OnDragonBattleTimeout));
		}
		if (!this.CanSendRating)
		{
			this.RatingTick -= Time.deltaTime;
			if (this.RatingTick < 0f)
			{
				this.RatingTick = 0f;
				this.CanSendRating = true;
			}
		}
		// shot_fire is an inspector switch that fires one enemy shot and then resets itself.
		if (this.shot_fire)
		{
			this.shot_fire = false;
			this.OnDragonFireBall("1");
		}
		// Once per second a value from 0 to 3 is rolled, since the int upper bound is exclusive. 0
		// shows nothing, and 1 to 3 flash that tower white, fading to transparent while scaling
		// from 22 to 80 over half a second.
		this.update_timer_hit += Time.deltaTime;
		if (this.update_timer_hit > 1f)
		{
			this.update_timer_hit = 0f;
			int num = UnityEngine.Random.Range(0, 4);
			if (num == 0)
			{
				// This block is the last step of Update, so returning skips nothing else.
				return;
			}
			switch (num)
			{
			case 1:
				this.m_tow1.color = UnityEngine.Color.white;
				TweenColor.Begin(this.m_tow1.gameObject, 0.5f, new Color(1f, 1f, 1f, 0f));
				this.m_tow1.transform.localScale = new UnityEngine.Vector3(22f, 22f, 1f);
				TweenScale.Begin(this.m_tow1.gameObject, 0.5f, new UnityEngine.Vector3(80f, 80f, 1f));
				break;
			case 2:
				this.m_tow2.color = UnityEngine.Color.white;
				TweenColor.Begin(this.m_tow2.gameObject, 0.5f, new Color(1f, 1f, 1f, 0f));
				this.m_tow2.transform.localScale = new UnityEngine.Vector3(22f, 22f, 1f);
				TweenScale.Begin(this.m_tow2.gameObject, 0.5f, new UnityEngine.Vector3(80f, 80f, 1f));
				break;
			case 3:
				this.m_tow3.color = UnityEngine.Color.white;
				TweenColor.Begin(this.m_tow3.gameObject, 0.5f, new Color(1f, 1f, 1f, 0f));
				this.m_tow3.transform.localScale = new UnityEngine.Vector3(22f, 22f, 1f);
				TweenScale.Begin(this.m_tow3.gameObject, 0.5f, new UnityEngine.Vector3(80f, 80f, 1f));
				break;
			}
		}
	}

	private void OnRedHit(string on)
	{
	}

	private void OnFlame(string on)
	{
	}

	/// <summary>
	/// Runs when an enemy shot finishes. Its hit data joins the pending entries, and flag records
	/// whether that addition triggered a flush.
	/// </summary>
	private void OnDragonHit(object sender, EventArgs e)
	{
		World.PlayFx("mg_dragon_hit_user");
		DragonShot dragonShot = (DragonShot)sender;
		bool flag = true;
		if (dragonShot != null && dragonShot.owner != null)
		{
			int iD = TowerDefHandler.GetID();
			this.request.Add(iD, dragonShot.owner);
			if (this.request.Count > 9)
			{
				flag = false;
				ServerHandler.QueuePacket(new HitsPacket(this.request), new EventHandler(this.DragonHitServerResposce));
				this.request.Clear();
				this.damageStats.ClearDragon();
				TowerDefHandler.count = 0;
			}
		}
		// Each hit uses up one health item while any remain.
		if (World.GetCharacter().guildData.CountHealth > 0)
		{
			PlayerStats stats = World.GetCharacter().guildData;
			stats.CountHealth = stats.CountHealth - 1;
			this.damageStats.hitCount++;
		}
		// A remaining shell absorbs the hit. Otherwise life drops by the shot's damage and the
		// number appears at the cannon.
		if (World.GetCharacter().guildData.CountShell > 0)
		{
			PlayerStats stats2 = World.GetCharacter().guildData;
			stats2.CountShell = stats2.CountShell - 1;
			this.damageStats.otherCount++;
		}
		else
		{
			// The damage adds to missCount only when this hit did not just flush the batch.
			if (flag)
			{
				this.damageStats.missCount += (int)dragonShot.owner.Damage;
			}
			// healing is off during SetLife, so HitDragon leaves this value alone, and turned back
			// on afterwards.
			this.healing = false;
			CharacterInfo holder = World.GetCharacter();
			holder.SetLife(holder.GetLife() - (int)dragonShot.owner.Damage);
			this.healing = true;
			if (this.m_DamageTemplate != null)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(this.m_DamageTemplate.gameObject) as GameObject;
				gameObject.transform.parent = World.GetUiRoot().transform;
				gameObject.transform.localScale = UnityEngine.Vector3.one * 15f;
				DamageHandler component = gameObject.GetComponent<DamageHandler>();
				component.isTemplate = false;
				component.m_TimeTolive = 2f;
				component.m_Direction = new UnityEngine.Vector3(1f, 1f, 0f).normalized;
				component.m_SpeedCoeff = 100f;
				UnityEngine.Vector3 localPosition = this.m_Cannon.localPosition;
				gameObject.transform.localPosition = localPosition;
				gameObject.SendMessage("SetValue", "-" + dragonShot.owner.Damage);
			}
		}
	}

	/// <summary>
	/// Spawns an enemy shot under the UI anchor at the dummy's world position. OnDragonHit is set
	/// as its Finished callback and expects the shot as sender.
	/// </summary>
	private void OnDragonFireBall(string on)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(this.m_Shot.gameObject) as GameObject;
		this.m_shot.Add(gameObject);
		gameObject.transform.parent = World.Instance.m_UIAnchor.transform;
		gameObject.transform.localScale = UnityEngine.Vector3.one;
		gameObject.transform.position = this.m_DragonShotDummy.transform.TransformPoint(UnityEngine.Vector3.zero);
		DragonShot component = gameObject.GetComponent<DragonShot>();
		component.Finished = new EventHandler(this.OnDragonHit);
		component.m_IsUpdate = true;
		DragonHitData hitData = new DragonHitData();
		hitData.Damage = this.CalculateDammage();
		component.owner = hitData;
	}

	private float CalculateDammage()
	{
		// One twentieth of the maximum life, with integer division before the float cast: 150
		// gives 7, and anything below 20 gives 0.
		return (float)(World.GetCharacter().GetItemChance() / 20);
	}

	private void OnScaleAfterTurn(string prm)
	{
		this.isScaledAfterTurn = false;
	}

	/// <summary>
	/// While true, HitDragon subtracts the stored missCount from the value it gets. It stays false
	/// until the first enemy hit that gets past the shell.
	/// </summary>
	private bool healing;

	/// <summary>
	/// Whether the tutorial overlay is showing. Awake sets it from the PlayerPrefs key, and the
	/// first registered bomb turns it off.
	/// </summary>
	private bool showTutorial = true;

	/// <summary>
	/// Seconds since the last tower flash roll in Update.
	/// </summary>
	private float update_timer_hit;

	private enum BossPhase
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
}
