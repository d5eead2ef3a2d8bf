/// <summary>
/// This script should be attached to game object/ widget which is used as tooltip in app.
/// Any another actived tooltip should be deactivated. Another way there is may be artifacts.
/// </summary>
using UnityEngine;

/// <summary>
/// Shows at most one tooltip at a time. Each tooltip starts hidden.
/// </summary>
public class HudTooltipHandler : MonoBehaviour
{
	void Start()
	{
		TransformTools.SetActiveRecursively(gameObject, false);
	}

	void OnEnable()
	{
		if(World.UiRoot != null)
		{
			// Asks every tooltip under the UI root to hide, except this one.
			World.UiRoot.BroadcastMessage("HideHudTooltip", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	void HideHudTooltip(object obj)
	{
		if(obj is HudTooltipHandler)
		{
			//if this tooltip is another than this one hide this
			if(((HudTooltipHandler)obj) != this)
			{
				TransformTools.SetActiveRecursively(gameObject, false);
			}
 		}
		else
		{
			// A non-tooltip argument always hides this tooltip.
			TransformTools.SetActiveRecursively(gameObject, false);
		}
	}
}
