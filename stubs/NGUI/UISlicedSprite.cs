// Stands in for part of the NGUI interface library: UISlicedSprite, a nine-sliced atlas sprite whose border comes
// from the sprite's inner and outer rectangles. Drawing is plain.
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Sprite (Sliced)")]
public class UISlicedSprite : UISprite
{
	/// <summary>
	/// Border widths in atlas pixels: x left, y bottom, z right, w top.
	/// </summary>
	public override Vector4 border
	{
		get
		{
			UIBaseAtlas.Sprite sp = sprite;
			if (sp == null || atlas == null) return Vector4.zero;

			Rect outer = sp.outer;
			Rect inner = sp.inner;
			Texture tex = mainTexture;

			if (atlas.coordinates == UIBaseAtlas.Coordinates.TexCoords && tex != null)
			{
				outer = NGUIMath.ConvertToPixels(outer, tex.width, tex.height, true);
				inner = NGUIMath.ConvertToPixels(inner, tex.width, tex.height, true);
			}
			float pixelSize = atlas.pixelSize;
			Vector4 b = Vector4.zero;
			b.x = (inner.xMin - outer.xMin) * pixelSize;
			b.y = (inner.yMin - outer.yMin) * pixelSize;
			b.z = (outer.xMax - inner.xMax) * pixelSize;
			b.w = (outer.yMax - inner.yMax) * pixelSize;
			return b;
		}
	}

	/// <summary>
	/// A sliced sprite keeps the size it was given; only its position and scale are rounded.
	/// </summary>
	public override void MakePixelPerfect()
	{
		Transform t = cachedTransform;
		Vector3 scale = t.localScale;
		scale.x = Mathf.RoundToInt(scale.x);
		scale.y = Mathf.RoundToInt(scale.y);
		scale.z = 1f;
		t.localScale = scale;

		Vector3 pos = t.localPosition;
		pos.x = Mathf.RoundToInt(pos.x);
		pos.y = Mathf.RoundToInt(pos.y);
		t.localPosition = pos;
	}
}
