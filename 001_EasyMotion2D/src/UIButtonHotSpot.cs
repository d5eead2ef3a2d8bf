using UnityEngine;

/// <summary>
/// UIButtonHotSpot makes it easy to use invisible widgets such as a UITextures as buttons by attaching a UITweenColor to it.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button HotSpot")]
public class UIButtonHotSpot : UIButtonColor
{
    protected override void OnEnable()
    {
        // An object enabled in the disabled state snaps to the dimmed color instead of tweening.
        if (isEnabled)
        {
            base.OnEnable();
        }
        else
        {
            UpdateColor(false, true);
        }
    }

    /// <summary>
    /// Whether the button will be highlighted and clickable by the player.
    /// Disabling this isn't as effective as changing the color to be gray, since disabling will completely remove the collider.
    /// </summary>

    public bool isEnabled
    {
        get
        {
            Collider c = collider;
            return c && c.enabled;
        }
        set
        {
            Collider c = collider;
            if (!c) return;

            // The color only tweens when the state actually changes.
            if (c.enabled != value)
            {
                c.enabled = value;
                UpdateColor(value, false);
            }
        }
    }

    /// <summary>
    /// Update the button's color based on whether it's enabled or not.
    /// </summary>

    void UpdateColor(bool shouldBeEnabled, bool immediate)
    {
        if (tweenTarget)
        {
            // defaultColor is read here, so Init must have run first.
            if (!mInitDone) Init();

            Color c = defaultColor;

            // A disabled button keeps 65% of each RGB channel and its alpha, so white (1,1,1,1)
            // becomes (0.65,0.65,0.65,1).
            if (!shouldBeEnabled)
            {
                c.r *= 0.65f;
                c.g *= 0.65f;
                c.b *= 0.65f;
            }

            TweenColor tc = TweenColor.Begin(tweenTarget, 0.15f, c);

            // For an immediate change the final color is applied and the tween is stopped.
            if (immediate)
            {
                tc.color = c;
                tc.enabled = false;
            }
        }
    }
}
