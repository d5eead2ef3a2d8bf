using System;
using UnityEngine;

/// <summary>
/// Progress bar can be used both for slider operation as well as just a progress bar that gets updated by some
/// other script. Can be used for things such as loading bars, fill-type power bars, and so on.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("NGUI/Interaction/ProgressBarColored")]
public class UIProgressBarColored : IgnoreTimeScale
{
    /// <summary>
    /// Set only while Set is notifying the event receiver, so a handler can tell which bar sent it;
    /// null at all other times.
    /// </summary>
    static public UIProgressBarColored current;

    public enum Direction
    {
        Horizontal,
        Vertical,
    }

	public enum ELabelStyle
	{
		Percent,
		ValueFromMaxValue,
		CustomText
	}
	
    public Transform foreground;			// Foreground widget, if any
	public Transform thumb;					// Optional thumb object
	public Transform label;					// Optional label that will display the text of the progress (value, percent, etc)
	public Vector2 fullSize = Vector2.zero;	// Size of the full bar; calculated automatically when left at zero
	public Direction direction = Direction.Horizontal;
	public GameObject eventReceiver;		// Object to receive OnProgressChange notifications
	public string functionName = "OnSliderChange";			// Function to call on the event receiver
	public string CustomText = string.Empty;       // Variable that, if Label Style Is Custom Text, we display it instead of a number.
	public int numberOfSteps = 0;			// Set to 2 or higher to make the slider jump between values (for example, set to 5 to get 0, 0.25, 0.5, 0.75, 1).
	
	/// <summary>
	/// Value that will be displayed on the Label component
	/// </summary>
	private int _value;
	/// <summary>
	/// Value over MaxValue gives the fraction: 3 of 4 gives 0.75. SetMaxValue keeps MaxValue at 1
	/// or more for this division.
	/// </summary>
	internal int Value
	{
		get
		{
			return _value;
		}
		set 
        {
            _value = value;

			// Set Slider value which also relfects change for Label
			sliderValue = ((float)_value)/MaxValue;
			// The forced Set redraws and notifies even when the stepped value did not change.
			Set(sliderValue, true);
		}
	}
	
	/// <summary>
	/// Maximum of the given value (for label as big as it needs to be for example)
	/// </summary>
	internal int MaxValue = 1;
	
	/// <summary>
	/// Label style defines how the label will look.
	/// </summary>
	public ELabelStyle _labelStyle = ELabelStyle.Percent;
	public ELabelStyle LabelStyle
	{
		get
		{
			return _labelStyle;
		}
		set
		{
			_labelStyle = value;
			SetText();
		}
	}

	/// <summary>
	/// Current time slider value - normalized [0-1].
	/// </summary>

	public float sliderValue
	{
		get
		{
			return mStepValue;
		}
		set
		{
			Set(value, false);
		}
	}
	
	[HideInInspector][SerializeField] float rawValue = 1f;
	float mStepValue = 1f;
	BoxCollider mCol;
	Transform mTrans;
	Transform mFGTrans;
	UIWidget mFGWidget;
	UIFilledSprite mFGFilled;
	bool mInitDone = false;

	public void SetValue(int value)
	{
		this._value = value;

		// Set Slider value which also relfects change for Label
		sliderValue = ((float)_value) / MaxValue;
		Set(sliderValue, true);
	}

	public void SetMaxValue(int maxValue)
	{
		this.MaxValue = maxValue;
		// A zero or negative maximum would make the fractions infinite or NaN, so it falls back to
		// 1.
		if (MaxValue <= 0)
		{
			MaxValue = 1;
		}

		sliderValue = ((float)_value) / MaxValue;
		Set(sliderValue, true);

	}

	public void SetCustomText(string text)
	{
		CustomText = text;
		SetText();
	}

	void SetText()
	{
		if (label == null)
		{
			return;
		}
		UILabel lbText = label.GetComponent<UILabel>();
		switch (LabelStyle)
		{
		case ELabelStyle.Percent:
			// The stepped value is floored, so 0.999 shows "99%" and only a full bar shows "100%".
			lbText.text = Mathf.Floor(sliderValue * 100).ToString()+"%";
			break;
		case ELabelStyle.ValueFromMaxValue:
			// Shows the stored int, not the clamped fraction: 7 with MaxValue 5 displays "7/5"
			// while the bar is full.
			lbText.text = Value.ToString() + "/" + MaxValue;
			break;
		case ELabelStyle.CustomText:
			lbText.text = CustomText;
			break;
		}
	}
	
	/// <summary>
	/// Handle initialization functions here
	/// </summary>

	void Init ()
	{
		mInitDone = true;
		
		if (foreground != null)
		{
			mFGWidget = foreground.GetComponent<UIWidget>();
			mFGFilled = (mFGWidget != null) ? mFGWidget as UIFilledSprite : null;
			mFGTrans = foreground.transform;
			
			// A zero fullSize means the size is taken from the foreground's scale.
			if (fullSize == Vector2.zero)
			{
				// Auto-calculate the size from the foreground widget's scale
				fullSize = foreground.localScale;
			}
		}
		else if (mCol != null)
		{
			// Auto-calculate the size
			if (fullSize == Vector2.zero) fullSize = mCol.size;
		}
		else Debug.LogError("Progress bar needs either a foreground widget or a collider to work with");
	}

	/// <summary>
	/// Cache the transform and the collider.
	/// </summary>

	void Awake ()
	{
		mTrans = transform;
		mCol = collider as BoxCollider;
	}

	/// <summary>
	/// Automatically set the initial raw value.
	/// </summary>

	void Start()
	{
		Init();
		
		// The thumb gets press and drag handlers only in play mode and only if it has a collider
		// to be hit.
		if (Application.isPlaying && thumb != null && thumb.collider != null)
		{
			UIEventListener listener = UIEventListener.Get(thumb.gameObject);
			listener.onPress += OnPressThumb;
			listener.onDrag += OnDragThumb;
		}
		// Forced so the bar, thumb and label match the serialized value on start.
		Set(rawValue, true);
	}

	/// <summary>
	/// Update the dragging.
	/// </summary>

	void OnPress (bool pressed) { if (pressed) UpdateDrag(); }

	/// <summary>
	/// Update the dragging.
	/// </summary>

	void OnDrag (Vector2 delta) { UpdateDrag(); }

	/// <summary>
	/// Register the press on the thumb as well.
	/// </summary>

	void OnPressThumb (GameObject go, bool pressed) { if (pressed) UpdateDrag(); }

	/// <summary>
	/// Update the dragging.
	/// </summary>

	void OnDragThumb (GameObject go, Vector2 delta) { UpdateDrag(); }

	/// <summary>
	/// Move the value with the arrow keys.
	/// </summary>

	void OnKey (KeyCode key)
	{
		// With 5 steps each key press moves 0.25; without steps it moves 0.125, so 8 presses cross
		// the bar.
		float step = (numberOfSteps > 1f) ? 1f / (numberOfSteps - 1) : 0.125f;

		if (direction == Direction.Horizontal)
		{
			if (key == KeyCode.LeftArrow) Set(rawValue - step, false);
			else if (key == KeyCode.RightArrow) Set(rawValue + step, false);
		}
		else
		{
			if (key == KeyCode.DownArrow) Set(rawValue - step, false);
			else if (key == KeyCode.UpArrow) Set(rawValue + step, false);
		}
	}

	/// <summary>
	/// Reposition thumb on mouse click
	/// </summary>

	void UpdateDrag ()
	{
		if (mCol == null || UIBaseCamera.currentCamera == null || UIBaseCamera.currentTouch == null) return;
		
		// Stops this press from also being reported as a click.
		UIBaseCamera.currentTouch.clickNotification = UIBaseCamera.ClickNotification.None;

		Ray ray = UIBaseCamera.currentCamera.ScreenPointToRay(UIBaseCamera.currentTouch.pos);
		Plane plane = new Plane(mTrans.rotation * Vector3.back, mTrans.position);
		float dist;

		if (!plane.Raycast(ray, out dist)) return;

		// localPos is measured from the collider's minimum corner: size.x 200, center 0, a hit at
		// local x 50 gives (50 + 100) / 200 = 0.75.
		Vector3 startPos = mTrans.localPosition + mCol.center - mCol.extents;
		Vector3 currentPos = mTrans.localPosition - startPos;
		Vector3 worldPos = mTrans.InverseTransformPoint(ray.GetPoint(dist));
		Vector3 localPos = worldPos + currentPos;

		if (direction == Direction.Horizontal) Set(localPos.x / mCol.size.x, false);
		else Set(localPos.y / mCol.size.y, false);
	}

	/// <summary>
	/// Change the in-game progress bar value. Will call the event receiver's function.
	/// </summary>
	
	void Set (float input, bool force)
	{
		if (!mInitDone) Init();

		// Sanity check
		float val = Mathf.Clamp01(input);

		// Tiny values snap to exactly zero.
		if (val < 0.001f) 
			val = 0f;

		// rawValue keeps the unstepped value, so key presses and ForceUpdate work from it rather
		// than from the rounded step.
		rawValue = val;

		// Take steps into account
		if (numberOfSteps > 1) val = Mathf.Round(val * (numberOfSteps - 1)) / (numberOfSteps - 1);

		// Unless forced, visuals and notification are skipped when the stepped value is unchanged.
		if (force || mStepValue != val)
		{
			mStepValue = val;

			Vector3 scale = fullSize;
			if (direction == Direction.Horizontal) scale.x *= mStepValue;
			else scale.y *= mStepValue;

			// A filled sprite uses fillAmount and keeps its scale; other foregrounds are scaled
			// instead.
			if (mFGFilled != null)
			{
				mFGFilled.fillAmount = mStepValue;
			}
			else if (foreground != null)
			{
				mFGTrans.localScale = scale;

				if (mFGWidget != null)
				{
					// An empty bar disables its widget instead of drawing it at zero size.
					if (val > 0.001f)
					{
						mFGWidget.enabled = true;
						mFGWidget.MarkAsChanged();
					}
					else mFGWidget.enabled = false;
				}
			}

			if (thumb != null)
			{
				Vector3 pos = thumb.localPosition;

				if (mFGFilled != null)
				{
					if (mFGFilled.fillDirection == UIFilledSprite.FillDirection.Horizontal)
					{
						// With an inverted fill the thumb is placed from the far end.
						pos.x = mFGFilled.invert ? fullSize.x - scale.x : scale.x;
					}
					else if (mFGFilled.fillDirection == UIFilledSprite.FillDirection.Vertical)
					{
						pos.y = mFGFilled.invert ? fullSize.y - scale.y : scale.y;
					}
				}
				else if (direction == Direction.Horizontal)
				{
					pos.x = scale.x;
				}
				else
				{
					pos.y = scale.y;
				}
				thumb.localPosition = pos;
			}

			// The receiver is notified only in play mode, since the component also runs in the
			// editor.
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName) && Application.isPlaying)
			{
				current = this;
				eventReceiver.SendMessage(functionName, mStepValue, SendMessageOptions.DontRequireReceiver);
				current = null;
			}
		}

		// The label is refreshed on every call, even when the value did not change.
		SetText();
	}

	/// <summary>
	/// Helper function that forcefully updates the value.
	/// </summary>

	public void ForceUpdate()
	{
		Set(rawValue, true);
	}
}
