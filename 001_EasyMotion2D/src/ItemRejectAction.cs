/// <summary>
/// Item action whose ActionDo fails for every input, null included.
/// </summary>
internal class ItemRejectAction : ItemActionBase {
    public ItemRejectAction() {
    }

    internal override PurchaseResult ActionDo(ItemHandler itm) {
        return PurchaseResult.fail;
    }
}
