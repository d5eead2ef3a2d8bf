/*
 * Drives one tile of a match-three grid: it holds the tile's column, row and kind, reacts to press
 * and drag input, and animates moves with position and scale tweens. A tap selects a tile, and
 * then a second tap on a neighbour, or a drag past five units, calls TrySwap. TrySwap swaps the
 * two tiles in AlchemyGameController.Grid, checks for a line of three, and either keeps the swap
 * or tweens both tiles back. The static count holds tweens still to finish; each
 * OnEndTweenPosition lowers it, and at zero the completionMessage is sent to messageTarget.
 * CanMove refuses input while that count, the controller's active tween list, or its check and
 * game-over flags show work in progress.
 */
using UnityEngine;

public class AlchemyGameElement : MonoBehaviour
{
	internal int column;
	internal int row;
	internal string itemKind = string.Empty;
	bool swapped;
	public bool isChecked;
	
	/// <summary>
	/// Read-only view of count, the number of position tweens still expected to finish before
	/// completionMessage is sent.
	/// </summary>
	public static int Counter { get { return count;} }
	static int count;

	/// <summary>
	/// Tile picked by the first tap, shared by all tiles; the next tap on another tile is passed
	/// with it to TrySwap.
	/// </summary>
	internal static AlchemyGameElement selectedElement;
	internal static GameObject messageTarget;
	internal static string completionMessage = string.Empty;
	
	internal bool isSelected;
	
	internal Transform cachedTransform;
	internal BoxCollider boxCollider;
	
	/// <summary>
	/// Local position at press time; OnDrag measures the drag distance from it.
	/// </summary>
	Vector3 pressOrigin = Vector3.zero;

	bool isMoving = false;
	
	void Awake()
	{
		cachedTransform = transform;
	}
	
	internal void PlaySelectPulse()
	{
		// Ping-pong keeps the scale cycling until ResetScale removes the tween.
		TweenScale.Begin(gameObject,0.3f,new Vector3(1.2f,1.2f,1.5f)).style = UITweener.Style.PingPong;

	}
	
	internal void MoveTo(Vector3 to)
	{
		MoveTo(to,0.2f);
	}
	
	internal void MoveTo(Vector3 to, float delay)
	{
		isMoving = true;
		// The collider stays off during the tween so the moving tile takes no press or drag;
		// OnEndTweenPosition turns it back on.
		boxCollider.enabled = false;
		boxCollider.isTrigger = true;
			
		TweenPosition t = TweenPosition.Begin(gameObject,delay,to);
		t.eventReceiver = gameObject;
		t.callWhenFinished = "OnEndTweenPosition";
		
		// The Contains check keeps a tile listed once, since OnEndTweenPositionAndReturn calls
		// this while MoveAndReturn has already listed the tile.
		if(!AlchemyGameController.activeTweenPosition.Contains (this))
			AlchemyGameController.activeTweenPosition.Add (this);
	}
	
	internal Vector3 GetGridPosition()
	{
		// Cell position from its index, e.g. origin x 10, CellWidth 50, CellPaddingX 4 and column
		// 2 give 10 + 54 * 2 = 118.
		return new Vector3((AlchemyGameController.GridOrigin.x +	(AlchemyGameController.CellWidth + AlchemyGameController.CellPaddingX) * column),
                                (AlchemyGameController.GridOrigin.y + (AlchemyGameController.CellHeight + AlchemyGameController.CellPaddingY) * row), AlchemyGameController.GridOrigin.z);
	}
	
	void OnEndTweenPosition(TweenPosition sender)
	{
		ResetScale();
		AlchemyGameController.activeTweenPosition.Remove (this);
			
		// Only the end of a MoveTo tween lowers count; TrySwap sets it to 2, so the second of its
		// two tiles to land brings it to 0.
		count--;
		
		if(count == 0  && messageTarget != null && completionMessage != string.Empty)
		{
			selectedElement = null;
			AlchemyGameController.isGame = true;
			messageTarget.SendMessage(completionMessage);
		}
		
		// Reaching -2 takes more tween ends than were counted in; then only the selection is
		// cleared.
		if(count == -2)
		{
			selectedElement = null; 
		}
		isMoving = false;
		boxCollider.enabled = true;
		boxCollider.isTrigger = false;
		swapped = false;
		DestroyImmediate(sender);
	}

	
	/// <summary>
	/// Tweens to the given point and, on arrival, back to the tile's own grid cell; only the return
	/// leg lowers count.
	/// </summary>
	internal void MoveAndReturn(Vector3 to)
	{
		boxCollider.enabled = false;
		isMoving = true;
		TweenPosition t = TweenPosition.Begin(gameObject,0.2f,to);
		t.eventReceiver = gameObject;
		t.callWhenFinished = "OnEndTweenPositionAndReturn";
		AlchemyGameController.activeTweenPosition.Add (this);
	}
	
	void OnEndTweenPositionAndReturn(TweenPosition sender)
	{
		MoveTo(GetGridPosition());
	}
	
	internal void Select()
	{
		if(selectedElement == null)
		{
			selectedElement = this;
			PlaySelectPulse();
			
		}
		else
		{
			TrySwap(selectedElement,this);
		}
	}
	internal void ResetScale()
	{
		TweenScale s = gameObject.GetComponent<TweenScale>();
		if(s == null)
		{
			// When this tile has no scale tween, the pulse on the selected tile is stopped
			// instead.
			if(selectedElement == null)
				return;
			s = selectedElement.gameObject.GetComponent<TweenScale>(); 
			if(s == null)
				return;
		}
		s.enabled = false;
		s.transform.localScale = Vector3.one;
		DestroyImmediate(s);
		s = null;
	}
	
	internal static void TrySwap(AlchemyGameElement age1, AlchemyGameElement age2)
	{
		// Only orthogonal neighbours are swapped; any other pair moves the selection to age2
		// below.
		if((age1.column == age2.column && Mathf.Abs (age1.row - age2.row) == 1) || (age1.row == age2.row && Mathf.Abs (age1.column - age2.column) == 1))
		{
			if(age1 != null && age2 != null)
			{
				AlchemyGameController.checkProcess	= true;
				// The grid is swapped before CheckForMatch, so the scan sees both tiles in their
				// new cells.
				SwapCrystalTween(age1,age2);
				if(!CheckForMatch(age1,age2))
				{
					World.PlayFx("sfx_swap_back");
					// Swapping again restores the grid; each tile then tweens to the other's cell
					// and back, so the failed move is still shown.
					SwapCrystalTween(age1,age2);
					age1.MoveAndReturn(age2.GetGridPosition());
					age2.MoveAndReturn(age1.GetGridPosition());
					age1.ResetScale();
					count = 2;
					return;
				}
					
				// Digits of both cells joined, e.g. (2,3) and (3,3) give "2333"; a coordinate of
				// 10 or more adds two digits.
				string z = age1.column.ToString() + age1.row.ToString() + age2.column.ToString() + age2.row.ToString();
					
				messageTarget.SendMessage("AddNewItemWay",z);
				World.PlayFx("sfx_swap");
				age1.MoveTo(age1.GetGridPosition());
				age2.MoveTo(age2.GetGridPosition());
				count = 2;
				age1.ResetScale();
				return;
			}	
		}
		age1.ResetScale();
		age2.PlaySelectPulse();
		selectedElement = age2;
	}
	
	internal static bool CheckForMatch(AlchemyGameElement age1, AlchemyGameElement age2)
	{
		// Counter counts a run of same-kind tiles and resets on an empty cell or other kind; above
		// 2 means three in a row, e.g. kinds A,A,B,A,A,A give 1,2,0,1,2,3 and return true. The
		// first two scans look for age2's kind through age2's row and column, the last two for
		// age1's kind through age1's; since the tiles are neighbours, each window of up to seven
		// cells covers every run of three through the checked tile.
		int Counter = 0;	
			
		int i; 
		int rEnd = AlchemyGameController.Grid.GetUpperBound (0);
		
		int firstAgeColumnLeft = Mathf.Clamp(age1.column - 3,0,rEnd);
		int firstAgeColumnRight = Mathf.Clamp(age1.column + 3,0,rEnd);
		for (i = firstAgeColumnLeft; i <= firstAgeColumnRight; i++)
		{
			if(AlchemyGameController.Grid[i,age2.row] != null && AlchemyGameController.Grid[i,age2.row].itemKind == age2.itemKind)
			{	
				Counter++;
			}
			else
				Counter = 0;
				
			if(Counter > 2)
			{
				return true;
			}
		}
		int firstAgeRowLeft = Mathf.Clamp(age1.row - 3,0,rEnd);
		int firstAgeRowRight = Mathf.Clamp(age1.row + 3,0,rEnd);
		Counter = 0;
		for (i = firstAgeRowLeft; i <= firstAgeRowRight; i++)
		{
			if(AlchemyGameController.Grid[age2.column,i] != null && AlchemyGameController.Grid[age2.column,i].itemKind == age2.itemKind)
			{	
				Counter++;
			}
			else
				Counter = 0;
				
			if(Counter > 2)
			{
				return true;
			}
		}
		
		firstAgeColumnLeft = Mathf.Clamp(age2.column - 3,0,rEnd);
		firstAgeColumnRight = Mathf.Clamp(age2.column + 3,0,rEnd);
		Counter = 0;
		for (i = firstAgeColumnLeft; i <= firstAgeColumnRight; i++)
		{
			if(AlchemyGameController.Grid[i,age1.row] != null && AlchemyGameController.Grid[i,age1.row].itemKind == age1.itemKind)
			{	
				Counter++;
			}
			else
				Counter = 0;
				
			if(Counter > 2)
			{
				return true;
			}
		}
		
		firstAgeRowLeft = Mathf.Clamp(age2.row - 3,0,rEnd);
		firstAgeRowRight = Mathf.Clamp(age2.row + 3,0,rEnd);
		Counter = 0;
		for (i = firstAgeRowLeft; i <= firstAgeRowRight; i++)
		{
			if(AlchemyGameController.Grid[age1.column,i] != null && AlchemyGameController.Grid[age1.column,i].itemKind  == age1.itemKind)
			{	
				Counter++;
			}
			else
				Counter = 0;
				
			if(Counter > 2)
			{
				return true;
			}
		}
		return false;
	}
	
	static void SwapCrystalTween(AlchemyGameElement age1, AlchemyGameElement age2)
	{	
			// aRow and aColumn hold age1's column and row, in that order, for the exchange; only
			// the data and Grid change, not the transforms.
			int aRow = age1.column;
			int aColumn = age1.row;
			
			age1.column = age2.column;
			age1.row = age2.row;
			
			age2.column = aRow;
			age2.row = aColumn;
			
			AlchemyGameController.Grid[age1.column,age1.row] = age1;
			AlchemyGameController.Grid[age2.column,age2.row] = age2;
			
			return;
	}
	
	internal static void ResetPendingTweens()
	{
		count = 0;
	}
	
	internal static void IncrementPendingTweens()
	{
		count++;
	}
	
	bool CanMove()
	{
		// Input is refused while a swap is being checked, the game is over, or any counted or
		// listed tween is still running.
		if(swapped || AlchemyGameController.checkProcess || AlchemyGameController.isGameOver || AlchemyGameController.gameOverByTimer || count > 0 || AlchemyGameController.activeTweenPosition.Count > 0)
			return false;
		return true;
	}
	
	
	void OnPress(bool pressed)
	{
		if(!CanMove())
			return;
		
		if(pressed)
		{
			ResetScale();
			pressOrigin = cachedTransform.localPosition;
		}
		
		else
		{
			if(!CanMove())
				return;
			// this == null catches a tile whose GameObject has been destroyed.
			if(this == null || isChecked || isMoving || swapped)
				return;
			if(row>5)
			{
				return;
			}
			
			Select();
			// A tile dragged but not swapped is tweened back to its cell.
			if(!swapped && !isMoving && cachedTransform.localPosition != GetGridPosition())
			{
				MoveTo(GetGridPosition());
			}
			swapped = false;
		}
		
	}
	
	void OnDrag (Vector2 delta)
	{
		if(isMoving || swapped)
			return;
		
		if(row>5)
		{
			return;
		}
		
		
		if(!CanMove())
			return;
		
		Vector3 deltaTemp = new Vector3(delta.x, delta.y, cachedTransform.localPosition.z);
		
		// Past 5 units from the press point, the drag is read as a swap in its dominant direction;
		// isMoving and swapped then block further drags until the tween ends.
		if((pressOrigin - cachedTransform.localPosition).magnitude > 5)
		{
			Vector3 tmp = (cachedTransform.localPosition - pressOrigin);
			
			isMoving = true;
			swapped = true;
			selectedElement = this;
			if(tmp.x > 0 && Mathf.Abs (tmp.x) > Mathf.Abs (tmp.y) && column < AlchemyGameController.Grid.GetUpperBound (0))
			{
				TrySwap (selectedElement,AlchemyGameController.Grid[column+1,row]);
				return;
			}
			else
			if( tmp.x < 0 &&  Mathf.Abs (tmp.x) > Mathf.Abs (tmp.y) && column > 0 )
			{
				TrySwap (selectedElement,AlchemyGameController.Grid[column-1,row]);
				return;
			}
			else
			if( tmp.y > 0 && Mathf.Abs (tmp.y) > Mathf.Abs (tmp.x) && row < AlchemyGameController.Grid.GetUpperBound (0))
			{
				TrySwap (selectedElement,AlchemyGameController.Grid[column,row+1]);
				return;
			}
			else
			if(tmp.y < 0 &&  Mathf.Abs (tmp.y) > Mathf.Abs (tmp.x) &&  row > 0)
			{
				TrySwap (selectedElement,AlchemyGameController.Grid[column,row-1]);
				return;
			}
			else
			{
				// A diagonal drag, or one off the grid edge, snaps the tile back instead.
				MoveTo(GetGridPosition());
			}
		}
		cachedTransform.localPosition += deltaTemp;
	}
	
	void OnDestroy()
	{
		// Dropping a destroyed tile from the list stops it from blocking CanMove.
		AlchemyGameController.activeTweenPosition.Remove (this);
	}
}
