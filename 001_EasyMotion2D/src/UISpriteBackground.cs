using UnityEngine;

/// <summary>
/// Sliced background sprite of a coloured button (UIButtonColored): the button stretches it to its
/// label and tints it for the normal, pressed and disabled states.
/// </summary>
[AddComponentMenu("NGUI/UI/Sprite Background")]
[ExecuteInEditMode]
public class UISpriteBackground : UISlicedSprite
{
}
