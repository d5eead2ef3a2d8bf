// Stands in for part of the NGUI interface library: UICheckbox, a toggle that is checked or not, alone or as a radio
// button among the checkboxes under radioButtonRoot. A click toggles it; a change shows or hides checkSprite and sends
// functionName (with the state) or, when that is empty, functionNameCustom (with the checkbox) to eventReceiver.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Checkbox")]
public class UICheckbox : MonoBehaviour
{
	/// <summary>
	/// Sprite shown while checked.
	/// </summary>
	public UISprite checkSprite;

	/// <summary>
	/// Animation played forward when checked and back when unchecked, if any.
	/// </summary>
	public Animation checkAnimation;

	/// <summary>
	/// Receives the change messages; the checkbox's own object when left empty.
	/// </summary>
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public string functionNameCustom = "OnActivateEx";

	public bool startsChecked = true;

	/// <summary>
	/// When set, the checkbox is a radio button among the checkboxes under this object with the same root.
	/// </summary>
	public Transform radioButtonRoot;

	/// <summary>
	/// Lets a radio button be unchecked by a click, leaving none of the group checked.
	/// </summary>
	public bool optionCanBeNone = false;

	/// <summary>
	/// The caller's number for this checkbox, such as a tab or period id.
	/// </summary>
	public int Index;

	bool mChecked = true;
	bool mStarted = false;
	bool mIsEnable = true;

	// Colours of the widgets before the checkbox was disabled.
	Dictionary<UIWidget, Color> mEnabledColors = new Dictionary<UIWidget, Color>();

	public bool isChecked
	{
		get
		{
			return mChecked;
		}
		set
		{
			// A checked radio button is unchecked only by checking another, unless optionCanBeNone is set.
			if (radioButtonRoot == null || value || optionCanBeNone || !mStarted)
			{
				Set(value, true);
			}
		}
	}

	/// <summary>
	/// Whether the checkbox takes clicks. A disabled checkbox shows its widgets grey (alpha kept) and its collider
	/// lets presses through.
	/// </summary>
	public bool IsEnable
	{
		get
		{
			return mIsEnable;
		}
		set
		{
			if (mIsEnable == value) return;
			mIsEnable = value;

			UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
			if (!value) mEnabledColors.Clear();
			for (int i = 0; i < widgets.Length; ++i)
			{
				UIWidget w = widgets[i];
				Color c = w.color;
				if (!value)
				{
					mEnabledColors[w] = c;
					c.r = 0.5f;
					c.g = 0.5f;
					c.b = 0.5f;
				}
				else
				{
					Color old;
					if (!mEnabledColors.TryGetValue(w, out old)) continue;
					c.r = old.r;
					c.g = old.g;
					c.b = old.b;
				}
				w.color = c;
			}
			if (value) mEnabledColors.Clear();

			Collider col = collider;
			if (col != null) col.isTrigger = !value;
		}
	}

	public void SetChecked(bool value)
	{
		SetChecked(value, false);
	}

	public void SetChecked(bool value, bool sendMessage)
	{
		if (mChecked != value || !mStarted)
		{
			Set(value, sendMessage);
		}
	}

	void Awake()
	{
		mChecked = startsChecked;
		if (checkSprite != null) checkSprite.alpha = startsChecked ? 1f : 0f;
	}

	void Start()
	{
		if (eventReceiver == null) eventReceiver = gameObject;
		// Starting from the opposite value makes the call below apply the state to the sprite and the group.
		bool state = mChecked;
		mChecked = !state;
		mStarted = true;
		Set(state, false);
	}

	void OnClick()
	{
		if (enabled && mIsEnable) isChecked = !isChecked;
	}

	void Set(bool state, bool sendMessage)
	{
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;
			if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
			return;
		}
		if (mChecked == state) return;

		// Checking a radio button unchecks the others of its group, without messages.
		if (radioButtonRoot != null && state)
		{
			UICheckbox[] cbs = radioButtonRoot.GetComponentsInChildren<UICheckbox>(true);
			for (int i = 0; i < cbs.Length; ++i)
			{
				UICheckbox cb = cbs[i];
				if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false, false);
			}
		}

		mChecked = state;

		if (checkSprite != null)
		{
			Color c = checkSprite.color;
			c.a = mChecked ? 1f : 0f;
			TweenColor.Begin(checkSprite.gameObject, 0.2f, c);
		}

		if (sendMessage && eventReceiver != null)
		{
			if (!string.IsNullOrEmpty(functionName))
			{
				eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
			}
			else if (!string.IsNullOrEmpty(functionNameCustom))
			{
				eventReceiver.SendMessage(functionNameCustom, this, SendMessageOptions.DontRequireReceiver);
			}
		}

		if (checkAnimation != null)
		{
			ActiveAnimation.Play(checkAnimation, state ? Direction.Forward : Direction.Reverse);
		}
	}
}
