/*
 * Tweens a colour between from and to, writing it to whichever of a UIWidget, a material and a
 * Light the object carries.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/HighLightColor")]
public class TweenHighLight : UITweener
{
	public Color from;
	public Color to;
	private Transform mTrans;
	private UIWidget mWidget;
	private Material mMat;
	private Light mLight;
	
	public TweenHighLight()
	{
		this.from = Color.white;
		this.to = Color.white;
	}
	
	public Color color
	{
		get
		{
			// Reads the widget first, then the light, then the material; with none of them found
			// it reports black.
			if (this.mWidget != null)
			{
				return this.mWidget.color;
			}
			if (this.mLight != null)
			{
				return this.mLight.color;
			}
			if (this.mMat != null)
			{
				return this.mMat.color;
			}
			return Color.black;
		}
		set
		{
			if (this.mWidget != null)
			{
				this.mWidget.color = value;
			}
			if (this.mMat != null)
			{
				this.mMat.color = value;
			}
			if (this.mLight != null)
			{
				this.mLight.color = value;
				// The light is switched off when the channel sum is 0.01 or less, so tweening to
				// black turns it off.
				this.mLight.enabled = (value.r + value.g + value.b > 0.01f);
			}
		}
	}
	
	private void Awake()
	{
		this.mWidget = base.GetComponentInChildren<UIWidget>();
		Renderer renderer = base.renderer;
		if (renderer != null)
		{
			// Reading renderer.material gives this renderer its own material instance, so tinting
			// it leaves other objects sharing the material unchanged.
			this.mMat = renderer.material;
		}
		this.mLight = base.light;
	}
	
	protected override void OnUpdate(float factor)
	{
		this.color = this.from * (1f - factor) + this.to * factor;
	}
	
	public static TweenHighLight Begin(GameObject go, float duration, Color color)
	{
		TweenHighLight result = UITweener.Begin<TweenHighLight>(go, duration);
		// The tween starts from the colour currently shown.
		result.from = result.color;
		result.to = color;
		return result;
	}
}
