/*
 * Button whose enabled state is its collider's enabled flag. Changing it tints the tween target:
 * 65% of the default colour when disabled, full colour otherwise, either over 0.1 seconds or at
 * once.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button")]
public class UIButton : UIButtonColor
{
	protected override void OnEnable()
	{
		if (isEnabled)
		{
			base.OnEnable();
		}
		else
		{
			UpdateColor(false, true);
		}
	}

	public bool isEnabled
	{
		get
		{
			// Without a collider the button reads as disabled, and the setter does nothing.
			Collider col = collider;
			return col ? col.enabled : false;
		}

		set
		{
			Collider col = collider;
			if (!col) return;

			if (col.enabled != value)
			{
				col.enabled = value;
				UpdateColor(value, false);
			}
		}
	}

    /// <summary>
    /// Toggles the component and makes the collider a trigger while disabled, leaving
    /// collider.enabled unchanged.
    /// </summary>
    public void SetEnable(bool _enable)
    {
        enabled = _enable;
        collider.isTrigger = !_enable;
        UpdateColor(_enable, true);
    }

	private void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
        if (tweenTarget)
        {
            if (!mInitDone) Init();

            Color colorA = defaultColor;
            
			if (!shouldBeEnabled)
			{
				colorA.r *=0.65f;
				colorA.g *=0.65f;
				colorA.b *=0.65f;
			}
			
		    TweenColor tc = TweenColor.Begin(tweenTarget, 0.1f, colorA);

			// Jumps to the target colour and disables the tween so it cannot animate over it.
			if (immediate) 
			{
				tc.color = colorA;
				tc.enabled = false;
			}
        }
	}
}
