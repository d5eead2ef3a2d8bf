/*
 * Checks an item handler before purchase. A null handler or item fails. The key b_015 is refused
 * while a like boost is already running.
 */
using UnityEngine;

internal class BoostItemAction : ItemActionBase
{
    public BoostItemAction() { }

    internal override PurchaseResult ActionDo(ItemHandler itm)
    {
        if (itm != null && itm.item != null)
        {
            if (itm.item.key == "b_015")
            {
                ExistenceInfo existence = new ExistenceInfo();
                MerchantHandler.IsExistBoost_epic(existence);
                // Either an active b_015 in the bag or an existing epic boost, as MerchantHandler
                // reports into existence, shows dialog 242 and returns boost_type.
                if (World.GetCharacter().GetItemBag().IsBoostActive(itm.item.key) || existence.is_exist)
                {
                    DialogManager.ShowDialogWindowNGUI(242);
                    return PurchaseResult.boost_type;
                }
            }
            return PurchaseResult.success;
        }
        return PurchaseResult.fail;
    }
}
