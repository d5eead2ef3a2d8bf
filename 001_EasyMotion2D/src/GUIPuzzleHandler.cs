/*
 * Runs a picture puzzle played by swapping pieces. The current quest background texture is cut
 * into a grid of atlas sprites, one UI piece per cell, laid out from a layout array, and the grid
 * is saved to PlayerPrefs after every change so a session can be restored. The grid array, the
 * piece list, the cell sizes and the move log are shared by every method. Pieces reach the static
 * helpers through the single `instance`, which is set in Awake and cleared in OnDestroy. A
 * finished grid sends the move log to the server, and the server's bool reply decides the result
 * shown.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GUIPuzzleHandler : GUIQusetGameBase
{
	public Texture							texture;
	public UISlicedSprite					bgWhite;
	public UITiledSprite					bgPuzzles;
	/// <summary>
	/// Layout rectangle in pixels from the top-left of an 800x480 area. Its size is replaced by
	/// CalculatePuzzleRect and may then be widened so that cells have even whole-pixel sizes.
	/// </summary>
	public Rect								puzzleRect	= new Rect(0f, 0f, 800f, 480f);
	// Columns and rows of the grid.
	internal Vector2						puzzleSize;
	/// <summary>
	/// Cell sizes are the rectangle divided by the grid counts, so they are only valid after
	/// InitGame has run.
	/// </summary>
	internal float							cellWidth;
	internal float							cellHeight;
	private UIBaseAtlas						atlas;
	/// <summary>
	/// Current board, indexed [column, row]. Each entry's posInArray is kept equal to its own
	/// indices.
	/// </summary>
	internal GUIPuzzleElementHandler[,]		puzzles;
	/// <summary>
	/// All pieces in creation order. A layout value n (from 1) picks puzzlesList[n-1].
	/// </summary>
	private List<GUIPuzzleElementHandler>	puzzlesList	= new List<GUIPuzzleElementHandler>();
	/// <summary>
	/// Swap log, one "x1,y1:x2,y2" entry per swap, saved with the board and sent as the game
	/// result.
	/// </summary>
	private List<string>					moves		= new List<string>();
	[SerializeField] private TutorPaneMinigame	m_Tutor;

	/// <summary>
	/// The static helpers use this; all except SwitchPuzzles assume it is set.
	/// </summary>
	public static GUIPuzzleHandler	instance	= null;

	public GUIPuzzleHandler()
	{
		// Default 5 columns by 4 rows, replaced by the array bounds in InitGame.
		puzzleSize = new Vector2(5f, 4f);
	}

	public override EQuestGame questGame
	{
		get
		{
			return EQuestGame.jigsaw_swap;
		}
	}

	private void Awake()
	{
		canplay	= true;
		instance	= this;
		
		Destroy(revardIcon);
	}
	
	private void OnDestroy()
	{
		if (atlas != null)
		{
			Destroy(atlas.gameObject);
		}
		instance = null;
	}
	
	internal void Init ()
	{
		if (questHandler != null && questHandler.bgTexture != null && questHandler.bgTexture.material != null)
		{
			texture = questHandler.bgTexture.material.mainTexture;
			// The layout comes from the quest's grid data, and GetPuzzleArray parses it into a
			// [column, row] array.
			InitGame(GetPuzzleArray(questMiniGame.grid));

			if (questMiniGame.gameWithTimer)
			{
				timer = questMiniGame.minigame_duration;
				// The duration passes through CheckTimer before the shared minigame timer is
				// started, with the same value given for both durations.
				timer = CheckTimer(timer);
				World.Instance.TimerService.StartBeforeStop(ETimer.minigame_timer, timer, timer, null);
				
				timerEnable = true;
			}
		}

	}
	
	/// <summary>
	/// Only reads the texture before rebuilding, so questHandler.bgTexture.material must already be
	/// set.
	/// </summary>
	internal void RestoreGame()
	{
		texture = questHandler.bgTexture.material.mainTexture;
		RestoreGameState();
	}

	/// <summary>
	/// Reuses the existing pieces: only the grid is rebuilt from the quest layout, and the move log
	/// and the saved keys are cleared first.
	/// </summary>
	protected override void RestartGame()
	{
		ClearState();
		moves.Clear();

		int[,] swaps = GetPuzzleArray(questMiniGame.grid);
		// Here x runs over rows and y over columns, so swaps[y, x] is still [column, row].
		for (int x = 0; x < puzzleSize.y; x++)
		{
			for (int y = 0; y < puzzleSize.x; y++)
			{
				int swap = swaps[y, x];
				if (swap > 0)
				{
					puzzles[y, x] = puzzlesList[swap-1];
					puzzles[y, x].posInArray = new Vector2(y, x);
				}
			}
		}
		ShowPuzzles();
		
		if (questMiniGame.gameWithTimer)
		{
			timer = questMiniGame.minigame_duration;
			timer = CheckTimer(timer);
			World.Instance.TimerService.StartBeforeStop(ETimer.minigame_timer, timer, timer, null);
			
			timerEnable = true;
		}
		canplay = true;
		game = true;

		// Saving straight away makes a reload after a restart show the fresh layout, not the old
		// one.
		SaveGameState();
	}

	/// <summary>
	/// Разрезаем картинку questHandler.bgTexture на puzzleSize.x * puzzleSize.y кусочков
	/// Выставляем положение каждого кусочка согласно swaps
	/// </summary>
	/// <param name="swaps"></param>
	private void InitGame(int [,] swaps)
	{
		// A null layout leaves the board unbuilt and nothing saved.
		if (swaps == null)
		{
			return;
		}
		// The array bounds set the grid size, for example a [5,4] array gives 5 columns and 4
		// rows.
		puzzleSize.x = swaps.GetUpperBound(0) + 1;
		puzzleSize.y = swaps.GetUpperBound(1) + 1;
		puzzleRect = GUIQuestGameSelectorHandler.CalculatePuzzleRect(puzzleSize);

		//Init atlas
		var atlasGO = new GameObject("PuzzleAtlas");
		atlas = atlasGO.AddComponent<UIAtlas>();
		// The shared material carries the whole texture. Sprite rectangles are in pixels
		// (Coordinates.Pixels), taken from the puzzle rectangle.
		Material pm = new Material(Shader.Find("Unlit/Transparent Colored"));
		pm.mainTexture = texture;
		atlas.spriteMaterial = pm;
		atlas.coordinates = UIBaseAtlas.Coordinates.Pixels;

		//ckeck puzzles sizes
		if ((int)(puzzleRect.width/puzzleSize.x)%2 == 1)
		{
			// When the whole-pixel cell width is odd, the rectangle is widened so that each cell
			// is one pixel wider and even.
			int count = (int)(puzzleRect.width/puzzleSize.x)+1;
			puzzleRect.width = count*puzzleSize.x;
		}
		
		// Example for 5x4: the rectangle 475x380 gives cells of 95x95, both odd, so it becomes
		// 480x384 with cells of 96x96.
		if ((int)(puzzleRect.height/puzzleSize.y)%2 == 1)
		{
			int count = (int)(puzzleRect.height/puzzleSize.y)+1;
			puzzleRect.height = count*puzzleSize.y;
		}

		cellWidth = puzzleRect.width/puzzleSize.x;
		cellHeight = puzzleRect.height/puzzleSize.y;

		//Create puzzles
		puzzles = new GUIPuzzleElementHandler[(int)puzzleSize.x, (int)puzzleSize.y];
		// Pieces are numbered from 1 in row-major order, so a piece's Index is also its solved
		// layout value and names run spr001, spr002 and on.
		int ind = 1;
		for (float y = 0; y < puzzleSize.y; y++)
		{
			for (float x = 0; x < puzzleSize.x; x++)
			{
				UIBaseAtlas.Sprite spr = new UIBaseAtlas.Sprite();
				spr.name = "spr" + ind.ToString().PadLeft(3, '0');
				// Each sprite cuts the texture region under its solved cell, so the picture only
				// lines up when every piece sits at its own pos.
				spr.outer = new Rect(puzzleRect.x+cellWidth*x,
				                     puzzleRect.y+cellHeight*y,
				                     cellWidth,
				                     cellHeight);
				atlas.spriteList.Add(spr);
				puzzlesList.Add(CreatePuzzleElement(x, y, spr.name, ind));
				ind++;
			}
		}

		// Cells whose layout value is not positive are left unassigned in this pass.
		for (int y = 0; y < puzzleSize.y; y++)
		{
			for (int x = 0; x < puzzleSize.x; x++)
			{
				int ch = swaps[x, y];
				if (ch > 0)
				{
					puzzles[x, y] = puzzlesList[ch-1];
					puzzles[x, y].posInArray = new Vector2(x, y);
				}
			}
		}

		// Rendering and saving come after the whole grid is filled, because both read every cell.
		ShowPuzzles();
		SaveGameState();
		
		// The tutorial pane is visible only while the MINIGAME_PZ tutorial part is pending. Its
		// swap hints are offsets of one cell width to each side.
		bool shown	= World.ActiveAction.IsPartPending("MINIGAME_PZ");
		TransformTools.SetActiveRecursively(m_Tutor.gameObject, shown);
		
		Vector3 swap_forvard	= new Vector3(cellWidth, 0f, 0f);
		Vector3 swap_back		= new Vector3(-cellWidth, 0f, 0f);
		m_Tutor.Init(true, 2075, TutorialFlags.MINIGAME_PZ, false, OnClickTutorPZ, true, swap_back, swap_forvard);
	}
	
	void OnClickTutorPZ (object sender, System.EventArgs e)
	{
	}
	
	private void ShowPuzzles()
	{
		// The background covers the rectangle. The -400/+240 offsets move top-left, y-down pixels
		// into a centred, y-up local space (half of 800x480).
		bgPuzzles.transform.localScale = new Vector3(puzzleRect.width, puzzleRect.height, 0);
		bgPuzzles.transform.localPosition = new Vector3(-400+puzzleRect.x, 240-puzzleRect.y, 5);
		if (World.CurrentQuest != null)
		{
			if (World.CurrentQuest.Location == 15 || World.CurrentQuest.Location == 5 || World.CurrentQuest.Location == 8)
			{
				bgWhite.transform.localScale = new Vector3(puzzleRect.width, puzzleRect.height, 0);
				bgWhite.transform.localPosition = new Vector3(-400+puzzleRect.x, 240-puzzleRect.y, 4.5f);
			}
		}
		
		for (int y = 0; y < puzzleSize.y; y++)
		{
			for (int x = 0; x < puzzleSize.x; x++)
			{
				// Sets each piece's position from its grid indices. Cell (0,0) of a 96px grid at
				// x=162.5, y=40 lands at (-189.5, 152).
				GUIPuzzleElementHandler puzzle	= puzzles[x, y];
				puzzle.posInArray				= new Vector2(x, y);
				puzzle.trans.localPosition		= new Vector3(-400f+puzzleRect.x+cellWidth/2f+ cellWidth * x,
				                                      			240f-(puzzleRect.y+cellHeight/2f+ cellHeight * y),
				                                      			0);
				puzzle.SetScale();
			}
		}
	}

	public static void SetBestScale(UISprite sprite)
	{
		// Piece scale equals one cell, using the shared instance's sizes.
		sprite.transform.localScale = new Vector3(instance.cellWidth, instance.cellHeight, 1f);
	}

	public static Vector3 GetPositionByPos(Vector2 pos)
	{
		// Same cell-centre formula as ShowPuzzles, so a piece moved here matches the rendered
		// layout.
		return new Vector3(
			-400+instance.puzzleRect.x+instance.cellWidth/2f+ instance.cellWidth*pos.x,
			240f-(instance.puzzleRect.y+instance.cellHeight/2f+ instance.cellHeight*pos.y),
			0);
	}

	public static Vector2 GetDeltaByTouch (Vector2 touchPos, Vector3 curPos)
	{
		// The touch must already be in the puzzle's top-left pixel space. A touch outside the
		// rectangle returns zero.
		float dx = touchPos.x - instance.puzzleRect.x;
		float dy = touchPos.y - instance.puzzleRect.y;

		if (dx < 0 || dy < 0 || dx > instance.puzzleRect.width || dy > instance.puzzleRect.height)
		{
			return Vector2.zero;
		}

		// Example: with x=162.5 and 96px cells, a touch at x=300 gives dx=137.5 and column 1.
		int px = Mathf.FloorToInt(dx /instance.cellWidth);
		int py = Mathf.FloorToInt(dy /instance.cellHeight);
		// The touched cell indices are subtracted from curPos, and the z value is dropped when the
		// result is returned as a Vector2.
		curPos.x -= px;
		curPos.y -= py;

		return curPos;
	}

	
	private GUIPuzzleElementHandler CreatePuzzleElement(float x, float y, string spriteName, int index)
	{
		GameObject go = new GameObject(spriteName);
		go.transform.parent = this.transform;
		go.transform.localPosition = Vector3.zero;
		
		UISprite sprite		= go.AddComponent<UISprite>();
		sprite.pivot		= UISprite.Pivot.Center;
		sprite.atlas		= atlas;
		sprite.spriteName	= spriteName;

		// The widget collider is what lets each piece receive input.
		Collider collider 	= NGUITools.AddWidgetCollider(go);
		collider.isTrigger 	= false;
		
		GUIPuzzleElementHandler elem = go.AddComponent<GUIPuzzleElementHandler>();
		elem.Index = index;
		elem.sprite = sprite;
		// pos holds the piece's solved cell. posInArray, set later, holds where it currently sits.
		elem.pos = new Vector2(x, y);
		elem.Init();
		return elem;
	}
	
	public static void SwitchPuzzles (GUIPuzzleElementHandler p1, GUIPuzzleElementHandler p2)
	{
		if (instance == null)
		{
			return;
		}
		
		Vector2 v1 = p1.posInArray;
		Vector2 v2 = p2.posInArray;
		
		// The move is logged before the swap, so its entry records the two cells as they were.
		// Swapping (0,0) with (1,0) logs "0,0:1,0".
		instance.AddHitToList((int)v1.x, (int)v1.y, (int)v2.x, (int)v2.y);
		
		// Only the grid and both posInArray values change here; no transform is moved.
		GUIPuzzleElementHandler ptmp = instance.puzzles[(int)v1.x, (int)v1.y];
		ptmp.posInArray = v2;
		instance.puzzles[(int)v1.x, (int)v1.y] = instance.puzzles[(int)v2.x, (int)v2.y];
		instance.puzzles[(int)v1.x, (int)v1.y].posInArray = v1;
		instance.puzzles[(int)v2.x, (int)v2.y] = ptmp;
	}

	internal void AddHitToList (Vector2 v1, Vector2 v2)
	{
		// Writes the same format as the private overload, but takes vectors.
		string str2add = (int)v1.x+ "," + (int)v1.y + ":" + (int)v2.x + "," + (int)v2.y;
		moves.Add(str2add);
	}
	private void AddHitToList (int x1, int y1, int x2, int y2)
	{
		string str2add = x1 + "," + y1 + ":" + x2 + "," + y2;
		moves.Add(str2add);
	}

	private void SendGameResult()
	{
		string res = string.Empty;
		// Moves are joined with ';', then the trailing separator is removed.
		moves.ForEach(s => res += s + ";");
		res = res.TrimEnd(';');
		Packet packet;
		packet = new GameResultPacket(res);
		// The reply arrives in OnGetGameResult with the outcome as the sender.
		ServerHandler.QueuePacket(packet, OnGetGameResult);
	}

	private void OnGetGameResult(object sender, System.EventArgs e)
	{
		// this == null uses Unity's destroyed-object check, so a reply that comes after the
		// handler is destroyed is ignored.
		if(this == null || sender == null)
		{
			return;
		}
		
		// Only a bool sender is used as the win or lose result.
		if(!(sender is bool))
		{
			return;
		}
		
		ShowResult((bool)sender);
	}

	protected override void OnGameFinish ()
	{
		base.OnGameFinish();
		// A finish reported by the base class always shows a loss.
		ShowResult(false);
	}

	internal void CheckWin()
	{
		bool win = true;
		for (int x = 0; x < puzzleSize.x; x++)
		{
			for (int y = 0; y < puzzleSize.y; y++)
			{
				// Every cell is checked without stopping early, so all pieces must be in place to
				// win.
				if (!puzzles[x, y].PuzzleIsOnPlace())
				{
					win = false;
				}
			}
		}
		// The board is saved on every check, win or not.
		SaveGameState();
		// canplay and game are cleared before sending, so one finished board triggers only one
		// result request.
		if (win && canplay && game)
		{
			canplay = false;
			game = false;
				SendGameResult();
		}
	}

	protected override void SaveGameState()
	{
		// Format: rows joined by ';', piece indices in a row joined by ','. A solved 2x2 board is
		// "1,2;3,4".
		string saveData = string.Empty;
		for (int y = 0; y < puzzleSize.y; y++)
		{
			for (int x = 0; x < puzzleSize.x; x++)
			{
				saveData += puzzles[x, y].Index.ToString() + ",";
			}
			saveData = saveData.TrimEnd(',') + ";";
		}
		saveData = saveData.TrimEnd(';');
		PlayerPrefs.SetString("puzzle_state", saveData);
		
		string movesData = string.Empty;
		moves.ForEach(s => movesData += s + ";");
		// Here the move log keeps its trailing ';'. RestoreGameState skips the empty entries this
		// leaves.
		PlayerPrefs.SetString("puzzle_moves", movesData);
	
		
		PlayerPrefs.Save();
	}
	
	protected override void RestoreGameState()
	{
		string sData = PlayerPrefs.GetString("puzzle_state", string.Empty);
		
		// If the timer has expired, the game is closed and the board is not rebuilt.
		if (questMiniGame.gameWithTimer && World.Instance.TimerService.GetTimerWorld(ETimer.minigame_timer) == 0)
		{
			questHandler.SetActiveWnd(true);
			ClearState();
			CloseGame();
			return;
		}

		// Moves are loaded before ClearState deletes the keys. InitGame's save then writes them
		// back along with the restored board.
		string sMove = PlayerPrefs.GetString("puzzle_moves", string.Empty);
		if (!string.IsNullOrEmpty(sMove))
		{
			moves = new List<string>();
			string[] sa = sMove.Split(';');
			for (int i = 0; i < sa.Length; i++)
			{
				if (sa[i] != string.Empty)
					moves.Add(sa[i]);
			}
		}
		
		ClearState();

		// The saved board string is fed through the same parser as the quest grid, so it must keep
		// the row and column format of SaveGameState.
		InitGame( GetPuzzleArray(sData) );
	}

	protected override void ClearState()
	{
		PlayerPrefs.DeleteKey("puzzle_state");
		PlayerPrefs.DeleteKey("puzzle_moves");
		
		PlayerPrefs.Save();
	}
}
