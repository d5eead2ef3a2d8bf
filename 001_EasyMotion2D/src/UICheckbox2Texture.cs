using UnityEngine;

/// <summary>
/// Attaching this script to a button will make it behave as a toggle -- something its that can be either 'checked' or not.
/// Whenever the state gets changed, a 'value changed' notification is sent. It is sent FROM the button that was
/// clicked, so a script listener should be on the button itself. Other nearby buttons should be configured to
/// call their own 'value changed' functions.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Checkbox 2 Texture")]
public class UICheckbox2Texture : MonoBehaviour
{
	/// <summary>
	/// Current checkbox -- the most recent one to be clicked.
	/// </summary>

	static public UICheckbox2Texture current;

	/// <summary>
	/// Chooses whether the toggle flips on a finished click or at the moment the press goes down.
	/// </summary>
	public enum Trigger
	{
		OnClick,
		OnPress,
	}

	public Trigger trigger;

	/// <summary>
	/// Sprite that's a checkbox with the checkmark part enabled. It's up to you to provide this sprite.
	/// </summary>

	public UISprite normalSprite;
	public UISprite checkSprite;

	/// <summary>
	/// Object that will be notified of the checkbox's state changes.
	/// </summary>

	public GameObject eventReceiver;

	/// <summary>
	/// Function to call on the 'eventReceiver' when the checkbox's value changes.
	/// </summary>

	public string functionName = "OnActivate";

	/// <summary>
	/// Whether the checkbox will start with in a checked state.
	/// </summary>

	public bool startsChecked = true;

	/// <summary>
	/// If set, will make this checkbox behave like a radio button with other checkboxes in the set.
	/// </summary>

	public Transform radioButtonRoot;

	[SerializeField][HideInInspector] bool option = false;
	bool mChecked = false;
	bool mStarted = false;
	Transform mTrans;

	/// <summary>
	/// Whether the checkbox is currently checked.
	/// </summary>

	public bool isChecked { get { return mChecked; } set { Set(value, true); } }
	
	void Awake ()
	{
		mTrans = transform;

		if (normalSprite != null)
			normalSprite.gameObject.active = !startsChecked;

		if (checkSprite != null)
			checkSprite.gameObject.active = startsChecked;

		// If this isn't a radio button, clear the option
		if (option && radioButtonRoot == null)
		{
			option = false;
		}
		else if (option)
		{
            // Ensure proper behaviour
            option = false;
            if (radioButtonRoot == null) radioButtonRoot = mTrans.parent;
		}
	}
	
	void Start ()
	{
		if (eventReceiver == null) eventReceiver = gameObject;
		// Start from the opposite value so the Set call below sees a change. The sprites are
		// swapped and radio siblings cleared, but no message is sent.
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked, false);
	}
	
	void OnClick ()
	{
		if (enabled && trigger == Trigger.OnClick) isChecked = !isChecked;
	}

	void OnPress (bool isPressed)
	{
		// Toggles only on press-down; the release is ignored.
		if (enabled && isPressed && trigger == Trigger.OnPress) isChecked = !isChecked;
	}

	public void SetChecked (bool value)
	{
		if (isChecked != value)
		{		
			Set( value,false);
		}
	}

    public void SetEnable(bool _enable)
    {
        // Unity reports a destroyed component as null, so a call after destruction returns here.
        if (this == null) return;

        transform.collider.isTrigger = !_enable;
    }

	public void SetChecked (bool value,bool sendMessage)
	{
		if (isChecked != value)
		{
			Set(value,sendMessage);
		}
	}

	void Set (bool state, bool sendMessage)
	{
		// Before Start, only the stored state and the sprites change; no sibling is cleared and no
		// message goes out.
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;

			if (normalSprite != null)
				normalSprite.gameObject.active = !state;

			if (checkSprite != null)
				checkSprite.gameObject.active = state;
		}
		else if (mChecked != state)
		{
			if (radioButtonRoot != null && state)
			{
				// Passing true also finds inactive children. Only siblings sharing this root are
				// cleared, and they send no message.
				UICheckbox2Texture[] cbs = radioButtonRoot.GetComponentsInChildren<UICheckbox2Texture>(true);

				for (int i = 0, imax = cbs.Length; i < imax; ++i)
				{
					UICheckbox2Texture cb = cbs[i];
					if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.SetChecked(false,false);
				}
			}

			if (normalSprite != null)
				normalSprite.gameObject.active = !state;

			if (checkSprite != null)
				checkSprite.gameObject.active = state;

			mChecked = state;

			if (eventReceiver != null && !string.IsNullOrEmpty(functionName) && sendMessage)
			{
				// Set before the message so the receiver can tell which checkbox sent it.
				current = this;
				eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
			}
		}

		// Runs on every call, even when the state did not change.
		if (state)
		{
			checkSprite.UpdateUVs(true);
		}
		else
		{
			normalSprite.UpdateUVs(true);
		}
	}
}
