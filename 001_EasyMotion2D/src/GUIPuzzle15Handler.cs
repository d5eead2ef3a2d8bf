/*
 * Runs a sliding-tile minigame. InitGame cuts the background texture into a grid of sprites
 * through an atlas built at runtime, and makes one element per cell. It then places each element
 * from a layout array, where 0 leaves a cell empty and k puts the element with Index k there. The
 * static helpers let the elements ask for the target of a slide and record each step as a letter
 * in moves. CheckWin compares every placed element's pos with its posInArray; on a win it fades in
 * the hidden last tile and sends moves to the server. The board and moves persist in PlayerPrefs,
 * and InitGame must run before RestartGame, because RestartGame reuses puzzlesList.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

[ExecuteInEditMode]
public class GUIPuzzle15Handler : GUIQusetGameBase {
	public static GUIPuzzle15Handler instance = null;
	public Texture texture;

	public UISlicedSprite bgWhite;
	public UITiledSprite bgPuzzles;
	public Rect puzzleRect = new Rect(0, 0, 800, 480);

	// Columns and rows of the grid.
	internal Vector2 puzzleSize;
	internal float cellWidth;
	internal float cellHeight;
	UIBaseAtlas atlas;

	/// <summary>
	/// Indexed [x, y]. A null entry is the empty slot that tiles slide into.
	/// </summary>
	internal GUIPuzzle15ElementHandler[,] puzzles;
	/// <summary>
	/// Filled in row-major creation order, so slot k - 1 holds the element whose Index is k; layout
	/// values look elements up here.
	/// </summary>
	List<GUIPuzzle15ElementHandler> puzzlesList = new List<GUIPuzzle15ElementHandler>();
	GUIPuzzle15ElementHandler lastElement;

	/// <summary>
	/// One letter per single-cell step, appended by AddToHits and sent as the game result.
	/// </summary>
	string moves = String.Empty;

	[SerializeField]
	private TutorPaneMinigame m_Tutor = null;

	public GUIPuzzle15Handler() {
		puzzleSize = new Vector2(4f, 4f);
	}

	public override EQuestGame questGame {
		get {
			return EQuestGame.jigsaw_shuffle;

		}
	}
	void Awake() {
		instance = this;
		canplay = true;
		Destroy (revardIcon);
	}
	void OnDestroy() {
		if(atlas != null)
			Destroy(atlas.gameObject);
		instance = null;
	}

	internal void RestoreGame() {
		// Takes the texture first, because RestoreGameState ends in InitGame, which builds the
		// atlas material from it.
		texture = questHandler.bgTexture.material.mainTexture;
		RestoreGameState();
	}

	protected override void RestartGame() {
		ClearState();
		moves = string.Empty;
		// Only repositions the elements already in puzzlesList; InitGame does not run again. Cells
		// whose value is 0 stay null.
		var swaps = GetPuzzleArray(questMiniGame.grid);

		puzzles = new GUIPuzzle15ElementHandler[(int)puzzleSize.x, (int)puzzleSize.y];

		for(int y = 0; y < puzzleSize.y; y++)
			for(int x = 0; x < puzzleSize.x; x++) {
				int ind = swaps[x,y];
				if(ind > 0) {
					puzzles[x,y] = puzzlesList[ind - 1];
					puzzles[x,y].posInArray = new Vector2(x,y);
				}
			}
		ShowPuzzles();

		if(questMiniGame.gameWithTimer) {
			timer = questMiniGame.minigame_duration;
			timer = CheckTimer(timer);
			World.Instance.TimerService.SetTimer(ETimer.minigame_timer, timer, timer, null);
			timerEnable = true;
		}

		canplay = true;
		game = true;
		SaveGameState();
	}

	internal void Init() {
		if(questMiniGame.gameWithTimer) {
			timer = questMiniGame.minigame_duration;
			timer = CheckTimer(timer);
			World.Instance.TimerService.SetTimer(ETimer.minigame_timer, timer, timer, null);
			timerEnable = true;
		}
		texture = questHandler.bgTexture.material.mainTexture;
		InitGame(GetPuzzleArray(questMiniGame.grid));
	}

	private void InitGame(int[,] swaps) {
		// A null layout closes the game and stops here, before anything is built.
		if(swaps == null)
			CloseGame();
		if(swaps == null)
			return;
		
		puzzleSize.x = swaps.GetUpperBound(0) + 1;
		puzzleSize.y = swaps.GetUpperBound(1) + 1;

		// The rect is in pixels of an 800x480 space with its origin at the top left; the sprite
		// outers and the position formulas below both use it.
		puzzleRect = GUIQuestGameSelectorHandler.CalculatePuzzleRect(puzzleSize);
		
		var atlasGo = new GameObject("PuzzleAtlas");
		
		atlas = atlasGo.AddComponent<UIAtlas>();
		Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
		mat.mainTexture = texture;
		atlas.spriteMaterial = mat;
		atlas.coordinates = UIBaseAtlas.Coordinates.Pixels;

		// Example: an 800x480 rect on a 4x4 grid gives cells of 200x120, so the sprite made at
		// x=1, y=1 is "spr006" with outer (rect.x+200, rect.y+120, 200, 120).
		cellWidth = puzzleRect.width / puzzleSize.x;
		cellHeight = puzzleRect.height / puzzleSize.y;

		puzzles = new GUIPuzzle15ElementHandler[(int)puzzleSize.x, (int)puzzleSize.y];

		int k = 1;
		for(int y = 0; y < puzzleSize.y; y++) {
			for(int x = 0; x < puzzleSize.x; x++) {
				var sprite = new UIBaseAtlas.Sprite();
				sprite.name = "spr" + k.ToString().PadLeft(3, '0');
				sprite.outer = new Rect(puzzleRect.x + cellWidth * x, puzzleRect.y + cellHeight * y, cellWidth, cellHeight);
				atlas.spriteList.Add(sprite);
				puzzlesList.Add(CreatePuzzleElement(x, y, sprite.name, k));
				k++;
			}
		}

		// An index is 1-based because 0 marks the empty cell. Elements whose index is not in the
		// layout keep no grid slot.
		for(int y = 0; y < puzzleSize.y; y++)
			for(int x = 0; x < puzzleSize.x; x++) {
				int ind = swaps[x,y];
				if(ind > 0) {
					puzzles[x,y] = puzzlesList[ind - 1];
					puzzles[x,y].posInArray = new Vector2(x,y);
				}
			}

		ShowPuzzles();
		SaveGameState();

		// The tutorial is shown only while its part is still pending. The two directions are one
		// cell width to each side.
		var tutorPassed = World.ActiveAction.IsPartPending("MINIGAME_15");
		TransformTools.SetActiveRecursively(m_Tutor.gameObject, tutorPassed);
		Vector3 leftDir = new Vector3(cellWidth, 0f, 0f);
		Vector3 rightDir = new Vector3(-cellWidth, 0f, 0f);
		m_Tutor.Init(true, 2076, TutorialFlags.MINIGAME_15, false, OnClickTutor15, true, 
		             rightDir, leftDir);
	}

	private void OnClickTutor15(object sender, EventArgs e)
	{
		TransformTools.SetActiveRecursively(m_Tutor.gameObject, false);
	}

	private GUIPuzzle15ElementHandler CreatePuzzleElement(int x, int y, string spriteName, int index) {
		var element = new GameObject(spriteName);
		element.transform.parent = transform;
		element.transform.localPosition = Vector3.zero;
		element.transform.localScale = Vector3.one;
		
		var sprite = NGUITools.AddWidget<UISprite>(element);
		sprite.gameObject.isStatic = true;
		sprite.pivot = UIWidget.Pivot.Center;
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		// Two pixels less than the cell leaves a one-pixel gap on each side; CheckWin later
		// restores full size.
		sprite.transform.localScale = new Vector3(cellWidth - 2, cellHeight - 2, 1f);

		var label = NGUITools.AddWidget<UILabel>(element);
		label.gameObject.isStatic = true;
		label.font = World.GetFontComponent();
		label.effectStyle = UIBaseLabel.Effect.Shadow;
		label.pivot = UIWidget.Pivot.TopLeft;

		label.transform.localScale = new Vector3(18, 18, 0f);
		// Pins the number label near the tile's top-left corner, slightly in front (z = -1).
		label.transform.localPosition = new Vector3(-(cellWidth - 6) * 0.5f, (cellHeight - 4) * 0.5f, -1f);
		label.text = index.ToString();
		
		NGUITools.AddWidgetCollider(element).isTrigger = false;
		var puzzle15 = element.AddComponent<GUIPuzzle15ElementHandler>() as GUIPuzzle15ElementHandler;
		puzzle15.Index    = index;
		puzzle15.sprite   = sprite;
		puzzle15.pos      = new Vector2(x, y);

		// The bottom-right element is made full size, transparent, with a trigger collider, and
		// inactive. CheckWin reactivates it and SetAlpha fades it in.
		if(y == puzzleSize.y - 1 && x == puzzleSize.x - 1) {
			lastElement = puzzle15;

			sprite.transform.localScale = new Vector3(cellWidth, cellHeight, 1f);
			sprite.gameObject.isStatic = false;

			lastElement.transform.localPosition = new Vector3(-400 + puzzleRect.x + cellWidth / 2 + cellWidth * x, 240 - (puzzleRect.y + cellHeight / 2 + cellHeight * y), 0f);
			((BoxCollider)lastElement.transform.GetComponent<BoxCollider>()).isTrigger = true;

			lastElement.sprite.alpha = 0;
			TransformTools.SetActiveRecursively(lastElement.gameObject, false);
			return lastElement;
		}

		return puzzle15; 
	}
	
	private void ShowPuzzles() {
		bgPuzzles.transform.localScale = new Vector3(puzzleRect.width, puzzleRect.height, 0f);
		// Maps the rect's top-left pixel corner to centred coordinates with y pointing up, which
		// is why it uses -400 and 240 - y. At z 5 the backdrop sits behind the tiles.
		bgPuzzles.transform.localPosition = new Vector3(-400 + puzzleRect.x, 240 - puzzleRect.y, 5f);

		// Only these quest ids get the white backing, placed between the backdrop and the tiles.
		if(World.CurrentQuest != null) {
			if(World.CurrentQuest.id == 15 || World.CurrentQuest.id == 5 || World.CurrentQuest.id == 8) {
				bgWhite.transform.localScale = new Vector3(puzzleRect.width, puzzleRect.height, 0f);
				bgWhite.transform.localPosition = new Vector3(-400 + puzzleRect.x, 240 - puzzleRect.y, 4.5f);
			}
		}

		for(int y = 0; y < puzzleSize.y; y++)
			for(int x = 0; x < puzzleSize.x; x++) {
				if(puzzles[x, y] != null) {
					var puzzle = puzzles[x, y];
					puzzle.transform.localPosition = new Vector3(-400 + puzzleRect.x + cellWidth / 2 + cellWidth * x, 240 - (puzzleRect.y + cellHeight / 2 + cellHeight * y), 0f);
				}
			}
	}

	/// <summary>
	/// Gives the cell centre in the same centred space. Example: rect at (0,0) with 200x120 cells
	/// maps (0,0) to (-300, 180, 0).
	/// </summary>
	public static Vector3 GetPositionByPos(Vector2 pos) {
		return new Vector3(-400 + instance.puzzleRect.x + instance.cellWidth / 2 + instance.cellWidth * pos.x, 240 - (instance.puzzleRect.y + instance.cellHeight / 2 + instance.cellHeight * pos.y), 0f);
	}

	/// <summary>
	/// Checks right, down, left, then up, and returns the centre of the first empty neighbour. With
	/// no empty neighbour the tile keeps its own position.
	/// </summary>
	public static Vector3 GetPositionToMove(Vector2 pos) {
		if(pos.x < instance.puzzles.GetUpperBound(0) && instance.puzzles[(int)pos.x + 1, (int)pos.y] == null)
			return GetPositionByPos(new Vector2((int)pos.x + 1, (int)pos.y));
		if(pos.y < instance.puzzles.GetUpperBound(1) && instance.puzzles[(int)pos.x, (int)pos.y + 1] == null)
			return GetPositionByPos(new Vector2((int)pos.x, (int)pos.y + 1));
		if(pos.x > 0 && instance.puzzles[(int)pos.x - 1, (int)pos.y] == null)
			return GetPositionByPos(new Vector2((int)pos.x - 1, (int)pos.y));
		if(pos.y > 0 && instance.puzzles[(int)pos.x, (int)pos.y - 1] == null)
			return GetPositionByPos(new Vector2((int)pos.x, (int)pos.y - 1));

		return GetPositionByPos(pos);
	}

	/// <summary>
	/// Scans from pos toward the edge in each direction in turn: left, right, up, down. At the
	/// first null it returns the centre one cell from pos toward it, and the group then holds the
	/// tiles from pos up to that gap. The group is cleared before each direction.
	/// </summary>
	public static Vector3 GetPositionToMove(Vector2 pos, ref List<GUIPuzzle15ElementHandler> puzzleMoveGroup) {
		puzzleMoveGroup.Clear();
		for(int i = (int)pos.x; i >= 0; i--) {
			if(instance.puzzles[i, (int)pos.y] == null)
				return GetPositionByPos(new Vector2((int)pos.x - 1, (int)pos.y));
			puzzleMoveGroup.Add(instance.puzzles[i, (int)pos.y]);
		}

		puzzleMoveGroup.Clear();
		for(int i = (int)pos.x; i <= instance.puzzles.GetUpperBound(0); i++) {
			if(instance.puzzles[i, (int)pos.y] == null)
				return GetPositionByPos(new Vector2((int)pos.x + 1, (int)pos.y));
			puzzleMoveGroup.Add(instance.puzzles[i, (int)pos.y]);
		}

		puzzleMoveGroup.Clear();
		for(int i = (int)pos.y; i >= 0; i--) {
			if(instance.puzzles[(int)pos.x, i] == null)
				return GetPositionByPos(new Vector2((int)pos.x, (int)pos.y - 1));
			puzzleMoveGroup.Add(instance.puzzles[(int)pos.x, i]);
		}

		puzzleMoveGroup.Clear();
		for(int i = (int)pos.y; i <= instance.puzzles.GetUpperBound(1); i++) {
			if(instance.puzzles[(int)pos.x, i] == null)
				return GetPositionByPos(new Vector2((int)pos.x, (int)pos.y + 1));		
			puzzleMoveGroup.Add(instance.puzzles[(int)pos.x, i]);
		}

		return GetPositionByPos(pos);
	}

	/// <summary>
	/// Both zero records nothing. A diagonal also records nothing, because each branch needs the
	/// other axis to be zero. Example: dx = 5, dy = 0, count = 2 appends "ll".
	/// </summary>
	public static void AddToHits(float dx, float dy, int count) {
		if(dx == 0 && dy == 0)
			return;
		for(int i = 0; i < count; i++) {
			if(dx == 0)
				instance.AddHitToList(dy > 0 ? "u" : "d" );
			if(dy == 0)
				instance.AddHitToList(dx > 0 ? "l" : "r" );
		}
	}

	private void AddHitToList(string s) {
		moves += s;
		// Each recorded step also plays the placement sound.
		World.PlayFx("mg_puzzle_place");
	}

	private void SendGameResult() {
		Packet packet = new MiniGameResultPacket(moves);
		ServerHandler.QueuePacket(packet, OnGetGameResult);
	}

	private void OnGetGameResult(object sender, EventArgs e) {
		// Unity's overloaded == treats a destroyed component as null, so a reply that arrives
		// after the handler is destroyed is dropped. A non-bool sender is ignored too.
		if(this == null || sender == null)
			return;
		if((!(sender is bool)))
			return;
		ShowResult((bool)sender);
	}

	protected override void OnGameFinish() {
		base.OnGameFinish();
		// Ending through the base class, such as when the timer runs out, always reports a loss.
		ShowResult(false);
	}

	public static void CheckWin() {
		// Saves before the win test, so every move persists even when the board is not solved.
		instance.SaveGameState();

		var winner = true;
		for(int x = 0; x < instance.puzzleSize.x; x++) {
			for(int y = 0; y < instance.puzzleSize.y; y++) {
				// The board is solved when every placed element sits at its creation cell. Empty
				// cells are skipped.
				if(instance.puzzles[x,y] != null && instance.puzzles[x, y].pos != instance.puzzles[x, y].posInArray) {
					winner = false;
					break;
				}
			}
		}
		// game guards against handling the same win twice, because it is cleared just below.
		if(winner && instance.game) {
			for(int x = 0; x < instance.puzzleSize.x; x++) {
				for(int y = 0; y < instance.puzzleSize.y; y++) {
					if(instance.puzzles[x, y] != null) {
						instance.puzzles[x,y].sprite.transform.localScale = new Vector3(instance.cellWidth, instance.cellHeight, 1f);
						instance.puzzles[x, y].sprite.MarkAsChanged();
						var label = instance.puzzles[x, y].GetComponentInChildren<UILabel>();
						if(label != null)
							Destroy(label.gameObject);
					}
				}
			}

			instance.canplay = false;
			instance.game = false;
			// Tweens toward 1 over 1.5 seconds, feeding SetAlpha each step and calling OnEndWin at
			// the end.
			var tv = TweenValue.Begin(instance.gameObject, 1.5f, 1f);
			tv.eventReceiver = instance.gameObject;
			tv.customFunction = "SetAlpha";
			tv.callWhenFinished = "OnEndWin";
			tv.target = instance.transform;

			if(instance.lastElement != null) {
				TransformTools.SetActiveRecursively(instance.lastElement.gameObject, true);
				instance.lastElement.sprite.transform.localScale = new Vector3(instance.cellWidth, instance.cellHeight, 1f);
			}
			instance.SendGameResult();
		}
	}


	void SetAlpha(float newAlpha) {
		if(lastElement != null)
			lastElement.sprite.alpha = newAlpha;
	}

	#region ISave implementation

	const string M15KEY1 = "puzzle_15_state";
	const string M15KEY2 = "puzzle_15_moves";

	protected override void SaveGameState() {

		string str = String.Empty;
		for(int y = 0; y < puzzleSize.y; y++) {
			for(int x = 0; x < puzzleSize.x; x++) {
				// Rows are joined by ';' and cells by ','. Example: a 2x2 board holding 1, 2 / 3,
				// empty saves "1,2;3,0". RestoreGameState feeds this string back through
				// GetPuzzleArray.
				str += (puzzles[x, y] == null) ? "0," : puzzles[x, y].Index.ToString() + ",";
			}
			str = str.TrimEnd(',') + ";";
		}
		str = str.TrimEnd(';');
		PlayerPrefs.SetString(M15KEY2, moves);
		PlayerPrefs.SetString(M15KEY1, str);
		PlayerPrefs.Save();
	}
	
	protected override void RestoreGameState() {
		string str = PlayerPrefs.GetString(M15KEY1, string.Empty);

		// A timed game whose timer has reached 0 is not restored; the quest window comes back
		// instead.
		if(questMiniGame.gameWithTimer && World.Instance.TimerService.GetLeftTime(ETimer.minigame_timer) == 0) {
			questHandler.SetActiveWnd(true);
			ClearState();
			CloseGame();
			return;
		}

		// Reads moves before ClearState deletes the keys. InitGame then saves the rebuilt board
		// again.
		moves = PlayerPrefs.GetString(M15KEY2, string.Empty);
		ClearState();
		InitGame(GetPuzzleArray(str));
	}

	protected override void ClearState() {
		PlayerPrefs.DeleteKey(M15KEY1);
		PlayerPrefs.DeleteKey(M15KEY2);
		PlayerPrefs.Save();
	}
#endregion
}
