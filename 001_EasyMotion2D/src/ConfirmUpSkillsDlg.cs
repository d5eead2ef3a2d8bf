/*
 * Confirmation dialog for raising skills, showing per-skill text lines and a cost. Init has to run
 * before Start, because Start reads the dictionary Init stores. Start registers a global back
 * handler with World, fills each skill's labels in order, disables elements while the character is
 * active and plays a UI sound. Button clicks and keys all lead to DoCommand, which passes Ok or
 * Back to the stored callback. The dialog destroys itself only when that callback returns true,
 * and OnDestroy then removes the back handler.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ConfirmUpSkillsDlg : MonoBehaviour
{
    /// <summary>
    /// Entry i of a skill's list goes into label i, so each array needs at least as many labels as
    /// that skill's list has entries.
    /// </summary>
    [SerializeField]
    private UILabel[] m_Attack;
    [SerializeField]
    private UILabel[] m_Defence;
    [SerializeField]
    private UILabel[] m_Agility;
    [SerializeField]
    private UILabel[] m_Health;
    [SerializeField]
    private UILabel[] m_Luck;
    [SerializeField]
    private UILabel m_Cost;

    /// <summary>
    /// Callback that gets the pressed button. Returning true lets the dialog close.
    /// </summary>
    ButtonResultHandler CloseDlg;
    bool IsGameCanPause;

    /// <summary>
    /// Skills missing from this dictionary leave their labels untouched.
    /// </summary>
    Dictionary<SkillID, List<string>> m_Addval;

    internal void Init(Dictionary<SkillID, List<string>> _Addval, ButtonResultHandler _close_dlg, string cost)
    {
        CloseDlg = _close_dlg;
        m_Addval = _Addval;
        m_Cost.text = cost;
    }
    /// <summary>
    /// Global close requests count as Back, and the callback's result is passed back to World.
    /// </summary>
    bool GlobalBackHandler()
    {
        return CloseDlg(null, EButton.Back);
    }
    void OnDestroy()
    {
        // Matches the registration in Start, so World keeps no handler for a destroyed dialog.
        World.RemoveCloseRequested(GlobalBackHandler);

    }
    // Use this for initialization
    void Start()
    {
        World.AddCloseRequested(GlobalBackHandler);

        if (m_Addval.ContainsKey(SkillID.attack))
        {
            List<string> lst = m_Addval[SkillID.attack];
            for (int i = 0; i < lst.Count; ++i)
            {
                m_Attack[i].text = lst[i];
            }
        }
        if (m_Addval.ContainsKey(SkillID.agility))
        {
            List<string> lst = m_Addval[SkillID.agility];
            for (int i = 0; i < lst.Count; ++i)
            {
                m_Agility[i].text = lst[i];
            }
        }
        if (m_Addval.ContainsKey(SkillID.defence))
        {
            List<string> lst = m_Addval[SkillID.defence];
            for (int i = 0; i < lst.Count; ++i)
            {
                m_Defence[i].text = lst[i];
            }
        }
        if (m_Addval.ContainsKey(SkillID.health))
        {
            List<string> lst = m_Addval[SkillID.health];
            for (int i = 0; i < lst.Count; ++i)
            {
                m_Health[i].text = lst[i];
            }
        }
        if (m_Addval.ContainsKey(SkillID.luck))
        {
            List<string> lst = m_Addval[SkillID.luck];
            for (int i = 0; i < lst.Count; ++i)
            {
                m_Luck[i].text = lst[i];
            }
        }

        // While the character is active, DisableElements is sent to the components on this object.
        if (World.GetCharacter().IsActive())
        {
            this.SendMessage("DisableElements", true);
        }
        World.PlayFx(EDialogSound.ui_message.ToString());
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnConfirmBack()
    {
        DoCommand(EButton.Back);
    }
    /// <summary>
    /// Return confirms. Any other key counts as Back, but it is ignored while the character is
    /// active.
    /// </summary>
    void OnGlobalKeyClick(KeyCode key)
    {
        if (key == KeyCode.Return)
        {
            OnConfirmOk();
        }
        else
        {
            if (World.GetCharacter().IsActive())
            {
                return;
            }
            DoCommand(EButton.Back);
        }
    }
    void OnConfirmOk()
    {
        DoCommand(EButton.Ok);
    }

    /// <summary>
    /// The dialog stays open when there is no callback or when the callback returns false.
    /// </summary>
    void DoCommand(EButton btn)
    {
        if (CloseDlg != null && CloseDlg(null, btn))
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }
}
