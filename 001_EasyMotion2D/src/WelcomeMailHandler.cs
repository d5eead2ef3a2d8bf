/*
 * Drives the email login form. Start subscribes to MailAuthInfo change events, which OnDestroy
 * removes, then sets up labels and fills in the stored email. Update validates both fields about
 * every two seconds and writes hint texts. The buttons send either a login with the MD5-hashed
 * password or a password-reset packet. A successful reset response saves the email, shows a notice
 * and deletes stored auth data.
 */
using System;
using System.Collections;
using UnityEngine;

public class WelcomeMailHandler : MonoBehaviour
{
    private const float CHECK_DATA_TIMEOUT = 2f;
    [SerializeField]
    private UIInput m_InputMail;
    [SerializeField]
    private UIInput m_InputPass;
    [SerializeField]
    private UILabel m_Mail;
    [SerializeField]
    private UILabel m_Pass;
    [SerializeField]
    private UILabel m_Required;
    [SerializeField]
    private UIButtonColored m_BtnDone;
    [SerializeField]
    private UIButtonColored m_BtnForgot;
    /// <summary>
    /// Time.deltaTime accumulates here until it exceeds 2, then resets to 0. The frame that runs
    /// the checks adds no time.
    /// </summary>
    private float m_CheckTimeOut;

    private void OnDestroy()
    {
        MailAuthInfo.RemoveMailChanged(new EventHandler(this.OnMailSet));
        MailAuthInfo.RemovePassChanged(new EventHandler(this.OnPassReset));
    }

    private void OnMailSet(object sender, EventArgs e)
    {
        // The new address is expected as the sender string, and a non-string sender throws.
        this.m_InputMail.text = (string) sender;
    }

    private void OnPassReset(object sender, EventArgs e)
    {
        this.m_InputPass.text = string.Empty;
    }

    private void Start()
    {
        // OnDestroy removes these with new delegates for the same method and target, which
        // delegate equality matches.
        MailAuthInfo.AddMailChanged(new EventHandler(this.OnMailSet));
        MailAuthInfo.AddPassChanged(new EventHandler(this.OnPassReset));
        this.m_BtnDone.transform.FindChild("Label").gameObject.GetComponent<UILabel>().LocaleID = 0x318;
        this.m_BtnForgot.transform.FindChild("Label").gameObject.GetComponent<UILabel>().LocaleID = 0x5a5;
        // The placeholder is both the shown text and the default text. Update and OnLoginClick
        // treat a password equal to it as empty.
        this.m_InputPass.label.text = this.GetTextPass();
        this.m_InputPass.SetDefaultText(this.GetTextPass());
        this.m_InputMail.text = World.GetUserMail2();
    }

    /// <summary>
    /// The label turns green only when the address exactly equals the Google account name. Update
    /// passes lowercase text, so a name with capitals never matches. Blank input is red.
    /// </summary>
    private void CheckMailAccount(string mail)
    {
        if (mail.Trim() != string.Empty)
        {
            string str = World.GetGoogleAccountName();
            if (str == mail)
            {
                this.m_Required.LocaleID = 0x5b6;
                this.m_Required.color = Color.green;
            }
            else
            {
                this.m_Required.LocaleID = 0x5b5;
                this.m_Required.color = Color.red;
            }
        }
        else
        {
            this.m_Required.LocaleID = 0x5b5;
            this.m_Required.color = Color.red;
        }
    }

    internal void Update()
    {
        if (this.m_CheckTimeOut > 2f)
        {
            this.m_CheckTimeOut = 0f;
            this.CheckMailAccount(this.m_InputMail.text.ToLower());
            string str = string.Empty;
            // A blank email gets the required text, an invalid one the invalid text, and a valid
            // one a single space. Each text is compared first so an unchanged label is not written
            // again.
            if (this.m_InputMail.text.Trim() == string.Empty)
            {
                str = Locale.GetText(0x4b4);
                if (str != this.m_Mail.text)
                {
                    this.m_Mail.text = str;
                }
            }
            else if (!World.IsValidEmail(this.m_InputMail.text))
            {
                str = Locale.GetText(0x4b6);
                if (str != this.m_Mail.text)
                {
                    this.m_Mail.text = str;
                }
            }
            else
            {
                this.m_Mail.text = " ";
            }
            // A blank or placeholder password gets the required text. Otherwise its validity
            // decides between an error text and an empty label.
            if ((this.m_InputPass.text.Trim() == string.Empty) || (this.m_InputPass.text == this.GetTextPass()))
            {
                str = Locale.GetText(0x4b5);
                if (str != this.m_Pass.text)
                {
                    this.m_Pass.text = str;
                }
            }
            else if (this.m_InputPass.text != this.GetTextPass())
            {
                if (!World.IsValidPassword(this.m_InputPass.text))
                {
                    str = Locale.GetText(0x4f2);
                    if (str != this.m_Pass.text)
                    {
                        this.m_Pass.text = str;
                    }
                }
                else
                {
                    this.m_Pass.text = string.Empty;
                }
            }
        }
        else
        {
            this.m_CheckTimeOut += Time.deltaTime;
        }
    }

    /// <summary>
    /// 1 is login and 2 is forgot-password; any other value does nothing.
    /// </summary>
    private void OnBtnClick(int prm)
    {
        if (prm == 1)
        {
            this.OnLoginClick();
        }
        if (prm == 2)
        {
            this.OnForgotClick();
        }
    }

    private string GetTextPass()
    {
        return Locale.GetText(0x5bd);
    }

    /// <summary>
    /// An invalid email, or a password that is empty or matches the trimmed placeholder, returns
    /// silently.
    /// </summary>
    private void OnLoginClick()
    {
        string mail = this.m_InputMail.text;
        if (World.IsValidEmail(mail))
        {
            string pass = this.m_InputPass.text;
            if ((pass != string.Empty) && (pass.Trim() != this.GetTextPass().Trim()))
            {
                // The buttons and the "REG_LOGIN_CLICK" spinner lock are set here, and nothing in
                // this class undoes them. EnableBtns is internal so other code can re-enable the
                // buttons.
                this.EnableBtns(false);
                World.Instance.m_SpinnerHandler.SetLock("REG_LOGIN_CLICK", true);
                // Only the MD5 text of the password is stored in the provider.
                string pass_hash = World.ComputeMd5Text(pass);
                EventHandler handler = null;
                MailAuthInfo sysInfo = new MailAuthInfo(handler);
                sysInfo.SetMail(mail);
                sysInfo.SetPass(pass_hash);
                // The provider must be added and made current before Login runs, because Login
                // uses the current auth type.
                LoginHandler.authData.AddProvider(AuthProvider.mail, sysInfo);
                LoginHandler.authData.SetCurrentType(AuthProvider.mail);
                LoginHandler.Login();
            }
        }
    }

    internal void EnableBtns(bool enable)
    {
        this.m_BtnDone.IsEnable = enable;
        this.m_BtnForgot.IsEnable = enable;
    }

    private void OnForgotClick()
    {
        string mail = this.m_InputMail.text;
        // Errors are shown by LocaleID on the mail label, and no packet is sent.
        if (mail.Trim() == string.Empty)
        {
            this.m_Mail.LocaleID = 0x4b4;
        }
        else if (!World.IsValidEmail(mail))
        {
            this.m_Mail.LocaleID = 0x4b6;
        }
        else
        {
            Packet packet = new ResetPasswordPacket(mail);
            ServerHandler.QueuePacket(packet, new EventHandler(this.OnResetPasswordResponse));
        }
    }

    private void OnResetPasswordResponse(object sender, EventArgs e)
    {
        // Unity's overloaded equality makes this false once the component is destroyed, so a late
        // response does nothing.
        if (this != null)
        {
            string str;
            // An EmptyEventArgs2 response is treated as failure and shows the invalid-email text.
            if (e is EmptyEventArgs2)
            {
                this.m_Mail.text = Locale.GetText(0x4b6);
            }
            else
            {
                str = this.m_InputMail.text;
                World.SaveUserMail(str);
                WrapWndParams wabp = new WrapWndParams();
                wabp.NoticeId = "ib_notice";
                wabp.Caption = Locale.GetText(0x2a2);
                wabp.text = Locale.GetText(0x5a6);
                wabp.sound = EDialogSound.ui_positive;
                WrapWndParams data = wabp;
                ArrayList list1 = new ArrayList();
                list1.Add(EButton.Exit);
                data.Buttons = list1;
                wabp.WindowId = 0x29a;
                DialogManager.ShowDialogWindowNGUI(wabp);
                // Stored auth data is removed and saved at once, so the next launch does not reuse
                // the old credentials.
                PlayerPrefs.DeleteKey("AUTH_DATA");
                PlayerPrefs.Save();
            }
        }
    }
}
