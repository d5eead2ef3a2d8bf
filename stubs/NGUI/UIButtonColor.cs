// Stands in for part of the NGUI interface library: UIButtonColor, which tints its tween target while the pointer is
// over the button or presses it (the OnHover and OnPress messages that the host sends), and back to the target's own
// colour (defaultColor) afterwards. Base of the game's UIButton and UIButtonHotSpot.
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button Color")]
public class UIButtonColor : MonoBehaviour
{
	/// <summary>
	/// Object whose colour is tinted; the button's own object when left empty.
	/// </summary>
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;
	public float duration = 0.2f;

	protected Color mColor;
	protected bool mInitDone = false;
	bool mStarted = false;
	bool mHighlighted = false;

	/// <summary>
	/// The target's colour when the button is at rest.
	/// </summary>
	public Color defaultColor
	{
		get
		{
			if (!mInitDone) Init();
			return mColor;
		}
	}

	void Start()
	{
		if (!mInitDone) Init();
		mStarted = true;
	}

	/// <summary>
	/// A button enabled again under the pointer looks hovered again.
	/// </summary>
	protected virtual void OnEnable()
	{
		if (mStarted && mHighlighted) OnHover(UIBaseCamera.IsHighlighted(gameObject));
	}

	/// <summary>
	/// A disabled button goes back to its own colour at once.
	/// </summary>
	void OnDisable()
	{
		if (mInitDone && tweenTarget != null)
		{
			TweenColor tc = tweenTarget.GetComponent<TweenColor>();
			if (tc != null)
			{
				tc.color = mColor;
				tc.enabled = false;
			}
		}
	}

	/// <summary>
	/// Takes the target's present colour as the default colour.
	/// </summary>
	protected void Init()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;

		UIWidget widget = tweenTarget.GetComponent<UIWidget>();
		if (widget != null)
		{
			mColor = widget.color;
			return;
		}
		Renderer ren = tweenTarget.GetComponent<Renderer>();
		if (ren != null)
		{
			mColor = ren.material.color;
			return;
		}
		Light lt = tweenTarget.GetComponent<Light>();
		if (lt != null)
		{
			mColor = lt.color;
			return;
		}
		Debug.LogWarning(name + " has nothing for UIButtonColor to color");
		tweenTarget = null;
		enabled = false;
	}

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		if (!mInitDone) Init();
		if (tweenTarget != null)
		{
			Color c = isPressed ? pressed : (UIBaseCamera.IsHighlighted(gameObject) ? hover : mColor);
			TweenColor.Begin(tweenTarget, duration, c);
		}
	}

	void OnHover(bool isOver)
	{
		if (!enabled) return;
		if (!mInitDone) Init();
		if (tweenTarget != null) TweenColor.Begin(tweenTarget, duration, isOver ? hover : mColor);
		mHighlighted = isOver;
	}
}
