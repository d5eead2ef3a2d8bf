/// <summary>
/// Base item action; ActionDo returns success unless a subclass overrides it.
/// </summary>
internal class ItemActionBase
{
    public ItemActionBase()
    {
    }

    internal virtual PurchaseResult ActionDo(ItemHandler itm)
    {
        return PurchaseResult.success;
    }
}
