/// <summary>
/// Sends a password for player/login_or_register_mail/, with current_user as its model name.
/// </summary>
internal class LoginOrRegisterMailPacket : Packet
{
    internal LoginOrRegisterMailPacket(string pass, bool force)
    {
        // An empty password sends no field; otherwise only its MD5 text from World.ComputeMd5Text
        // goes out.
        if (pass != string.Empty)
        {
            string str = World.ComputeMd5Text(pass);
            m_form.AddField("password", str);
        }
    }

    internal override string GetAddUrl()
    {
        return "player/login_or_register_mail/";
    }

    internal override string GetModelName()
    {
        return "current_user";
    }
}
