/// <summary>
/// Request packet posting mail and password to player/set_mail/, adding is_mail_confirmed=1 only
/// when confirmed is true; its model name is current_user.
/// </summary>
internal class PacketSetMail : Packet 
{
    internal PacketSetMail(string mail, string pass, bool confirmed)
    {
        m_form.AddField("mail", mail);
        m_form.AddField("password", pass);
        if (confirmed)
            m_form.AddField("is_mail_confirmed", "1");
    }

    override internal string GetAddUrl()
    {
        return "player/set_mail/";
    }

    override internal string GetModelName()
    {
        return "current_user";
    }

}
