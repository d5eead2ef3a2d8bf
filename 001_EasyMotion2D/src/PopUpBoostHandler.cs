/*
 * On click, broadcasts DestroyBoostPopUp under the UI root so any open boost popup, including this
 * one's, is removed. It then adds a new child popup showing the item's default tooltip text and
 * keeps its transform for DestroyBoostPopUp.
 */
using UnityEngine;

public class PopUpBoostHandler : MonoBehaviour
{
    internal Item item;
    Transform m_tParent = null;
    void OnClick()
    {
        World.GetUiRoot().BroadcastMessage("DestroyBoostPopUp");
        GameObject popUp = new GameObject("popup");
        popUp.transform.parent = transform;
        popUp.transform.localPosition = transform.localPosition;
        popUp.transform.localScale = Vector3.one;
        SlotMashinePopup sm = popUp.AddComponent<SlotMashinePopup>();
        sm.Init(item.BuildTooltipDefault(false, false, false).name.Replace("feb7b5", "000000"), 50);
        m_tParent = popUp.transform;
    }

    void DestroyBoostPopUp()
    {
        if (m_tParent != null)
        {
            Destroy(m_tParent.gameObject);
        }
    }
}
