/*
 * Sends ActivateGun to the linked gun when this object is pressed down.
 */
using UnityEngine;

public class GunActivateHandler : MonoBehaviour
{
    [SerializeField]
    private Transform m_Gun;

    void OnPress(bool press)
    {
        if (press)
        {
            m_Gun.SendMessage("ActivateGun");
        }
    }
}
