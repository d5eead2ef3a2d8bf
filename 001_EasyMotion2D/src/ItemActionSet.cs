/// <summary>
/// Holds one action object per tile and dispatches each request to its tile.
/// </summary>
class ItemActionSet
{
    internal ItemHandler SelectedItem;

    private ItemActionBase tile1;
    private ItemActionBase tile2;
    private ItemActionBase tile3;
    private ItemActionBase tile4;
    private ItemActionBase tile6;

    /// <summary>
    /// buyanduse goes to tile4 and sell goes to tile3, which is not the order of the parameters.
    /// </summary>
    internal ItemActionSet(ItemActionBase buy, ItemActionBase use, ItemActionBase buyanduse, ItemActionBase sell, ItemActionBase takeoff)
    {
        tile1 = buy;
        tile2 = use;
        tile3 = sell;
        tile4 = buyanduse;
        tile6 = takeoff;
    }

    /// <summary>
    /// A missing action gives a fail result; the slot argument is not used.
    /// </summary>
    internal PurchaseResult Use(ItemHandler itm, ref SlotHandler slot)
    {
        if (tile2 == null)
            return PurchaseResult.fail;
        return tile2.ActionDo(itm);
    }

    internal PurchaseResult Buy(ItemHandler itm, ref SlotHandler slot)
    {
        if (tile1 == null)
            return PurchaseResult.fail;
        return tile1.ActionDo(itm);
    }

    internal PurchaseResult BuyAndUse(ItemHandler itm, ref SlotHandler slot)
    {
        if (tile4 == null)
            return PurchaseResult.fail;
        return tile4.ActionDo(itm);
    }

    internal PurchaseResult Sell(ItemHandler itm, ref SlotHandler slot)
    {
        if (tile3 == null)
            return PurchaseResult.fail;
        return tile3.ActionDo(itm);
    }

    /// <summary>
    /// tile6 holds the last action passed to the constructor, the one Item.Init builds for use.
    /// </summary>
    internal PurchaseResult Activate(ItemHandler itm, ref SlotHandler slot)
    {
        if (tile6 == null)
            return PurchaseResult.fail;
        return tile6.ActionDo(itm);
    }
}
