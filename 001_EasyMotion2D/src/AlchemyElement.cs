/*
 * Builds one textured quad for a grid cell. The quad has four corners, four UVs taken from the
 * sprite's atlas rect, and four white colours. Fill appends these to shared mesh lists and records
 * where they start. Later, Update advances the position and scale tweens and writes the four
 * changed corners back into that same slice. Update writes nothing until Fill has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlchemyElement
{
	/// <summary>
	/// Unit-square corners centred on the origin, ordered top-right, bottom-right, bottom-left,
	/// top-left; the UVs in tmp follow the same order.
	/// </summary>
	private Vector3[] verticesLocal = new Vector3[4];

	private Vector3[] vec3Tmp = new Vector3[4];

	private Vector2[] tmp = new Vector2[4]
	{
		Vector3.zero,
		Vector3.zero,
		Vector3.zero,
		Vector3.zero
	};

	/// <summary>
	/// Index of this quad's first vertex in the shared list; -1 means Fill has not been called.
	/// </summary>
	private int tmpIdx = -1;

	private Color[] c = new Color[4]
	{
		Color.white,
		Color.white,
		Color.white,
		Color.white
	};

	public UIBaseAtlas.Sprite sprite;

	private Vector3 mPos;

	private Vector3 mScl;

	public AlchemyTweener tweePosition;

	public AlchemyTweener tweenScale;

	public int x;

	public int y;

	public bool isChecked;

	public bool isCenterScore;

	public string elementName => sprite.name;

	public Vector3 position
	{
		get
		{
			return mPos;
		}
		set
		{
			if (mPos != value)
			{
				mPos = value;
				Refresh();
			}
		}
	}

	public Vector3 scale
	{
		get
		{
			return mScl;
		}
		set
		{
			if (mScl != value)
			{
				mScl = value;
				Refresh();
			}
		}
	}

	public AlchemyElement(UIBaseAtlas.Sprite sprite, Vector3 pos, Vector3 scl, UIBaseAtlas atlas)
	{
		this.sprite = sprite;
		mPos = pos;
		mScl = scl;
		verticesLocal[0] = new Vector3(0.5f, 0.5f);
		verticesLocal[1] = new Vector3(0.5f, -0.5f);
		verticesLocal[2] = new Vector3(-0.5f, -0.5f);
		verticesLocal[3] = new Vector3(-0.5f, 0.5f);
		Rect rect = sprite.outer;
		// Pixel rects are converted to 0–1 texture coordinates so UVs are valid.
		if (atlas.coordinates == UIBaseAtlas.Coordinates.Pixels)
		{
			rect = NGUIMath.ConvertToTexCoords(rect, atlas.spriteMaterial.mainTexture.width, atlas.spriteMaterial.mainTexture.height);
		}
		Vector2 vector = new Vector2(rect.xMin, rect.yMin);
		Vector2 vector2 = new Vector2(rect.xMax, rect.yMax);
		tmp[0] = vector2;
		tmp[1] = new Vector2(vector2.x, vector.y);
		tmp[2] = vector;
		tmp[3] = new Vector2(vector.x, vector2.y);
		Refresh();
	}

	private void Refresh()
	{
		for (int i = 0; i < 4; i++)
		{
			// For example, corner (0.5,-0.5) with scale (2,2) and position (10,4,0) gives
			// (11,3,0); z comes from position only.
			vec3Tmp[i] = new Vector3(verticesLocal[i].x * mScl.x + mPos.x, verticesLocal[i].y * mScl.y + mPos.y, mPos.z);
		}
	}

	public void Fill(List<Vector3> _v, List<Vector2> _u, List<Color> _c)
	{
		// Recorded before AddRange so it points at the first of the four appended vertices.
		tmpIdx = _v.Count;
		_v.AddRange(vec3Tmp);
		_u.AddRange(tmp);
		_c.AddRange(c);
	}

	public bool Update(float deltaTime, List<Vector3> _v, ref bool canTouch)
	{
		bool result = false;
		if (tweePosition != null)
		{
			tweePosition.Update(deltaTime);
			if (tweePosition.isFinished)
			{
				position = tweePosition.currentValue;
				tweePosition.SendMessage();
				tweePosition = null;
			}
			else
			{
				position = tweePosition.currentValue;
				// Touch is blocked only while the move is in progress, not on the frame it
				// finishes.
				canTouch = false;
			}
			result = true;
		}
		if (tweenScale != null)
		{
			// A looping scale tween does not block touch.
			if (!tweenScale.loop)
			{
				canTouch = false;
			}
			tweenScale.Update(deltaTime);
			if (tweenScale.isFinished)
			{
				scale = tweenScale.currentValue;
				tweenScale.SendMessage();
				tweenScale = null;
			}
			else
			{
				scale = tweenScale.currentValue;
			}
			result = true;
		}
		if (result && tmpIdx >= 0)
		{
			_v[tmpIdx] = vec3Tmp[0];
			_v[tmpIdx + 1] = vec3Tmp[1];
			_v[tmpIdx + 2] = vec3Tmp[2];
			_v[tmpIdx + 3] = vec3Tmp[3];
		}
		return result;
	}

	public void AddLoopScale()
	{
		// An existing looping tween is left as is, so repeated calls do not restart it.
		if (tweenScale == null || !tweenScale.loop)
		{
			tweenScale = AlchemyTweener.Begin(UIAlchemyDesk.cellSize, UIAlchemyDesk.cellSize * 0.8f, 0.3f, null);
			tweenScale.loop = true;
		}
	}

	public void ResetScale()
	{
		scale = UIAlchemyDesk.cellSize;
		// Dropping the tween skips SendMessage.
		tweenScale = null;
	}
}
