/*
 * Password and email dialog. It either checks a new password against the stored MD5 hash and sends
 * a change request, or binds an email and password to the account. Init picks the mode, and Start
 * adjusts the email field and texts to match. OnOkClick validates the input, queues the request
 * and destroys the dialog at once. For that reason, the pending email and password sit in static
 * fields, and the static callbacks save or clear them when the reply comes. A forced-password flag
 * makes both OK and back record the prompt as handled.
 */
using System;
using UnityEngine;

public class ChangePasswordHandler : MonoBehaviour
{
    internal enum ChangePasswordMode
    {
        change_pass,
        set_email,
        invalid,
    }
    
    [SerializeField]
    private UILabel m_Header;
    [SerializeField]
    private UILabel m_Text;
    [SerializeField]
    private UIInput m_input_mail;
    [SerializeField]
    private UIInput m_input_pass;
    [SerializeField]
    private Transform m_PafrentMail;
    /// <summary>
    /// Set only by SetForcePass. When set, both the OK path (when the password is unchanged) and
    /// the back path persist the skip flags in PlayerPrefs.
    /// </summary>
    private bool m_ForcePass;
    private ChangePasswordHandler.ChangePasswordMode m_type;
    private static ChangePasswordHandler uGuiChanger;
    /// <summary>
    /// Kept static because the callbacks run after the dialog has destroyed itself.
    /// </summary>
    private static string oldPass;
    private static string oldEmail;
    
    public ChangePasswordHandler()
    {
        m_type = ChangePasswordHandler.ChangePasswordMode.invalid;
    }
    static ChangePasswordHandler()
    {
        oldPass = string.Empty;
        oldEmail = string.Empty;
    }
    
    /// <summary>
    /// Start reads m_type, so Init has to run before Start. Without it the mode stays invalid, no
    /// case applies, and OK only validates the password and closes the dialog.
    /// </summary>
    internal void Init(ChangePasswordHandler.ChangePasswordMode st)
    {
        m_type = st;
        // Accounts authenticated through fb are always switched to set_email, whatever mode was
        // passed in.
        if (LoginHandler.authData.CurrentType() == AuthProvider.fb)
        {
            m_type = ChangePasswordHandler.ChangePasswordMode.set_email;
        }
    }
    
    void Start()
    {
        uGuiChanger = this;
        // The stored mail is tried first, falling back to the character's last used email if it is
        // blank.
        m_input_mail.label.text = World.GetUserMail2();
        if (m_input_mail.label.text.Trim() == string.Empty)
        {
            m_input_mail.label.text = World.GetCharacter().lastUserEmail;
        }
        switch (m_type)
        {
            case ChangePasswordHandler.ChangePasswordMode.change_pass:
                // In change_pass mode the email field is shown but cannot be edited.
                m_input_mail.collider.enabled = false;
                break;
            case ChangePasswordHandler.ChangePasswordMode.set_email:
                m_input_mail.collider.enabled = true;
                m_Text.LocaleID = 2211;
                m_Header.LocaleID = 2212;
                break;
        }
    }
    
    private void SetForcePass()
    {
        m_ForcePass = true;
    }
    
    private void OnOkClick()
    {
        string pass = m_input_pass.text;
        if (pass == string.Empty)
        {
            return;
        }
        switch (m_type)
        {
            case ChangePasswordHandler.ChangePasswordMode.set_email:
                // Only set_email needs a non-empty, valid email. An invalid address returns
                // without a message, while an invalid password shows the notice dialog.
                if (m_input_mail.label.text == string.Empty)
                {
                    return;
                }
                if (!World.IsValidEmail(m_input_mail.label.text))
                {
                    return;
                }
                break;
        }
        if (!World.IsValidPassword(m_input_pass.text))
        {
            World.ShowNoticeDialog();
            return;
        }
        switch (m_type)
        {
            case ChangePasswordHandler.ChangePasswordMode.change_pass:
                string hash = World.ComputeMd5Text(m_input_pass.text);
                // If the entered password hashes to the stored one, nothing is sent. The dialog
                // just closes, and a forced prompt is marked as changed and skipped.
                if (hash == World.GetStoredPassword())
                {
                    if (m_ForcePass)
                    {
                        World.SetPassChanged(true);
                        World.SetSkipPassChanged(true);
                        PlayerPrefs.SetInt("SkipPassChanged", 1);
                        PlayerPrefs.SetInt("PassChanged", 1);
                        PlayerPrefs.Save();
                    }
                    GameObject.Destroy(gameObject);
                    return;
                }
                // Saved locally once the server accepts it.
                oldPass = m_input_pass.text;
                // The second argument selects the password-change form of this packet.
                LoginOrRegisterMailPacket packet = new LoginOrRegisterMailPacket(m_input_pass.text, true);
                ServerHandler.QueuePacket(packet, new EventHandler(OnChangePassDone));
                break;
            case ChangePasswordHandler.ChangePasswordMode.set_email:
                // Passed to PacketSetMail as its third argument, telling the server whether the
                // address is already one the World treats as owned.
                bool boundRewards = World.IsMailOwner(m_input_mail.label.text);
                PacketSetMail packet2 = new PacketSetMail(m_input_mail.label.text, m_input_pass.text, boundRewards);
                oldEmail = m_input_mail.label.text;
                oldPass = m_input_pass.text;
                ServerHandler.QueuePacket(packet2, new EventHandler(OnSetMailDone));
                break;
        }
        // Reached for every mode that queued a request, and also for the invalid mode. Replies are
        // handled by the static callbacks.
        GameObject.Destroy(gameObject);
    }
    
    private static void OnSetMailDone(object sender, EventArgs e)
    {
        // A ServerResponse sender means an error reply. It clears the pending values, and error
        // 11013 gets its own notice. A null sender counts as success and saves the pending email
        // and password.
        if (sender != null)
        {
            if (sender is ServerResponse)
            {
                oldPass = string.Empty;
                oldEmail = string.Empty;
                ServerResponse pe = (ServerResponse)sender;
                if (pe.error == 11013)
                {
                    DialogManager.ShowDialogWindowNGUI(new WrapWndParams
                    {
                        NoticeId = "ib_notice",
                        Caption = Locale.GetText(728),
                        text = Locale.GetText(2222),
                        sound = EDialogSound.ui_negative,
                        WindowId = 1471
                    });
                }
            }
        }
        else
        {
            if (oldEmail != string.Empty && oldPass != string.Empty)
            {
                World.SaveUserMail(oldEmail);
                World.SavePassword(oldPass);
            }
        }
    }
    
    private static void OnChangePassDone(object sender, EventArgs e)
    {
        // A ServerResponse sender means failure, so the pending password is dropped without being
        // saved. Any other sender counts as success: the password is saved, dialog 188 is shown,
        // and both flags are set and persisted.
        if (sender is ServerResponse)
        {
            oldPass = string.Empty;
            return;
        }
        World.SavePassword(oldPass);
        oldPass = string.Empty;
        DialogManager.ShowDialogWindowNGUI(188);
        PlayerPrefs.SetInt("PassChanged", 1);
        PlayerPrefs.SetInt("SkipPassChanged", 1);
        World.SetSkipPassChanged(true);
        World.SetPassChanged(true);
        PlayerPrefs.Save();
    }
    
    private void OnGlobalBackClick()
    {
        OnBackClick();
    }
    
    /// <summary>
    /// Return acts as OK; any other key acts as back.
    /// </summary>
    private void OnGlobalKeyClick(KeyCode key)
    {
        if (key == KeyCode.Return)
        {
            OnOkClick();
        }
        else
        {
            OnBackClick();
        }
    }
    
    private void OnBackClick()
    {
        // Closing a forced prompt records it as skipped in World and in PlayerPrefs, but not as
        // changed.
        if (m_ForcePass)
        {
            World.SetSkipPassChanged(true);
            PlayerPrefs.SetInt("SkipPassChanged", 1);
            PlayerPrefs.Save();
        }
        GameObject.Destroy(gameObject);
    }
}
