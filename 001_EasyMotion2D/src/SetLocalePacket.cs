/*
 * Sets the player's locale. It returns the model names current_user, user and resources_url.
 */
using System;

class SetLocalePacket : Packet
{
    internal SetLocalePacket(string locale)
    {
        m_form.AddField("locale", locale);
    }

    /// <summary>
    /// with_url is always sent as "1", whatever the bool's value; this is the only difference from
    /// the one-argument form.
    /// </summary>
    internal SetLocalePacket(string locale, bool with_url)
    {
        m_form.AddField("locale", locale);
        m_form.AddField("with_url", "1");
    }

    override internal String GetAddUrl()
    {
        return "player/set_locale/";
    }

    override internal string GetModelName()
    {
        return "current_user;user;resources_url";
    }
}
