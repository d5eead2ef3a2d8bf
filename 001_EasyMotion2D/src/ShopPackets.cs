/*
 * Shop and market requests: merchant items by optional category, shop regeneration, taking a
 * market listing off, and putting an item up for sale.
 */
using System;

class MerchantItemsPacket : Packet
{
    internal MerchantItemsPacket()
    {
    }

    internal MerchantItemsPacket(string cat)
    {
        m_form.AddField("cat", cat);
    }

    /// <summary>
    /// Merchant item loads turn the spinner off; the cat field is sent only by the one-argument
    /// form.
    /// </summary>
    override internal bool IsSendSpinner()
    {
        return false;
    }

    override internal String GetAddUrl()
    {
        return "v2/shop/items/";
    }

    override internal string GetModelName()
    {
        return "merchant";
    }
}

class RegenerateShopPacket : Packet
{
    public RegenerateShopPacket()
    {
    }

    override internal String GetAddUrl()
    {
        return "shop/regenerate/";
    }

    override internal string GetModelName()
    {
        // Regeneration uses the same merchant model name as the item list.
        return "merchant";
    }
}

class MarketTakeOffPacket : Packet
{
    internal MarketTakeOffPacket(string uid)
    {
        m_form.AddField("id", uid);
    }

    override internal String GetAddUrl()
    {
        return "market/take_off/";
    }

    override internal string GetModelName()
    {
        return "current_user";
    }
}

class PutForSalePacket : Packet
{
    internal PutForSalePacket(string id, int money1, int money2)
    {
        m_form.AddField("id", id);
        // Only one price is sent: money1 if it is positive, otherwise money2 if it is positive.
        // For example, (5, 7) sends money1=5 only, and (0, 0) sends just the id.
        if (money1 > 0)
            m_form.AddIntField("money1", money1);
        else if (money2 > 0)
            m_form.AddIntField("money2", money2);
    }

    override internal String GetAddUrl()
    {
        return "market/put_for_sale/";
    }

    override internal string GetModelName()
    {
        return "user_item";
    }
}
