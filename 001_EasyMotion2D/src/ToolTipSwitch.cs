/*
 * On Awake, shows or hides its whole hierarchy according to the global tooltip setting and sets
 * the first child label's colour to a dark blue.
 */
using UnityEngine;

public class ToolTipSwitch : MonoBehaviour
{
    private void Awake()
    {
        TransformTools.SetActiveRecursively(gameObject, World.TooltipsEnabled);

        UILabel label = gameObject.GetComponentInChildren<UILabel>();
        if (label != null)
        {
            label.color = new Color(0, 0, 21f / 255f);
        }
    }
}
