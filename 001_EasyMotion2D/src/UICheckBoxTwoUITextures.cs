using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Interaction/Checkbox 2 UITexture")]
public class UICheckBoxTwoUITextures : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnPress
    }

    /// <summary>
    /// Which event should trigger the checkbox.
    /// </summary>
    public Trigger trigger = Trigger.OnClick;
    public static UICheckBoxTwoUITextures current;
    public UITexture normalSprite;
    public UITexture checkSprite;
    public UIWidget widget_normalSprite;
    public UIWidget widget_checkSprite;
    public GameObject eventReceiver;
    public string functionName = "OnActivate";
    public bool startsChecked = true;
    public Transform radioButtonRoot;
    [HideInInspector]
    [SerializeField]
    private bool option = false;
    private bool mChecked = false;
    private bool mStarted = false;
    private Transform mTrans;

    public int ID;
    /// <summary>
    /// Whether the checkbox is checked.
    /// </summary>
    public bool isChecked
    {
        get { return mChecked; }
        set { Set(value, true); }
    }
    private void Awake()
    {
        mTrans = transform;
        SetCheckedState(startsChecked);

        if (option)
        {
            option = false;
            if (radioButtonRoot == null)
            {
                radioButtonRoot = mTrans.parent;
#if UNITY_EDITOR
                NGUITools.SetDirty(this);
#endif
            }
        }
    }

    private void Start()
    {
        if (eventReceiver == null)
        {
            eventReceiver = gameObject;
        }
        mChecked = !startsChecked;
        mStarted = true;
        Set(startsChecked, false);
    }
    /// <summary>
    /// Check the checkbox.
    /// </summary>
    private void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick) isChecked = true;
    }
    private void OnPress(bool isPressed)
    {
        if (enabled && isPressed && trigger == Trigger.OnPress)
        {
            isChecked = !isChecked;
        }
    }
    /// <summary>
    /// Set the `isChecked` variable.
    /// </summary>
    public void SetChecked(bool value)
    {
        if (isChecked != value) Set(value, false);
    }

    public void SetEnable(bool _enable)
    {
        ((BoxCollider)transform.collider).isTrigger = !_enable;
    }
    /// <summary>
    /// Set the `isChecked` variable.
    /// </summary>
    public void SetChecked(bool value, bool sendMessage)
    {
        if (isChecked != value) Set(value, sendMessage);
    }
    /// <summary>
    /// Update the sprites state.
    /// </summary>
    private void SetCheckedState(bool state)
    {
        if (normalSprite != null) normalSprite.gameObject.active = !state;
        if (checkSprite != null) checkSprite.gameObject.active = state;
        if (widget_normalSprite != null) widget_normalSprite.gameObject.active = !state;
        if (widget_checkSprite != null) widget_checkSprite.gameObject.active = state;

    }
    /// <summary>
    /// Set the checkbox state, updating the sprite and invoking a radio button callback.
    /// </summary>
    private void Set(bool state, bool sendMessage)
    {
        if (!mStarted)
        {
            mChecked = state;
            startsChecked = state;
            SetCheckedState(state);
        }
        else if (mChecked != state)
        {
            // Uncheck all other checkboxes
            if (radioButtonRoot != null && state)
            {
                UICheckBoxTwoUITextures[] cbs = radioButtonRoot.GetComponentsInChildren<UICheckBoxTwoUITextures>(true);

                for (int i = 0, imax = cbs.Length; i < imax; ++i)
                {
                    UICheckBoxTwoUITextures cb = cbs[i];
                    if (cb != this && cb.radioButtonRoot == radioButtonRoot)
                        cb.SetChecked(false, false);
                }
            }

            SetCheckedState(state);

            mChecked = state;

            if (eventReceiver != null && !string.IsNullOrEmpty(functionName) && sendMessage)
            {
                current = this;
                eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
            }
        }
    }


}
