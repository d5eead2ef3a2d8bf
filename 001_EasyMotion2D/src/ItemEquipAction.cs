/*
 * For a handler with an item, tells the inventory screen to use or buy it and succeeds; otherwise
 * fails.
 */
using UnityEngine;

internal class ItemEquipAction : ItemActionBase
{
    internal override PurchaseResult ActionDo(ItemHandler itm)
    {
        if (itm != null && itm.item != null) {
            BaseScreenInventoryHandler.NotifyUseOrBuyItem(itm);
            return PurchaseResult.success;
        }
        return PurchaseResult.fail;
    }
}
