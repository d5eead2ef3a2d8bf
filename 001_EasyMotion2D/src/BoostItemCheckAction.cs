/// <summary>
/// Purchase check that fails on a null handler or item and succeeds otherwise. The exception is key
/// b_015, which shows dialog 242 and returns boost_type while that boost is active in the bag or
/// MerchantHandler reports an epic boost.
/// </summary>
internal class BoostItemCheckAction : ItemActionBase
{
    public BoostItemCheckAction() { }

    internal override PurchaseResult ActionDo(ItemHandler itm)
    {
        if (itm != null && itm.item != null)
        {
            if (itm.item.key == "b_015")
            {
                ExistenceInfo existence = new ExistenceInfo();
                MerchantHandler.IsExistBoost_epic(existence);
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
