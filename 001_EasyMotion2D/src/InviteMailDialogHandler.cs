/// <summary>
/// Passes button and key events to ButtonClicked, then destroys its own game object on Back; every
/// global key counts as Back.
/// </summary>
public class InviteMailDialogHandler : UnityEngine.MonoBehaviour
{
    public UILabel inputBody;
    internal ButtonResultHandler ButtonClicked;
    void OnCopyToClipBoardClick()
    {
        // A throwaway TextEditor holding the label text is selected and copied to reach the system
        // clipboard.
        UnityEngine.TextEditor te = new UnityEngine.TextEditor();
        te.content = new UnityEngine.GUIContent(inputBody.text);
        te.SelectAll();
        te.Copy();
    }
    void OnClick(EButton btn)
    {
        if (ButtonClicked != null)
        {
            ButtonClicked(this, btn);
        }
        if (btn == EButton.Back)
        {
            Destroy(this.gameObject);
        }       
    }

    void OnGlobalKeyClick(UnityEngine.KeyCode key)
    {
        EButton type = EButton.Back;
        OnClick(type);
    }

    void OnGlobalBackClick()
    {
        OnClick(EButton.Back);
    }
}
