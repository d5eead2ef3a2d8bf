/// <summary>
/// Field-less request to dealer/prices/ with the model names events and prices; the path is set in
/// the constructor, and IsSendSpinner answers true.
/// </summary>
internal class DealerPricesPacket : Packet
{
    private string url = string.Empty;

    internal DealerPricesPacket()
    {
       url = "dealer/prices/";         
    }

    internal override string GetAddUrl()
    {
       return url;
    }

    internal override string GetModelName()
    {
         return "events;prices";
    }

    internal override bool IsSendSpinner()
    {
        return true;
    }
}
