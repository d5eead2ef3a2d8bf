/*
 * Keeps a list of UICheckBoxRadioBtn entries, filled through AddChild, and hands them out as a new
 * array or as the first one that is checked.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps track of the radio buttons that belong to one group.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Check Box Radio Button Root")]
class UIRadioButtonRoot : MonoBehaviour
{
    List<UICheckBoxRadioBtn> m_CheckBtns;

    public UIRadioButtonRoot()
        : base()
    {
        m_CheckBtns = new List<UICheckBoxRadioBtn>();
    }

    void AddChild(UICheckBoxRadioBtn chk)
    {
        m_CheckBtns.Add(chk);
    }

	internal UICheckBoxRadioBtn[] GetRadioBtns()
	{
		return m_CheckBtns.ToArray();
	}

    void SetChecked(UICheckBoxRadioBtn chk)
    {
    }

    internal UICheckBoxRadioBtn GetChecked()
    {
		// Scans in insertion order and returns the first checked button, or null if none is
		// checked or the list is empty.
		for(int i=0; i<m_CheckBtns.Count; i++)
		{
	        if(m_CheckBtns[i].isChecked)
	        {
				return m_CheckBtns[i];
	        }
		}
        return null;
    }
}
