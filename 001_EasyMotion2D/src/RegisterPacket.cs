/// <summary>
/// Builds the registration form for player/set_skin/. It sends locale, name, gender, appearance and
/// race as ChangeSkinPacket does, plus mail confirmation, a referrer, an invite and the package
/// name from ServerHandler.
/// </summary>
internal class RegisterPacket : Packet
{
    internal static int DefaultVersion = 1;

    internal RegisterPacket(string locale, string pl_name, ERace race, EGender gender, int head, int body, string login, string pass, bool confirmed, string referrer, string invite)
    {
        m_form.AddField("locale", locale);
        // is_mail_confirmed is sent, as 1, only when confirmed is true.
        if (confirmed)
        {
            m_form.AddField("is_mail_confirmed", "1");
        }
        m_form.AddField("name", pl_name);
        string str;
        if (gender == EGender.female)
        {
            str = "f";
        }
        else
        {
            str = "m";
        }
        string str2 = str;
        m_form.AddField("gender", str2);
        m_form.AddIntField("head", head);
        m_form.AddIntField("body", body);
        m_form.AddIntField("nose", 0);
        m_form.AddIntField("eyes", 0);
        m_form.AddIntField("mouth", 0);
        m_form.AddField("race", ((int)race).ToString());
        // The configured referer fills in only when the caller passed an empty referrer, so a
        // caller's referrer always wins; a null referrer is not equal to string.Empty and skips
        // this fallback.
        if ((LoginHandler.authData.ConfigReferer != string.Empty) && (referrer == string.Empty))
        {
            referrer = LoginHandler.authData.ConfigReferer;
        }
        // ref is sent only when a referrer is left after the fallback; with both empty it is left
        // out.
        if (referrer != string.Empty)
        {
            m_form.AddField("ref", referrer);
        }
        m_form.AddField("invite", invite);
        m_form.AddField("package_name", ServerHandler.GetPackageName());
    }

    internal override string GetAddUrl()
    {
        return "player/set_skin/";
    }

    internal override string GetModelName()
    {
        return "current_user;user";
    }
}
