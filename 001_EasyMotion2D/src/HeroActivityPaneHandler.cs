/*
 * Shows the character's timer reason once at start and the live fixture timer every frame. When
 * the timer string comes back empty, it raises TimerExpired and destroys its own object.
 */
using System;
using UnityEngine;

public class HeroActivityPaneHandler : MonoBehaviour {

    [SerializeField] private UILabel m_Reason;
    [SerializeField] private UILabel m_Timer;

    internal static EventHandler TimerExpired;

    private void Start() {
        if (m_Reason == null) {
            return;
        }
        if (World.GetCharacter() == null) {
            return;
        }

        m_Reason.text = World.GetCharacter().GetTimerText();
    }

    void Update() {
        string timer = World.GetCharacter().GetFixtureTimer();
        if (string.IsNullOrEmpty(timer)) {
            if (TimerExpired != null) {
                TimerExpired(null, null);
            }

            Destroy(gameObject);
            return;
        }

        // The bracketed hex prefix is an NGUI colour tag that tints the label text.
        m_Timer.text = "[feb7b5]" + timer;
    }
}
