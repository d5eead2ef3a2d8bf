/*
 * Runs the archery tournament screen. On Awake it asks the server for the tournament list and
 * sorts the entries into a gold list, a shrooms list and an id-keyed dictionary. The currency
 * choice and the slider step pick the entry whose bet, rewards and token cost the labels show.
 * Three tabs switch windows; the history and rating tabs destroy their old rows, queue a server
 * packet and rebuild the rows from the reply. Server callbacks and UI handlers share the lists,
 * selectedItem, bet and cost fields, so UpdateLabels must have run before OnPlayClick reads bet
 * and cost.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TournamentArcheryHandler : BaseScreenHandler
{
	/// <summary>
	/// Currency a tournament is paid in, chosen by whether the server entry carries money1 or
	/// money2.
	/// </summary>
	private enum BetType
	{
		gold,
		shrooms
	}

	/// <summary>
	/// One tournament parsed from the server list. GetCost and GetReward build their markup once
	/// and cache it, so later changes to costBet or the rewards do not change the returned text.
	/// </summary>
	private class TournamentEntry
	{
		public int    id;
		public bool   play;
		public int    costBet;
		public int    count_users;
		public int    max_count_users;
		public BetType betType; //Gold/Shrooms
		public int    costMoney4; //Tokens
		public int    reward;   // first place
		public int    reward2; // second place
		public int    reward3; // third place
		private string costString;
		private string rewardString;
		public TournamentEntry()
		{
			// Defaults that stay when the server entry has no max_users or money4 key.
			this.max_count_users = 10;
			this.costMoney4 = 10;
			// An empty string marks the cached text as not yet built.
			this.costString = string.Empty;
			this.rewardString = string.Empty;
		}

		public string GetCost()
		{
			if (this.costString != string.Empty)
			{
				return this.costString;
			}
			switch (this.betType)
			{
				case BetType.gold:
					// Wraps the formatted bet in a colour tag that the [-] closes, then appends
					// the currency icon tag.
					this.costString = "[ebb31b]" + World.GetText(costBet) + "[-] [i:i_gold]";
					break;
				case BetType.shrooms:
					this.costString = "[bb44bb]" + World.GetText(costBet) + "[-] [i:i_shroo]";
					break;
			}
			return this.costString;
		}

		public string GetReward()
		{
			if (this.rewardString != string.Empty)
			{
				return this.rewardString;
			}
			switch (this.betType)
			{
				case BetType.gold:
					// The three medal-prefixed amounts for first, second and third place share one
					// colour run that the last [-] closes; the trailing spaces are part of the
					// cached text.
					this.rewardString = Locale.GetText(1086) + ": [ebb31b]"
							+ "[t:i_medal_1] " + World.GetText(reward) + " [i:i_gold] "
							+ "[t:i_medal_2] " + World.GetText(reward2) + " [i:i_gold] "
							+ "[t:i_medal_3] " + World.GetText(reward3) + "[-] [i:i_gold]" + "                  ";
					break;
				case BetType.shrooms:
					this.rewardString = Locale.GetText(1086) + ": [bb44bb]"
							+ "[t:i_medal_1] " + World.GetText(reward) + " [i:i_shroo] "
							+ "[t:i_medal_2] " + World.GetText(reward2) + " [i:i_shroo] "
							+ "[t:i_medal_3] " + World.GetText(reward3) + "[-] [i:i_shroo]" + "                  ";
					break;
			}
			return this.rewardString;
		}
	}

// -----------------------------------------------------------------------------

	public Transform[] Windows;

	public UILabel labelBet;
	public UILabel labelReward;
	public UILabel labelCost;
	public UILabel labelInfo;
	public UISlider sliderBet;

	public ArcheryRatingItemHandler blankItemMain;
	public TournamentResultsLineInfo blankItemRating;
	public UITableChat table;
	public UITableChat ratingTable;
	int currentTab = 0; //0-2
	/// <summary>
	/// Index into goldItems or shroomsItems, whichever currentMoneyType selects; it comes from the
	/// slider step.
	/// </summary>
	int currentMoneyForSlider = 0;
	/// <summary>
	/// costBet of selectedItem, copied by UpdateLabels and compared with the player's gold or
	/// shrooms in OnPlayClick.
	/// </summary>
	int bet = 0;

	public UIButtonColored buttonPlay;
	BetType currentMoneyType = BetType.gold;

	/// <summary>
	/// Token price of selectedItem, set by UpdateLabels; it stays 10 until UpdateLabels picks an
	/// entry.
	/// </summary>
	int cost = 10;

	List<TournamentEntry> goldItems = new List<TournamentEntry>();
	List<TournamentEntry> shroomsItems = new List<TournamentEntry>();
	/// <summary>
	/// Every parsed entry keyed by id. GetBlankItem looks up a history row's tournament type here
	/// to show its bet.
	/// </summary>
	Dictionary<int, TournamentEntry> tournaments = new Dictionary<int, TournamentEntry>();

	TournamentEntry selectedItem;

	public UILabel labelInfoBaloon;
	public UISlicedSprite bgInfoBaloon;
	public Transform infoBaloon;

	SpriteAnimationClip clip;
	GUIJalrizo.AnimationsGUI armLogicFairguy;
	/// <summary>
	/// History rows now in the table; each history reply replaces this list.
	/// </summary>
	List<ArcheryRatingItemHandler> items = new List<ArcheryRatingItemHandler>();

	public Transform[] hideGroup1; // 1 - GroupPlay
	public Transform[] hideGroup2; // 2 - GroupWait

	public UILabel labelNoTournaments;

	public UICheckbox goldChekbox;
	public UICheckbox shrooChekbox;
	public UITabButton tabButton1;
	public UITabButton tabButton2;
	public UITabButton tabButton3;

	/// <summary>
	/// Period sent with TournamentRatingPacket; OnPeriodClick sets it.
	/// </summary>
	string currentPeriod = "day";

	/// <summary>
	/// Play and tab controls stay disabled until OnGetTournamentsListEvent fills the lists and
	/// enables the tabs. The two blank items are templates that are hidden here and cloned later
	/// for rows.
	/// </summary>
	void Awake()
	{
		LoadFairguy();
		TransformTools.SetActiveRecursively(blankItemMain.gameObject, false);
		TransformTools.SetActiveRecursively(blankItemRating.gameObject, false);
		SetEnablePlayButton(false);
		SetEnableTabsButton(false);
		TournamentsPacket packet = new TournamentsPacket();
		ServerHandler.QueuePacket(packet, new EventHandler(OnGetTournamentsListEvent));

		// Any experience change refreshes the labels, which also re-reads the token balance.
		// OnDestroy removes this handler.
		World.GetCharacter().AddExperienceChanged(new ProgressHandler(OnLevelUp));
	}

	void OnLevelUp(int _old, int _new)
	{
		UpdateLabels();
	}

	void SetEnablePlayButton(bool _enable)
	{
		buttonPlay.SetEnable(_enable);
	}

	void SetEnableTabsButton(bool _enable)
	{
		goldChekbox.IsEnable = _enable;
		shrooChekbox.IsEnable = _enable;
		tabButton1.isEnable = _enable;
		tabButton2.isEnable = _enable;
		tabButton3.isEnable = _enable;
	}

	/// <summary>
	/// Id 1 shows hideGroup1 and hides hideGroup2, id 2 does the reverse, and any other id hides
	/// both.
	/// </summary>
	void HideGroup(int id)
	{
		foreach (Transform element in hideGroup1)
		{
			TransformTools.SetActiveRecursively(element.gameObject, id == 1);
		}
		foreach (Transform element in hideGroup2)
		{
			TransformTools.SetActiveRecursively(element.gameObject, id == 2);
		}
	}

	void OnGetTournamentsListEvent(object sender, EventArgs e)
	{
		// this == null uses Unity's overloaded comparison, so a reply that arrives after the
		// screen is destroyed is dropped.
		if (this == null || sender == null)
		{
			return;
		}
		if (!(sender is ArrayList))
		{
			return;
		}
		ArrayList array = (ArrayList)sender;
		// Each reply replaces the lists and the dictionary rather than adding to them.
		goldItems = new List<TournamentEntry>();
		shroomsItems = new List<TournamentEntry>();
		SetEnableTabsButton(true);
		tournaments = new Dictionary<int, TournamentEntry>();
		foreach (Dictionary<string, object> item in array)
		{
			// Entries without a type key are skipped, though the type value itself is never read.
			if (item.ContainsKey("type"))
			{
				TournamentEntry tournamentItem = new TournamentEntry();
				if (item.ContainsKey("is_play"))
				{
					tournamentItem.play = (int)item["is_play"] == 0 ? false : true;
				}
				if (item.ContainsKey("count_users"))
				{
					tournamentItem.count_users = (int)item["count_users"];
				}
				if (item.ContainsKey("max_users"))
				{
					tournamentItem.max_count_users = (int)item["max_users"];
				}
				if (item.ContainsKey("fee"))
				{
					tournamentItem.reward = (int)item["fee"];
				}
				if (item.ContainsKey("fee2"))
				{
					tournamentItem.reward2 = (int)item["fee2"];
				}
				if (item.ContainsKey("fee3"))
				{
					tournamentItem.reward3 = (int)item["fee3"];
				}
				if (item.ContainsKey("money4"))
				{
					tournamentItem.costMoney4 = (int)item["money4"];
				}
				if (item.ContainsKey("id"))
				{
					tournamentItem.id = (int)item["id"];
				}
				// An entry with both money1 and money2 goes into both lists as one shared object
				// and ends with betType shrooms and the money2 cost, because the shrooms branch
				// runs second.
				if (item.ContainsKey("money1"))
				{
					tournamentItem.betType = BetType.gold;
					tournamentItem.costBet = (int)item["money1"];
					goldItems.Add(tournamentItem);
				}
				if (item.ContainsKey("money2"))
				{
					tournamentItem.betType = BetType.shrooms;
					tournamentItem.costBet = (int)item["money2"];
					shroomsItems.Add(tournamentItem);
				}

				// On duplicate ids the first entry is kept, and entries without an id all use key
				// 0.
				if (!tournaments.ContainsKey(tournamentItem.id))
				{
					tournaments.Add(tournamentItem.id, tournamentItem);
				}
			}
		}
		// The slider is sized for the gold list to match the gold default of currentMoneyType; the
		// checkbox handlers resize it when the currency changes.
		sliderBet.NumberOfSteps = goldItems.Count;
		UpdateLabels();
	}

	protected override void Start()
	{
		base.Start();
		// Opens tab 0. If no entries have loaded yet, UpdateTournaments leaves the labels
		// untouched.
		OnTabClick(0);

		HideGroup(1);
        
		TransformTools.SetActiveRecursively(infoBaloon.gameObject, false);
	}

	void OnTabClick(int id)
	{
		currentTab = id;
		// Activates only the window at index id in Windows.
		NGUITools.SetActiveTransform(Windows, id);
		OnTabChange();
	}

	void OnTabChange()
	{
		switch (currentTab)
		{
			case 0:
				UpdateTournaments();
				break;

			case 1:
				UpdateHistory();
				break;

			case 2:
				UpdateRating();
				break;
		}
	}

	void UpdateTournaments()
	{
		// Labels are refreshed only when the current currency has entries; otherwise the previous
		// labels stay.
		if ((goldItems.Count > 0 && currentMoneyType == BetType.gold)
				|| (shroomsItems.Count > 0 && currentMoneyType == BetType.shrooms))
		{
			UpdateLabels();
		}
	}

	/// <summary>
	/// Shows the info balloon with a fixed text, removes the old history rows and asks the server
	/// for the player's history. OnHistoryEvent rebuilds the rows.
	/// </summary>
	void UpdateHistory()
	{
		TransformTools.SetActiveRecursively(infoBaloon.gameObject, true);
		string text = Locale.GetText(2113);
		labelInfoBaloon.text = text;
		bgInfoBaloon.UpdateUVs(true);

		TransformTools.SetActiveRecursively(blankItemMain.gameObject, false);
		TransformTools.SetActiveRecursively(labelNoTournaments.gameObject, items.Count == 0);
		// Unity defers Destroy, and the items list itself is replaced only when the history reply
		// arrives.
		for (int count = items.Count - 1; count >= 0; count--)
		{
			Destroy(items[count].gameObject);
		}
		TournamentHistoryPacket packet = new TournamentHistoryPacket();
		ServerHandler.QueuePacket(packet, new EventHandler(OnHistoryEvent));
	}

	void OnHistoryEvent(object sender, EventArgs e)
	{
		if (this == null || sender == null)
		{
			return;
		}
		ArrayList array = (ArrayList)sender;
		items = new List<ArcheryRatingItemHandler>();
		for (int i = 0; i < array.Count; i++)
		{
			Dictionary<string, object> item = (Dictionary<string, object>)array[i];
			if (item.ContainsKey("tournamentuserhistory"))
			{
				Dictionary<string, object> data1 = (Dictionary<string, object>)item["tournamentuserhistory"];
				// The tid value becomes the row's shown number and RatingIndex, while
				// tournament_type is the key GetBlankItem looks up in tournaments.
				int tournamentId = data1.ContainsKey("tid") ? (int)data1["tid"] : 0;
				int tournamentType = data1.ContainsKey("tournament_type") ? (int)data1["tournament_type"] : 0;
				uint finishDate = (uint)(data1.ContainsKey("finish_date") ? ((int)data1["finish_date"]) : 0);
				string isFinished = data1.ContainsKey("is_finished") ? data1["is_finished"].ToString() : "0";
				// A record with tid 0 or finish date 0 produces no row.
				if (tournamentId != 0 && finishDate != 0)
				{
					ArcheryRatingItemHandler blank = GetBlankItem(tournamentId, finishDate, isFinished, tournamentType);
					if (blank != null)
					{
						items.Add(blank);
					}
				}
			}
		}
		// Asks the table to lay out the new rows on its next update, and the empty label follows
		// the rebuilt list.
		table.repositionNow = true;
		TransformTools.SetActiveRecursively(labelNoTournaments.gameObject, items.Count == 0);
	}

	/// <summary>
	/// Clones the hidden history template under the history table and fills it. The clone is named
	/// after its finish date.
	/// </summary>
	ArcheryRatingItemHandler GetBlankItem(int id, uint date, string isFinished, int tid)
	{
		GameObject go = Instantiate(blankItemMain.gameObject) as GameObject;
		go.transform.parent = table.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		go.name = date.ToString();
		ArcheryRatingItemHandler blank = go.GetComponent<ArcheryRatingItemHandler>();
		blank.RatingIndex = id;
		// Only an is_finished value of exactly "1" enables the results button.
		blank.UseResultsButton = isFinished == "1" ? true : false;
		string dateString = InfoBoardTools.GetDate(date);
		blank.mainLabel.text = dateString + "\n[fea388]#" + id.ToString() + "[-]";
		// Bet text is filled only when the tournament type matches a listed tournament id;
		// otherwise betLabel keeps the template's text.
		if (tournaments.ContainsKey(tid))
		{
			blank.betLabel.text = tournaments[tid].GetCost();
		}
		// mainLabel is set to call OnFinishFillLabel on this object when it recalculates, so the
		// table is laid out again once the text sizes are known.
		blank.mainLabel.eventReciever = this.transform;
		blank.mainLabel.functionNameOnRecalc = "OnFinishFillLabel";
		blank.TournamentHandler = this;
		blank.Init();
		return blank;
	}

	/// <summary>
	/// Checkbox index 0, 1 or 2 maps to day, week or month. Any other index keeps the previous
	/// period but still reloads the rating.
	/// </summary>
	void OnPeriodClick(UICheckbox checkBox)
	{
		switch (checkBox.Index)
		{
			case 0: currentPeriod = "day"; break;
			case 1: currentPeriod = "week"; break;
			case 2: currentPeriod = "month"; break;
		}
		UpdateRating();
	}

	/// <summary>
	/// Hides the balloon and template, destroys every rating row under ratingTable, then requests
	/// the rating for currentPeriod.
	/// </summary>
	void UpdateRating()
	{
		TransformTools.SetActiveRecursively(infoBaloon.gameObject, false);
		TransformTools.SetActiveRecursively(blankItemRating.gameObject, false);
		// This local items hides the history items field within this method.
		TournamentResultsLineInfo[] items = ratingTable.GetComponentsInChildren<TournamentResultsLineInfo>();
		for (int i = 0; i < items.Length; i++)
		{
			Destroy(items[i].gameObject);
		}

		TournamentRatingPacket packet = new TournamentRatingPacket(currentPeriod);
		ServerHandler.QueuePacket(packet, new EventHandler(OnRatingHistoryEvent));
	}

	void OnRatingHistoryEvent(object sender, EventArgs e)
	{
		if (this == null || sender == null)
		{
			return;
		}
		ArrayList array = (ArrayList)sender;
		// Rows follow reply order, and the place shown is the position plus one: the third record
		// reads 3, even when an earlier record was skipped for lacking the key.
		for (int i = 0; i < array.Count; i++)
		{
			Dictionary<string, object> item = (Dictionary<string, object>)array[i];
			if (item.ContainsKey("tournamentuserhistory"))
			{
				Dictionary<string, object> data1 = (Dictionary<string, object>)item["tournamentuserhistory"];
				int contactID = data1.ContainsKey("user_id") ? (int)data1["user_id"] : 0;
				int score = data1.ContainsKey("score") ? (int)data1["score"] : 0;
				string name = data1.ContainsKey("name") ? data1["name"].ToString() : string.Empty;
				GameObject go = Instantiate(blankItemRating.gameObject) as GameObject;
				go.transform.parent = ratingTable.transform;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
				go.name = i.ToString();
				TournamentResultsLineInfo blank = go.GetComponent<TournamentResultsLineInfo>();
				blank.UserId = contactID;
				// Marks the player's own row so its Init switches it to the highlight backgrounds.
				blank.IsOwnLine = contactID == World.GetCharacter().m_UserID_int;

				blank.labelname.text = name;
				blank.labelscore.text = score.ToString();
				blank.labelplace.text = (i + 1).ToString();
				blank.Init();
			}
		}

		// Move scrollView to the top
		if (ratingTable.transform.parent.localPosition.y > -64f)
		{
			// The panel's y and its clip range's y are reset together; a panel already at -64 or
			// below is left as it is.
			Vector3 topPosition = ratingTable.transform.parent.localPosition;
			topPosition.y = -64f;
			ratingTable.transform.parent.localPosition = topPosition;
			Vector4 clipRange = ratingTable.transform.parent.GetComponent<UIPanel>().clipRange;
			clipRange.y = -10f;
			ratingTable.transform.parent.GetComponent<UIPanel>().clipRange = clipRange;
		}
		ratingTable.Reposition(true);
	}

	void OnFinishFillLabel()
	{
		this.table.repositionNow = true;
	}

	/// <summary>
	/// Remembers the step for each currency so that switching back restores it, then refreshes the
	/// labels for the entry at that step.
	/// </summary>
	void OnSliderChange(UISlider sender)
	{
		currentMoneyForSlider = sender.currentStep;
		if(currentMoneyType == BetType.gold)
		{
			goldTabSelectedItemIndex = currentMoneyForSlider;
		}
		if(currentMoneyType == BetType.shrooms)
		{
			shroomsTabSelectedItemIndex = currentMoneyForSlider;
		}
		UpdateLabels();
	}

	/// <summary>
	/// Picks selectedItem from the current currency list at the slider index and stores bet and
	/// cost for OnPlayClick. It then writes the bet, reward and cost labels and switches between
	/// the play and wait groups.
	/// </summary>
	void UpdateLabels()
	{
		// When the current currency has no entries, the labels are blanked and play is disabled.
		if ((goldItems.Count == 0 && currentMoneyType == BetType.gold)
				|| (shroomsItems.Count == 0 && currentMoneyType == BetType.shrooms))
		{
			labelBet.text = string.Empty;
			labelReward.text = string.Empty;
			labelCost.text = string.Empty;
			SetEnablePlayButton(false);
			return;
		}
		SetEnablePlayButton(true);
		// currentMoneyForSlider must be a valid index into the chosen list; the slider's step
		// count is set to that list's size.
		selectedItem = currentMoneyType == BetType.gold ? goldItems[currentMoneyForSlider] : shroomsItems[currentMoneyForSlider];
		bet = selectedItem.costBet;


		string colorHEX = currentMoneyType == BetType.gold ? ColorManager.GetColorHTML(EColor.gold) : ColorManager.GetColorHTML(EColor.shrooms);
		string sprite = currentMoneyType == BetType.gold ? " [i:i_gold]" : " [i:i_shroo]";
		labelBet.text = Locale.GetText(2104) + " " + colorHEX + World.GetText(bet) + "[-]" + sprite;

		labelReward.text = currentMoneyType == BetType.gold ? goldItems[currentMoneyForSlider].GetReward() : shroomsItems[currentMoneyForSlider].GetReward();

		cost = selectedItem.costMoney4;
		// Token cost, followed by a localized text in which the player's current token balance
		// replaces &value.
		labelCost.text = string.Concat(new object[]
			{
				Locale.GetText(1852),
				" ",
				ColorManager.GetColorNGUI(EColor.gold),
				cost,
				"[-] [i:i_tokens]  ",
				Locale.GetText(1961).Replace("&value", string.Concat(new string[]
				{
					ColorManager.GetColorNGUI(EColor.gold),
					World.GetText(World.GetCharacter().GetMoney4()),
					"[-]"
				})),"    "
			});

		// An entry the player has already joined (play true) shows the wait group and the balloon;
		// any other entry shows the play group.
		HideGroup(selectedItem.play ? 2 : 1);

		if (selectedItem.play)
        {
            TransformTools.SetActiveRecursively(infoBaloon.gameObject, true);
			bgInfoBaloon.UpdateUVs(true);
            string text = Locale.GetText(2107);
            text = text.Replace("&count", string.Concat(new string[]
				{
					"[ff0000]",
					selectedItem.count_users.ToString(),
					"[-]"
				}));
            text = text.Replace("&maxcount", string.Concat(new string[]
				{
					"[ff0000]",
					selectedItem.max_count_users.ToString(),
					"[-]"
				}));
            // Seats left are the maximum minus the current count: a maximum of 10 with 7 joined
            // gives 3.
            text = text.Replace("&leftcount", string.Concat(new string[]
				{
					"[ff0000]",
					(selectedItem.max_count_users - selectedItem.count_users).ToString(),
					"[-]"
				}));
            labelInfoBaloon.text = text;
        }
        else
        {
            TransformTools.SetActiveRecursively(infoBaloon.gameObject, false);
        }
    }

	/// <summary>
	/// Remembered slider step for each currency, both starting at 0.
	/// </summary>
	int goldTabSelectedItemIndex;
	int shroomsTabSelectedItemIndex;
	
	/// <summary>
	/// Restores this currency's last step and resizes the slider to its list before refreshing. The
	/// shrooms handler below does the same for shrooms.
	/// </summary>
	void ClickCheckBoxMoneyGold()
	{
		World.PlayFx("bet", EFXflag.none);
		currentMoneyType = BetType.gold;
		currentMoneyForSlider = goldTabSelectedItemIndex;
		sliderBet.NumberOfSteps = goldItems.Count;
		sliderBet.currentStep = goldTabSelectedItemIndex;
		UpdateLabels();
	}

	void ClickCheckBoxMoneyShroo()
	{
		World.PlayFx("bet", EFXflag.none);
		currentMoneyType = BetType.shrooms;
		currentMoneyForSlider = shroomsTabSelectedItemIndex;
		sliderBet.NumberOfSteps = shroomsItems.Count;
		sliderBet.currentStep = shroomsTabSelectedItemIndex;
		UpdateLabels();
	}

	/// <summary>
	/// Checks the player against the values UpdateLabels stored, then sends a join for the selected
	/// entry. The button stays disabled until the reply.
	/// </summary>
	void OnPlayClick()
	{
		// Checks run in order gold or shrooms, then life, then tokens; only the first
		// failing one is shown.
		if (currentMoneyType == BetType.gold && bet > World.GetCharacter().GetMoney())
		{
			ShowNoGoldDialog();
			return;
		}

		if (currentMoneyType == BetType.shrooms && bet > World.GetCharacter().GetMoney2())
		{
			ShowNoShroomsDialog();
			return;
		}

		float currexp = (float)World.GetCharacter().GetLife();
		float maxexp = (float)World.GetCharacter().GetItemChance();
		// Life as a percent of the maximum life, e.g. 30 of 1000 gives 3, which passes;
		// anything below 3 is refused.
		float res = (currexp / maxexp) * 100f;
		if (res < 3f)
		{
			ShowNoExp();
			return;
		}

		if (cost > World.GetCharacter().GetMoney4())
		{
			ShowNoTokensDialog();
			return;
		}

		// Reads the id from the current list at the slider index, the same entry as selectedItem.
		int tournamentId = currentMoneyType == BetType.gold ? goldItems[currentMoneyForSlider].id : shroomsItems[currentMoneyForSlider].id;
		SetEnablePlayButton(false);
		TournamentJoinPacket packet = new TournamentJoinPacket(tournamentId);
		ServerHandler.QueuePacket(packet, new EventHandler(OnJoinTournamentEvent));
	}

	/// <summary>
	/// A ServerResponse means the join failed. Codes 10002 and 10003 open the no-tokens and no-life
	/// dialogs, a blank packet is queued and play is enabled again; any other code only re-enables
	/// play.
	/// </summary>
	void OnJoinTournamentEvent(object sender, EventArgs e)
	{
		if (this == null || sender == null)
		{
			return;
		}

		if (sender is ServerResponse)
		{
			if (((ServerResponse)sender).error == 10002) ShowNoTokensDialog();
			if (((ServerResponse)sender).error == 10003) ShowNoExp();
			BlankPacket packet1 = new BlankPacket();
			ServerHandler.QueuePacket(packet1);

			SetEnablePlayButton(true);
			return;
		}

		// Otherwise the reply is a dictionary. When it has an id, that id is stored statically and
		// the bow game screen opens.
		Dictionary<string, object> data = (Dictionary<string, object>)sender;
		if (data.ContainsKey("id"))
		{
            // Shrooms joins are sent to analytics with the token cost as the value.
            if (currentMoneyType == BetType.shrooms)
                GoogleAnalytics.instance.TrackEvent("Shrooms", "Pay", "TournamentArchery", cost);

            FairGameBowHandler.tournamentId = (int)data["id"];
			World.ShowScreenWithData(EScreenID.game_bow, new ScreenSaveData());
		}
	}

	/// <summary>
	/// Dialog for too little life, with merchant and back buttons.
	/// </summary>
	void ShowNoExp()
	{
		WrapWndParams wndParams = new WrapWndParams(2160);
        wndParams.NoticeId = "ib_no_hea";
        wndParams.sound = EDialogSound.ui_negative;
		wndParams.Caption = Locale.GetText(919);
		wndParams.text = Locale.GetText(2160);

		wndParams.Buttons = new ArrayList()
		{
            EButton.Merchant,
            EButton.Back
		};

		DialogManager.ShowDialogWindowNGUI(wndParams);
	}

	void ShowNoShroomsDialog()
	{
		WrapWndParams wndParams = new WrapWndParams(2110);
		wndParams.NoticeId = "ib_fairboy";
        wndParams.sound = EDialogSound.ui_negative;
		wndParams.Caption = Locale.GetText(699);
		// Shows the full bet, not the missing amount: a bet of 500 shows 500.
		string result = ColorManager.GetColorNGUI(EColor.shrooms) + bet.ToString() + "[-]";
		wndParams.text = Locale.GetText(2110).Replace("&value", result).Replace("&icon", "[i:i_shroo]");

		wndParams.Buttons = new ArrayList()
		{
            EButton.Back
		};

		DialogManager.ShowDialogWindowNGUI(wndParams);
	}

	void ShowNoGoldDialog()
	{
		WrapWndParams wndParams = new WrapWndParams(2110);
		wndParams.NoticeId = "ib_fairboy";
        wndParams.sound = EDialogSound.ui_negative;
		wndParams.Caption = Locale.GetText(697);
		string result = ColorManager.GetColorNGUI(EColor.gold) + bet.ToString() + "[-]";
		wndParams.text = Locale.GetText(2110).Replace("&value", result).Replace("&icon", "[i:i_gold]");

		wndParams.Buttons = new ArrayList()
		{
            EButton.Back
		};

		DialogManager.ShowDialogWindowNGUI(wndParams);
	}

	void ShowNoTokensDialog()
	{
		// Dialog for too few tokens, with only a back button.
		WrapWndParams wndParams = new WrapWndParams(2109);
		wndParams.NoticeId = "ib_fairboy";
        wndParams.sound = EDialogSound.ui_negative;
		wndParams.Caption = Locale.GetText(1962);
		wndParams.text = Locale.GetText(2109);

		wndParams.Buttons = new ArrayList()
		{
            EButton.Back
		};

		DialogManager.ShowDialogWindowNGUI(wndParams);
	}

	/// <summary>
	/// Loads the character clip. If its atlas is not loaded yet, setup waits for the clip's Loaded
	/// event; otherwise setup runs at once. A missing clip leaves the character unset.
	/// </summary>
	void LoadFairguy()
	{
		armLogicFairguy = new GUIJalrizo.AnimationsGUI(this.transform);
		armLogicFairguy.Rect = new Rect(0, 0, 100, 100);
		clip = SpriteAnimationUtility.LoadClipFromFile("fair_boy_clip");
		if (clip == null)
		{
			return;
		}
		if (clip.atlas == null)
		{
			clip.Loaded = new EventHandler(clip_Loaded);
		}
		else
		{
			this.clip_Loaded(null, null);
		}
	}

	/// <summary>
	/// Builds a scenario that starts on one idle step, then adds idle and oppa pairs; the last oppa
	/// plays and jumps back to the step named idle, which loops the sequence.
	/// </summary>
	private void clip_Loaded(object sender, EventArgs e)
	{
		SpriteAnimationScenario scenario = new SpriteAnimationScenario(this.clip);
		// Integer Random.Range excludes the upper bound, so repeat is 3 or 4. That keeps the loop
		// running at least once, so last is never null.
		int repeat = UnityEngine.Random.Range(3, 5);
		SpriteAnimationScenarioStep step;
		SpriteAnimationScenarioStep last = null;
		step = scenario.AddStep("idle", "idle");
		scenario.CurrentStep = step;
		for (int i = 0; i < repeat; i++)
		{
			scenario.AddStep("idle", "idle");
			last = scenario.AddStep("oppa", "oppa");
		}
		last.action = ESpriteAnimationScenarioAction.PlayAndJamp;
		last.nextStepName = "idle";
		this.clip.scenario = scenario;
		armLogicFairguy.HiLight = false;
		armLogicFairguy.Visible = true;
		armLogicFairguy.SpriteClip = this.clip;
		armLogicFairguy.Init(this.transform, new EventHandler(clip_Load));
	}

	/// <summary>
	/// Runs once the animation object exists; rotates it, places it at a fixed local position and
	/// starts it.
	/// </summary>
	private void clip_Load(object sender, EventArgs e)
	{
		this.armLogicFairguy.Rotate();
		armLogicFairguy.spriteAnimationObject.transform.localPosition = new Vector3(360f, -206f, 0f);
		armLogicFairguy.Start(0);
	}

	/// <summary>
	/// A new delegate with the same target and method compares equal, so the removal finds the
	/// handler added in Awake. The clip is freed only if its atlas loaded, and the 2D camera and
	/// shared sprites are reset.
	/// </summary>
	void OnDestroy()
	{
		World.GetCharacter().RemoveExperienceChanged(new ProgressHandler(OnLevelUp));

		if (clip != null && clip.atlas != null)
		{
			clip.Delete();
			UnityEngine.Object.Destroy(clip);
			clip = null;
		}

		if (armLogicFairguy != null)
		{
			armLogicFairguy.Delete();
		}
		armLogicFairguy = null;
		Camera.mainCamera.SendMessage("ResetCamera2D");
		SpriteAnimationUtility.ResetSprites();
	}
}
