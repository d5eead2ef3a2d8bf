/*
 * Backs a small dialog that shows a name and a message and forwards a button result to the handler
 * given to Init. Return maps to Ok, and any other global key or a back action maps to Back.
 */
using UnityEngine;

public class HeroDeleteHandler : MonoBehaviour {
    
    ButtonResultHandler m_click;

    [SerializeField]
    UILabel m_Text;
    
    [SerializeField]
    UILabel m_TextMsg;

    internal void SetMessage(string msg) {
        m_TextMsg.text = msg;
    }

	/// <summary>
	/// Returns "NONE" when no name label is wired.
	/// </summary>
	internal string GetDisplayName()
    {
		if(m_Text != null)
			return m_Text.text;
		else
            return "NONE";
	}

    internal void Init(ButtonResultHandler _click, string name) {
        
        if(m_Text != null) {
            m_Text.text = name;
        }
        
        m_click = _click;
    }
    
    /// <summary>
    /// Does nothing when Init has not set a handler.
    /// </summary>
    void OnClick(EButton btn) {
        if(m_click != null)
        {
            m_click(this as object, btn);
        } // if
    }

    void OnGlobalKeyClick(KeyCode key)
    {
        EButton result=EButton.Back;
        if(key == KeyCode.Return) result = EButton.Ok;
        OnClick(result);
    }

    void OnGlobalBackClick()
    {
        OnClick(EButton.Back);
    }
}
