/*
 * Inspector-set component holding a landing fly point reference and a rotation flag.
 */
using UnityEngine;

internal class PreLandingPoint : MonoBehaviour
{
    [SerializeField]
    internal FlyPointHandler m_LandingPoint;

    [SerializeField]
    bool RotationNorm = true;
}
