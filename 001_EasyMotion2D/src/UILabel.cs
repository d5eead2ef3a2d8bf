/*
 * Adds an empty UIBaseLabel subclass to the NGUI Label menu, live in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode, AddComponentMenu("NGUI/UI/Label")]
public class UILabel : UIBaseLabel
{
}
