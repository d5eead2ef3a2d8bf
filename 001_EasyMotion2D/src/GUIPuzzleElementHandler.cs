/*
 * Runs one piece of a sliding-grid puzzle, which the player drags to swap places with other
 * pieces. A press raises the piece's depth. A drag past a small dead zone moves it, and if the
 * piece is not in its home cell, the drag also carries the neighbours that already fit it. On
 * release, CheckPuzzle swaps the piece with one under the pointer, shifts the whole carried block,
 * or tweens everything back. Each tween ends in OnEndPosition, which may ask GUIPuzzleHandler to
 * check for a win. SetScale draws a piece that is off its home cell with a 1-unit gap on each side
 * that has no fitting neighbour.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public partial class GUIPuzzleElementHandler : MonoBehaviour
{
	public int Index;
	public UISprite sprite;
	// The piece's home cell and the cell it stands in now, both [column, row].
	internal Vector2 pos;
	internal Vector2 posInArray;
	// Drag collected since the press, and the piece's full and gapped sizes (see Init).
	private Vector2 dragDelta;
	private Vector2 maxSize;
	private Vector2 minSize;

	internal Vector3 startPosition;
	/// <summary>
	/// Holds this piece while a press or tween is in progress. OnEndPosition removes it, and an
	/// empty list triggers the win check.
	/// </summary>
	public List<GUIPuzzleElementHandler> movedElements = new List<GUIPuzzleElementHandler>();
	/// <summary>
	/// Neighbours carried along with this piece. PasteDragGroup fills it without this piece, and
	/// CheckPuzzle adds this piece only briefly so that bounds checks and shifts cover the whole
	/// block.
	/// </summary>
	private List<GUIPuzzleElementHandler> dragGroup = new List<GUIPuzzleElementHandler>();

	/// <summary>
	/// True only for a press that passed every guard in OnPress, so only those releases try to
	/// place the piece.
	/// </summary>
	private bool _pressed;
	internal bool _dragged;
	/// <summary>
	/// Non-zero from the press until the first real drag step, which lets OnDrag build the drag
	/// group once per press.
	/// </summary>
	private float pressTime;

	[HideInInspector]
	internal Rect spriteRect;

	[HideInInspector]
	internal Transform trans;

	private void Awake()
	{
		trans = transform;
	}

	internal void Init()
	{
		// With a 64x64 cell, maxSize is 64x64 and minSize is 62x62. The 2-unit difference is the
		// gap that SetScale leaves around pieces off their home cell.
		maxSize = new Vector2(GUIPuzzleHandler.instance.cellWidth, GUIPuzzleHandler.instance.cellHeight);
		minSize = maxSize;
		minSize.x -= 2;
		minSize.y -= 2;

		// Keeps the full sprite rect so that SetScale can restore it after insetting it.
		spriteRect = sprite.sprite.outer;
	}

	private void OnPress(bool pressed)
	{
		if (pressed)
		{
			pressTime = Time.time;
			if (!GUIPuzzleHandler.instance.canplay) return;
			// _dragged is cleared only in OnEndPosition, so a piece still tweening ignores new
			// presses.
			if (_dragged) return;
			dragDelta = Vector3.zero;
			_dragged = true;
			if (movedElements.Count > 0) return;
			movedElements.Add(this);

			startPosition = trans.localPosition;

			// Depth 10 draws the piece above the others until OnEndPosition resets it to 0.
			sprite.depth = 10;

			_pressed = true;
		}
		else
		{
			pressTime = 0;
			if (_pressed)
			{
				if (!CheckPuzzle())
					ReturnToOldPlace();
			}
			_pressed = false;
		}
	}

	private bool CheckPuzzle()
	{
		Ray ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
		// Every collider under the pointer is tested, and the first piece that accepts the move
		// wins.
		RaycastHit[] decHist = Physics.RaycastAll(ray, 100000);

		for (int i = 0; i < decHist.Length; i++)
		{
			GUIPuzzleElementHandler p = decHist[i].transform.GetComponent<GUIPuzzleElementHandler>();
			if (p != null && p != this &&
				CanInsertBlock(p))
			{
				// If this piece is at (2,1) and p is at (0,1), the offset is dx=2, dy=0, and
				// SwitchBlock subtracts it so the block moves two columns left.
				float dx = posInArray.x - p.posInArray.x;
				float dy = posInArray.y - p.posInArray.y;

				dragGroup.Add(this);

				// A count of 1 means no neighbours are carried, so this is a plain two-piece swap.
				// Target positions are read after SwitchPuzzles, so they follow whatever cells it
				// assigned.
				if (dragGroup.Count == 1)
				{
					GUIPuzzleHandler.SwitchPuzzles(this, p);

					// start manual switching
					Vector3 v1 = GUIPuzzleHandler.GetPositionByPos(posInArray);
					Vector3 v2 = GUIPuzzleHandler.GetPositionByPos(p.posInArray);

					GoToPlace(v1);
					p.GoToPlace(v2);
					dragGroup.Clear();
					return true;
				}
				else
				{
					SwitchBlock(dx, dy);
					dragGroup.Clear();
					return true;
				}
			}
		}

		// When no piece is hit, the handler turns the touch point into a grid offset, and an
		// offset of zero means the piece goes back.
		Vector2 delta = GUIPuzzleHandler.GetDeltaByTouch(World.GetTouchPosition(), posInArray);
		if (delta == Vector2.zero)
			return false;

		dragGroup.Add(this);
		if (CanInsertBlock(delta.x, delta.y))
		{
			SwitchBlock(delta.x, delta.y);
			dragGroup.Clear();
			return true;
		}
		// Removing this piece restores the rule that the group holds only followers, before
		// ReturnToOldPlace tweens them back.
		dragGroup.Remove(this);
		return false;
	}

	public bool CanInsertBlock(GUIPuzzleElementHandler puzzle)
	{
		if (dragGroup.Count == 0) return true;

		float dx = posInArray.x - puzzle.posInArray.x;
		float dy = posInArray.y - puzzle.posInArray.y;

		return CanInsertBlock(dx, dy);
	}

	/// <summary>
	/// Every member's cell minus the offset must stay within 0 and the upper bound on each axis. On
	/// a 4x4 grid, a member at x=0 with dx=1 lands on -1, so the move is refused. An empty group
	/// always passes.
	/// </summary>
	public bool CanInsertBlock(float dx, float dy)
	{
		bool rez = true;

		dragGroup.ForEach(p =>
							{
								if (p.posInArray.x - dx < 0 || p.posInArray.x - dx > GUIPuzzleHandler.instance.puzzles.GetUpperBound(0))
								{
									rez = false;
								}
								if (p.posInArray.y - dy < 0 || p.posInArray.y - dy > GUIPuzzleHandler.instance.puzzles.GetUpperBound(1))
								{
									rez = false;
								}
							});
		return rez;
	}

	private void SwitchBlock(float dx, float dy)
	{
		if (dragGroup.Count == 0) return;
		// The value -1 marks the minimum as unset. The maxima can start at 0 because grid cells
		// are never negative.
		float minX = -1, minY = -1, maxX = 0, maxY = 0;
		dragGroup.ForEach(p =>
							{
								if (minX == -1) minX = p.posInArray.x;
								if (minY == -1) minY = p.posInArray.y;
								if (p.posInArray.x < minX) minX = p.posInArray.x;
								if (p.posInArray.x > maxX) maxX = p.posInArray.x;
								if (p.posInArray.y < minY) minY = p.posInArray.y;
								if (p.posInArray.y > maxY) maxY = p.posInArray.y;
							});

		// Members spanning x 1..2 and y 0..0 give a 2x1 box, and the arrays below are indexed
		// relative to minX and minY.
		int width = (int) (maxX - minX) + 1;
		int height = (int) (maxY - minY) + 1;

		GUIPuzzleElementHandler[,] dragArray = new GUIPuzzleElementHandler[width, height];
		GUIPuzzleElementHandler[,] restArray = new GUIPuzzleElementHandler[width, height];
		dragGroup.ForEach(p => dragArray[(int) (p.posInArray.x - minX), (int) (p.posInArray.y - minY)] = p);

		bool needSwitch = false;

		for (int x = (int) (minX - dx); x <= (int) (maxX - dx); x++)
		{
			for (int y = (int) (minY - dy); y <= (int) (maxY - dy); y++)
			{
				GUIPuzzleElementHandler p = GUIPuzzleHandler.instance.puzzles[x, y];
				// The index x-minX+dx is the box slot of the group member that will land on target
				// cell (x,y). An outside piece is stored there when a member really lands on it.
				// Otherwise needSwitch is set.
				if (!dragGroup.Contains(p) && dragArray[x - (int) minX + (int) dx, y - (int) minY + (int) dy] != null)
				{
					restArray[x - (int) minX + (int) dx, y - (int) minY + (int) dy] = p;
				}
				else
					needSwitch = true;
			}
		}

		int ddx = (int) dx;
		int ddy = (int) dy;
		if (needSwitch)
		{
			// Runs max(width,height)+1 passes. Each pass moves a displaced piece one offset step
			// within the box into a slot that is still free and that a member leaves, so chains of
			// displacements settle. Each hop advances posInArray and is reported to AddHitToList.
			int rastOffset = Mathf.Max(width, height);
			for (int dRast = 0; dRast < rastOffset + 1; dRast++)
			{
				for (int x = 0; x < width; x++)
				{
					for (int y = 0; y < height; y++)
					{
						if (restArray[x, y] == null) continue;

						int xx = x + ddx;
						int yy = y + ddy;
						if (xx >= 0 && yy >= 0 && xx < width && yy < height &&
							restArray[xx, yy] == null && dragArray[xx, yy] != null)
						{
							restArray[xx, yy] = restArray[x, y];
							Vector2 v = restArray[xx, yy].posInArray;
							v.x = v.x + ddx;
							v.y = v.y + ddy;
							GUIPuzzleHandler.instance.AddHitToList(restArray[x, y].posInArray, dragArray[x, y].posInArray);
							restArray[xx, yy].posInArray = v;
							restArray[x, y] = null;
						}
					}
				}
			}
		}

		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				if (restArray[x, y] != null && dragArray[x, y] != null)
				{
					GUIPuzzleHandler.instance.AddHitToList(restArray[x, y].posInArray, dragArray[x, y].posInArray);
				}
			}
		}

		// Members move by -dx,-dy, and GoToNewPlace writes each one into the grid cell it tweens
		// to.
		dragGroup.ForEach(p =>
		                  {
			                  Vector2 v = p.posInArray;
			                  v.x -= dx;
			                  v.y -= dy;
			                  Vector3 v3 = GUIPuzzleHandler.GetPositionByPos(v);
			                  p.GoToNewPlace(v3, v);
		                  });

		// move rest array
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				if (restArray[x, y] != null)
				{
					// вычисление новой позиции
					Vector2 v = restArray[x, y].posInArray;
					// Displaced pieces move the opposite way, +dx,+dy, into the cells the group
					// vacated.
					v.x += dx;
					v.y += dy;

					Vector3 v3 = GUIPuzzleHandler.GetPositionByPos(v);
					restArray[x, y].GoToNewPlace(v3, v);
				}
			}
		}
	}

	public bool PuzzleIsOnPlace()
	{
		// SetScale runs as a side effect, so calling this also refreshes the piece's gaps.
		SetScale();
		if (pos == posInArray)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only visuals are restored here. Members return to the startPosition stored by
	/// PasteDragGroup, and this piece returns to its press position. The grid is left as it was.
	/// </summary>
	private void ReturnToOldPlace()
	{
		if (dragGroup.Count > 0)
		{
			dragGroup.ForEach(p => p.GoToPlace(p.startPosition));
			dragGroup.Clear();
		}
		GoToPlace(startPosition);
	}

	/// <summary>
	/// Unlike GoToPlace, this also writes the piece into the handler's grid and updates posInArray.
	/// Both methods tween for 0.2 s and call OnEndPosition by name when the tween ends.
	/// </summary>
	public void GoToNewPlace(Vector3 newPos, Vector2 newPosInArray)
	{
		_dragged = true;
		if (!movedElements.Contains(this))
			movedElements.Add(this);

		GUIPuzzleHandler.instance.puzzles[(int) newPosInArray.x, (int) newPosInArray.y] = this;
		posInArray = newPosInArray;
		var tween = TweenPosition.Begin(gameObject, 0.2f, newPos);
		tween.eventReceiver = gameObject;
		tween.callWhenFinished = "OnEndPosition";
	}

	public void GoToPlace(Vector3 newPos)
	{
		_dragged = true;
		if (!movedElements.Contains(this))
			movedElements.Add(this);
		var tween = TweenPosition.Begin(gameObject, 0.2f, newPos);
		tween.eventReceiver = gameObject;
		tween.callWhenFinished = "OnEndPosition";
	}

	private void OnDrag(Vector2 delta)
	{
		if (!_pressed) return;

		// UIRoot.coeff converts the screen delta into UI units.
		delta *= UIRoot.coeff;

		dragDelta += delta;
		// Drags totalling under 10 units are ignored, so a tap does not move the piece. Past the
		// threshold, only each frame's own delta is applied.
		if (dragDelta.magnitude < 10)
			return;

		if (pressTime != 0)
		{
			// A piece already on its home cell drags alone. A piece off its home cell first
			// gathers the neighbours that fit it.
			if (pos != posInArray)
			{
				PasteDragGroup();
			}
			pressTime = 0;
		}

		Vector3 localPos = trans.localPosition;
		localPos.x = (localPos.x + delta.x);
		localPos.y = (localPos.y + delta.y);

		trans.localPosition = localPos;

		if (dragGroup.Count > 0)
		{
			dragGroup.ForEach(p =>
			                  {
				                  Vector3 p_pos = p.trans.localPosition;
								  p_pos.x = (p_pos.x + delta.x);
								  p_pos.y = (p_pos.y + delta.y);

								  p.trans.localPosition = p_pos;
			                  });
		}
	}

	private void PasteDragGroup()
	{
		dragGroup.Clear();
		// This is a flood fill. Each pass iterates over a copy, because AddToDragGroup grows the
		// list, and the loop stops after a pass that adds nothing.
		bool needContinue = true;
		dragGroup.Add(this);
		while (needContinue)
		{
			needContinue = false;

			// копии нужны чтобы обойти потенциальное изменение перечислений при добавлении в список
			List<GUIPuzzleElementHandler> dragGroup1 = new List<GUIPuzzleElementHandler>();
			dragGroup.ForEach(p1 => dragGroup1.Add(p1));
			foreach (GUIPuzzleElementHandler p in dragGroup1)
			{
				if (AddToDragGroup(p))
					needContinue = true;
			}
		}

		dragGroup.ForEach(p => p._dragged = true);
		dragGroup.ForEach(p => p.startPosition = p.trans.localPosition);
		dragGroup.ForEach(p => p.sprite.depth = 10);
		dragGroup.Remove(this);
	}

	/// <summary>
	/// A neighbour joins when its home cell is offset from p's home by the same step as their
	/// current cells. For example, if p's home is (1,1) and it sits at (3,2), the piece at (2,2)
	/// with home (0,1) joins. Returns whether any neighbour was added.
	/// </summary>
	private bool AddToDragGroup(GUIPuzzleElementHandler p)
	{
		bool rez = false;

		if (p.posInArray.x > 0 
		    && GUIPuzzleHandler.instance.puzzles[(int) p.posInArray.x - 1, (int) p.posInArray.y].pos ==
		    new Vector2(p.pos.x - 1, p.pos.y)
		    && !dragGroup.Contains(GUIPuzzleHandler.instance.puzzles[(int) p.posInArray.x - 1, (int) p.posInArray.y]))
		{
			dragGroup.Add(GUIPuzzleHandler.instance.puzzles[(int) p.posInArray.x - 1, (int) p.posInArray.y]);
			rez = true;
		}
		if (p.posInArray.y > 0 &&
		    GUIPuzzleHandler.instance.puzzles[(int) p.posInArray.x, (int) p.posInArray.y - 1].pos ==
		    new Vector2(p.pos.x, p.pos.y - 1) && !dragGroup.Contains(GUIPuzzleHandler.instance.puzzles[(int) p.posInArray.x, (int) p.posInArray.y - 1]))
		{
			dragGroup.Add(GUIPuzzleHandler.instance.puzzles[(int) p.posInArray.x, (int) p.posInArray.y - 1]);
			rez = true;
		}
		if (p.posInArray.x < GUIPuzzleHandler.instance.puzzles.GetUpperBound(0)
		    && GUIPuzzleHandler.instance.puzzles[(int) p.posInArray.x + 1, (int) p.posInArray.y].pos ==
		    new Vector2(p.pos.x + 1, p.pos.y) && !dragGroup.Contains(GUIPuzzleHandler.instance.puzzles[(int) p.posInArray.x + 1, (int) p.posInArray.y]))
		{
			dragGroup.Add(GUIPuzzleHandler.instance.puzzles[(int) p.posInArray.x + 1, (int) p.posInArray.y]);
			rez = true;
		}
		if (p.posInArray.y < GUIPuzzleHandler.instance.puzzles.GetUpperBound(1)
		    && GUIPuzzleHandler.instance.puzzles[(int) p.posInArray.x, (int) p.posInArray.y + 1].pos ==
		    new Vector2(p.pos.x, p.pos.y + 1) && !dragGroup.Contains(GUIPuzzleHandler.instance.puzzles[(int) p.posInArray.x, (int) p.posInArray.y + 1]))
		{
			dragGroup.Add(GUIPuzzleHandler.instance.puzzles[(int) p.posInArray.x, (int) p.posInArray.y + 1]);
			rez = true;
		}
		return rez;
	}

	private void OnEndPosition()
	{
		SetScale();
		_pressed = false;
		_dragged = false;
		sprite.depth = 0;

		World.PlayFx("mg_puzzle_place");

		// Each piece removes only itself from its own list, and the win check runs when that list
		// is empty.
		movedElements.Remove(this);
		if (movedElements.Count == 0)
		{
			GUIPuzzleHandler.instance.CheckWin();
		}
	}

	internal void SetScale()
	{
		if (pos == posInArray)
		{
			sprite.sprite.outer = spriteRect;
			trans.localScale = new Vector3(maxSize.x, maxSize.y, 1);
			trans.localPosition = GUIPuzzleHandler.GetPositionByPos(posInArray);
		}
		else
		{
			GUIPuzzleElementHandler[,] p = GUIPuzzleHandler.instance.puzzles;
			bool v1 = false, v2 = false, v3 = false, v4 = false;

			// v1, v2, v3 and v4 mark matching neighbours on the left, right, lower-y and higher-y
			// sides.
			if (posInArray.x > 0 && p[(int) posInArray.x - 1, (int) posInArray.y].pos == new Vector2(pos.x - 1, pos.y)) v1 = true;
			if (posInArray.y > 0 && p[(int) posInArray.x, (int) posInArray.y - 1].pos == new Vector2(pos.x, pos.y - 1)) v3 = true;
			if (posInArray.x < p.GetUpperBound(0) && p[(int) posInArray.x + 1, (int) posInArray.y].pos == new Vector2(pos.x + 1, pos.y)) v2 = true;
			if (posInArray.y < p.GetUpperBound(1) && p[(int) posInArray.x, (int) posInArray.y + 1].pos == new Vector2(pos.x, pos.y + 1)) v4 = true;

			Rect newRect = new Rect(spriteRect.x + 1, spriteRect.y + 1, spriteRect.width - 2, spriteRect.height - 2);
			Vector3 newScale = new Vector3(minSize.x, minSize.y, 1);
			Vector3 newPos = GUIPuzzleHandler.GetPositionByPos(posInArray);

			float ddx = 0;
			float ddy = 0;

			// Each matching side closes that side's gap. With a 64 cell and only a left match, the
			// scale goes from 62 to 63 and the centre moves 0.5 left, so the piece meets its
			// neighbour.
			if (v1)
			{
				newRect.x -= 1;
				newRect.width += 2;
				ddx -= 0.5f;
				newScale.x += 1;
			}
			if (v3)
			{
				newRect.y -= 1;
				newRect.height += 2;
				ddy += 0.5f;
				newScale.y += 1;
			}
			if (v2)
			{
				newRect.width += 1;
				ddx += 0.5f;
				newScale.x += 1;
			}
			if (v4)
			{
				newRect.height += 1;
				ddy -= 0.5f;
				newScale.y += 1;
			}
			newPos.x += ddx;
			newPos.y += ddy;

			sprite.sprite.outer = newRect;
			trans.localScale = newScale;
			trans.localPosition = newPos;
		}
	}
}
