/*
 * When OnSkip runs, it invokes the EventHandler given to Init with a null sender and null args; it
 * does nothing if Init was never called.
 */
using System;
using UnityEngine;

public class ButtonSkipHandler : MonoBehaviour
{
    private EventHandler m_OnSkip;

    private void OnSkip()
    {
        if (m_OnSkip != null)
        {
            m_OnSkip(null, null);
        }
    }

    internal void Init(EventHandler eh)
    {
        m_OnSkip = eh;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
