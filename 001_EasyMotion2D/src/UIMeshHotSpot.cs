/*
 * Turns a mesh into a press button: pressing tints its material with pressedColor, and releasing
 * restores normalColor and, after a press, sends functionName as a message to eventReciever.
 */
using UnityEngine;

/// <summary>
/// UI热点按钮
/// </summary>
public class UIMeshHotSpot : MonoBehaviour
{
	private MeshRenderer hotSpotRenderer;
	public Color normalColor;
	public Color pressedColor;
	public Transform eventReciever;
	public string functionName;
	private bool isPressed;

	private void Awake()
	{
		if (hotSpotRenderer == null)
		{
			hotSpotRenderer = transform.GetComponent<MeshRenderer>();
		}
		if (hotSpotRenderer != null && hotSpotRenderer.sharedMaterial == null)
		{
			// Without a material, a Transparent/Diffuse one is created in normalColor so tinting
			// has something to change.
			hotSpotRenderer.sharedMaterial = new Material(Shader.Find("Transparent/Diffuse"));
			hotSpotRenderer.sharedMaterial.color = normalColor;
		}
	}

	private void OnPress(bool _pressed)
	{
		if (hotSpotRenderer != null && hotSpotRenderer.sharedMaterial != null)
		{
			hotSpotRenderer.sharedMaterial.color = _pressed ? pressedColor : normalColor;
		}
		if (isPressed && !_pressed && eventReciever != null && !string.IsNullOrEmpty(functionName))
		{
			eventReciever.SendMessage(functionName, null, SendMessageOptions.DontRequireReceiver);
		}
		isPressed = _pressed;
	}
}
