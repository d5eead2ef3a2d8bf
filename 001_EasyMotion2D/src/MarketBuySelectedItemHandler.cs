/*
 * Fills the buy tab's detail panel: SetItem, reached by SendMessage, writes the item's tooltip
 * name and description to the label and uses displayName as the texture name.
 */
using UnityEngine;

public class MarketBuySelectedItemHandler :
    MonoBehaviour
{


    #region SERIALIZABLE FIELDS

    [SerializeField]
    private UILabel m_NameItem;
    [SerializeField]
    private UITexture m_img;

    #endregion


    void SetItem(Item it)
    {
        if (this == null || it == null)
        {
            return;
        }

        SkillLevelInfo info = it.BuildTooltipDefault(false, false, false);
        m_NameItem.text = info.name + "\n" + info.description;
        m_img.TextureName = it.displayName;
    }
}
