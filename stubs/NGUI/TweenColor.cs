// Stands in for part of the NGUI interface library: TweenColor, a tween of the colour of the object's widget (the first
// one on it or under it), or else of its renderer's material or its light.
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Color")]
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget mWidget;
	Material mMat;
	Light mLight;
	bool mCached = false;

	void Cache()
	{
		mCached = true;
		mWidget = GetComponentInChildren<UIWidget>();
		if (mWidget != null) return;

		Renderer ren = renderer;
		if (ren != null) mMat = ren.material;
		mLight = light;
	}

	public Color color
	{
		get
		{
			if (!mCached || (mWidget == null && mMat == null && mLight == null)) Cache();
			if (mWidget != null) return mWidget.color;
			if (mMat != null) return mMat.color;
			if (mLight != null) return mLight.color;
			return Color.black;
		}
		set
		{
			if (!mCached || (mWidget == null && mMat == null && mLight == null)) Cache();
			if (mWidget != null) mWidget.color = value;
			if (mMat != null) mMat.color = value;
			if (mLight != null)
			{
				mLight.color = value;
				mLight.enabled = (value.r + value.g + value.b) > 0.01f;
			}
		}
	}

	protected override void OnUpdate(float factor)
	{
		color = from * (1f - factor) + to * factor;
	}

	/// <summary>
	/// Changes the object's colour from the present one to c over duration; at once for a duration of zero.
	/// </summary>
	public static TweenColor Begin(GameObject go, float duration, Color c)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = c;

		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
