/*
 * Enables or disables the colliders of this GameObject and all its descendants, and sends each
 * descendant an Enable message with the same flag. Any child named in the exclude list is skipped
 * together with its subtree. Settings come from a StringListInfo through SetEnable: given before
 * Start they are applied in Start, given after it they apply at once. With none, Start forces
 * IsEnable to true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using GUIJalrizo;

public class TestDisableEnable : MonoBehaviour
{
    public bool IsEnable = true;

    public string[] m_ExcudeNames;
    
    bool m_start = false;

    private List<string> m_exlist;

    private StringListInfo m_edc = null;

	private void Awake()
	{
        m_exlist = new List<string>();
	}

	// Use this for initialization
	private void Start()
    {
        if (m_edc == null)
            IsEnable = true;
        else
        {
            IsEnable = m_edc.Enabled;
            m_ExcudeNames = m_edc.Values;
        }

        InitDictionary();

        EnableElements();

        m_start = true;
    }

    private void EnableElements() 
    {
        if (this.collider != null)
            this.collider.enabled = IsEnable;
         

        SetElementsEnable(gameObject.transform.GetEnumerator());
    }

    private void InitDictionary()
    {
        if (m_exlist == null)
            m_exlist = new List<string>();
        
        if (m_ExcudeNames != null && m_ExcudeNames.Length > 0)
        {
            m_exlist.AddRange(m_ExcudeNames);
        }


    }

    internal void SetEnable(StringListInfo _wed)
    {
        m_edc = _wed;

        m_ExcudeNames = m_edc.Values;
        IsEnable = m_edc.Enabled;

        // The list is rebuilt, so names from an earlier call or the inspector are dropped unless
        // m_edc repeats them.
        m_exlist = new List<string>();

        InitDictionary();

        if (m_start)
        {
            EnableElements();
        }
    }


    private void SetElementsEnable(IEnumerator ie)
    {
        while (ie.MoveNext())
        {
            Transform t1 = (Transform)ie.Current;

            // continue also skips the recursion, so an excluded child's whole subtree is left
            // alone; names must match exactly.
            if (m_exlist.Contains(t1.name))
            {
                continue;
            }

            if (t1.collider != null)
			{
                t1.collider.enabled = IsEnable;
			}

            // With DontRequireReceiver, children without an Enable method are passed over
            // silently.
            t1.SendMessage("Enable", IsEnable, SendMessageOptions.DontRequireReceiver);

            SetElementsEnable(t1.GetEnumerator());
        }
    }

}
