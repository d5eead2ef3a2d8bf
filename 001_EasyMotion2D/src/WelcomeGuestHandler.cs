/*
 * Handles the guest login button: a click greys the button, switches its collider to a trigger,
 * selects the guest provider and starts login.
 */
using UnityEngine;

public class WelcomeGuestHandler : MonoBehaviour
{
    [SerializeField]
    private UIWidget m_BtnSpr;

    private void DisableGuest()
    {
        this.EnableBtns(false);
    }

    private void EnableBtns(bool enable)
    {
        this.m_BtnSpr.color = enable ? Color.white : Color.gray;
        this.m_BtnSpr.collider.isTrigger = !enable;
    }

    private void OnBtnClick(int prm)
    {
        this.EnableBtns(false);
        LoginHandler.authData.SetCurrentType(AuthProvider.guest);
        LoginHandler.Login();
    }
}
