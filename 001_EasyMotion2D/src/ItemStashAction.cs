/// <summary>
/// Forwards a handler that has an item to the inventory's use-or-buy notification and succeeds. A
/// null handler or item fails.
/// </summary>
internal class ItemStashAction : ItemActionBase
{
    public ItemStashAction() {}

    internal override PurchaseResult ActionDo(ItemHandler itm)
    {
        if (itm != null && itm.item != null)
        {
            BaseScreenInventoryHandler.NotifyUseOrBuyItem(itm);
            return PurchaseResult.success;
        }
        return PurchaseResult.fail;
    }
}
