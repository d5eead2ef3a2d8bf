/*
 * A grid piece that registers itself in a 2D element array and moves vertically to its row, 50
 * units per row.
 */
using UnityEngine;


public class GameElement : MonoBehaviour
{
	public int _x;
	public int _y;

	public string newName;
	public Vector3 newPosition;
	public Transform newTransform;

	public bool isChecked;

	public string elementName;

	public void setPosition(int x, int y, ref GameElement[,] array)
	{
		// Only the target cell is written. Any cell the element held before keeps its reference.
		array[x,y] = this;
		this._x = x;
		this._y = y;

		Vector3 pos = this.transform.localPosition;
		// Only y changes, so row 3 gives y = 150. If the position differs, a 0.3-second tween
		// moves the piece there; otherwise it is assigned directly.
		pos.y = y * 50;
		if(this.transform.localPosition != pos)
		{
			TweenPosition tp = TweenPosition.Begin(this.gameObject, 0.3f, pos);
			tp.style = UITweener.Style.Once;
			tp.eventReceiver = this.gameObject;
			tp.callWhenFinished = "OnEndTweenPosition";
		}
		else
			this.transform.localPosition = pos;
	}	

	void OnEndTweenPosition(TweenPosition sender)
	{
	}


}
