/*
 * Adds an empty UIBaseInput subclass as the basic NGUI input component.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Input (Basic)")]
public class UIInput : UIBaseInput
{
}
