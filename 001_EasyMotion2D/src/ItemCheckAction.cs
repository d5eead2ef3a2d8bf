/// <summary>
/// Succeeds when the handler and its item are set, fails otherwise.
/// </summary>
internal class ItemCheckAction : ItemActionBase {
	internal override PurchaseResult ActionDo(ItemHandler itm) {
		return (itm != null && itm.item != null) ? PurchaseResult.success : PurchaseResult.fail;
	}
}
