// Stands in for part of the NGUI interface library: NGUIMath, the interface's helper maths (rectangles between pixels
// and texture coordinates, widget bounds, spring movement).
using UnityEngine;

public static class NGUIMath
{
	/// <summary>
	/// Pixel rectangle (y down from the image's top) to texture coordinates (0 to 1, y up).
	/// </summary>
	public static Rect ConvertToTexCoords(Rect rect, int width, int height)
	{
		Rect final = rect;
		if (width != 0 && height != 0)
		{
			final = Rect.MinMaxRect(rect.xMin / width, 1f - rect.yMax / height, rect.xMax / width, 1f - rect.yMin / height);
		}
		return final;
	}

	/// <summary>
	/// Texture coordinates to a pixel rectangle, the reverse of ConvertToTexCoords; rounded to whole pixels if asked.
	/// </summary>
	public static Rect ConvertToPixels(Rect rect, int width, int height, bool round)
	{
		float xMin = rect.xMin * width;
		float xMax = rect.xMax * width;
		float yMin = (1f - rect.yMax) * height;
		float yMax = (1f - rect.yMin) * height;

		if (round)
		{
			xMin = Mathf.RoundToInt(xMin);
			xMax = Mathf.RoundToInt(xMax);
			yMin = Mathf.RoundToInt(yMin);
			yMax = Mathf.RoundToInt(yMax);
		}
		return Rect.MinMaxRect(xMin, yMin, xMax, yMax);
	}

	/// <summary>
	/// Bounds of the widgets under trans, in the local space of trans.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, trans, false);
	}

	/// <summary>
	/// Bounds of the widgets under child, in the local space of root.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
	{
		return CalculateRelativeWidgetBounds(root, child, false);
	}

	/// <summary>
	/// Bounds of the widgets under child other than labels, in the local space of root.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBoundsExcludeLabels(Transform root, Transform child)
	{
		return CalculateRelativeWidgetBounds(root, child, true);
	}

	static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child, bool excludeLabels)
	{
		UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();
		bool any = false;
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;

		for (int i = 0; i < widgets.Length; ++i)
		{
			UIWidget w = widgets[i];
			if (excludeLabels && w is UIBaseLabel) continue;

			// The widget covers its pivot offset times its size, one unit of its scale per unit of size.
			Vector2 size = w.relativeSize;
			Vector2 offset = w.pivotOffset;
			float x0 = offset.x * size.x;
			float y0 = offset.y * size.y;
			float x1 = x0 + size.x;
			float y1 = y0 - size.y;

			Transform wt = w.cachedTransform;
			Vector3[] corners =
			{
				new Vector3(x0, y0, 0f),
				new Vector3(x0, y1, 0f),
				new Vector3(x1, y1, 0f),
				new Vector3(x1, y0, 0f),
			};

			for (int c = 0; c < 4; ++c)
			{
				Vector3 v = root.InverseTransformPoint(wt.TransformPoint(corners[c]));
				if (!any)
				{
					min = v;
					max = v;
					any = true;
				}
				else
				{
					min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
					max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
				}
			}
		}
		Bounds b = new Bounds();
		b.max = max;
		b.min = min;
		return b;
	}

	/// <summary>
	/// Moves from toward to as a spring of the given strength does over deltaTime seconds: each millisecond covers
	/// strength thousandths of the remaining distance.
	/// </summary>
	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		float step = Mathf.Clamp01(0.001f * strength);
		float factor = 1f - Mathf.Pow(1f - step, ms);
		return Vector3.Lerp(from, to, factor);
	}
}
