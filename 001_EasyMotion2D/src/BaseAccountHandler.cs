using UnityEngine;
using System;
public class BaseAccountHandler : MonoBehaviour
{
    [SerializeField]
    protected UIButtonColored m_Attach;
    protected ECurrState currentState;
    public enum ECurrState
    {
        attach, //Привязать
        refuse  //Отказаться
    }

    protected virtual void Process() { }

    virtual internal void Init() { }
    /// <summary>
    /// In the refuse state the button is enabled only when GetAttachedProviderCount() is above 1; in the attach state it
    /// is always enabled. Process runs in both cases.
    /// </summary>
    protected void RefreshAttachButton(object sender, EventArgs e)
    {
        if (this == null || m_Attach == null) return;
        if (currentState == ECurrState.refuse)
        {
            if (LoginHandler.authData.GetAttachedProviderCount() > 1)
            {
                m_Attach.IsEnable = true;
            }
            else
            {
                m_Attach.IsEnable = false;
            }
        }
        else
        {
            m_Attach.IsEnable = true;
        }
        Process();
    }
}
