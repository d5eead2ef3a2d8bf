/*
 * Adds an empty UIBaseFont subclass to the NGUI Font menu, live in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode, AddComponentMenu("NGUI/UI/Font")]
public class UIFont : UIBaseFont
{
}
