// Stands in for part of the NGUI interface library: UISlider, a slider with an optional number of steps. It keeps its
// value, moves its foreground and thumb, follows the presses and drags that the host sends, and sends functionName
// (on each change) and functionNameEnd (when a press or drag ends) to eventReceiver, with the slider.
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Slider")]
public class UISlider : MonoBehaviour
{
	public enum Direction
	{
		Horizontal,
		Vertical,
	}

	public Transform foreground;                    // Widget scaled with the value, if any
	public Transform thumb;                         // Object moved to the value, if any
	public Transform thumbTooltip;                  // Tooltip shown over the thumb, if any
	public Direction direction = Direction.Horizontal;
	public Vector2 fullSize = Vector2.zero;         // Size of the full bar; taken from the foreground or collider when zero
	public GameObject eventReceiver;                // Receives the change messages; the slider's object when empty
	public string functionName = "OnSliderChange";
	public string functionNameEnd = "OnSliderChangeEnd";

	/// <summary>
	/// Set when the player moved the slider; the receiver clears it.
	/// </summary>
	public bool handMadeClick = false;

	/// <summary>
	/// Whether a drag is going on.
	/// </summary>
	public bool isDragged = false;

	[HideInInspector][SerializeField] float rawValue = 1f;
	[HideInInspector][SerializeField] int numberOfSteps = 0;

	float mStepValue = 1f;
	bool mInitDone = false;
	bool mEnabled = true;
	bool mPressed = false;
	BoxCollider mCol;
	Transform mTrans;
	Transform mFGTrans;
	UIWidget mFGWidget;
	UIFilledSprite mFGFilled;

	/// <summary>
	/// Value from 0 to 1, on a step when the slider has steps. Setting it sends functionName when it changed.
	/// </summary>
	public float sliderValue
	{
		get
		{
			if (!mInitDone) Init();
			return mStepValue;
		}
		set
		{
			Set(value, false, true);
		}
	}

	/// <summary>
	/// Number of steps; with two or more the value only takes the steps 0, 1/(n-1) ... 1.
	/// </summary>
	public int NumberOfSteps
	{
		get
		{
			return numberOfSteps;
		}
		set
		{
			numberOfSteps = Mathf.Max(0, value);
			Set(rawValue, true, false);
		}
	}

	/// <summary>
	/// Index of the step the slider is on, 0 to NumberOfSteps - 1; always 0 without steps. Setting it moves the
	/// value as sliderValue does: functionName is sent when the value changed (the game's page buttons rely on it).
	/// </summary>
	public int currentStep
	{
		get
		{
			if (numberOfSteps <= 1) return 0;
			return Mathf.RoundToInt(sliderValue * (numberOfSteps - 1));
		}
		set
		{
			Set(StepToValue(value), false, true);
		}
	}

	public void SetCurrentStep(int step)
	{
		Set(StepToValue(step), false, false);
	}

	/// <summary>
	/// Moves to the step and sends functionName.
	/// </summary>
	public void SetCurrentStepMsg(int step)
	{
		Set(StepToValue(step), true, true);
	}

	/// <summary>
	/// Sets the value without a message.
	/// </summary>
	public void SetValue(float value)
	{
		Set(value, false, false);
	}

	/// <summary>
	/// Lets the player move the slider or not; a drag that is going on still ends.
	/// </summary>
	public void IsEnable(bool enable)
	{
		mEnabled = enable;
		if (mCol != null) mCol.enabled = enable;
		if (thumb != null && thumb.collider != null) thumb.collider.enabled = enable;
	}

	float StepToValue(int step)
	{
		if (numberOfSteps <= 1) return 0f;
		step = Mathf.Clamp(step, 0, numberOfSteps - 1);
		return (float)step / (numberOfSteps - 1);
	}

	void Awake()
	{
		mTrans = transform;
		mCol = collider as BoxCollider;
	}

	void Init()
	{
		mInitDone = true;
		if (mTrans == null) mTrans = transform;
		if (mCol == null) mCol = collider as BoxCollider;

		if (foreground != null)
		{
			mFGWidget = foreground.GetComponent<UIWidget>();
			mFGFilled = (mFGWidget != null) ? mFGWidget as UIFilledSprite : null;
			mFGTrans = foreground.transform;
			if (fullSize == Vector2.zero) fullSize = foreground.localScale;
		}
		else if (mCol != null)
		{
			if (fullSize == Vector2.zero) fullSize = mCol.size;
		}
	}

	void Start()
	{
		Init();
		if (thumb != null && thumb.collider != null)
		{
			UIEventListener listener = UIEventListener.Get(thumb.gameObject);
			listener.onPress += OnPressThumb;
			listener.onDrag += OnDragThumb;
		}
		Set(rawValue, true, false);
	}

	void OnPress(bool pressed)
	{
		Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		Drag();
	}

	void OnPressThumb(GameObject go, bool pressed)
	{
		Press(pressed);
	}

	void OnDragThumb(GameObject go, Vector2 delta)
	{
		Drag();
	}

	void Press(bool pressed)
	{
		if (pressed)
		{
			if (!mEnabled) return;
			mPressed = true;
			handMadeClick = true;
			UpdateDrag();
		}
		else if (mPressed)
		{
			mPressed = false;
			isDragged = false;
			Send(functionNameEnd);
		}
	}

	void Drag()
	{
		if (!mPressed) return;
		isDragged = true;
		handMadeClick = true;
		UpdateDrag();
	}

	/// <summary>
	/// Moves the value to where the touch meets the slider's collider.
	/// </summary>
	void UpdateDrag()
	{
		if (mCol == null || UIBaseCamera.currentCamera == null || UIBaseCamera.currentTouch == null) return;

		UIBaseCamera.currentTouch.clickNotification = UIBaseCamera.ClickNotification.None;

		Ray ray = UIBaseCamera.currentCamera.ScreenPointToRay(UIBaseCamera.currentTouch.pos);
		Plane plane = new Plane(mTrans.rotation * Vector3.back, mTrans.position);
		float dist;
		if (!plane.Raycast(ray, out dist)) return;

		// Measured from the collider's low corner: a hit in the middle of the collider gives 0.5.
		Vector3 local = mTrans.InverseTransformPoint(ray.GetPoint(dist));
		Vector3 low = mCol.center - mCol.extents;
		if (direction == Direction.Horizontal) Set((local.x - low.x) / mCol.size.x, false, true);
		else Set((local.y - low.y) / mCol.size.y, false, true);
	}

	/// <summary>
	/// Takes the value (snapped to a step), moves the foreground and thumb, and sends functionName when asked and
	/// the value changed (or when forced).
	/// </summary>
	void Set(float input, bool force, bool sendMessage)
	{
		if (!mInitDone) Init();

		float val = Mathf.Clamp01(input);
		if (val < 0.001f) val = 0f;
		rawValue = val;
		if (numberOfSteps > 1) val = Mathf.Round(val * (numberOfSteps - 1)) / (numberOfSteps - 1);

		bool changed = (mStepValue != val);
		if (!changed && !force) return;
		mStepValue = val;

		Vector3 scale = fullSize;
		if (direction == Direction.Horizontal) scale.x *= mStepValue;
		else scale.y *= mStepValue;

		if (mFGFilled != null)
		{
			mFGFilled.fillAmount = mStepValue;
		}
		else if (mFGTrans != null)
		{
			scale.z = mFGTrans.localScale.z;
			mFGTrans.localScale = scale;
			if (mFGWidget != null)
			{
				mFGWidget.enabled = val > 0.001f;
				mFGWidget.MarkAsChanged();
			}
		}

		if (thumb != null)
		{
			Vector3 pos = thumb.localPosition;
			if (mFGFilled != null)
			{
				if (mFGFilled.fillDirection == UIFilledSprite.FillDirection.Horizontal)
					pos.x = mFGFilled.invert ? fullSize.x - scale.x : scale.x;
				else if (mFGFilled.fillDirection == UIFilledSprite.FillDirection.Vertical)
					pos.y = mFGFilled.invert ? fullSize.y - scale.y : scale.y;
			}
			else if (direction == Direction.Horizontal) pos.x = scale.x;
			else pos.y = scale.y;
			thumb.localPosition = pos;
		}

		if (sendMessage && (changed || force)) Send(functionName);
	}

	void Send(string function)
	{
		if (string.IsNullOrEmpty(function)) return;
		GameObject receiver = (eventReceiver != null) ? eventReceiver : gameObject;
		receiver.SendMessage(function, this, SendMessageOptions.DontRequireReceiver);
	}
}
