/// <summary>
/// Requests player/gifts/, optionally for the id passed first in pr; IsOwner reports the owner flag
/// given at construction.
/// </summary>
internal class GiftsPacket : Packet
{
    private bool m_IsOwner;

    public GiftsPacket(bool owner, params string[] pr)
    {
        this.m_IsOwner = owner;
        // Only pr[0] is sent and any further strings are ignored; a null or empty pr sends no id.
        if (pr != null && pr.Length > 0)
        {
            m_form.AddField("id", pr[0]);
        }
    }

    internal override bool IsOwner()
    {
        return this.m_IsOwner;
    }

    internal override string GetAddUrl()
    {
        return "player/gifts/";
    }

    internal override string GetModelName()
    {
        return "gifts;current_user";
    }
}
