/// <summary>
/// Request to tavern/pay_for_ho_help/ sent without the spinner, with model names current_user;user.
/// </summary>
internal class PayForHoHelpPacket : Packet
{
    internal PayForHoHelpPacket()
    {
    }

    internal override bool IsSendSpinner()
    {
        return false;
    }

    internal override string GetAddUrl()
    {
        return "tavern/pay_for_ho_help/";
    }

    internal override string GetModelName()
    {
        return "current_user;user";
    }
}
