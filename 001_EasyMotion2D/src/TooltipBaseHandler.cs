/*
 * Keeps at most one tooltip object active across the game through a static reference, with
 * ShowTooltip hiding the previous tooltip whenever another object takes its place. Each tooltip
 * hides itself on Awake. Once enabled, it registers itself and starts a two-second tween whose
 * finish callback names HideHudTooltip on its own object.
 */
using UnityEngine;

public class TooltipBaseHandler : MonoBehaviour
{
    private static GameObject activeTooltip;
    internal static GameObject ActiveTooltip
    {
        get
        {
            return activeTooltip;
        }
        set
        {
            string newName = string.Empty;
            if (value != null)
            {
                newName = value.name;
            }
            activeTooltip = value;
        }
    }
    private TweenValue tween;

    private void Awake()
    {
        TransformTools.SetActiveRecursively(gameObject, false);
    }

    private void OnDisable()
    {
    }

    private void OnEnable()
    {
        ShowTooltip(gameObject);
        tween = TweenValue.Begin(gameObject, 2f, 1f);
        tween.from = 0f;
        tween.eventReceiver = gameObject;
        tween.callWhenFinished = "HideHudTooltip";
        
        tween.enabled = true;
    }

    private void HideHudTooltip(object o)
    {
        ShowTooltip(o);
    }

    private void HideHudTooltip()
    {
        ShowTooltip(null);
    }

    /// <summary>
    /// Destroys the tween component on obj so its finish callback no longer runs, then hides and
    /// clears the active tooltip.
    /// </summary>
    private void EndTween(GameObject obj)
    {
        if (obj != null && obj.GetComponent<TooltipBaseHandler>() != null)
        {
            Destroy(obj.GetComponent<TooltipBaseHandler>().tween);
        }
        ShowTooltip(null);
    }

    /// <summary>
    /// Any argument other than the active tooltip itself hides the current tooltip first. An
    /// argument that is not a GameObject, such as null, then clears the reference, while passing
    /// the active tooltip keeps it shown.
    /// </summary>
    internal static void ShowTooltip(object o)
    {
        if (ActiveTooltip != null && (object) ActiveTooltip != o)
        {
            TransformTools.SetActiveRecursively(ActiveTooltip.gameObject, false);
        }

        if (o != null && o is GameObject)
        {
            ActiveTooltip = (GameObject) o;
        }
        else
        {
            ActiveTooltip = null;
        }
    }
}
