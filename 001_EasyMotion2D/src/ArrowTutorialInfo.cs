/*
 * Holds a tutorial arrow's direction and start position, which begin as invalid and at the origin.
 */
using UnityEngine;

class ArrowTutorialInfo
{
    public EArrowTutorialType m_direction;

    public Vector3 m_StartPos;

    public ArrowTutorialInfo()
    {
        this.m_direction = EArrowTutorialType.invalid;
        this.m_StartPos = Vector3.zero;
    }
}
