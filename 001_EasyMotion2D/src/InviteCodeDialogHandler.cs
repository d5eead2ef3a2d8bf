/// <summary>
/// Hands the dialog's button choices, with this handler, to the ButtonClicked subscriber if one is
/// set; global key and back events take the same path.
/// </summary>
public class InviteCodeDialogHandler : UnityEngine.MonoBehaviour
{
    public UIInput codeInput;
    internal ButtonResultHandler ButtonClicked;
    void Start()
    {
        codeInput.maxChars = 10;
    }

    void OnClick(EButton btn)
    {
        if (ButtonClicked != null)
        {
            ButtonClicked(this, btn);
        }
    }

    void OnGlobalKeyClick(UnityEngine.KeyCode key)
    {
        // Return means Ok; any other key means Back.
        EButton type = EButton.Back;
        if (key == UnityEngine.KeyCode.Return)
        {
            type = EButton.Ok;
        }

        OnClick(type);
    }

    void OnGlobalBackClick()
    {
        OnClick(EButton.Back);
    }
}
