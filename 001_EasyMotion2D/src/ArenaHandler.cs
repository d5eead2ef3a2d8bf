/*
 * Runs the arena screen, where the player searches for an opponent by strength, by name or as a
 * zombie, then sees that opponent and attacks it. A search goes through Find and FindOpponent,
 * which queue a SearchOpponentPacket. Its reply arrives in OnOpponentUpdate, which sets the shared
 * opponent field and fills the labels, animation and toggles, or falls back to InitBackgorund when
 * no opponent came back. Attack checks fights, health and the opponent's itemKey before it queues
 * an attack packet. OnAttackResult then either turns a server error code into a dialog or opens
 * the battlefield screen. Static Backup fields keep the opponent, window and toggle while the
 * player visits another screen, and Init restores them on return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArenaHandler : BaseScreenHandler 
{
	[SerializeField]
	private Transform m_KarmaFrame;
	[SerializeField]
	private UILabel m_KarmaLabel;
	/// <summary>
	/// One panel per search mode, indexed like CurWindow: SetSearchType treats 0 as the strength
	/// toggles, 1 as search by name and 2 as zombie.
	/// </summary>
	public Transform[] Windows;
	/// <summary>
	/// SetActiveToggle always touches indices 0, 1 and 2, so this array needs at least three
	/// entries; 0 is weak, 1 equal and 2 strong.
	/// </summary>
	public Transform[] toggles;
	public Transform[] tabs;

	public UILabel labelOppName;
	public Transform NameBg;
	public Transform LabelNotOpponent918;
	public Transform skillsTransform;
	public UILabel labelOppLevelRace;
	public UISprite spriteOppType;
	public UILabel labelCostBySkill;
	public UILabel labelCostByName;
	public UILabel labelCostZombie;

	public UILabel searchName;
	public UIInput inputSearchName;

	public UIProgressBarColored progressBarArena;
	public SkillHandlerArena skillsArena;

	public UIButtonColored buttonAttack;
	public UIButtonColored searchButton1;
	public UIButtonColored searchButton2;
	public UIButtonColored searchButton3;
	public OnlineFrameHandler m_OnlineFrameHandler;
	public Transform oracleButton;

	[SerializeField]
	public Transform m_GiftBox;
	public GameObject m_FriendToolTip;
	public Transform NoOpponentPanel;

	/// <summary>
	/// Built once by SetOpponentAnimation and reused for every opponent shown afterwards; OnDestroy
	/// deletes it.
	/// </summary>
	private GUIJalrizo.AnimationsGUI animOpponent;
	private SpriteAnimationClip clipOpponentAnim;

	private CharacterInfo opponent;
	private CharacterInfo targetCharacter;

	/// <summary>
	/// Recomputed by SetSearchType before every search. OnOpponentUpdate later reads it and
	/// switches it to zombie when a zombie is returned.
	/// </summary>
	private ESearchOpponentType opponentType = ESearchOpponentType.random;
	[SerializeField]
	private UILabel m_ItemZombieDesc;
	[SerializeField]
	private UILabel m_LabelZombieChance;
	public UIProgressBarColored progressFights;
	public UIGrid fightsGrid;
	public UISlicedSprite fightsForegraundGray;

	/// <summary>
	/// Set from outside this class. Init consumes it once and clears it together with
	/// AutoSearchName, so a named search is not repeated on the next visit.
	/// </summary>
	public static bool AutoSearchByName = false;
	public static string AutoSearchName = string.Empty;

	/// <summary>
	/// Static, so it outlives this screen instance. BackUpOpponent fills these three fields before
	/// leaving for another screen, and Init restores from them when BackupOpponent is not null.
	/// </summary>
	private static CharacterInfo BackupOpponent = null;
	private static int BackupWindIdx = 0;
	private static int BackupToggleIdx = 0;

	private int CurWindow = 0;
	/// <summary>
	/// Starts at 2, so a strength search made before any toggle click asks for a strong opponent.
	/// </summary>
	private int mToggleIdx = 2;
	/// <summary>
	/// Shroom part of the zombie search price, cached by InitCostLabel; SetCurWindow compares it
	/// with the player's shrooms to enable searchButton3.
	/// </summary>
	private int mZombieCost;
	/// <summary>
	/// True only while the zombie window is open with a zombie item configured; Update then
	/// refreshes the merchant data on a period.
	/// </summary>
	private bool mShowRevengePanelOracul;
	private double mOrculRevengeFullTime;
	/// <summary>
	/// Despite its name, this holds the next deadline in server time, not an elapsed amount. Update
	/// compares it with World.GetServerTime().
	/// </summary>
	private double mOrculRevengeElapsedTime;
	/// <summary>
	/// Drops the saved opponent, so the next Init runs a random search instead of restoring.
	/// </summary>
	internal static void ClearBackedUpOpponent()
	{
		BackupOpponent = null;
	}
	void ShowBattleResult(object sender, EventArgs e)
	{
		if (this == null || sender == null)
			return;
		BattleRequestData info = new BattleRequestData();
		info.Character = this.opponent;
		info.Response = (Dictionary<string, object>)sender;

		AttackResultParser parser = new AttackResultParser((Dictionary<string, object>)sender, false, false);
		World.ShowScreenWithTag(EScreenID.battlefield, new ScreenSaveData(), info);
	}

	void Awake()
	{
		// The karma frame stays hidden here and again at each search reply.
		TransformTools.SetActiveRecursively(m_KarmaFrame.gameObject, false);
		// When the character IsActive and the ARENA part is still pending, flags 23 are set and
		// the resulting flag set is sent to the server.
		if (World.GetCharacter().IsActive() && World.ActiveAction.IsPartPending("ARENA"))
		{
			World.ActiveAction.SetFlags(23UL);
			ServerHandler.QueuePacket(new TutorialStepPacket(World.ActiveAction.GetFlags()));
		}

		inputSearchName.SetDefaultText(Locale.GetText(EText.Arena_SearchOpponent_EnterName));
		// Builds the fight indicator once at load; the two arguments are not read by
		// OnMaxFightChange.
		OnMaxFightChange(0, 0);
		TransformTools.SetActiveRecursively(m_OnlineFrameHandler.gameObject, false);
		// On a freshly created instance opponent has not been assigned yet, so this goes to the
		// else branch and the gift box starts hidden.
		if (m_GiftBox != null && opponent != null && opponent.CurrRace != ERace.zombie)
		{
			if (IsShowTGK(opponent))
			{
				TransformTools.SetActiveRecursively(m_GiftBox.gameObject, true);
				m_GiftBox.SendMessage("SetPlayer", opponent);
			}
		}
		else
		{
			TransformTools.SetActiveRecursively(m_GiftBox.gameObject, false);
		}
		OracleButtonEnable(false);
		SetEnableSearchButtons(false);

		// Paired with the unsubscribe in OnDestroy, so the indicator follows changes to the fight
		// count while the screen exists.
		World.GetCharacter().SubscribeToFightsChanged(new ProgressHandler(OnMaxFightChange));
	}

	private void OnTutorClose()
	{
		// Applies the stored window and cost text, which Start skips while the character IsActive.
		SetCurWindow(CurWindow);
		InitCostLabel();
	}

	private void TutorialIsCanceled()
	{
		if (opponent != null)
		{
			// Restores the oracle button's look and collider directly, leaving out
			// OracleButtonEnable and its IsActive check.
			oracleButton.GetComponent<BoxCollider>().isTrigger = false;
			oracleButton.GetComponent<UISprite>().color = Color.white;
		}

		// Runs a search of whatever type SetSearchType derives; OnFindClick ignores the button
		// passed to it.
		OnFindClick(searchButton1.gameObject);
	}

	private void OnMaxFightChange(int a, int b)
	{
		int maxFights = World.GetCharacter().max_available_fights;
		// With a maximum of 5 the grid is left as laid out; any other maximum rebuilds it from the
		// first cell.
		if (maxFights != 5)
		{
			UISlicedSprite[] sprites = fightsGrid.GetComponentsInChildren<UISlicedSprite>();
			Transform firstSprite = null;
			if (sprites.Length > 1)
			{
				firstSprite = sprites[0].transform;
				for (int i = 1; i < sprites.Length; i++)
				{
					// Destroys the extra cells together with their GameObjects.
					Destroy(sprites[i].gameObject);
				}
			}
			if (firstSprite != null)
			{
				// The total grid width stays 120 units. For example, maxFights 4 gives cells 30
				// wide, and the loop below adds 3 clones to the kept cell.
				float newScaleX = 120f / maxFights;
				Vector3 newScale = firstSprite.localScale;
				newScale.x = newScaleX;
				firstSprite.localScale = newScale;
				// Clones maxFights - 1 copies on top of the kept first cell, so the grid holds
				// maxFights cells.
				for (int i = 1; i < maxFights; i++)
				{
					GameObject obj = (GameObject)Instantiate(firstSprite.gameObject);
					obj.transform.parent = firstSprite.parent;
					obj.transform.localScale = firstSprite.localScale;
				}
				// Matching the grid cell width to the cell scale keeps the cells edge to edge when
				// the grid repositions.
				fightsGrid.cellWidth = newScaleX;
				fightsGrid.repositionNow = true;
			}
		}
		// The fraction of filled cells: with 3 fights out of a maximum of 4 the slider is 0.75.
		progressFights.sliderValue = 1f / maxFights * World.GetCharacter().fights;
		// The gray overlay is scaled to max_fights out of max_available_fights. For example,
		// fullSize.x 120, max available 5 and max_fights 3 give a width of 72.
		TransformTools.LocalScaleX(fightsForegraundGray.transform, progressFights.fullSize.x * 1.0f / World.GetCharacter().max_available_fights * World.GetCharacter().max_fights);
	}

	private void OnFightsClick(GameObject sender)
	{
		GameObject obj = new GameObject("fight_popup");
		SlotMashinePopup popup = obj.AddComponent<SlotMashinePopup>();
		obj.transform.parent = sender.transform;
		obj.transform.localPosition = sender.transform.localPosition;
		obj.transform.localScale = Vector3.one;
		// The popup text shows the larger of the current fights and max_fights as its maximum.
		int max = World.GetCharacter().fights;
		if (max < World.GetCharacter().max_fights)
			max = World.GetCharacter().max_fights;
		string desc = Locale.GetText(EText.Arena_Fights_AvaliableTime).Replace("&value", World.GetCharacter().fights.ToString()).Replace("&maxvalue", max.ToString());

		popup.Init(desc, 30);
	}

	protected override void Start()
	{
		base.Start();
		// Limits the name that can be typed for a name search.
		inputSearchName.maxChars = 15;
		TransformTools.SetActiveRecursively(m_FriendToolTip.gameObject, false);
		if (opponent != null)
		{
			TransformTools.SetActiveRecursively(m_FriendToolTip.gameObject, opponent.isFriendly);
		}
		TransformTools.SetActiveRecursively(NoOpponentPanel.gameObject, false);
		TransformTools.SetActiveRecursively(LabelNotOpponent918.gameObject, false);
		SetOpponentAnimation();
		// Most later checks (gold, shrooms, fights, health) read this reference to the player's
		// character.
		targetCharacter = World.GetCharacter();
		skillsArena.Init(targetCharacter);

		// While the character IsActive the window is not applied here; OnTutorClose applies it
		// later.
		if (!World.GetCharacter().IsActive())
		{
			SetCurWindow(CurWindow);
		}
		if (m_LabelZombieChance != null && m_LabelZombieChance.transform.parent != null)
		{
			if (opponent == null || opponent.CurrRace != ERace.zombie)
			{
				TransformTools.SetActiveRecursively(m_LabelZombieChance.transform.parent.gameObject, false);
			}
		}
		InitCostLabel();
		// Attack stays disabled until a search reply supplies an opponent.
		if (opponent == null)
		{
			buttonAttack.IsEnable = false;
		}

	}

	internal void Init()
	{
		// The default hint text is set only when no pending auto-search name is going to fill the
		// field.
		if (AutoSearchName == string.Empty)
		{
			searchName.transform.parent.GetComponent<UIBaseInput>().SetDefaultText(Locale.GetText(searchName.LocaleID));
		}
		SetOpponentAnimation();
		targetCharacter = World.Instance.Character;
		if (BackupOpponent != null)
		{
			// BackUppPlayer puts the saved opponent back, and OnOpponentUpdate then replays the
			// reply path as if the server had just returned that opponent.
			BackUppPlayer();
			OnOpponentUpdate(opponent, null);
		}
		else if (AutoSearchByName)
		{
			// из попапа по событию по имени ввели
			CurWindow = 1;
			searchName.text = AutoSearchName;
			searchName.LocaleID = 0;
			// Both statics are cleared before searching, so a later Init does not repeat this name
			// search.
			AutoSearchName = string.Empty;
			AutoSearchByName = false;
			OnFindClick(searchButton1.gameObject);
		}
		else
		{
			// With no backup and no pending name, a fresh visit starts with a random opponent.
			Packet pkt = new SearchOpponentPacket(ESearchOpponentType.random, null);
			ServerHandler.QueuePacket(pkt, OnOpponentUpdate);
		}
	}
	private void InitCostLabel()
	{
		labelCostBySkill.text = Locale.GetText(EText.Arena_Search_By_Skill).Replace("&value", "1");
		labelCostByName.text = Locale.GetText(EText.Arena_Search_By_Skill).Replace("&value", "1");

		// cost_[0] is read as gold and cost_[1] as shrooms here and in OnFindClick.
		ZombiePriceData priceSearch = (ZombiePriceData)PriceRegistry.GetPrice(GameConfigKey.SearchOpponent);
		int goldZombie = priceSearch.m_Zombie.cost_[0];
		int shroomZombie = priceSearch.m_Zombie.cost_[1];

		string part = string.Empty;
		// Each currency appears only when its cost is non-zero, as coloured text followed by its
		// icon tag. For example, gold 0 and shrooms 5 give only the shroom part.
		if (goldZombie != 0)
			part += "[e9b93d]" + goldZombie + "[-] [i:i_gold] ";
		if (shroomZombie != 0)
			part += "[dc66c2]" + shroomZombie + "[-] [i:i_shroo] ";
		mZombieCost = shroomZombie;
		labelCostZombie.text = Locale.GetText(EText.Arena_Search_Cost).Replace("&value", part);
	}
	private void SetCurTab(int id)
	{
		// Each tab button is selected only when its index equals id; a missing tab or button is
		// skipped.
		if (tabs[0] != null && tabs[0].GetComponentInChildren<UITabButton>() != null)
			tabs[0].GetComponentInChildren<UITabButton>().isSelected = (0 == id);
		if (tabs[1] != null && tabs[1].GetComponentInChildren<UITabButton>() != null)
			tabs[1].GetComponentInChildren<UITabButton>().isSelected = (1 == id);
		if (tabs[2] != null && tabs[2].GetComponentInChildren<UITabButton>() != null)
			tabs[2].GetComponentInChildren<UITabButton>().isSelected = (2 == id);
	}
	private void SetCurWindow(int id)
	{
		CurWindow = id;
		NGUITools.SetActiveTransform(Windows, id);
		SetCurTab(id);

		// The zombie window refreshes the merchant data, which can rerun InitCostLabel and update
		// mZombieCost. It then enables the zombie search only when the player has at least that
		// many shrooms.
		if (id == 2)
		{
			InitZombieMerchant();
			searchButton3.IsEnable = World.GetCharacter().GetShrooms() >= mZombieCost;

		}
		else
			mShowRevengePanelOracul = false;
	}

	private void InitZombieMerchant()
	{
		ZombiePriceData priceSearch = (ZombiePriceData)PriceRegistry.GetPrice(GameConfigKey.SearchOpponent);
		// With no zombie price entry the window keeps its previous texts and no refresh timer
		// starts.
		if (priceSearch == null)
			return;
		// The timer, drop-chance text and cost text are set up only when a zombie item key is
		// configured.
		if (priceSearch.m_ZombieItemKey != string.Empty)
		{

			StartRevengeTimerOral(priceSearch.m_NextZombieTime);
			Item zombieItem = Item.CreateCopy();
			zombieItem.titleIds = priceSearch.m_ZombieItemTitle;
			SetLabelChanceGetItem(priceSearch.m_ZombieChanceGetItem, zombieItem.BuildTitle());
			InitCostLabel();
		}
	}

	private void StartRevengeTimerOral(int m_NextZombieTime)
	{
		mShowRevengePanelOracul = true;
		// Stores the period and the first deadline. For example, server time 1000 and a period of
		// 60 give a deadline of 1060; Update then moves it forward one period each time it passes.
		mOrculRevengeFullTime = m_NextZombieTime;
		mOrculRevengeElapsedTime = World.GetServerTime() + mOrculRevengeFullTime;
	}

	private void OnTabClick(int idx)
	{
		SetCurWindow(idx);

		if (m_LabelZombieChance != null && m_LabelZombieChance.transform.parent != null)
		{
			// The chance label is hidden on every tab change and shown again below only for the
			// zombie tab with a zombie opponent on screen.
			TransformTools.SetActiveRecursively(m_LabelZombieChance.transform.parent.gameObject, false);
		}
		if (idx == 2)  //zombie
		{
			if (m_LabelZombieChance != null && m_LabelZombieChance.transform.parent != null && opponent != null && opponent.CurrRace == ERace.zombie)
			{
				TransformTools.SetActiveRecursively(m_LabelZombieChance.transform.parent.gameObject, true);
			}
			// With an empty bag a dialog appears first. Its Ok button runs the search through
			// OnFindConfirm, which passes null to OnFindClick.
			int _count = targetCharacter.GetItemBag().CountItems(HeroBagFiltr.bag);
			if (_count == 0)
			{
				DialogManager.ShowDialogWindowNGUI(EText.Arena_Zombie_No_Bag_Items, new ButtonResultHandler(OnFindConfirm));
				return;
			}
		}
	}

	private void OnFindTypeClick(UICheckbox sender)
	{
		// Only the index is stored; it becomes a search type in SetSearchType at the next search.
		mToggleIdx = sender.Index;
	}

	void SetActiveToggle(int idx)
	{
		mToggleIdx = idx;
		for (int i = 0; i < 3; i++)
		{
			toggles[i].GetComponent<UICheckbox>().isChecked = (i == idx);
			// isChecked and startsChecked are both set, so exactly one checkbox ends up marked for
			// idx 0 to 2.
			toggles[i].GetComponent<UICheckbox>().startsChecked = (i == idx);
		}

		// Any other idx unchecks all three boxes and leaves opponentType unchanged.
		switch (idx)
		{
			case 0:
				opponentType = ESearchOpponentType.weak;
				break;
			case 1:
				opponentType = ESearchOpponentType.equal;
				break;
			case 2:
				opponentType = ESearchOpponentType.strong;
				break;
		}
	}

	private void OnAttackClick(GameObject go)
	{
		if (opponent.CurrRace != ERace.zombie)
		{
            // Attacking a non-zombie while the player's protection has not yet ended asks for
            // confirmation first; zombie attacks never ask.
            if (World.GetCharacter().GetProtectionEndTime() > World.GetServerTime())
                DialogManager.ShowDialogWindowNGUI(EText.Arena_Attack_Lose_Protection, new ButtonResultHandler(OnAttackClicked));
            else
                arena_attack();
        }
		else
		{
			arena_attack();
		}
	}

	private bool OnAttackClicked(object sender, EButton e)
	{
		// Only the Attack button continues; every other button just closes the dialog.
		if (e == EButton.Attack)
		{
			arena_attack();
		}
		return true;
	}

	void arena_attack()
	{
		// Buttons are disabled before Attack runs. Attack re-enables them on its early exits, and
		// OnAttackResult does so after server errors.
		buttonAttack.IsEnable = false;
		SetEnableSearchButtons(false);
		Attack();
	}

	private void SetSearchType()
	{
		// Random is the fallback for any window outside 0 to 2, and for window 0 with a toggle
		// index outside 0 to 2.
		opponentType = ESearchOpponentType.random;
		switch (CurWindow)
		{
			case 0:
				if (mToggleIdx == 1)
				{
					opponentType = ESearchOpponentType.equal;
				}
				else if (mToggleIdx == 2)
				{
					opponentType = ESearchOpponentType.strong;
				}
				else if (mToggleIdx == 0)
				{
					opponentType = ESearchOpponentType.weak;
				}
				break;
			case 1:
				opponentType = ESearchOpponentType.name;
				break;
			case 2:
				opponentType = ESearchOpponentType.zombie;
				break;
		}
	}

	void OnOracleClick(GameObject go)
	{
		// Saving first lets Init restore this opponent when the player comes back from the oracle
		// screen.
		BackUpOpponent();
		World.ShowScreenWithData(EScreenID.oracul, new ScreenSaveData());	
	}

	private bool GetPredicationDlg(object sender, EButton result)
	{
		if (result == EButton.Get_Predication)
		{
			PredicationPriceInfo price = (PredicationPriceInfo)PriceRegistry.GetPrice(GameConfigKey.predication_price);
			// cost[1] of the prediction price is compared with the player's shrooms; only when
			// there are enough is the forecast request queued.
			if(targetCharacter.GetShrooms() >= price.cost[1])
			{
				Packet packet1 = new ForecastPacket(opponent.m_UserID_int);
				ServerHandler.QueuePacket(packet1, OraculWrong);
			}
			else
			{
				WrapWndParams wndparameters = new WrapWndParams();
				wndparameters.WindowId = EText.Dialog_Oracle_Dead_Shroom_Alert;
				wndparameters.Caption = Locale.GetText(EText.Dialog_Oracle_Dead_Shroom_Alert);
                wndparameters.NoticeId = "ib_oracle";
                wndparameters.sound = EDialogSound.ui_neudacha;

                wndparameters.Buttons = new System.Collections.ArrayList();
				wndparameters.Buttons.Add(EButton.Ok);

                wndparameters.text = Locale.GetText(EText.Server_Arena_Predication_Not_Enough_Shroom);
				DialogManager.ShowDialogWindowNGUI( wndparameters );
			}
		}
		// Returns true on every path, whatever button was pressed.
		return true;
	}

	private void OraculWrong(object sender, EventArgs e)
	{
		if (this == null || sender == null)
			return;
		
		// The reply is either a ServerResponse carrying an error code or, on success, the gold
		// bonus.
		if (sender is ServerResponse)
		{
			if ( ((ServerResponse)sender).error == 13010)
			{
				// Error 13010 splits on max_fights: above 2 a plain dialog, otherwise a dialog
				// whose buttons go to OnRecoveryDialog. Other error codes show nothing.
				if (targetCharacter.max_fights > 2)
				{
					DialogManager.ShowDialogWindowNGUI(EText.Arena_No_Fights);
				}
				else
				{
					DialogManager.ShowDialogWindowNGUI(EText.Arena_No_Fights_Restore, new ButtonResultHandler(OnRecoveryDialog));
				}
			}
			else if (((ServerResponse)sender).error == 13008)
			{
				DialogManager.ShowDialogWindowNGUI(EText.Arena_Opponent_Unavailable);
			}
			return;
		}

		// Any non-error reply is unboxed as an int and inserted as &value in the second text line.
		int goldBonus = (int)sender;

        WrapWndParams wndparameters = new WrapWndParams();
        wndparameters.WindowId = EText.Dialog_Oracle_Wrong_Answer_Button;
        wndparameters.Caption = Locale.GetText(EText.Dialog_Oracle_Wrong_Answer_Button);
        wndparameters.NoticeId = "ib_oracle";
        wndparameters.sound = EDialogSound.ui_pop_up;

        wndparameters.Buttons = new System.Collections.ArrayList();
        wndparameters.Buttons.Add(EButton.Back);

        wndparameters.text =
            Locale.GetText(EText.Dialog_Oracle_Wrong_Answer_Text_1)
            + "\n\n" 
            + Locale.GetText(EText.Dialog_Oracle_Wrong_Answer_Text_2).Replace("&value", goldBonus.ToString());

        DialogManager.ShowDialogWindowNGUI(wndparameters);
    }

	private void OnFindClick(GameObject go)
	{
		// обработка по типам
		SetSearchType();
		// A zombie search checks shrooms first, then gold, against the configured zombie price,
		// and stops at the first shortfall with its own alert.
		if (opponentType == ESearchOpponentType.zombie)
		{
			ZombiePriceData priceSearch = (ZombiePriceData)PriceRegistry.GetPrice(GameConfigKey.SearchOpponent);
			int goldZombie = priceSearch.m_Zombie.cost_[0];
			int shroomZombie = priceSearch.m_Zombie.cost_[1];

			if (targetCharacter.GetShrooms() < shroomZombie)
			{
				DialogManager.ShowDialogWindowNGUI(EText.Alert_NotEnoughShrooms);
				return;
			}
			if (targetCharacter.GetGold() < goldZombie)
			{
				DialogManager.ShowDialogWindowNGUI(EText.Alert_NotEnoughGold);
				return;
			}
			GoogleAnalytics.instance.TrackEvent("Shrooms", "Pay", "FindZobie", shroomZombie);
		}
		else
			if (opponentType != ESearchOpponentType.zombie && targetCharacter.GetGold() < 1)
			{
				DialogManager.ShowDialogWindowNGUI(EText.Alert_NotEnoughGold);
				return;
			}

		if (opponentType == ESearchOpponentType.name)
		{
			// A name search is dropped silently when the field still shows its placeholder or
			// holds only whitespace.
			if (searchName.text == searchName.transform.parent.GetComponent<UIInput>().GetDefaultText())
				return;
			if (searchName.text.Trim() == string.Empty)
				return;
		}

		Find();
	}

	private bool OnFindConfirm(object sender, EButton bt)
	{
		if (bt == EButton.Ok)
		{
			OnFindClick(null);
		}

		return true;
	}
	private void Find()
	{
		// Buttons are disabled and the camera is reset before the request, so no second search can
		// start while this one is pending.
		SetEnableSearchButtons(false);
		buttonAttack.IsEnable = false;
		((Camera.mainCamera)).SendMessage("ResetCamera2D");

		FindOpponent();
	}

	internal static void BuyFightRestore()
	{
		RestoreFightsPrice price = (RestoreFightsPrice)PriceRegistry.GetPrice(GameConfigKey.restore_fights_price);
		// Static so that other screens can call it. It checks shrooms against cost[1] of the
		// restore price, then queues the restore with no reply handler.
		if (World.GetCharacter().GetShrooms() < price.cost[1])
			DialogManager.ShowDialogWindowNGUI(new WrapWndParams() { NoticeId = "ib_no_shr", text = Locale.GetText(EText.Not_cost_for_repair_arena_fights), Caption = Locale.GetText(EText.Controls_Repair), sound = EDialogSound.ui_negative, WindowId = EText.Need_more_roubles_Raid });
		else
			ServerHandler.QueuePacket(new RestoreFightsPacket(), null);
	}

	private bool OnRestoreFightsDialog(object sender, EButton bt)
	{
		// Only the EatShroom button acts; any other button just closes the dialog.
		switch (bt)
		{
			case EButton.EatShroom:
				BuyFightRestore();
				break;
		}
		return true;
	}

	private bool OnRecoveryDialog(object sender, EButton bt)
	{
		switch (bt)
		{
			case EButton.Use_Potion:
				// The potion and merchant choices both save the current opponent first, so
				// returning to the arena restores it.
				BackUpOpponent();
				World.ShowScreenWithTag(EScreenID.hero, new ScreenSaveData(), InfoPanelTab.heroinventory);
				break;
			case EButton.Merchant:
				BackUpOpponent();
				World.ShowScreenWithData(EScreenID.merchant, new ScreenSaveData());
				break;
			case EButton.EatShroom:
				// Repeats the check and request of BuyFightRestore.
				RestoreFightsPrice price = (RestoreFightsPrice)PriceRegistry.GetPrice(GameConfigKey.restore_fights_price);
				if (World.GetCharacter().GetShrooms() < price.cost[1])
					DialogManager.ShowDialogWindowNGUI(new WrapWndParams() { NoticeId = "ib_no_shr", text = Locale.GetText(EText.Not_cost_for_repair_arena_fights), Caption = Locale.GetText(EText.Controls_Repair), sound = EDialogSound.ui_negative, WindowId = EText.Need_more_roubles_Raid });
				else
					ServerHandler.QueuePacket(new RestoreFightsPacket(), null);
				break;
		}
		return true;
	}

	private void OracleButtonEnable(bool _enable)
	{
		if (World.UseDebugLog)
			Debug.LogWarning("############## OracleButtonEnable = " + _enable);
		// While the character IsActive the button is always shown disabled, whatever _enable asks
		// for.
		if (World.GetCharacter().IsActive())
		{
			oracleButton.GetComponent<BoxCollider>().isTrigger = true;
			oracleButton.GetComponent<UISprite>().color = Color.gray;
			return;
		}
		// Enabled means a non-trigger collider and a white sprite; disabled means a trigger
		// collider and a gray sprite.
		oracleButton.GetComponent<BoxCollider>().isTrigger = !_enable;
		oracleButton.GetComponent<UISprite>().color = (_enable ? Color.white : Color.gray);
	}
	private void FindOpponent()
	{
		OracleButtonEnable(false);
		if (World.UseDebugLog)
			Debug.LogWarning("Opponent type = " + opponentType);
		// Stays null for every type except a name search, so the packet carries a name only in
		// that case.
		string _targetName = null;
		if (opponentType == ESearchOpponentType.name)
		{
			_targetName = searchName.text;
			// Second guard for callers that skip the checks in OnFindClick.
			if (_targetName.Trim() == string.Empty)
				return;
		}

		// The previous opponent's animation is hidden and its textures reset before the reply
		// arrives.
		animOpponent.Visible = false;
		animOpponent.Enable = false;
		animOpponent.SpriteClip.ResetTextures();

		TransformTools.SetActiveRecursively(m_OnlineFrameHandler.gameObject, false);
		TransformTools.SetActiveRecursively(m_FriendToolTip.gameObject, false);

		Packet pkt = new SearchOpponentPacket(opponentType, _targetName);
		ServerHandler.QueuePacket(pkt, OnOpponentUpdate);
	}

	private void InitBackgorund()
	{
		if (animOpponent != null)
		{
			animOpponent.Visible = false;
			animOpponent.Enable = false;
			if (animOpponent.SpriteClip != null)
			{
				animOpponent.SpriteClip.ResetTextures();
			}
		}
		// Clears the opponent shared with the oracle screen, so no prediction can target a stale
		// opponent.
		OraculHandler.opponent = null;
		TransformTools.SetActiveRecursively(m_KarmaFrame.gameObject, false);
		TransformTools.SetActiveRecursively(m_FriendToolTip.gameObject, false);
		TransformTools.SetActiveRecursively(m_OnlineFrameHandler.gameObject, false);
		// Shows the no-opponent panel and label, hides the attack button, name, skills and frames,
		// and re-enables the searches.
		TransformTools.SetActiveRecursively(NoOpponentPanel.gameObject, true);
		TransformTools.SetActiveRecursively(NameBg.gameObject, false);
		TransformTools.SetActiveRecursively(buttonAttack.gameObject, false);
		TransformTools.SetActiveRecursively(LabelNotOpponent918.gameObject, true);
		TransformTools.SetActiveRecursively(skillsTransform.gameObject, false);
		labelOppName.text = string.Empty;
		labelOppLevelRace.text = string.Empty;
		skillsArena.UpdateView(null);
		SetEnableSearchButtons(true);
		spriteOppType.spriteName = TextureManager.GetTexture(ESearchOpponentType.random);
		if (m_GiftBox != null)
		{
			TransformTools.SetActiveRecursively(m_GiftBox.gameObject, false);
		}
	}

	void OnOpponentUpdate(object sender, EventArgs e)
	{
		// Runs before the this == null test, so the window state is set back even when the reply
		// reaches a destroyed screen.
		if (World.GetCurrentView().VisibilityMode != ViewVisibilityMode.back)
			World.UpdateWindowState(ViewVisibilityMode.back);

		// Unity's overloaded equality makes a destroyed component compare equal to null; replies
		// can arrive after the screen has closed.
		if (this == null)
			return;

		TransformTools.SetActiveRecursively(m_KarmaFrame.gameObject, false);
		// Buttons disabled by Find are re-enabled whatever the reply is.
		buttonAttack.IsEnable = true;
		SetEnableSearchButtons(true);

		// Anything other than a CharacterInfo, including an error response, counts as no opponent.
		if (sender is CharacterInfo)
		{
			opponent = (CharacterInfo)sender;
		}
		else
		{
			opponent = null;
		}

		if (opponent == null)
		{
			InitBackgorund();
			return;
		}
		if (m_GiftBox != null && opponent != null && opponent.CurrRace != ERace.zombie)
		{
			if (IsShowTGK(opponent))
			{
				TransformTools.SetActiveRecursively(m_GiftBox.gameObject, true);
				m_GiftBox.SendMessage("SetPlayer", opponent);
			}
		}

		TransformTools.SetActiveRecursively(NoOpponentPanel.gameObject, false);
		TransformTools.SetActiveRecursively(NameBg.gameObject, true);
		TransformTools.SetActiveRecursively(buttonAttack.gameObject, true);
		TransformTools.SetActiveRecursively(LabelNotOpponent918.gameObject, false);
		TransformTools.SetActiveRecursively(skillsTransform.gameObject, true);
		// The friend tooltip is hidden first and then shown only for a friendly opponent.
		TransformTools.SetActiveRecursively(m_FriendToolTip.gameObject, false);
		TransformTools.SetActiveRecursively(m_FriendToolTip.gameObject, opponent.isFriendly);
		if (opponent.CurrRace != ERace.zombie)
		{
			// Online status is shown only for players, never for zombies.
			TransformTools.SetActiveRecursively(m_OnlineFrameHandler.gameObject, true);
			m_OnlineFrameHandler.SetStatus(opponent.isOnlineFlag);
		}

		UpdateShowOpponent();

		// Strength is read from the opponent's itemKey: equal by default. "weak" is tested after
		// "strong", so a key containing both ends as weak.
		ESearchOpponentType toogleType = ESearchOpponentType.equal;

		if (opponent.itemKey.Contains("strong"))
			toogleType = ESearchOpponentType.strong;
		if (opponent.itemKey.Contains("weak"))
			toogleType = ESearchOpponentType.weak;

		// Only after a random search do the toggles follow the returned opponent. For example, a
		// key containing "strong" checks toggle 2 and sets opponentType to strong.
		if (opponentType == ESearchOpponentType.random)
		{
			switch (toogleType)
			{
				case ESearchOpponentType.equal:
					SetActiveToggle(1);
					break;
				case ESearchOpponentType.strong:
					SetActiveToggle(2);
					break;
				case ESearchOpponentType.weak:
					SetActiveToggle(0);
					break;
			}
		}
		// A zombie opponent forces the zombie type whatever search produced it, which also
		// controls the gift box and icon below.
		if (opponent.CurrRace == ERace.zombie)
			opponentType = ESearchOpponentType.zombie;

		if (m_GiftBox != null)
		{
			// Recomputed here so the gift box shown above is hidden again for a zombie or when
			// IsShowTGK is false.
			TransformTools.SetActiveRecursively(m_GiftBox.gameObject, opponentType != ESearchOpponentType.zombie && IsShowTGK(opponent));
		}
		string texture = string.Empty;
		// Every non-zombie type shows the strength icon taken from itemKey. Zombie shows its own
		// icon and refreshes the cost label.
		switch (opponentType)
		{
			case ESearchOpponentType.random:
				texture = TextureManager.GetTexture(toogleType);
				break;
			case ESearchOpponentType.strong:
				texture = TextureManager.GetTexture(toogleType);
				break;
			case ESearchOpponentType.weak:
				texture = TextureManager.GetTexture(toogleType);
				break;
			case ESearchOpponentType.equal:
				texture = TextureManager.GetTexture(toogleType);
				break;
			case ESearchOpponentType.zombie:
				InitCostLabel();
				texture = TextureManager.GetTexture(ESearchOpponentType.zombie);
				break;
			case ESearchOpponentType.name:
				texture = TextureManager.GetTexture(toogleType);
				break;
		}
		spriteOppType.spriteName = texture;
		spriteOppType.MakePixelPerfect();
		// Publishes the opponent to the oracle screen and enables the oracle button only once an
		// opponent is fully shown.
		OraculHandler.opponent = opponent;
		OracleButtonEnable(true);
	}

	private void SetLabelChanceGetItem(string m_ZombieChanceGetItem, string title)
	{
		// Fills &item with the item title and &value with the drop chance string as given.
		string text = Locale.GetText(EText.Arena_Search_Item_Drop);
		text = text.Replace("&item", title);
		text = text.Replace("&value", m_ZombieChanceGetItem);
		m_ItemZombieDesc.text = text;
	}

	void InitZombieReward()
	{
		ZombiePriceData priceSearch = (ZombiePriceData)PriceRegistry.GetPrice(GameConfigKey.SearchOpponent);
		// Runs only when a zombie item key is configured. Otherwise the chance labels keep their
		// previous text.
		if (priceSearch != null && priceSearch.m_ZombieItemKey != string.Empty)
		{
			if (m_LabelZombieChance != null && m_LabelZombieChance.transform.parent != null)
			{
				TransformTools.SetActiveRecursively(m_LabelZombieChance.transform.parent.gameObject, true);
			}
			Item equipedItem = Item.CreateCopy();
			equipedItem.titleIds = priceSearch.m_ZombieItemTitle;
			// The copy is named and keyed after the opponent's itemTitle. Its place holder is then
			// looked up from that key.
			equipedItem.displayName = equipedItem.key = opponent.itemTitle;
			equipedItem.placeHolder = EPlaceHolder.ingredient;
			equipedItem.PrimaryHolders(ItemHolders.invalid);
			equipedItem.SecondaryHolders(ItemHolders.invalid);

			EPlaceHolder placeHolder = Item.GetPlaceHolder(equipedItem.key);
			equipedItem.placeHolder = placeHolder;

			SetLabelChanceGetItem(priceSearch.m_ZombieChanceGetItem, equipedItem.BuildTitle());

			// The drop chance is taken from the opponent's newMessages field.
			m_LabelZombieChance.text = Locale.GetText(EText.Arena_Search_Chance_Drop).Replace("&value", opponent.newMessages.ToString());

			// A resolved place holder equips the item on the opponent, in slot placeHolder - 1 of
			// the equip container.
			if (placeHolder != EPlaceHolder.none && opponent != null)
			{
				opponent.MoveItemToHolder(equipedItem, ItemContainer.equip, (int)placeHolder - 1);
			}
		}
	}

	void UpdateShowOpponent()
	{
		// The karma label is filled from the opponent's tutorialStep through World.GetText, though
		// the karma frame itself stays hidden.
		m_KarmaLabel.text = World.GetText(opponent.tutorialStep);
		labelOppName.text = opponent.GetLocale();
		labelOppLevelRace.text = Locale.GetText(EText.Button_Level) + " " + opponent.GetLevel() + " " + World.GetRaceName(opponent.CurrRace);
		skillsArena.UpdateView(opponent);
		// The zombie reward is equipped before UpdateView reads the opponent's bone items for the
		// animation.
		if (opponent.CurrRace == ERace.zombie)
		{
			InitZombieReward();
		}
		UpdateView();
	}

	/// <summary>
	/// Должна быть кнопка ТГК
	/// </summary>
	private bool IsShowTGK(CharacterInfo m_Opponent)
	{
		// Returns false while the character IsActive, for a null opponent, and for boss or zombie
		// opponents.
		if (World.GetCharacter().IsActive())
			return false;
		if (m_Opponent != null)
		{
			return (m_Opponent.CurrRace != ERace.boss && m_Opponent.CurrRace != ERace.zombie);
		}
		return false;
	}

	private void SetOpponentAnimation()
	{
		if (animOpponent == null)
		{
			// The rectangle and the "hero_blank" clip are set only on the first call; later calls
			// keep the existing animation.
			animOpponent = new GUIJalrizo.AnimationsGUI(this.transform);
			animOpponent.Rect = new Rect(8.5f, 19.16667f, 25f, 72.91666f);
			clipOpponentAnim = SpriteAnimationUtility.LoadClipFromFile("hero_blank", false);
			animOpponent.SpriteClip = clipOpponentAnim;
			animOpponent.Visible = false;
			// When the initial load finishes, UpdateView runs for whichever opponent is current by
			// then.
			animOpponent.Init(this.transform, new EventHandler(animOpponent_Loading));
		}
	}
	void animOpponent_Loading(object sender, EventArgs e)
	{
		UpdateView();
	}

	void UpdateView()
	{
		if (opponent == null)
			return;
		if (clipOpponentAnim == null)
			return;
		// The atlas and bone textures are set for the current opponent before any frame is played.
		clipOpponentAnim.SetAtlas(opponent.GetAtlasName());
		clipOpponentAnim.SetTextures(opponent.GetBoneItems());

		// If the atlas is not loaded yet, the update waits for the clip's Loaded event; otherwise
		// it runs now.
		if (clipOpponentAnim.atlas == null)
		{
			clipOpponentAnim.Loaded = new EventHandler(animOpponent_Update);
		}
		else
			animOpponent_Update(null, null);
	}

	private void animOpponent_Update(object sender, EventArgs e)
	{
		if (this == null)
			return;
		animOpponent.SpriteClip = clipOpponentAnim;
		// Re-initialises with the updated clip. OnPlayerAnimLoad starts it at frame 0 and shows it
		// once loading is done.
		animOpponent.Init(this.transform, new EventHandler(OnPlayerAnimLoad));

	}
	private void OnPlayerAnimLoad(object sender, EventArgs e)
	{
		animOpponent.Start(0);
		animOpponent.Visible = true;
		animOpponent.Enable = true;
	}

	private void SetEnableSearchButtons(bool _enable)
	{
		searchButton1.IsEnable = _enable;
		searchButton2.IsEnable = _enable;
		searchButton3.IsEnable = _enable;
	}

	private void Attack()
	{
		OracleButtonEnable(false);
		if (opponent == null)
			return;
		// The checks run in order and each stops the attack: no fights, own health, opponent
		// health, then the too_weak and too_strong keys.
		if (targetCharacter.fights <= 0)
		{
			// With max_fights above 2 the dialog offers a shroom restore through
			// OnRestoreFightsDialog; otherwise it offers potion, merchant or shroom through
			// OnRecoveryDialog.
			if (targetCharacter.max_fights > 2)
			{
				DialogManager.ShowDialogWindowNGUI(EText.Arena_No_Fights, new ButtonResultHandler(OnRestoreFightsDialog));
			}
			else
			{
				DialogManager.ShowDialogWindowNGUI(EText.Arena_No_Fights_Restore, new ButtonResultHandler(OnRecoveryDialog));
			}
			buttonAttack.IsEnable = true;
			SetEnableSearchButtons(true);
			OracleButtonEnable(true);
			return;
		}
		// Blocks attacking below 3 percent of life over GetItemChance; for example, life 2 against
		// 100 gives 2 and is blocked. These four checks are skipped while the character IsActive.
		if (!targetCharacter.IsActive() && ((float)targetCharacter.GetLife() / (float)targetCharacter.GetItemChance() * 100f < 3))
		{
			DialogManager.ShowDialogWindowNGUI(EText.Arena_Low_Health, new ButtonResultHandler(OnRecoveryDialog));
			SetEnableSearchButtons(true);
			OracleButtonEnable(true);
			return;
		}
		if (!targetCharacter.IsActive() && ((float)opponent.GetLife() / (float)opponent.GetItemChance() * 100f < 3))
		{
			DialogManager.ShowDialogWindowNGUI(EText.Arena_Opponent_Low_Health);
			SetEnableSearchButtons(true);
			OracleButtonEnable(true);
			return;
		}
		if (!targetCharacter.IsActive() && opponent.itemKey == "too_weak")
		{
			Dictionary<string, string> args = new Dictionary<string, string>();
			args.Add("level", opponent.GetLevel().ToString());
			// The opponent's level is passed as the "level" argument of the dialog text.
			DialogManager.ShowDialogWindowNGUI(EText.Arena_Opponent_Too_Weak, args, null);
			SetEnableSearchButtons(true);
			OracleButtonEnable(true);
			return;
		}
		if (!targetCharacter.IsActive() && opponent.itemKey == "too_strong")
		{
			Dictionary<string, string> args = new Dictionary<string, string>();
			args.Add("level", opponent.GetLevel().ToString());
			DialogManager.ShowDialogWindowNGUI(EText.Arena_Opponent_Too_Strong, args, null);
			SetEnableSearchButtons(true);
			OracleButtonEnable(true);
			return;
		}

		OracleButtonEnable(false);

		// IsActive on the battlefield handler is raised before the request. OnAttackResult lowers
		// it on errors and when the screen is gone.
		if (opponent.CurrRace == ERace.zombie)
		{
			ArenaBattleFieldHandler.IsActive = true;
			Packet pkt = new AttackZombiePacket();
			ServerHandler.QueuePacket(pkt, OnAttackResult);
		}
		else
		{
			ArenaBattleFieldHandler.IsActive = true;
			Packet pkt = new FightLogPacket(opponent.m_UserID);
			ServerHandler.QueuePacket(pkt, OnAttackResult);
		}

	}

	private void OnAttackResult(object sender, EventArgs e)
	{
		// A missing reply or a destroyed screen only clears the battlefield flag.
		if (this == null || sender == null)
		{
			ArenaBattleFieldHandler.IsActive = false;
			return;
		}

		// Hides the spinner and lock named "EatShroom", which the shroom path can leave open
		// before its attack reply lands here.
		World.Instance.m_SpinnerHandler.ShowSpinner("EatShroom", false);
		World.RemoveLock("EatShroom");


		// An exact ServerResponse type marks an error reply; any other sender is treated as a
		// successful fight result dictionary.
		if ((object)sender.GetType() == typeof(ServerResponse))
		{
			ServerResponse _error = (ServerResponse)sender;
			switch (_error.error)
			{
				// Error 13004 only queues a BlankPacket; 13008 reports an unavailable opponent.
				case 13004:
					Packet packet = new BlankPacket();
					ServerHandler.QueuePacket(packet);
					break;
				case 13008:
					DialogManager.ShowDialogWindowNGUI(EText.Arena_Opponent_Unavailable);
					break;
				// Error 13010 shows a dialog only if the local fight count is already zero or
				// below.
				case 13010:
					if (targetCharacter.fights <= 0)
					{
						if (targetCharacter.max_fights > 2)
						{
							DialogManager.ShowDialogWindowNGUI(EText.Arena_No_Fights);
						}
						else
						{
							DialogManager.ShowDialogWindowNGUI(EText.Arena_No_Fights_Restore, new ButtonResultHandler(OnRecoveryDialog));
						}
					}
					break;
				// Error 12530 offers the shroom option through DlgEatShroomSmith; 10011 resets the
				// screen to the no-opponent state.
				case 12530:
					DialogManager.ShowDialogWindowNGUI(EText.Arena_Fight_Timer_Active, new ButtonResultHandler(DlgEatShroomSmith));
					break;
				case 10011:
					buttonAttack.IsEnable = true;
					SetEnableSearchButtons(true);
					InitBackgorund();

					break;
			}
			// Whatever the error code, oracle and search buttons come back and the battlefield
			// flag is cleared.
			OracleButtonEnable(true);
			SetEnableSearchButtons(true);
			ArenaBattleFieldHandler.IsActive = false;
		}
		else
		{
			// While the character IsActive and the ARENA part is no longer pending, the ARENA flag
			// and flags 24 are set and the new flag set is sent.
			if (World.GetCharacter().IsActive() && !World.ActiveAction.IsPartPending("ARENA"))
			{
				World.ActiveAction.SetFlag(TutorialFlags.ARENA);
				World.ActiveAction.SetFlags(24UL);
				ServerHandler.QueuePacket(new TutorialStepPacket(World.ActiveAction.GetFlags()));
			}
			OraculHandler.opponent = null;
			BattleRequestData info = new BattleRequestData();
			info.Character = this.opponent;
			info.Response = (Dictionary<string, object>)sender;

			AttackResultParser parser = new AttackResultParser((Dictionary<string, object>)sender, false, false);
			// The battle log is handed over right after the switch, so the cast below needs the
			// battlefield screen to be current as soon as ShowScreenWithTag returns.
			World.ShowScreenWithTag(EScreenID.battlefield, new ScreenSaveData(), info);

			((BattlefieldScreen)World.GetCurrentScreenBase()).SetBattleLog(parser.GetBattleLog());
		}
	}

	private bool DlgEatShroomSmith(object sender, EButton but)
	{
		if (but == EButton.EatShroom)
		{
			// With zero shrooms the player is sent to the where-to-buy dialog instead of retrying
			// the attack.
			if (targetCharacter.GetShrooms() == 0)
			{
				DialogManager.ShowDialogWindowNGUI(EText.Alert_No_Shrooms_Where_To_Buy, new ButtonResultHandler(DlgPlaceToBuy));
				SetEnableSearchButtons(true);
				OracleButtonEnable(true);
				return true;
			}
			OracleButtonEnable(false);

			EatShroom();
			return true;
		}

		// Any button other than EatShroom re-enables search and attack so the player can carry on.
		SetEnableSearchButtons(true);
		buttonAttack.IsEnable = true;

		return true;
	}

	private bool DlgPlaceToBuy(object sender, EButton but)
	{
		// Saves the opponent for every button, including ones that do not leave the screen.
		BackUpOpponent();
		if (but == EButton.Cave)
		{
			World.ShowScreenWithData(EScreenID.cave, new ScreenSaveData());
			return true;
		}
		if (but == EButton.Dealer)
		{
			World.ShowScreenWithData(EScreenID.shrooms, new ScreenSaveData());
			return true;
		}
		return true;
	}

	private void EatShroom()
	{
		// An empty id is sent when no opponent is set.
		string _id = string.Empty;
		if (opponent != null)
		{
			_id = opponent.m_UserID;
		}
		Packet pkt = new EatShroomPacket(_id);
		ServerHandler.QueuePacket(pkt, OnEatShroom);
	}

	private void OnEatShroom(object sender, EventArgs e)
	{
		if (this == null)
			return;
		// The attack is retried only if the fight timer has run out by the time the shroom reply
		// arrives; otherwise nothing more happens.
		if (World.Instance.TimerService.GetTimeLeft(ETimer.fight_timer) <= 0)
		{
			if (opponent.CurrRace == ERace.zombie)
			{
				ArenaBattleFieldHandler.IsActive = true;
				Packet pkt = new AttackZombiePacket();
				ServerHandler.QueuePacket(pkt, OnAttackResult);
			}
			else
			{
				ArenaBattleFieldHandler.IsActive = true;
				Packet pkt = new FightLogPacket(opponent.m_UserID);
				ServerHandler.QueuePacket(pkt, OnAttackResult);
			}
		}
	}


	void Update()
	{
		if (progressBarArena != null)
		{
			// The bar shows the remaining fraction of the fight timer; for example, 30 left of 120
			// gives 0.25, and zero or less gives 0.
			float timerValue = World.Instance.TimerService.GetTimeLeft(ETimer.fight_timer);
			if (timerValue <= 0)
			{
				progressBarArena.sliderValue = 0;
			}
			else
				progressBarArena.sliderValue = timerValue / World.Instance.TimerService.GetTotalTime(ETimer.fight_timer);
			progressBarArena.CustomText = World.Instance.TimerService.GetTimeText(ETimer.fight_timer);
		}
		// When the deadline passes, the prices are requested again and the deadline moves to now
		// plus the period, so at most one request goes out per period.
		if (mShowRevengePanelOracul && mOrculRevengeElapsedTime < World.GetServerTime())
		{
			SelectZombieMerchant();
			mOrculRevengeElapsedTime = World.GetServerTime() + mOrculRevengeFullTime;
		}

	}

	private void SelectZombieMerchant()
	{
		ServerHandler.QueuePacket(new PricesPacket(), new EventHandler(SelectZombieMerchantCallback));
	}

	private void SelectZombieMerchantCallback(object sender, EventArgs e)
	{
		// Ignores the reply if the screen is gone or the player has left the zombie window since
		// the request.
		if (this == null || CurWindow != 2)
			return;
		InitZombieMerchant();
	}
	/// <summary>
	/// Сохраняет текущий бой
	/// </summary>
	private void BackUpOpponent()
	{
		// Written to static fields, so the state survives this instance and is read by the next
		// Init.
		BackupOpponent = opponent;
		BackupWindIdx = CurWindow;
		BackupToggleIdx = mToggleIdx;
	}

	/// <summary>
	/// Восстановить текущий бой
	/// </summary>
	private void BackUppPlayer()
	{
		opponent = BackupOpponent;
		TransformTools.SetActiveRecursively(m_FriendToolTip.gameObject, opponent.isFriendly);
		// Cleared right away so the backup is restored only once.
		BackupOpponent = null;
		SetEnableSearchButtons(true);
		// Toggle and window are reapplied in that order, so the window's tab and zombie setup run
		// last.
		SetActiveToggle(BackupToggleIdx);
		SetCurWindow(BackupWindIdx);

		if (opponent.CurrRace != ERace.zombie)
		{
			TransformTools.SetActiveRecursively(m_OnlineFrameHandler.gameObject, true);
			m_OnlineFrameHandler.SetStatus(opponent.isOnlineFlag);
		}
	}

	private void OnDestroy()
	{
		if (World.GetCharacter() != null)
		{
			// Removes the fight-change handler subscribed in Awake when a character still exists.
			World.GetCharacter().UnsubscribeToFightsChanged(new ProgressHandler(OnMaxFightChange));
		}
		if (Camera.mainCamera != null)
			((Camera.mainCamera)).SendMessage("ResetCamera2D");

		if(animOpponent != null)
			animOpponent.Delete();
		// The animation is deleted and the atlas cache cleared when the screen closes.
		SpriteAnimationUtility.ClearAtlasHash();
	}
}
