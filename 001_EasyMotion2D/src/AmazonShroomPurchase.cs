/// <summary>
/// Packet that posts an Amazon user id and purchase token to "dealer/buy_shrooms_amazon/", naming
/// the models "current_user;user".
/// </summary>
internal class AmazonShroomPurchase : Packet
{
    internal AmazonShroomPurchase(string amazonUserId, string token)
    {
        this.m_form.AddField("userId", amazonUserId);
        this.m_form.AddField("purchaseToken", token);
    }

    internal override string GetAddUrl()
    {
        return "dealer/buy_shrooms_amazon/";
    }

    internal override string GetModelName()
    {
        return "current_user;user";
    }
}
