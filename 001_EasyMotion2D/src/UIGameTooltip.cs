/*
 * Shows or hides a tooltip on Start and on each enable, following World.TooltipsEnabled unless
 * DoNotShow is set. While hidden, the collider becomes a trigger; if World.Instance is null,
 * visibility is left unchanged.
 */
using UnityEngine;

[AddComponentMenu("Game/UI/Game Tooltip")]
public class UIGameTooltip : MonoBehaviour
{
	public bool DoNotShow;

	private void Start()
	{
		Check();
	}

	private void OnEnable()
	{
		Check();
	}

	private void Check()
	{
		if (World.Instance != null)
		{
			this.ShowTooltip((!this.DoNotShow) ? World.TooltipsEnabled : false);
		}
		UILabel componentInChildren = base.gameObject.GetComponentInChildren<UILabel>();
		if (componentInChildren != null)
		{
			componentInChildren.color = new Color(0f, 0f, 0.08235294f);
		}
	}

	private void ShowTooltip(bool show)
	{
		if (this.DoNotShow)
		{
			show = false;
		}
		if (show)
		{
			TransformTools.SetActiveRecursively(base.gameObject, true);
		}
		else
		{
			// Hiding deactivates only the children, so this object stays active and its OnEnable
			// can still run.
			for (int i = 0; i < base.gameObject.transform.childCount; i++)
			{
				base.gameObject.transform.GetChild(i).gameObject.active = show;
			}
		}
		BoxCollider component = (BoxCollider)base.gameObject.collider;
		if (component != null)
		{
			component.isTrigger = !show;
		}
	}
}
