/*
 * Holds a dragon animation and a time; the animation starts as idle.
 */
using UnityEngine;

internal class DragonAnimState {
    private float m_Time;
    private EDragonAnim m_Anim;

    public DragonAnimState() {
        m_Anim = EDragonAnim.idle;
    }
}
