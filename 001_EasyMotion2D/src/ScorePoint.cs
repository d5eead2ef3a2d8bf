/*
 * Score value with a world position and a screen. Defaults are 1 point at the origin, and ToString
 * gives the point, a space, then the position.
 */
using UnityEngine;

internal class ScorePoint
{
	public override string ToString() {
		return Point.ToString() + " " + pos.ToString();
	}

	internal ScorePoint(int _point, Vector3 _pos) {
		Point = 1;
		pos = Vector3.zero;
		Point = _point;
		pos = _pos;
	}

	internal ScorePoint() {
		Point = 1;
		pos = Vector3.zero;
	}

	internal int Point;

	internal Vector3 pos;

	internal EScreenID Screen;
}
