/// <summary>
/// Holds one action object per tile; only Buy and Use are dispatched here.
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
}
