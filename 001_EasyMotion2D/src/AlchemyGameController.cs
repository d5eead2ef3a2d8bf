/*
 * Runs a timed match-three round: the server's start reply supplies a grid of item codes, which
 * fills a 6 by 12 grid of sprite elements. Check looks for runs of three or more, shrinks and
 * removes them, lets columns fall, refills from the same server layout and scores the groups with
 * a multiplier that grows along a cascade. The round ends when the timer expires and the board is
 * settled, or when no swap can make a match. GameOver then sends the move history, and the result
 * is shown only after both the server reply and the end-of-round animation have arrived. Much of
 * the state is static, so it outlives the instance and is reset on start, destroy and pause.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Component = UnityEngine.Component;
using Random = UnityEngine.Random;

public class AlchemyGameController : BaseScreenHandler
{
	public enum GameOverMode
	{
		invalid,
		bytimer = 1647,
		noMoves = 1648
	}

	internal static float CellWidth = 68f;

	internal static float CellHeight = 68f;

	internal static float CellPaddingX = 1f;

	internal static float CellPaddingY = 1f;

	/// <summary>
	/// Local position of the centre of cell (0,0); Init sets x and y to half a cell pitch, (68 + 1)
	/// * 0.5 = 34.5, and takes z from PositionMarker.
	/// </summary>
	internal static Vector3 GridOrigin;

	/// <summary>
	/// Indexed [column, row]; screen y grows with the row, as CreateElement and Reposition place
	/// row r at GridOrigin.y + 69 * r.
	/// </summary>
	internal static AlchemyGameElement[,] Grid = new AlchemyGameElement[6, 12];

	/// <summary>
	/// Cleared when a round starts; Update will not end a timed-out round until this list is empty.
	/// </summary>
	public static List<AlchemyGameElement> activeTweenPosition = new List<AlchemyGameElement>();

	/// <summary>
	/// Per column, the index in FieldLayout of the last code turned into an element, so
	/// FillEmptyCells draws the next code in that column's queue.
	/// </summary>
	internal static int[] ColumnFillCounts = new int[6];

	/// <summary>
	/// Server-supplied item codes per column; the second index runs past the visible rows and holds
	/// the refill queue.
	/// </summary>
	internal static string[,] FieldLayout = new string[6, 100];

	internal static bool IsAlive = false;

	public string m_AtlasName = "alchemy_atlas";

	private List<string> items;

	private GameObject table;

	private int bet;

	private int level = 1;

	private int shroomsWon;

	public UILabel LabelResult;

	public GameObject LabelGameOver;

	public Transform PositionMarker;

	public UILabel TimerLabel;

	public UISprite RedClock;

	public UISlider Termometr;

	public Transform LabelNoEssence;

	public Transform ButtonStart;

	public UILabel LabelEssence;

	public UILabel LabelShrooms;

	public Transform Colba;

	private TweenColor redClockTween;

	private float timeLeft;

	private float gameDuration = 60f;

	private float startTime;

	private DateTime startDate;

	public static bool isGame = false;

	public static string itemsWay = string.Empty;

	public static bool gameOverByTimer = false;

	public static bool isGameOver = false;

	private bool timerRunning;

	public static GameOverMode gameOverMode = GameOverMode.invalid;

	public static bool gameProcess = false;

	private bool resultReceived;

	private bool labelShown;

	private bool warningActive;

	public static bool checkProcess = false;

	private int zoomingCount;

	/// <summary>
	/// Money2 balance captured just before the count-up animation, so OnChangeShroomWon can add the
	/// animated amount to it.
	/// </summary>
	private int shroomsBefore = -1;

	private static Dictionary<string, int> spriteIndexByCode;

	protected override void Start()
	{
		IsAlive = true;
		base.Start();
		UpdateShroomLabel();
		int num = World.GetCharacter().GetInventory().GetEssenceCount();
		LabelEssence.text = num + " [i:i_essence]";
		// The label's locale id depends only on whether any essence is left: 1649 if some, 1619 if
		// none.
		LabelNoEssence.GetComponent<UILabel>().LocaleID = ((num != 0) ? 1649 : 1619);
		SetStartButtonEnabled(num > 0);
	}

	private void AnimateColba(int val)
	{
		UISlider component = Colba.GetComponent<UISlider>();
		if (component != null)
		{
			// Maps the score to slider range: a bet of 12500 gives 0.5, and 25000 or more fills
			// it.
			float num = Mathf.Clamp(val * 4E-05f, 0f, 1f);
			TweenValue tweenValue = TweenValue.Begin(component.gameObject, 0.5f, num);
			tweenValue.target = Colba;
			tweenValue.from = component.sliderValue;
			tweenValue.eventReceiver = null;
		}
	}

	/// <summary>
	/// A round costs server confirmation: the button is disabled and AlchemyPacket2 is queued, and
	/// nothing on the board changes until OnStartGameResponse runs.
	/// </summary>
	private void OnStartClick(object sender)
	{
		gameProcess = true;
		AnimateColba(0);
		if (LabelGameOver != null)
		{
			UnityEngine.Object.Destroy(LabelGameOver);
		}
		int num = World.GetCharacter().GetInventory().GetEssenceCount();
		if (num == 0)
		{
			ShowNoEssence();
			return;
		}
		LabelNoEssence.gameObject.active = false;
		SetStartButtonEnabled(false);
		Packet packet = new AlchemyPacket2();
		ServerHandler.QueuePacket(packet, OnStartGameResponse);
	}

	private void ShowNoEssence()
	{
		LabelNoEssence.gameObject.active = true;
		LabelNoEssence.GetComponent<UILabel>().LocaleID = 1619;
	}

	/// <summary>
	/// Codes "a" to "h" map to "i_001" to "i_008"; a null or any other string falls back to
	/// "i_001". The lookup table is built on first use and shared by all instances.
	/// </summary>
	private string GetSpriteName(string strIdx)
	{
		string item = strIdx;
		if (item != null)
		{
			if (spriteIndexByCode == null)
			{
				spriteIndexByCode = new Dictionary<string, int>(8)
				{
					{
						"a",
						0
					},
					{
						"b",
						1
					},
					{
						"c",
						2
					},
					{
						"d",
						3
					},
					{
						"e",
						4
					},
					{
						"f",
						5
					},
					{
						"g",
						6
					},
					{
						"h",
						7
					}
				};
			}
			int value;
			if (spriteIndexByCode.TryGetValue(item, out value))
			{
				switch (value)
				{
				case 0:
					return "i_001";
				case 1:
					return "i_002";
				case 2:
					return "i_003";
				case 3:
					return "i_004";
				case 4:
					return "i_005";
				case 5:
					return "i_006";
				case 6:
					return "i_007";
				case 7:
					return "i_008";
				}
			}
		}
		return "i_001";
	}

	private void OnStartGameResponse(object sender, EventArgs e)
	{
		// Unity's overloaded equality makes a destroyed component compare equal to null, so a
		// reply that arrives after the screen is gone is dropped.
		if (this == null)
		{
			return;
		}
		// A ServerResponse sender is the error path; only AlchemyAlreadyStarted gets a message,
		// and every error returns before any state is reset.
		if (sender != null && sender is ServerResponse)
		{
			ServerResponse val = (ServerResponse)sender;
			if (val.error == EErrorCode.AlchemyAlreadyStarted)
			{
				ShowNoEssence();
			}
			return;
		}
		// Resets all per-round state, including the statics shared with AlchemyGameElement, before
		// the new board is built.
		activeTweenPosition.Clear();
		gameOverByTimer = false;
		isGameOver = false;
		shroomsWon = 0;
		resultReceived = false;
		labelShown = false;
		UpdateShroomLabel();
		if (LabelGameOver != null)
		{
			UnityEngine.Object.Destroy(LabelGameOver);
		}
		AlchemyGameElement.selectedElement = null;
		AlchemyGameElement.ResetPendingTweens();
		bet = 0;
		level = 1;
		LabelResult.text = "0";
		if (table != null)
		{
			UnityEngine.Object.Destroy(table);
		}
		Dictionary<string, object> val2 = (Dictionary<string, object>)sender;
		if (sender == null)
		{
			return;
		}
		// Default codes used only when the reply has no "items" key.
		string text = "abcdefg";
		if (val2.ContainsKey("items"))
		{
			text = val2["items"].ToString().Trim();
		}
		items = new List<string>();
		char[] array = text.ToCharArray();
		foreach (char c in array)
		{
			string item = GetSpriteName(c.ToString());
			items.Add(item);
		}
		if (!val2.ContainsKey("game_field"))
		{
			return;
		}
		string text2 = val2["game_field"].ToString();
		// Each ';'-separated segment is one column and its k-th character is the code for row k;
		// "fw" segments of "fh" characters are read. BuildTable then indexes FieldLayout over the
		// full 6 by 12 Grid, so fw must be at least 6 and fh at least 12.
		string[] array2 = text2.Split(new char[1] { ';' });
		int num = (int)val2["fw"];
		int num2 = (int)val2["fh"];
		FieldLayout = new string[num, num2];
		for (int j = 0; j <= FieldLayout.GetUpperBound(0); j++)
		{
			for (int k = 0; k <= FieldLayout.GetUpperBound(1); k++)
			{
				FieldLayout[j, k] = array2[j][k].ToString();
			}
		}
		itemsWay = string.Empty;
		gameOverMode = GameOverMode.invalid;
		Init();
		level = 1;
		RedClock.color = new Color(0f, 0f, 0f, 0f);
		timeLeft = gameDuration;
		startDate = DateTime.Now;
		// The timer service owns the countdown; Update polls it each frame, and timerRunning gates
		// that polling until OnAlchemyResult clears it.
		World.Instance.TimerService.StartTimer(ETimer.alchemy_timer, gameDuration, gameDuration, OnTimerFinished);
		timerRunning = true;
		// Essence is consumed only after the server has accepted the start and the board is built.
		ConsumeEssence();
	}

	private void OnTimerFinished(object sender, EventArgs e)
	{
		if (World.UseDebugLog)
		{
			Debug.LogWarning("################### ");
		}
	}

	/// <summary>
	/// Uses the first essence item that is not blocked and stops there, so one essence is spent per
	/// round; if every essence is blocked, none is used and the label is not refreshed.
	/// </summary>
	private void ConsumeEssence()
	{
		Inventory inventory = World.GetCharacter().GetInventory();
		int sid = 2;
		int num = 0;
		List<EPlaceHolder> list = new List<EPlaceHolder>();
		list.Add(EPlaceHolder.essence);
		List<EPlaceHolder> ph = list;
		List<Item> list2 = inventory.GetItemsByHolder((ItemContainer)sid, (ItemHolders)num, ph);
		for (int i = 0; i < list2.Count; i++)
		{
			if (!list2[i].isBlocked)
			{
				World.GetCharacter().UseItem(list2[i]);
				int num2 = World.GetCharacter().GetInventory().GetEssenceCount();
				LabelEssence.text = num2 + " [i:i_essence]";
				break;
			}
		}
	}

	/// <summary>
	/// Registers this object and the method name "Check" with AlchemyGameElement, so element
	/// callbacks can reach Check by message. It also stores the start time and turns off the
	/// red-clock pulse until the last ten seconds.
	/// </summary>
	private void Init()
	{
		GridOrigin = PositionMarker.localPosition;
		GridOrigin.x = (CellWidth + CellPaddingX) * 0.5f;
		GridOrigin.y = (CellHeight + CellPaddingY) * 0.5f;
		BuildTable();
		AlchemyGameElement.messageTarget = base.gameObject;
		AlchemyGameElement.completionMessage = "Check";
		startTime = Time.time;
		redClockTween = RedClock.transform.GetComponent<TweenColor>();
		redClockTween.enabled = false;
	}

	/// <summary>
	/// Appends a move to the history sent with AlchemyResultPacket, separated by ';': adding "x"
	/// then "y" gives "x;y".
	/// </summary>
	private void AddNewItemWay(string way)
	{
		itemsWay = itemsWay + ((!(itemsWay == string.Empty)) ? ";" : string.Empty) + way;
		if (World.UseDebugLog)
		{
			Debug.LogWarning("#########> Alchemy + " + way);
		}
	}

	private void Update()
	{
		if (!timerRunning)
		{
			return;
		}
		float timeLeftNow = World.Instance.TimerService.GetTimeLeft(ETimer.alchemy_timer);
		if (!isGameOver)
		{
			TimerLabel.text = World.Instance.TimerService.GetTimeText(ETimer.alchemy_timer);
			UpdateTimerWarning(timeLeftNow);
		}
		// A timed-out round ends only once the board is idle: no position tweens, an
		// AlchemyGameElement.Counter of zero or less and no refill in progress. Otherwise a
		// cascade still running at zero time would be cut off.
		if (LabelGameOver == null && timeLeftNow == 0f && gameOverByTimer && activeTweenPosition.Count <= 0 && AlchemyGameElement.Counter <= 0 && !checkProcess)
		{
			gameOverMode = GameOverMode.bytimer;
			GameOver();
		}
	}

	/// <summary>
	/// The warning starts once when the time first falls into (0, 10] seconds, and warningActive
	/// stops it from restarting each frame. At exactly zero the round is flagged as timed out and
	/// the looping sound and red clock are stopped.
	/// </summary>
	private void UpdateTimerWarning(float timer)
	{
		if (timer > 0f && timer <= 10f && !warningActive)
		{
			warningActive = true;
			redClockTween.enabled = true;
			World.PlayFxCicle("sfx_time");
		}
		else if (timer == 0f)
		{
			gameOverByTimer = true;
			warningActive = false;
			Del10Seconds();
			redClockTween.enabled = false;
			RedClock.alpha = 0f;
		}
	}

	/// <summary>
	/// The looping timer sound is found by its object name, so this depends on World.PlayFxCicle
	/// naming it "FX: sfx_time".
	/// </summary>
	private void Del10Seconds()
	{
		GameObject gameObject = GameObject.Find("FX: sfx_time");
		if (gameObject != null)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	/// <summary>
	/// Creates a fresh "MainTable" parent and one element per Grid cell, 72 in all, each drawing
	/// its code from FieldLayout and counted with IncrementPendingTweens. ColumnFillCounts ends at
	/// 11 per column, so the first refill uses code index 12.
	/// </summary>
	internal void BuildTable()
	{
		AlchemyGameElement.ResetPendingTweens();
		table = new GameObject("MainTable");
		table.transform.parent = PositionMarker;
		table.transform.localScale = Vector3.one;
		table.transform.localPosition = Vector3.one;
		for (int i = 0; i <= Grid.GetUpperBound(0); i++)
		{
			for (int j = 0; j <= Grid.GetUpperBound(1); j++)
			{
				ColumnFillCounts[i] = j;
				CreateElement(i, j, GetSpriteName(FieldLayout[i, j]), j, isNew: true);
				AlchemyGameElement.IncrementPendingTweens();
			}
		}
	}

	internal void CreateElement(int x, int y, string ellName, int idx, bool isNew)
	{
		// The object name encodes column and queue index: column 3, index 7 gives "Item_03_007".
		string text = "Item_" + x.ToString().PadLeft(2, '0') + "_" + idx.ToString().PadLeft(3, '0');
		GameObject gameObject = new GameObject(text);
		// Target position at column x, row y: for column 2, row 3 that is (34.5 + 69*2, 34.5 +
		// 69*3) = (172.5, 241.5). The element spawns 400 units above it and drops in over 0.5 s.
		Vector3 vector = new Vector3(GridOrigin.x + (CellWidth + CellPaddingX) * (float)x, GridOrigin.y + (CellHeight + CellPaddingY) * (float)y, GridOrigin.z);
		Vector3 vector2 = vector;
		vector2.y += 400f;
		gameObject.transform.parent = table.transform;
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject.transform.localPosition = vector2;
		UISprite uISprite = NGUITools.AddWidget<UISprite>(gameObject);
		uISprite.AutoPixelPerfect = true;
		UIBaseAtlas atlasFromCache = UIBaseAtlas.GetAtlasFromCache(m_AtlasName);
		if (atlasFromCache == null)
		{
			// If the atlas is not cached yet, only its name is stored on the sprite.
			uISprite.mAtlasName = m_AtlasName;
		}
		else
		{
			uISprite.atlas = atlasFromCache;
		}
		uISprite.spriteName = ellName;
		uISprite.transform.localScale = new Vector3(CellWidth, CellWidth, 1f);
		uISprite.depth = 0;
		AlchemyGameElement alchemyGameElement = gameObject.AddComponent<AlchemyGameElement>();
		alchemyGameElement.boxCollider = NGUITools.AddWidgetCollider(gameObject);
		// The collider is created disabled.
		alchemyGameElement.boxCollider.enabled = false;
		alchemyGameElement.boxCollider.isTrigger = true;
		Grid[x, y] = alchemyGameElement;
		// Matching compares itemKind, the sprite name, so two codes that map to the same sprite
		// count as equal.
		alchemyGameElement.itemKind = uISprite.spriteName;
		alchemyGameElement.column = x;
		alchemyGameElement.row = y;
		alchemyGameElement.MoveTo(vector, 0.5f);
	}

	/// <summary>
	/// Runs only when AlchemyGameElement.Counter is zero or less. It collects runs, marks them
	/// checked, starts their shrink, refills, scores, and then ends the round or tests for
	/// remaining moves.
	/// </summary>
	private void Check()
	{
		if (AlchemyGameElement.Counter <= 0)
		{
			List<List<AlchemyGameElement>> list = new List<List<AlchemyGameElement>>();
			int upperBound = Grid.GetUpperBound(0);
			for (int i = 0; i <= upperBound; i++)
			{
				// num counts equal neighbouring pairs in the current run, so num >= 2 means three
				// or more elements: kinds a,a,a,b give pairs 0-1 and 1-2, and the list [0,1,2] is
				// stored when pair 2-3 fails.
				int num = 0;
				List<AlchemyGameElement> list2 = new List<AlchemyGameElement>();
				for (int j = 0; j < upperBound; j++)
				{
					if (Grid[i, j] != null && Grid[i, j + 1] != null && Grid[i, j].itemKind == Grid[i, j + 1].itemKind)
					{
						if (!list2.Contains(Grid[i, j]))
						{
							list2.Add(Grid[i, j]);
						}
						list2.Add(Grid[i, j + 1]);
						num++;
						continue;
					}
					if (num >= 2)
					{
						list.Add(list2);
					}
					list2 = new List<AlchemyGameElement>();
					num = 0;
				}
				// A run that reaches the end of the scan is stored here, since no failing pair
				// follows it.
				if (num >= 2)
				{
					list.Add(list2);
				}
			}
			for (int k = 0; k <= upperBound; k++)
			{
				int num2 = 0;
				List<AlchemyGameElement> list3 = new List<AlchemyGameElement>();
				for (int l = 0; l < upperBound; l++)
				{
					if (Grid[l, k] != null && Grid[l + 1, k] != null && Grid[l, k].itemKind == Grid[l + 1, k].itemKind)
					{
						if (!list3.Contains(Grid[l, k]))
						{
							list3.Add(Grid[l, k]);
						}
						list3.Add(Grid[l + 1, k]);
						num2++;
						continue;
					}
					if (num2 >= 2)
					{
						list.Add(list3);
					}
					list3 = new List<AlchemyGameElement>();
					num2 = 0;
				}
				if (num2 >= 2)
				{
					list.Add(list3);
				}
			}
			list.ForEach(MarkListChecked);
			if (list.Count == 0)
			{
				// No match ends the cascade, so the multiplier starts again at 1 for the next
				// move.
				level = 1;
				checkProcess = false;
			}
			else
			{
				// Sound pitch rises with the cascade: level 3 gives 1 + 2 * 0.1 = 1.2. A lone
				// first-level run of more than three gets 0.9.
				float num3 = 1f + ((level != 1) ? ((float)(level - 1) * 0.1f) : 0f);
				if (level == 1 && list.Count == 1 && list[0].Count > 3)
				{
					num3 = 0.9f;
				}
				World.PlayFx("sfx_swap_success", 1f, num3);
			}
			ZoomOutCheckedElements();
			// This runs before OnZoomOut has cleared the matched cells, so it fills only cells
			// that are already null. Cells freed by this round's matches are compacted by
			// Reposition and stay null until FillEmptyCells runs again.
			if (FillEmptyCells())
			{
				checkProcess = true;
			}
			else if (list.Count == 0)
			{
				checkProcess = false;
			}
			ScoreMatches(list);
			if (list.Count == 0 && gameOverByTimer && isGame)
			{
				gameOverMode = GameOverMode.bytimer;
				GameOver();
			}
			else
			{
				CheckNoMoves();
			}
		}
	}

	/// <summary>
	/// Starts a shrink on every checked element and counts the tweens in zoomingCount, so OnZoomOut
	/// can act once the last one ends.
	/// </summary>
	private void ZoomOutCheckedElements()
	{
		zoomingCount = 0;
		int upperBound = Grid.GetUpperBound(0);
		int upperBound2 = Grid.GetUpperBound(1);
		for (int i = 0; i <= upperBound; i++)
		{
			for (int j = 0; j <= upperBound2; j++)
			{
				if (Grid[i, j] != null && Grid[i, j].isChecked)
				{
					ZoomOut(Grid[i, j]);
				}
			}
		}
	}

	private void ZoomOut(AlchemyGameElement age)
	{
		TweenScale obj = TweenScale.Begin(age.gameObject, 0.1f, Vector3.zero);
		obj.eventReceiver = base.gameObject;
		obj.callWhenFinished = "OnZoomOut";
		obj.style = UITweener.Style.Once;
		zoomingCount++;
	}

	/// <summary>
	/// Only the final finished shrink goes on: it destroys checked elements, nulls their cells,
	/// records each affected column once and passes those columns to Reposition.
	/// </summary>
	private void OnZoomOut(TweenScale sender)
	{
		zoomingCount--;
		if (zoomingCount != 0)
		{
			return;
		}
		int upperBound = Grid.GetUpperBound(0);
		List<int> list = new List<int>();
		for (int i = 0; i <= upperBound; i++)
		{
			for (int j = 0; j <= upperBound; j++)
			{
				AlchemyGameElement alchemyGameElement = Grid[i, j];
				if (alchemyGameElement != null && alchemyGameElement.isChecked)
				{
					if (!list.Contains(i))
					{
						list.Add(i);
					}
					UnityEngine.Object.Destroy(alchemyGameElement.gameObject);
					Grid[i, j] = null;
				}
			}
		}
		Reposition(list);
	}

	/// <summary>
	/// Compacts each affected column downwards and keeps order. If rows 2 to 4 were removed, the
	/// elements from rows 5 to 11 move to rows 2 to 8, and rows 9 to 11 are left null.
	/// </summary>
	private void Reposition(List<int> colList)
	{
		AlchemyGameElement.ResetPendingTweens();
		if (colList.Count == 0)
		{
			return;
		}
		int upperBound = Grid.GetUpperBound(1);
		foreach (int item in colList)
		{
			List<AlchemyGameElement> list = new List<AlchemyGameElement>();
			for (int i = 0; i <= upperBound; i++)
			{
				if (Grid[item, i] != null)
				{
					list.Add(Grid[item, i]);
				}
				Grid[item, i] = null;
			}
			int num = 0;
			foreach (AlchemyGameElement item2 in list)
			{
				item2.MoveTo(new Vector3(GridOrigin.x + (CellWidth + CellPaddingX) * (float)item, GridOrigin.y + (CellHeight + CellPaddingY) * (float)num, GridOrigin.z));
				item2.column = item;
				item2.row = num;
				Grid[item, num] = item2;
				AlchemyGameElement.IncrementPendingTweens();
				num++;
			}
		}
	}

	private bool FillEmptyCells()
	{
		bool result = false;
		int upperBound = Grid.GetUpperBound(0);
		int upperBound2 = Grid.GetUpperBound(1);
		for (int i = 0; i <= upperBound; i++)
		{
			for (int j = 0; j <= upperBound2; j++)
			{
				// A column stops refilling once its counter reaches FieldLayout's last index, so
				// each column has a fixed supply: with fh = 100, the counter goes from 11 to 99,
				// which allows 88 refills.
				if (Grid[i, j] == null && ColumnFillCounts[i] < FieldLayout.GetUpperBound(1))
				{
					result = true;
					ColumnFillCounts[i]++;
					AlchemyGameElement.IncrementPendingTweens();
					CreateElement(i, j, GetSpriteName(FieldLayout[i, ColumnFillCounts[i]]), ColumnFillCounts[i], isNew: false);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Merges runs that share an element, such as an L or T shape, into one group, and repeats
	/// until no pair intersects. Groups are then scored largest first, each with the current level,
	/// and level rises by one per group.
	/// </summary>
	private void ScoreMatches(List<List<AlchemyGameElement>> lstAll)
	{
		List<List<AlchemyGameElement>> list = new List<List<AlchemyGameElement>>();
		bool flag = true;
		while (flag)
		{
			flag = false;
			for (int num = lstAll.Count - 1; num >= 0; num--)
			{
				if (lstAll[num] == null)
				{
					continue;
				}
				for (int num2 = lstAll.Count - 1; num2 >= 0; num2--)
				{
					if (lstAll[num2] != null && num != num2 && ListsIntersect(lstAll[num], lstAll[num2]))
					{
						List<AlchemyGameElement> list2 = new List<AlchemyGameElement>();
						foreach (AlchemyGameElement item in lstAll[num])
						{
							if (!list2.Contains(item))
							{
								list2.Add(item);
							}
						}
						foreach (AlchemyGameElement item2 in lstAll[num2])
						{
							if (!list2.Contains(item2))
							{
								list2.Add(item2);
							}
						}
						lstAll[num] = list2;
						lstAll[num2] = null;
						flag = true;
					}
				}
			}
		}
		foreach (List<AlchemyGameElement> item3 in lstAll)
		{
			if (item3 != null && item3.Count > 0)
			{
				list.Add(item3);
			}
		}
		if (list.Count > 1)
		{
			list.Sort(CompareByCountDescending);
		}
		foreach (List<AlchemyGameElement> item4 in list)
		{
			// The cast applies before the multiplication: 3 elements give 1 * 300 = 300, 4 give
			// round(2.83) = 3, so 900, and 5 give round(5.20) = 5, so 1500, each times level.
			int num3 = (int)Mathf.Round(Mathf.Pow(item4.Count - 2, 1.5f)) * 300 * level;
			level++;
			ShowBet(item4, num3);
			bet += num3;
			AnimateColba(bet);
		}
		if (LabelResult != null)
		{
			LabelResult.text = bet.ToString();
		}
	}

	/// <summary>
	/// Shows a floating score at the group's centre element and pushes the thermometer up by bet *
	/// 0.0002, so 300 adds 0.06. The thermometer then drains to zero over 20 s times its new value.
	/// </summary>
	private void ShowBet(List<AlchemyGameElement> lst, int bet)
	{
		AlchemyGameElement alchemyGameElement = GetCenterElement(lst);
		UILabel uILabel = null;
		GameObject gameObject = new GameObject(alchemyGameElement.GetHashCode().ToString());
		gameObject.transform.parent = table.transform;
		gameObject.transform.localScale = new Vector3(20f, 20f, 0f);
		Vector3 openPosition = alchemyGameElement.GetGridPosition();
		uILabel = gameObject.AddComponent<UILabel>();
		uILabel.font = LabelResult.font;
		uILabel.text = bet.ToString();
		uILabel.color = Color.blue;
		uILabel.effectStyle = UIBaseLabel.Effect.Shadow;
		openPosition.z = -1f;
		gameObject.transform.localPosition = openPosition;
		// The label grows from scale 20 to 50 in 0.5 s. OnBetScaleFinish then fades it to alpha
		// 0.2 while growing to 70 over 0.2 s, and OnBetColorFinish destroys it.
		TweenScale obj = TweenScale.Begin(gameObject, 0.5f, new Vector3(50f, 50f, -1f));
		obj.eventReceiver = base.gameObject;
		obj.callWhenFinished = "OnBetScaleFinish";
		if (Termometr != null)
		{
			Termometr.sliderValue = Mathf.Clamp(Termometr.sliderValue + (float)bet * 0.0002f, 0f, 1f);
			TweenValue tweenValue = TweenValue.Begin(Termometr.gameObject, 20f * Termometr.sliderValue, 0f);
			tweenValue.from = Termometr.sliderValue;
		}
	}

	private void UpdateShroomLabel()
	{
		if (LabelShrooms != null)
		{
			LabelShrooms.text = "+" + shroomsWon + "[i:i_shroo]";
		}
	}

	private void OnBetScaleFinish(TweenScale sender)
	{
		GameObject gameObject = sender.gameObject;
		UnityEngine.Object.Destroy(sender);
		TweenColor tweenColor = TweenColor.Begin(gameObject, 0.2f, new Color(1f, 1f, 1f, 0.2f));
		TweenScale tweenScale = TweenScale.Begin(gameObject, 0.2f, new Vector3(70f, 70f, 0f));
		tweenColor.eventReceiver = base.gameObject;
		tweenColor.callWhenFinished = "OnBetColorFinish";
	}

	private void OnBetColorFinish(TweenColor sender)
	{
		UnityEngine.Object.Destroy(sender.gameObject);
	}

	/// <summary>
	/// Prefers an element flagged by ListsIntersect, the corner of a merged shape. Otherwise it
	/// takes index floor(count / 2): 2 for both 4 and 5 elements.
	/// </summary>
	private AlchemyGameElement GetCenterElement(List<AlchemyGameElement> lst)
	{
		foreach (AlchemyGameElement item in lst)
		{
			if (item.isSelected)
			{
				return item;
			}
		}
		int num = (int)Mathf.Floor((float)lst.Count / 2f);
		return lst[num];
	}

	private bool ListsIntersect(List<AlchemyGameElement> list1, List<AlchemyGameElement> list2)
	{
		if (list1 == null || list2 == null)
		{
			return false;
		}
		foreach (AlchemyGameElement item in list1)
		{
			foreach (AlchemyGameElement item2 in list2)
			{
				if (item == item2)
				{
					// Marking the shared element here is what lets GetCenterElement place the
					// score label at the joint of a merged group.
					item.isSelected = true;
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Tries swapping each adjacent pair both ways. If no swap makes a match, the game ends with
	/// noMoves. Null cells are skipped.
	/// </summary>
	private bool CheckNoMoves()
	{
		int upperBound = Grid.GetUpperBound(0);
		for (int i = 0; i <= upperBound; i++)
		{
			for (int j = 0; j < upperBound; j++)
			{
				if (Grid[i, j] != null && Grid[i, j + 1] != null && (CheckElement(Grid[i, j], Grid[i, j + 1]) || CheckElement(Grid[i, j + 1], Grid[i, j])))
				{
					return false;
				}
			}
		}
		for (int k = 0; k <= upperBound; k++)
		{
			for (int l = 0; l < upperBound; l++)
			{
				if (Grid[l, k] != null && Grid[l + 1, k] != null && (CheckElement(Grid[l, k], Grid[l + 1, k]) || CheckElement(Grid[l + 1, k], Grid[l, k])))
				{
					return false;
				}
			}
		}
		// The mode is set before the isGame test, so it is recorded even when GameOver is not
		// called.
		gameOverMode = GameOverMode.noMoves;
		if (isGame)
		{
			GameOver();
		}
		return true;
	}

	/// <summary>
	/// isGame and isGameOver together let the end sequence run once per round, however many callers
	/// reach it.
	/// </summary>
	private void GameOver()
	{
		if (!isGame)
		{
			return;
		}
		isGame = false;
		if (isGameOver)
		{
			return;
		}
		isGameOver = true;
		Del10Seconds();
		World.Instance.TimerService.StopTimer(ETimer.alchemy_timer);
		if (World.UseDebugLog)
		{
			Debug.LogWarning("GAME OVER");
		}
		World.PlayFx("sfx_alchemy_game_over");
		LabelGameOver = new GameObject("LabelGameOver");
		LabelGameOver.transform.parent = base.transform;
		LabelGameOver.transform.localScale = new Vector3(40f, 40f, 0f);
		LabelGameOver.transform.localPosition = new Vector3(-26f, 0f, -1f);
		UILabel uILabel = LabelGameOver.AddComponent<UILabel>();
		uILabel.font = LabelResult.font;
		uILabel.color = Color.blue;
		// Each enum value is also the locale id of the text shown, 1647 for timer and 1648 for no
		// moves.
		uILabel.LocaleID = (int)gameOverMode;
		uILabel.effectStyle = UIBaseLabel.Effect.Shadow;
		Packet packet = new AlchemyResultPacket(itemsWay);
		ServerHandler.QueuePacket(packet, OnAlchemyResult);
		gameOverMode = GameOverMode.invalid;
		// The value tween has no target; its 2 s finish callback starts OnFinishShowLabel.
		TweenValue tweenValue = TweenValue.Begin(base.gameObject, 2f, 10f);
		tweenValue.from = 0f;
		tweenValue.target = null;
		tweenValue.callWhenFinished = "OnFinishShowLabel";
		tweenValue.eventReceiver = base.gameObject;
	}

	/// <summary>
	/// Lifts each remaining element 500 units over 1 s and pauses the character's updates until the
	/// reward animation or teardown restores them. It then sets labelShown and tries ShowResult.
	/// </summary>
	private void OnFinishShowLabel()
	{
		int upperBound = Grid.GetUpperBound(0);
		for (int i = 0; i <= upperBound; i++)
		{
			for (int j = 0; j <= upperBound + 1; j++)
			{
				if (Grid[i, j] != null)
				{
					Vector3 vector = Grid[i, j].GetGridPosition();
					vector.y += 500f;
					TweenPosition obj = TweenPosition.Begin(Grid[i, j].gameObject, 1f, vector);
					obj.eventReceiver = null;
					obj.callWhenFinished = string.Empty;
					obj.from = Grid[i, j].GetGridPosition();
					obj.to = vector;
				}
			}
		}
		World.GetCharacter().allowUpdate = false;
		if (World.UseDebugLog)
		{
			Debug.LogWarning(itemsWay);
		}
		labelShown = true;
		ShowResult();
	}

	/// <summary>
	/// State is reset before the destroyed-object check, so it clears even when the screen has
	/// gone. Either result key marks the result as received; with neither, ShowResult will not
	/// proceed.
	/// </summary>
	private void OnAlchemyResult(object sender, EventArgs e)
	{
		itemsWay = string.Empty;
		timerRunning = false;
		gameOverMode = GameOverMode.invalid;
		if (this == null)
		{
			return;
		}
		if (sender == null)
		{
			if (World.UseDebugLog)
			{
				Debug.LogWarning("AAAAaaaaaa  OnGetAlchemyResult = null");
			}
			return;
		}
		Dictionary<string, object> val = (Dictionary<string, object>)sender;
		if (val.ContainsKey("alchemy_score"))
		{
			int num = (int)val["alchemy_score"];
			resultReceived = true;
		}
		if (val.ContainsKey("won_money2"))
		{
			Dictionary<string, object> val2 = (Dictionary<string, object>)val["won_money2"];
			if (val2.ContainsKey("money2"))
			{
				shroomsWon = (int)val2["money2"];
			}
			resultReceived = true;
		}
		ShowResult();
		gameProcess = false;
	}

	/// <summary>
	/// Waits for both halves, the label animation and the server result, so it can be called from
	/// either callback in any order and acts only on the second.
	/// </summary>
	private void ShowResult()
	{
		if (!labelShown || !resultReceived)
		{
			return;
		}
		if (shroomsWon > 0)
		{
			shroomsBefore = World.GetCharacter().GetMoney2();
			World.PlayFx("sfx_synthesize");
			UISlider component = Colba.GetComponent<UISlider>();
			if (component != null)
			{
				TweenValue tweenValue = TweenValue.Begin(component.gameObject, 2.5f, 0f);
				tweenValue.from = component.sliderValue;
				tweenValue.callWhenFinished = "OnEndShroomAnimation";
				tweenValue.eventReceiver = base.gameObject;
				// Counts from 0 to shroomsWon over 2.5 s; each step calls OnChangeShroomWon, which
				// sets money2 to the saved balance plus the step value, so the final balance is
				// shroomsBefore + shroomsWon.
				TweenValueInt tweenValueInt = TweenValueInt.Begin(base.gameObject, 2.5f, 0, shroomsWon);
				tweenValueInt.target = base.transform;
				tweenValueInt.functionName = "OnChangeShroomWon";
			}
		}
		else
		{
			WrapWndParams val = new WrapWndParams(1657);
			val.Caption = Locale.GetText(1656);
			val.sound = EDialogSound.ui_neudacha;
			val.text = Locale.GetText(1657);
			val.Buttons = new ArrayList
			{
				EButton.Ok
			};
			val.NoticeId = "ib_gnome";
			val.Style = OnResultDialogClosed;
			DialogManager.ShowDialogWindowNGUI(val);
			int num = World.GetCharacter().GetInventory().GetEssenceCount();
			SetStartButtonEnabled(num > 0);
		}
	}

	private void OnChangeShroomWon(int val)
	{
		if (LabelShrooms != null)
		{
			LabelShrooms.text = "+" + val + "[i:i_shroo]";
		}
		World.GetCharacter().SetMoney2(shroomsBefore + val);
	}

	private void OnEndShroomAnimation()
	{
		if (World.UseDebugLog)
		{
			Debug.LogWarning("World.m_Char.LateUpdateUser()");
		}
		World.GetCharacter().allowUpdate = true;
		World.GetCharacter().LateUpdateUser();
		if (shroomsWon > 0)
		{
			WrapWndParams val = new WrapWndParams(1658);
			val.Caption = Locale.GetText(674);
			val.sound = EDialogSound.ui_uspeh;
			val.text = Locale.GetText(1658).Replace("&value", shroomsWon.ToString());
			val.Buttons = new ArrayList
			{
				EButton.Ok
			};
			val.NoticeId = "ib_gnome";
			val.Style = OnResultDialogClosed;
			DialogManager.ShowDialogWindowNGUI(val);
		}
		else
		{
			WrapWndParams val2 = new WrapWndParams(1657);
			val2.Caption = Locale.GetText(1656);
			val2.sound = EDialogSound.ui_neudacha;
			val2.text = Locale.GetText(1657);
			val2.Buttons = new ArrayList
			{
				EButton.Ok
			};
			val2.NoticeId = "ib_gnome";
			val2.Style = OnResultDialogClosed;
			DialogManager.ShowDialogWindowNGUI(val2);
		}
		int num = World.GetCharacter().GetInventory().GetEssenceCount();
		SetStartButtonEnabled(num > 0);
		gameOverMode = GameOverMode.invalid;
	}

	/// <summary>
	/// Returns true on every path. It marks the round finished and shows the essence message for
	/// the current count.
	/// </summary>
	private bool OnResultDialogClosed(object sender, EButton btn)
	{
		if (this == null || LabelNoEssence == null)
		{
			return true;
		}
		if (LabelGameOver != null)
		{
			UnityEngine.Object.Destroy(LabelGameOver);
		}
		gameProcess = false;
		int num = World.GetCharacter().GetInventory().GetEssenceCount();
		LabelNoEssence.gameObject.active = true;
		LabelNoEssence.GetComponent<UILabel>().LocaleID = ((num != 0) ? 1649 : 1619);
		return true;
	}

	/// <summary>
	/// Reads the grid as if age1 and age2 had swapped places, without moving either.
	/// </summary>
	private AlchemyGameElement GetElementAt(int x, int y, AlchemyGameElement age1, AlchemyGameElement age2)
	{
		if (x == age1.column && y == age1.row)
		{
			return age2;
		}
		if (x == age2.column && y == age2.row)
		{
			return age1;
		}
		return Grid[x, y];
	}

	/// <summary>
	/// Tests whether age2's kind, placed in age1's cell, forms three in a row within three cells of
	/// it, first along the row and then along the column. For kinds a,a,b,a with b at column 2 and
	/// age2 the a at column 3, columns 0, 1 and 2 read a,a,a and it returns true.
	/// </summary>
	private bool CheckElement(AlchemyGameElement age1, AlchemyGameElement age2)
	{
		int num = Mathf.Clamp(age1.column - 3, 0, Grid.GetUpperBound(0));
		int num2 = Mathf.Clamp(age1.column + 3, 0, Grid.GetUpperBound(0));
		int num3 = Mathf.Clamp(age1.row - 3, 0, Grid.GetUpperBound(0));
		int num4 = Mathf.Clamp(age1.row + 3, 0, Grid.GetUpperBound(0));
		int num5 = 0;
		for (int i = num; i <= num2; i++)
		{
			if (GetElementAt(i, age1.row, age1, age2) != null && GetElementAt(i, age1.row, age1, age2).itemKind == age2.itemKind)
			{
				num5++;
				if (num5 > 2)
				{
					return true;
				}
			}
			else
			{
				num5 = 0;
			}
		}
		num5 = 0;
		for (int j = num3; j <= num4; j++)
		{
			if (GetElementAt(age1.column, j, age1, age2) != null && GetElementAt(age1.column, j, age1, age2).itemKind == age2.itemKind)
			{
				num5++;
				if (num5 > 2)
				{
					return true;
				}
			}
			else
			{
				num5 = 0;
			}
		}
		return false;
	}

	/// <summary>
	/// Shows the button as disabled by turning its sprite and label grey and setting its collider
	/// to a trigger.
	/// </summary>
	private void SetStartButtonEnabled(bool _enable)
	{
		if (!(ButtonStart == null))
		{
			ButtonStart.GetComponentInChildren<UISlicedSprite>().color = ((!_enable) ? Color.grey : Color.white);
			ButtonStart.GetComponentInChildren<UILabel>().color = ((!_enable) ? Color.grey : Color.white);
			ButtonStart.GetComponent<BoxCollider>().isTrigger = !_enable;
		}
	}

	/// <summary>
	/// The statics and the character flag outlive this screen, so they are reset here, and the
	/// shared timer and looping sound are stopped.
	/// </summary>
	private void OnDestroy()
	{
		gameOverMode = GameOverMode.invalid;
		gameProcess = false;
		if (World.GetCharacter() != null)
		{
			World.GetCharacter().allowUpdate = true;
		}
		if (World.Instance != null)
		{
			World.Instance.TimerService.StopTimer(ETimer.alchemy_timer);
		}
		Del10Seconds();
		IsAlive = false;
	}

	/// <summary>
	/// When the app is paused mid-round, the result and move history are sent straight away over
	/// WWW, and the game leaves the screen instead of waiting for a queued reply.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (pause && gameProcess)
		{
			if (World.GetCharacter() != null)
			{
				World.GetCharacter().allowUpdate = true;
			}
			if (World.Instance != null)
			{
				World.Instance.TimerService.StopTimer(ETimer.alchemy_timer);
			}
			gameOverMode = GameOverMode.invalid;
			gameProcess = false;
			Del10Seconds();
			Packet packet = new AlchemyResultPacket(itemsWay);
			packet.Init();
			WWW wWW = new WWW(packet.GetUrl(), packet.GetForm());
			itemsWay = string.Empty;
			World.GoBackScreen();
			gameOverMode = GameOverMode.invalid;
		}
	}

	private static void MarkListChecked(List<AlchemyGameElement> gel)
	{
		gel.ForEach(MarkChecked);
	}

	private static int CompareByCountDescending(List<AlchemyGameElement> l1, List<AlchemyGameElement> l2)
	{
		return l2.Count.CompareTo(l1.Count);
	}

	private static void MarkChecked(AlchemyGameElement ge)
	{
		ge.isChecked = true;
	}
}
