using UnityEngine;
using AnimationOrTween;
using System.Collections.Generic;

/// <summary>
/// Attaching this script to a button will make it behave as a toggle -- something its that can be either 'checked' or not.
/// Whenever the state gets changed, a 'value changed' notification is sent. It is sent FROM the button that was
/// clicked, so a script listener should be on the button itself. Other nearby buttons should be configured to
/// call their own 'value changed' functions. Even if 'optionCanBeNone' option is enabled, you should only use
/// that on one checkbox as a reset action / function call.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Checkbox")]
public class UICheckBoxRadioBtn : MonoBehaviour
{
    /// <summary>
    /// Current checkbox -- the most recent one to be clicked.
    /// </summary>

    static public UICheckBoxRadioBtn current;

    /// <summary>
    /// Sprite that's a checkbox with the checkmark part enabled. It's up to you to provide this sprite.
    /// </summary>

    public UISprite checkSprite;

    /// <summary>
    /// Animation to play when the state of the checkbox changes.
    /// </summary>

    public Animation checkAnimation;

    /// <summary>
    /// Object that will be notified of the checkbox's state changes.
    /// </summary>

    public GameObject eventReceiver;

    /// <summary>
    /// Function to call on the 'eventReceiver' when the checkbox's value changes.
    /// </summary>

    public string functionName = "OnActivate";

    /// <summary>
    /// Function to call on the 'eventReceiver' when the checkbox's value changes.
    /// </summary>

    public string functionNameCustom = "OnActivateEx";

    /// <summary>
    /// Whether the checkbox will start with in a checked state.
    /// </summary>

    public bool startsChecked = true;

    /// <summary>
    /// If set, will make this checkbox behave like a radio button with other checkboxes in the set.
    /// </summary>

    public Transform radioButtonRoot;

    /// <summary>
    /// Allow there to be no "checked" checkboxes. In other words, checkboxes work like toggles when this flag is set.
    /// </summary>

    public bool optionCanBeNone = false;

    //增加Index和Tag，方便在OnActiveEx里根据索引来区分具体的Check
    public int Index;
    /// <summary>
    /// Unity does not serialize a field of type object, so this can only be set from code.
    /// </summary>
    public object Tag;


    [SerializeField, HideInInspector] bool option = false;
    bool mChecked = false;
    bool mStarted = false;
    Transform mTrans;
    
    private bool _isEnable = true;
    private Dictionary<UISlicedSprite, Color> bkColors = new Dictionary<UISlicedSprite, Color>();
    private Dictionary<UILabel, Color> bkColorsLbl = new Dictionary<UILabel, Color>();

    /// <summary>
    /// Whether the checkbox is currently checked.
    /// </summary>

    public bool isChecked
    {
        get
        {
            return mChecked;
        }
        set
        {
            // Inside a radio group, unless optionCanBeNone is set, this setter cannot uncheck a
            // checked button. Before Start, any value is accepted.
            if (radioButtonRoot == null || value || optionCanBeNone || !mStarted)
            {
                Set(value, true);
            }
        }
    }

    public bool IsEnable
    {
        get
        {
            return _isEnable;
        }
        set
        {
            // Setting the same state again does nothing, so the saved colors are never overwritten
            // with the grayed ones.
            if (_isEnable == value) return;

            if (value)
            {
                // Only children that are active now get their colors back; one that is inactive
                // keeps its gray color.
                UISlicedSprite[] allSps = transform.GetComponentsInChildren<UISlicedSprite>();
                for (int k = 0; k < allSps.Length; ++k)
                {
                    if (bkColors.ContainsKey(allSps[k]))
                    {
                        allSps[k].color = bkColors[allSps[k]];
                    }
                }

                UILabel[] allLbls = transform.GetComponentsInChildren<UILabel>();
                for (int k = 0; k < allLbls.Length; ++k)
                {
                    if (bkColorsLbl.ContainsKey(allLbls[k]))
                    {
                        allLbls[k].color = bkColorsLbl[allLbls[k]];
                    }
                }
                transform.GetComponent<BoxCollider>().isTrigger = false;
            }
            else
            {
                // Drop colors saved by an earlier disable. Add throws on a key that is already
                // present.
                bkColors.Clear();
                bkColorsLbl.Clear();
                UISlicedSprite[] allSps = transform.GetComponentsInChildren<UISlicedSprite>();
                for (int k = 0; k < allSps.Length; ++k)
                {
                    bkColors.Add(allSps[k], allSps[k].color);
                    Color c = allSps[k].color;
                    // Sets RGB to half while keeping each alpha.
                    c.r = 0.5f;
                    c.g = 0.5f;
                    c.b = 0.5f;
                    allSps[k].color = c;
                }

                UILabel[] allLbls = transform.GetComponentsInChildren<UILabel>();
                for (int k = 0; k < allLbls.Length; ++k)
                {
                    bkColorsLbl.Add(allLbls[k], allLbls[k].color);
                    Color c = allLbls[k].color;
                    c.r = 0.5f;
                    c.g = 0.5f;
                    c.b = 0.5f;
                    allLbls[k].color = c;
                }
                transform.GetComponent<BoxCollider>().isTrigger = true;
            }
            _isEnable = value;
        }
    }

    void Awake()
    {
        mTrans = transform;

        if (checkSprite != null)
            checkSprite.alpha = startsChecked ? 1f : 0f;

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

        // Announces this button to the radio root. Nothing fails if nothing there receives the
        // message.
        if (radioButtonRoot != null) radioButtonRoot.SendMessage("AddChild", this, SendMessageOptions.DontRequireReceiver);
    }

    void Start()
    {
        if (eventReceiver == null) eventReceiver = gameObject;
        // Start from the opposite value so the Set call below sees a change. The mark is set and
        // siblings cleared, but no message is sent.
        mChecked = !startsChecked;
        mStarted = true;
        Set(startsChecked, false);
    }

    void OnClick()
    {
        if (enabled)
        {
            isChecked = !isChecked;
        }
    }

    public void SetChecked(bool value)
    {
        if (isChecked != value)
        {
            Set(value, false);
        }
    }

    /// <summary>
    /// Also replaces startsChecked. Before Start it only sets the initial state; after Start it
    /// changes the state without a message.
    /// </summary>
    public void SetCheckDefault(bool value)
    {
        startsChecked = value;
        Set(value, false);
    }

    public void SetChecked(bool value, bool sendMessage)
    {
        if (isChecked != value)
        {
            Set(value, sendMessage);
        }
    }

    void Set(bool state, bool sendMessage)
    {
        if (!mStarted)
        {
            mChecked = state;
            startsChecked = state;

            if (checkSprite != null)
                checkSprite.alpha = state ? 1f : 0f;
        }
        else if (mChecked != state)
        {
            if (radioButtonRoot != null && state)
            {
                // Group members come from the UIRadioButtonRoot on the root, which must be
                // present.
                UIRadioButtonRoot radioroot = radioButtonRoot.GetComponent<UIRadioButtonRoot>();

                UICheckBoxRadioBtn[] cbs = radioroot.GetRadioBtns();

                for (int i = 0, imax = cbs.Length; i < imax; ++i)
                {
                    UICheckBoxRadioBtn cb = cbs[i];
                    // Calls Set directly, bypassing the isChecked guard, so siblings clear even
                    // when optionCanBeNone is off. They send no message.
                    if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false, false);
                }
            }

            mChecked = state;

            if (checkSprite != null)
            {
                Color c = checkSprite.color;
                c.a = mChecked ? 1f : 0f;
                // A 0.01 second tween makes the mark appear or vanish almost at once, keeping its
                // RGB.
                TweenColor.Begin(checkSprite.gameObject, 0.01f, c);
            }

            if (eventReceiver != null && !string.IsNullOrEmpty(functionName) && sendMessage)
            {
                current = this;
                eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
            }
            // The custom message is sent only when functionName is empty, so one change never
            // sends both. It passes this so the receiver can read Index and Tag.
            if (eventReceiver != null && !string.IsNullOrEmpty(functionNameCustom) && string.IsNullOrEmpty(functionName) && sendMessage)
            {
                //修改为，OnEx传入this，方便运行时知道点击的是哪一个
                eventReceiver.SendMessage(functionNameCustom, this, SendMessageOptions.DontRequireReceiver);
            }

            if (checkAnimation != null)
                ActiveAnimation.Play(checkAnimation, state ? Direction.Forward : Direction.Reverse);
        }
    }

    public static void SetActiveInGroup(Transform trans, int index)
    {
        if (trans == null) return;

        // Checks the first active UICheckbox under trans whose Index matches, with no message. A
        // null trans or no match does nothing.
        UICheckbox[] cbs = trans.GetComponentsInChildren<UICheckbox>();

        for (int i = 0; i < cbs.Length; i++)
        {
            if (cbs[i].Index == index)
            {
                cbs[i].SetChecked(true, false);
                break;
            }
        }
    }
}
