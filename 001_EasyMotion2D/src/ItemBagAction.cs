/// <summary>
/// Puts the item into the first free bag slot found within the bag capacity. It sets CurrHolder to
/// bag even when no slot is free (-1), notifies the inventory and returns next. A null handler or
/// item fails.
/// </summary>
internal class ItemBagAction : ItemActionBase {
    internal ItemBagAction() { }

    internal override PurchaseResult ActionDo(ItemHandler itm) {
        if(itm != null && itm.item != null) {
            int i = (World.GetCharacter().GetHolderCapacity(ItemHolders.bag));
            int i_2_ = (World.GetCharacter().GetItemBag().FindFreeSlot(i, itm.item));
            if(i_2_ != -1) {
                World.GetCharacter().MoveItemToHolder(itm.item, ItemContainer.bag, i_2_);
            }

            itm.CurrHolder = ItemHolders.bag;
            BaseScreenInventoryHandler.NotifyAddHero(itm);
            return (PurchaseResult.next);
        }
        return (PurchaseResult.fail);
    }
}
