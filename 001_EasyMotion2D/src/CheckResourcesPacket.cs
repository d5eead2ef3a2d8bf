/// <summary>
/// Request to check_resources/ sent without the spinner. Packet.InitForm fills its form from the
/// given lud, and its model names are init;link.
/// </summary>
internal class CheckResourcesPacket : Packet
{
    internal CheckResourcesPacket(string lud)
    {
        Packet.InitForm(m_form, lud);
    }

    internal override string GetModelName()
    {
        return "init;link";
    }

    internal override string GetAddUrl()
    {
        return "check_resources/";
    }

    internal override bool IsSendSpinner()
    {
        return false;
    }
}
