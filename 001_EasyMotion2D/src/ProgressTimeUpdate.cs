/*
 * Refreshes the UIProgressBarColored on the same object about once a second from the selected
 * slot. Start switches the bar to custom text. Update adds frame time and, once the total reaches
 * one second, resets it and calls _Update. Without a bar nothing runs.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

    internal class ProgressTimeUpdate : MonoBehaviour
    {
        private const float m_TimerRepeat = 1.0f;
        private float m_CurTimer;
        private ProgressInfo m_Data;
        private UIProgressBarColored m_Progress; //Progress bar
        public ProgressTimeUpdate()
        {
            m_Data = new ProgressInfo();
        }

        private void Start()
        {
            m_Progress = GetComponent<UIProgressBarColored>();
            if(m_Progress != null)
            {
                m_Progress._labelStyle = UIProgressBarColored.ELabelStyle.CustomText;
            }
        }

        private void Update()
        {
            if(m_Progress != null)
            {
                m_CurTimer += Time.deltaTime;
                if(m_CurTimer >= m_TimerRepeat)
                {
                    // Reset to zero rather than subtracting one second, so any overshoot is
                    // dropped and intervals run slightly over a second.
                    m_CurTimer = 0.0f;
                    _Update();
                }
            }
        }

        private void _Update()
        {
            if(SlotHandler.selectedSlot != null && SlotHandler.selectedSlot.gameObject != null)
            {
                // SendMessage runs receivers at once, so the bar reads whatever the slot wrote
                // into the reused m_Data.
                SlotHandler.selectedSlot.gameObject.SendMessage("GetMarketTimerData",m_Data);
                m_Progress.Value = m_Data.curr_value;
                m_Progress.MaxValue = m_Data.max_value;
                m_Progress.SetCustomText(m_Data.text);
            }
        }
    }
