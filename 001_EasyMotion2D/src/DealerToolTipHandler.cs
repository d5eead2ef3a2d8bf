/*
 * Turns the discount label, with its children, on or off through ShowDiscount.
 */
using UnityEngine;

public class DealerToolTipHandler : MonoBehaviour
{
    [SerializeField]
    private UILabelBackground m_discount;

    private void ShowDiscount(bool show)
    {
        TransformTools.SetActiveRecursively(m_discount.gameObject, show);
    }

    void Update()
    {

    }
}
