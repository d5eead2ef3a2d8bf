/*
 * Runs a timed forge minigame screen: a grid of GameForgeElementHandler cells receives one
 * generated element at a time, and three or more matching neighbours in a row or column are
 * scheduled to merge into a recipe result. A start click checks the cost, then OnGetGameData sets
 * the timer, builds the grid, generates the first element, fills the shop labels and sets isGame.
 * Update counts the timer down while isGame holds, and every action handler returns early once it
 * is false. MoveToElement saves a one-step undo snapshot before each placement, and each player
 * action appends a short code to the moves string. Static helpers reach the active screen through
 * the shared instance field.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class GUIGameForgeHandler : BaseScreenHandler
{
	/// <summary>
	/// Ties an input element sprite to how many matching cells it needs and which sprite it
	/// becomes. For example, ell "a" and _result "b" give the recipe text "[i:a] + [i:a] + [i:a] =
	/// [i:b]". The text always shows three inputs, whatever minCount is.
	/// </summary>
	public class ForgeRecipe
	{
		public string element = string.Empty;
		/// <summary>
		/// CheckElement needs minCount - 1 matching neighbours in a line besides the placed cell,
		/// so the default of 3 means two neighbours.
		/// </summary>
		public int minCount = 3;
		public string result = string.Empty;
		public string recipe = string.Empty;
		public string sound = string.Empty;

		public ForgeRecipe(string ell, int _minCount, string _result, string _sound)
		{
			element = ell;
			minCount = _minCount;
			result = _result;
			sound = _sound;

			recipe = "[i:" + ell + "] + [i:" + ell + "] + [i:" + ell + "] = [i:" + _result + "]";
		}
	}

	/// <summary>
	/// Holds a single undo snapshot: the grid's sprite names indexed [x, y], with an empty string
	/// for an empty cell, plus the sprite that was in the game slot.
	/// </summary>
	public class GameForgeHistory
	{
		public List<string> newElementsList;
		public string[,] elements;
		public string currNewElement;
	}

	/// <summary>
	/// Keyed by element sprite name. GenerateNextElement draws its random element from these keys,
	/// and CheckElement ignores any placed sprite that is not a key.
	/// </summary>
	private Dictionary<string, ForgeRecipe> _forgeRecipes;
	public Dictionary<string, ForgeRecipe> forgeRecipes { get { return _forgeRecipes; } set { _forgeRecipes = value; } }

	public abstract EForgeGame forgeGame { get; }

	/// <summary>
	/// Set in Start, so the most recently started handler wins. MoveToElement and
	/// OnLockColliderClick act through it.
	/// </summary>
	public static GUIGameForgeHandler instance = null;
	
	public UISprite gameSlot;
	public Vector3 gameSlotPosition = Vector3.zero;
	public UISprite exGameSlot;
	public Vector3 exGameSlotPosition = Vector3.zero;
	public UILabel timerLabel;
	public UILabel formulaLabel;
	
	internal EForgeGameState gameState;
	public Transform[] windows;
	
	public Rect gameRect;
	public Transform elementsGroup;
	[SerializeField]
	public TutorPaneMinigame m_TutorPanelHandler;
	[SerializeField]
	public TutorPaneMinigame m_TutorPanelHandlerSmall;
	/// <summary>
	/// Indexed [x, y] (column, row) and sized from gameSize. It is rebuilt by InitGameData on every
	/// start.
	/// </summary>
	protected GameForgeElementHandler[,] elements;
	
	/// <summary>
	/// Cell width and height in local units, computed in InitGameData before any cell is created,
	/// because CreateGameElement uses them for position and collider size.
	/// </summary>
	private float w;
	private float h;
	public string m_AtlasName = "forge_atlas";
	
	/// <summary>
	/// Columns by rows. The components are cast to int wherever the grid is sized or indexed.
	/// </summary>
	public Vector2 gameSize = new Vector2 (3, 3);
	
	public UILabel labelExSlotCost;
	public UILabel labelUndoCost;
	public UILabel labelRemoveCost;
	public UILabel labelRes1Cost;
	public UILabel labelRes2Cost;
	public UILabel labelRes3Cost;
	public UISprite spriteRes1;
	public UISprite spriteRes2;
	public UISprite spriteRes3;
	
	public Transform buttonRes1;
	public Transform buttonRes2;
	public Transform buttonRes3;
	
	/// <summary>
	/// Uses left for each resource button. They are decremented per purchase and must be set before
	/// the game starts, because InitCostAndLeft reads them then.
	/// </summary>
	internal int Res1Count;
	internal int Res2Count;
	internal int Res3Count;
	
	internal int Res1Cost;
	internal int Res2Cost;
	internal int Res3Cost;
	
	public UILabel labelRes1Left;
	public UILabel labelRes2Left;
	public UILabel labelRes3Left;
	
	public ForgeExtraSlotHandler extraSlot;
	
	public ParticleEmitter emitterPipe1;
	public ParticleEmitter emitterPipe2;
	
	public Transform pipes;
	
	public Transform undoButton;
	
	/// <summary>
	/// Length of a round in seconds. It is copied into timer at start, and only timer counts down.
	/// </summary>
	public float timerGame = 0f;
	private float timer = 0f;
	public bool isGame = false;
	internal bool m_IsPause = false;
	
	/// <summary>
	/// Tint for clickable cells. EnableElement tints disabled cells half-transparent black instead.
	/// </summary>
	internal Color hilightColor = Color.white;
	internal float hilightAlpha = 0.65f;
	
	public Transform deletePanel;
	
	public List<string> newElementsList = new List<string>();
	
	/// <summary>
	/// A null value means there is nothing to undo. SaveState creates the snapshot and RestoreState
	/// clears it.
	/// </summary>
	private GameForgeHistory history = null;
	
	public ParticleSystem CreateParticleEffect;
	public bool isMyForge = false;
	
	public int gameCost = 1;
	/// <summary>
	/// Move log built by the Set* methods as ';'-terminated codes. For example, a put at (1,2)
	/// followed by an undo gives "p:1,2;u;".
	/// </summary>
	string moves = string.Empty;
	
	/// <summary>
	/// Shows the window for the current gameState (start, the enum's first value, unless set
	/// beforehand), hides the extra slot and delete panel, and greys out undo until the first
	/// placement.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		instance = this;
		
		SetWindowContent((int)gameState);
		
		TransformTools.SetActiveRecursively(extraSlot.element.gameObject, false);
		TransformTools.SetActiveRecursively(deletePanel.gameObject, false);
		
		SetUndoButtonEnable(false);
	}

	///////////////////////////////////////////////////////
	//
	// ON BACK
	//
	///////////////////////////////////////////////////////

	void OnBack()
	{
		// timer is zeroed only by the countdown, so after a game that ended on a full board it is
		// still above zero and leaving still asks for confirmation.
		if (timer > 0)
		{
			WrapWndParams dialog = new WrapWndParams((int)(isMyForge ? 2058 : 2057));
			dialog.NoticeId = isMyForge ? "ib_minion" : "ib_forge_smith";
			dialog.Caption = Locale.GetText(688);
			dialog.text = Locale.GetText(isMyForge ? 2058 : 2057);
			dialog.sound = EDialogSound.ui_message;
			dialog.Buttons = new ArrayList() { EButton.Yes, EButton.No };
			dialog.Style = new ButtonResultHandler(this.OnExitConfirmDialod);
			
			DialogManager.ShowDialogWindowNGUI(dialog);
		}
		else
		{
			World.GoBackScreen();
		}
	}
	
	/// <summary>
	/// Returns true for either button. Only Yes leaves the screen.
	/// </summary>
	private bool OnExitConfirmDialod(object sender, EButton btn)
	{
		if (btn == EButton.Yes)
			World.GoBackScreen();
		return true;
	}
	
	///////////////////////////////////////////////////////
	//
	// GENERIC FUNCTIONS
	//
	///////////////////////////////////////////////////////
	
	private void SetWindowContent(int id)
	{
		// Windows are indexed by EForgeGameState value: start 0, play 1, result 2.
		NGUITools.SetActiveTransform(windows, id);
	}

	public event EventHandler m_StartClicked;
	
	///////////////////////////////////////////////////////
	//
	// INIT GAME DATA
	//
	///////////////////////////////////////////////////////
	
	private void InitGameData()
	{
		// The static highlight and process lists are cleared so entries from an earlier round do
		// not carry over. Example: a gameRect width of 300 with gameSize.x of 3 gives w = 100.
		elements = new GameForgeElementHandler[(int)gameSize.x, (int)gameSize.y];
		GameForgeElementHandler.listHilightElements.Clear();
		GameForgeElementHandler.listProcessElements.Clear();
		
		w = gameRect.width / gameSize.x;
		h = gameRect.height / gameSize.y;
		
		// The loop counters are floats, and CreateGameElement casts them back to int for the
		// cell's x and y and its array slot.
		for (float i = 0; i < gameSize.y; i++)
		{
			for (float j = 0; j < gameSize.x; j++)
			{
				CreateGameElement(j, i);
			}
		}
	}
	
	internal void EnableElements(bool enable)
	{
		int x = elements.GetLength(0);
		int y = elements.GetLength(1);
		for (int i = 0; i < x; i++)
		{
			for (int j = 0; j < y; j++)
			{
				if (elements[i, j] != null)
					EnableElement(i, j, enable);
			}
		}
	}
	
	internal void EnableElement(int x, int y, bool en)
	{
		if (elements[x, y] != null)
		{
			elements[x, y].TweenHighlightColor(en ? hilightColor : new Color(0f, 0f, 0f, 0.5f));
			elements[x, y].IsEnableClick = en;
		}
	}
	
	/// <summary>
	/// Coordinates at or past the grid size are ignored instead of indexed.
	/// </summary>
	internal void HighLightElement(int x, int y, Color color)
	{
		int sx = elements.GetLength(0);
		int sy = elements.GetLength(1);
		if (x < sx && y < sy)
		{
		if (elements[x, y] != null)
			elements[x, y].TweenHighlightColor(color);
		}
	}
	
	private void CreateGameElement(float x, float y)
	{
		GameObject obj = new GameObject("element");
		obj.transform.parent = elementsGroup;
		// Centres the cell in its slot with y flipped, so row 0 is at the top. Example: gameRect.x
		// = 0, w = 100 and x = 1 give -400 + 50 + 100 = -250; gameRect.y = 0, h = 100 and y = 0
		// give 240 - 50 = 190.
		obj.transform.localPosition = new Vector3(-400f + gameRect.x + w / 2f + w * x, 240f - (gameRect.y + h / 2f + h * y), 0);
		obj.transform.localScale = Vector3.one;
		
		GameForgeElementHandler e = obj.AddComponent<GameForgeElementHandler>();
		e.boxCollider = NGUITools.AddWidgetCollider(obj);
		e.boxCollider.isTrigger = false;
		// The collider covers the whole cell, so a click anywhere in it reaches this element.
		e.boxCollider.size = new Vector3(w, h, 1);
		e.x = (int)x;
		e.y = (int)y;

		e.hilightSprite = NGUITools.AddWidget<UISlicedSprite>(obj);
		e.hilightSprite.AutoPixelPerfect = true;
		UIBaseAtlas atlas = UIBaseAtlas.GetAtlasFromCache(m_AtlasName);
		// When the atlas is not in the cache, only its name is stored on the sprite.
		if(atlas == null)
		{
			e.hilightSprite.mAtlasName = m_AtlasName;
		}
		else
		{
			e.hilightSprite.atlas = atlas;
		}
		e.hilightSprite.spriteName = "white";
		e.hilightSprite.color = hilightColor;
		e.hilightSprite.alpha = 0;
		e.hilightSprite.depth = -2;
		// The highlight is 18 units smaller than the cell on each axis and starts at alpha 0, so
		// it stays invisible until a colour tween raises it.
		e.hilightSprite.transform.localScale = new Vector3(w - 18, h - 18, 1);
		
		elements[(int)x, (int)y] = e;
	}
	
	public void GenerateNextElement()
	{
		// The int overload of Random.Range excludes the upper bound, so index falls in 0..Count-1.
		// With an empty recipe dictionary, arr[index] throws.
		int index = UnityEngine.Random.Range(0, forgeRecipes.Count);
		
		string[] arr = new string[forgeRecipes.Count];
		forgeRecipes.Keys.CopyTo(arr, 0);
		GenerateNewElement(arr[index]);
		
		formulaLabel.text = forgeRecipes[arr[index]].recipe;
	}
	
	public void GenerateNewElement(string spriteName)
	{
		// Creates a new sprite object at gameSlotPosition and points gameSlot at it. Later
		// placements and undo act on this reference.
		GameObject obj = new GameObject("resource");
		obj.transform.parent = elementsGroup;
		obj.transform.localPosition = gameSlotPosition;
		obj.transform.localScale = Vector3.one;
		
		UISprite e = obj.AddComponent<UISprite>();
		
		e.AutoPixelPerfect = true;
		UIBaseAtlas atlas = UIBaseAtlas.GetAtlasFromCache(m_AtlasName);
		if(atlas == null)
		{
			e.mAtlasName = m_AtlasName;
		}
		else
		{
			e.atlas = atlas;
		}
		e.spriteName = spriteName;
		e.MakePixelPerfect();
		
		gameSlot = e;
	}
	
	private void OnStartClick()
	{
		// The start cost is checked against GetMoneyTwo(). The Cave and Back buttons of this dialog have
		// no result handler here.
		if (gameCost > World.GetCharacter().GetMoneyTwo())
		{
			WrapWndParams dialog = new WrapWndParams(2056);
			dialog.NoticeId = "ib_forge_smith_angry";
			dialog.Caption = Locale.GetText(699);
			dialog.text = Locale.GetText(2056);
			dialog.sound = EDialogSound.ui_negative;
			dialog.Buttons = new ArrayList() { EButton.Cave, EButton.Back };
			DialogManager.ShowDialogWindowNGUI(dialog);
		}
		else
		{
			// Setup runs before m_StartClicked is raised, and the event is raised with a null
			// sender and null args.
			OnGetGameData(null, null);
			
			if (m_StartClicked != null)
			{
				m_StartClicked(null, null);
			}
		}
	}
	
	private void OnGetGameData(object sender, EventArgs e)
	{
		// isGame is set last, inside OnStartGame, so Update and the click handlers do nothing
		// until the grid, the first element and the labels exist.
		timer = timerGame;
		
		gameState = EForgeGameState.play;
		SetWindowContent((int)gameState);
		
		InitGameData();
		GenerateNextElement();
		
		InitCostAndLeftValues();
		
		OnStartGame();
	}
	
	private void InitCostAndLeftValues()
	{
		// These three costs are shown as a fixed 1, independent of gameCost.
		labelExSlotCost.text = Locale.GetText(2019).Replace("&value", "1");
		labelUndoCost.text = Locale.GetText(2019).Replace("&value", "1");
		labelRemoveCost.text = Locale.GetText(2019).Replace("&value", "1");
		
		InitCostAndLeft(labelRes1Cost, labelRes1Left, Res1Cost, Res1Count, buttonRes1);
		InitCostAndLeft(labelRes2Cost, labelRes2Left, Res2Cost, Res2Count, buttonRes2);
		InitCostAndLeft(labelRes3Cost, labelRes3Left, Res3Cost, Res3Count, buttonRes3);
	}
	
	private void InitCostAndLeft(UILabel lblCost, UILabel lblLeft, int cost, int left, Transform button)
	{
		lblCost.text = Locale.GetText(2019).Replace("&value", cost.ToString());
		lblLeft.text = Locale.GetText(2034).Replace("&value", left.ToString());
		
		// A button is disabled when its cost exceeds GetMoneyTwo() or none are left. Nothing here turns it
		// back on.
		if (cost > World.GetCharacter().GetMoneyTwo() || left == 0)
		{
			button.GetComponent<UIButton>().SetEnable(false);
			button.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().spriteName = "forge_but_res_dis";
			button.FindChild("Icon").GetComponent<UISprite>().color = Color.gray;
		}
	}
	
	public void SetPut(int x, int y)
	{
		// Also logs the whole log string on every placement.
		moves = moves + "p" + ":" + x + "," + y + ";";
		Debug.LogWarning("MOVES = " + moves);
	}
	
	public void SetDelete(int x, int y)
	{
		moves = moves + "d" + ":" + x + "," + y + ";";
	}
	
	public void SetReplace(int resID)
	{
		moves = moves + "r" + ":" + resID + ";";
	}
	
	public void SetUndo()
	{
		moves = moves + "u" + ";";
	}
	
	public void SetOpenExtraSlot()
	{
		moves = moves + "o" + ";";
	}
	
	public void PutToExtraSlot()
	{
		moves = moves + "s" + ";";
	}

	///////////////////////////////////////////////////////
	//
	// ON EXTRA SLOT CLICK
	//
	///////////////////////////////////////////////////////
	
	private void OnExtraSlotClick(GameObject sender)
	{
		if (!isGame) return;
		
		// Opening the slot greys the button and makes its collider a trigger, and the pocket
		// element is shown.
		if (!extraSlot.pocketActivated)
		{
			sender.GetComponent<UISprite>().spriteName = "forge_but_slot_dis";
			sender.GetComponent<BoxCollider>().isTrigger = true;
			
			extraSlot.ActivatePocketSprite();
			
			SetOpenExtraSlot();
			
			TransformTools.SetActiveRecursively(extraSlot.element.gameObject, true);
		}
	}

	///////////////////////////////////////////////////////
	//
	// ON UNDO CLICK
	//
	///////////////////////////////////////////////////////
	
	private void OnUndoClick()
	{
		if (!isGame) return;
		// The "u" code is logged even when RestoreState finds no snapshot and does nothing.
		SetUndo();
		RestoreState();
	}

	///////////////////////////////////////////////////////
	//
	// ON REMOVE CLICK
	//
	///////////////////////////////////////////////////////
	
	private void OnRemoveClick()
	{
		if (!isGame) return;
		TransformTools.SetActiveRecursively(deletePanel.gameObject, true);
	}

	///////////////////////////////////////////////////////
	//
	// ON SHOP INFO POPUP CLICK
	//
	///////////////////////////////////////////////////////
	
	private void OnExtraSlotInfoClick(GameObject sender)
	{
		ShopPopup(2014, labelExSlotCost);
	}
	
	private void OnUndoInfoClick(GameObject sender)
	{
		ShopPopup(2016, labelUndoCost);
	}
	
	private void OnRemoveInfoClick(GameObject sender)
	{
		ShopPopup(2018, labelRemoveCost);
	}
	
	private void ShopPopup(int localeID, UILabel lbl)
	{
		GameObject obj = new GameObject("popup");
		obj.transform.parent = this.transform;
		obj.transform.position = lbl.transform.position;
		obj.transform.localScale = Vector3.one;
		SlotMashinePopup popup = obj.AddComponent<SlotMashinePopup>();
		popup.InitEx(Locale.GetText(localeID), 60f);
	}
	
	private void OnRes1Click(GameObject sender)
	{
		if (!isGame) return;
		// Uses a strict <, so when Res1Cost equals GetMoneyTwo() the purchase is refused, while
		// InitCostAndLeft keeps the button enabled in that case.
		if (Res1Count > 0 && Res1Cost < World.GetCharacter().GetMoneyTwo())
		{
			Res1Count--;
			SetReplace(1);
			// The slot takes the sprite of the clicked button's Icon child. InitCostAndLeft below
			// then refreshes the labels and disables the button once it reaches zero.
			ReplaseCurrElement(sender.transform.FindChild("Icon").GetComponent<UISprite>().spriteName);
		}
		
		InitCostAndLeft(labelRes1Cost, labelRes1Left, Res1Cost, Res1Count, sender.transform);
	}
	
	private void OnRes2Click(GameObject sender)
	{
		if (!isGame) return;
		if (Res2Count > 0 && Res2Cost < World.GetCharacter().GetMoneyTwo())
		{
			Res2Count--;
			SetReplace(2);
			ReplaseCurrElement(sender.transform.FindChild("Icon").GetComponent<UISprite>().spriteName);
		}
		
		InitCostAndLeft(labelRes2Cost, labelRes2Left, Res2Cost, Res2Count, sender.transform);
	}
	
	private void OnRes3Click(GameObject sender)
	{
		if (!isGame) return;
		if (Res3Count > 0 && Res3Cost < World.GetCharacter().GetMoneyTwo())
		{
			Res3Count--;
			SetReplace(3);
			ReplaseCurrElement(sender.transform.FindChild("Icon").GetComponent<UISprite>().spriteName);
		}
		
		InitCostAndLeft(labelRes3Cost, labelRes3Left, Res3Cost, Res3Count, sender.transform);
	}
	
	private void ReplaseCurrElement(string spriteName)
	{
		gameSlot.spriteName = spriteName;
		gameSlot.MakePixelPerfect();
	}

	///////////////////////////////////////////////////////
	//
	// ON COLLIDER CLICK
	//
	///////////////////////////////////////////////////////
	
	private void OnLockColliderClick()
	{
		// The panel is hidden first. The ray is cast from the mouse position, and the break means
		// at most one occupied cell is deleted and logged per click. Empty cells are skipped.
		TransformTools.SetActiveRecursively(deletePanel.gameObject, false);

		Ray mRay = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] hits = Physics.RaycastAll(mRay, 100000f);
		for (int i = 0; i < hits.Length; i++)
		{
			GameForgeElementHandler ell = hits[i].transform.GetComponent<GameForgeElementHandler>();
			if (ell != null)
			{
				if (instance.isGame && ell.sprite != null)
				{
					SetDelete(ell.x, ell.y);
					ell.Delete();
					break;
				}
			}
		}
		
		if (World.UseDebugLog) UnityEngine.Debug.LogWarning("@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
	}
	
	///////////////////////////////////////////////////////
	//
	// ELEMENT HANDLERS
	//
	///////////////////////////////////////////////////////
	
	public static void MoveToElement(GameForgeElementHandler element)
	{
		// The snapshot is taken before the cell is marked as in process, so undo returns to the
		// board as it was before this placement. The slot sprite then tweens to the cell over 0.3
		// s, and the cell receives OnEndTweenPosition.
		if (instance != null && instance.gameSlot != null)
		{
			instance.SaveState();
			element.AddToProcess();
			
			TweenPosition tw = TweenPosition.Begin(instance.gameSlot.gameObject, 0.3f, element.transform.localPosition);
			tw.eventReceiver = element.gameObject;
			tw.callWhenFinished = "OnEndTweenPosition";
		}
	}
	
	/// <summary>
	/// Walks outward from the placed cell in each of the four directions and stops at the first
	/// empty or different cell, collecting horizontal and vertical runs separately. Example with
	/// minCount 3: two matches to the right and one above give horList 2, which qualifies, and
	/// verList 1, which does not, so the two row neighbours merge. Sprites that are not recipe keys
	/// return before the game-over check.
	/// </summary>
	public void CheckElement(GameForgeElementHandler element)
	{
		string spriteName = element.sprite.spriteName;
		
		if (!forgeRecipes.ContainsKey(spriteName)) return;
		
		ForgeRecipe recipe = forgeRecipes[spriteName];
		
		List<GameForgeElementHandler> horList = new List<GameForgeElementHandler>();
		
		for (int i = element.x + 1; i < gameSize.x; i++)
		{
			if (elements[i, element.y].sprite != null && elements[i, element.y].sprite.spriteName == spriteName)
			{
				horList.Add(elements[i, element.y]);
			}
			else break;
		}
		
		for (int i = element.x - 1; i >= 0; i--)
		{
			if (elements[i, element.y].sprite != null && elements[i, element.y].sprite.spriteName == spriteName)
			{
				horList.Add(elements[i, element.y]);
			}
			else break;
		}
		
		List<GameForgeElementHandler> verList = new List<GameForgeElementHandler>();
		
		for (int i = element.y + 1; i < gameSize.y; i++)
		{
			if (elements[element.x, i].sprite != null && elements[element.x, i].sprite.spriteName == spriteName)
			{
				verList.Add(elements[element.x, i]);
			}
			else break;
		}
		
		for (int i = element.y - 1; i >= 0; i--)
		{
			if (elements[element.x, i].sprite != null && elements[element.x, i].sprite.spriteName == spriteName)
			{
				verList.Add(elements[element.x, i]);
			}
			else break;
		}
		
		List<GameForgeElementHandler> selectedList = new List<GameForgeElementHandler>();
		
		if (horList.Count >= recipe.minCount - 1)
		{
			selectedList.AddRange(horList);
		}
		
		if (verList.Count >= recipe.minCount - 1)
		{
			selectedList.AddRange(verList);
		}
		
		// Each list added already holds at least minCount - 1 cells, so this passes whenever
		// either run qualified. With a minCount of 1 or less, empty runs also qualify.
		if (selectedList.Count >= recipe.minCount - 1)
		{
			selectedList.ForEach(ell =>
			{
				ell.AddToProcess();
				
				// Each neighbour's sprite slides to the placed cell over 0.3 s and reports
				// OnEndUnion. The main cell's 0.4 s tween to its own position finishes after the
				// neighbour tweens, then OnEndUnionMain handles the pending result sprite and
				// sound.
				TweenPosition tweener = TweenPosition.Begin(ell.sprite.gameObject, 0.3f,  element.transform.localPosition);
				tweener.from = ell.transform.localPosition;
				tweener.eventReceiver = ell.gameObject;
				tweener.callWhenFinished = "OnEndUnion";
			});
			
			element.AddToProcess();
			element.pendingFxName = recipe.sound;
			TweenPosition tw = TweenPosition.Begin(element.gameObject, 0.4f, element.transform.localPosition);
			element.pendingSpriteName = recipe.result;
			tw.eventReceiver = element.gameObject;
			tw.callWhenFinished = "OnEndUnionMain";
		}
		else
		{
			CheckIsGameOwer();
		}
	}
	
	/// <summary>
	/// The break leaves only the inner loop, but the result is the same. A full board only clears
	/// isGame: unlike GameOver, this method does not call OnFinishGame.
	/// </summary>
	private void CheckIsGameOwer()
	{
		bool isFull = true;
		
		for (int y = 0; y < gameSize.y; y++)
		{
			for (int x = 0; x < gameSize.x; x++)
			{
				if (elements[x, y].sprite == null)
				{
					isFull = false;
					break;
				}
			}
		}
		
		if (isFull)
		{
			isGame = false;
			
			if (World.UseDebugLog) Debug.LogWarning("################ GAME OVER ##################");
		}
	}

	///////////////////////////////////////////////////////
	//
	// UPDATE
	//
	///////////////////////////////////////////////////////

	void Update()
	{
		if (m_IsPause) return;

		if (isGame)
		{
			timer -= Time.deltaTime;
			
			// The timer is clamped at 0 so the label never shows a negative time. GameOver ends
			// the game, so it runs once.
			if (timer <= 0)
			{
				timer = 0;
				GameOver();
			}
			
			// Formats the time as mm:ss, so 75.4 s shows "01:15". It turns red at 10 seconds or
			// less.
			TimeSpan span = TimeSpan.FromSeconds(timer);
			timerLabel.text = span.Minutes.ToString().PadLeft(2, '0') + ":" + span.Seconds.ToString().PadLeft(2, '0');
			timerLabel.color = span.TotalSeconds <= 10 ? Color.red : Color.white;
		}
	}

	///////////////////////////////////////////////////////
	//
	// GAME START
	//
	///////////////////////////////////////////////////////
	
	private void OnStartGame()
	{
		PipesEnable(true);
		SmokeEnable(true);
		isGame = true;
	}

	///////////////////////////////////////////////////////
	//
	// GAME FINISH
	//
	///////////////////////////////////////////////////////
	
	private void OnFinishGame()
	{
		PipesEnable(false);
		SmokeEnable(false);
	}
	
	private void GameOver()
	{
		isGame = false;
		OnFinishGame();
	}
	
	///////////////////////////////////////////////////////
	//
	// LAP EFFECTS
	//
	///////////////////////////////////////////////////////

	private void PipesEnable(bool _enable)
	{
		if(pipes != null)
		{
			// Only the first TweenPosition and the first TweenRotation found under pipes are
			// toggled.
			TweenPosition tweenPosition = pipes.GetComponentInChildren<TweenPosition>();
			if(tweenPosition != null)
			{
				tweenPosition.enabled = _enable;
			}

			TweenRotation tweenRotation = pipes.GetComponentInChildren<TweenRotation>();
			if(tweenRotation != null)
			{
				tweenRotation.enabled = _enable;
			}
		}
	}

	private void SmokeEnable(bool _enable)
	{
		if(emitterPipe1 != null)
		{
			emitterPipe1.enabled = _enable;
			emitterPipe1.emit = _enable;
		}
		if(emitterPipe2 != null)
		{
			// Only the second emitter's enabled flag is set here. Its emit flag is flipped by
			// OnPipe2 on each call.
			emitterPipe2.enabled = _enable;
		}
	}
	
	private void OnPipe2(TweenPosition tweener)
	{
		if(emitterPipe2 != null)
		{
			emitterPipe2.emit = !emitterPipe2.emit;
		}
	}

	///////////////////////////////////////////////////////
	//
	// UTILITES
	//
	///////////////////////////////////////////////////////
	
	private void SetUndoButtonEnable(bool _enable)
	{
		if (undoButton == null)
			return;
		// The button is disabled by making its collider a trigger and tinting it gray, and enabled
		// by reversing both.
		undoButton.GetComponent<BoxCollider>().isTrigger = !_enable;
		undoButton.GetComponent<UISprite>().color = _enable ? Color.white : Color.gray;
	}
	
	private void SaveState()
	{
		// Only one snapshot exists, and each call overwrites it, so undo reaches back a single
		// move.
		if (history == null) history = new GameForgeHistory();
		
		history.newElementsList = new List<string>();
		newElementsList.ForEach(s => { history.newElementsList.Add(s); });
		
		history.elements = new string[(int)gameSize.x, (int)gameSize.y];
		
		history.currNewElement = gameSlot.spriteName;
		
		for (int x = 0; x < gameSize.x; x++)
		{
			for (int y = 0; y < gameSize.y; y++)
			{
				GameForgeElementHandler element = elements[x, y];
				
				history.elements[x, y] = element.sprite == null ? string.Empty : element.sprite.spriteName;
			}
		}

		SetUndoButtonEnable(true);
	}
	
	/// <summary>
	/// Each cell is matched against the snapshot: missing sprites are created and extra ones
	/// deleted. A cell holding a different non-empty sprite matches no branch and is left as is.
	/// Afterwards the slot sprite is restored and the snapshot dropped, so undo works once per
	/// save.
	/// </summary>
	private void RestoreState()
	{
		if (history == null)
			return;
		
		for (int x = 0; x < gameSize.x; x++)
		{
			for (int y = 0; y < gameSize.y; y++)
			{
				string histElement = history.elements[x, y];
				GameForgeElementHandler currElement = elements[x, y];
				
				if (currElement.sprite == null && string.IsNullOrEmpty(histElement))
				{
					continue;
				}
				else if (currElement.sprite != null && currElement.sprite.spriteName == histElement)
				{
					continue;
				}
				else if ((currElement.sprite == null && !string.IsNullOrEmpty(histElement)))
				{
					currElement.Create(histElement);
				}
				else if (currElement.sprite != null && string.IsNullOrEmpty(histElement))
				{
					currElement.Delete();
				}
			}
		}
		
		gameSlot.spriteName = history.currNewElement;
		gameSlot.MakePixelPerfect();
		
		history = null;

		SetUndoButtonEnable(false);
	}
	
	private void ShootParticleOnCreateElement(Vector3 pos)
	{
		if (CreateParticleEffect != null)
		{
			CreateParticleEffect.transform.localPosition = pos;
			// Emits a burst of 100 particles at the given local position.
			CreateParticleEffect.Emit(100);
		}
	}
	
	private
	enum EMoveType : int
	{
		put,
		delete,
		replace,
		undo,
		extraslot
	}
	
	
	
	/// <summary>
	/// The values double as indexes into windows through SetWindowContent.
	/// </summary>
	public
	enum EForgeGameState : int
	{
		start, play, result
	}
}
