/*
 * One tile of a sliding puzzle that the player drags. On press it asks GUIPuzzle15Handler for its
 * target position and for the group of tiles that slide with it. The group follows the drag,
 * limited to the segment between start and target. On release the group snaps to the nearer end.
 * Move records the new cells in the handler's puzzles array, and every tween end calls CheckWin.
 * puzzleMoveGroup is static, shared by all tiles and rebuilt on each press.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public partial class GUIPuzzle15ElementHandler : MonoBehaviour 
{
	public int			Index;
	public UISprite 	sprite;
	// The tile's home cell and the cell it stands in now, both [column, row].
	internal Vector2	pos;
	internal Vector2	posInArray;
	
	private bool 		pressed = false;
	
	public List<GUIPuzzle15ElementHandler>	movedElements	= new List<GUIPuzzle15ElementHandler>();
	
	internal Vector3		posFrom			= Vector3.zero;
	private Vector3		posTo			= Vector3.zero;
	
	private static List<GUIPuzzle15ElementHandler> puzzleMoveGroup = new List<GUIPuzzle15ElementHandler>();

	void OnPress(bool _pressed)
	{
		if(!GUIPuzzle15Handler.instance.canplay)
		{
			pressed = false;
			return;
		}
		if(_pressed)
		{
			puzzleMoveGroup = new List<GUIPuzzle15ElementHandler>();
			posFrom     	= GUIPuzzle15Handler.GetPositionByPos(posInArray);
			// A target equal to the start means the tile cannot move, so the drag is ignored.
			posTo			= GUIPuzzle15Handler.GetPositionToMove(posInArray, ref puzzleMoveGroup);
			if(posFrom == posTo)
			{
				pressed = false;
				return;
			}
			foreach(GUIPuzzle15ElementHandler go in puzzleMoveGroup)
			{
				// Each group tile keeps its own start, so one drag offset moves them all together.
				go.posFrom = GUIPuzzle15Handler.GetPositionByPos(go.posInArray);
			}
			pressed = true;
		}
		if(!_pressed && pressed)
		{
			// A tie goes to posFrom, so the group returns to its start.
			Vector3 goToPos	= (transform.localPosition - posFrom).magnitude <= (transform.localPosition - posTo).magnitude ?  posFrom : posTo;
			if(goToPos != posFrom)
			{
				Move(goToPos);
			}
			else
			{
				foreach(GUIPuzzle15ElementHandler go in puzzleMoveGroup)
				{
					go.GoToPlace(go.posFrom);
				}
			}
		}
		pressed = _pressed;
	}
	void OnDrag(Vector2 delta)
	{
		if(!pressed) return;
		Vector3 p= UIAnchor.CalcPosition(Input.mousePosition);
		// Clamping to the box between posFrom and posTo keeps the drag on that one line.
		p.x = Mathf.Clamp(p.x, Mathf.Min(posFrom.x, posTo.x), Mathf.Max(posFrom.x, posTo.x));
		p.y = Mathf.Clamp(p.y, Mathf.Min(posFrom.y, posTo.y), Mathf.Max(posFrom.y, posTo.y));
		p.z = transform.localPosition.z;
		
		Vector3 deltapos = Vector3.zero;
		deltapos.x = p.x - posFrom.x;
		deltapos.y = p.y - posFrom.y;
		deltapos.z = p.z - posFrom.z;
		
		foreach(GUIPuzzle15ElementHandler go in puzzleMoveGroup)
		{
			go.transform.localPosition = go.posFrom + deltapos; 
		}
	}
	public void Move(Vector3 goToPos)
	{
		int x = 0;
		int y = 0;
		// The axis comes from which coordinate stays the same: a lower target y gives row +1, a
		// higher target x gives column +1.
		if(posFrom.x == goToPos.x)
		{
			y = (posFrom.y > goToPos.y)?(1):(-1);
		}
		if(posFrom.y == goToPos.y)
		{
			x = (posFrom.x > goToPos.x)?(-1):(1);
		}
		// Clears this tile's current cell, then the loop writes each group tile into its shifted
		// cell.
		GUIPuzzle15Handler.instance.puzzles[(int)posInArray.x, (int)posInArray.y] = (GUIPuzzle15ElementHandler)null;
		
		GUIPuzzle15Handler.AddToHits(x,y, puzzleMoveGroup.Count);
		
		foreach(GUIPuzzle15ElementHandler go in puzzleMoveGroup)
		{
			go.posInArray.x += x;
			go.posInArray.y += y;
			GUIPuzzle15Handler.instance.puzzles[(int)go.posInArray.x, (int)go.posInArray.y] = go;
			Vector3 _goToPos = GUIPuzzle15Handler.GetPositionByPos(go.posInArray);
			go.GoToPlace(_goToPos);
		}
	}
	public void GoToPlace(Vector3 goToPos)
	{
		TweenPosition tw = (TweenPosition)TweenPosition.Begin(gameObject, .1f, goToPos);
			
		tw.eventReceiver = gameObject;
		tw.callWhenFinished = "OnEndPosition";
		
		// A tile tweening back to its own start also checks for a win immediately.
		if(posFrom == goToPos)
		{
			GUIPuzzle15Handler.CheckWin();
		}
	}
	void OnEndPosition()
	{
		GUIPuzzle15Handler.CheckWin();
	}
}
