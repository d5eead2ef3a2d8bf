// Stands in for part of the NGUI interface library: UIAnchor, here its conversion from a screen position to a position
// under the interface's anchor.
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Anchor")]
public class UIAnchor : MonoBehaviour
{
	/// <summary>
	/// A screen position in pixels (origin at the bottom left) as a position under the anchor (origin at the screen's
	/// centre, in interface units); z is kept.
	/// </summary>
	public static Vector3 CalcPosition(Vector3 screenPos)
	{
		return new Vector3((screenPos.x - Screen.width * 0.5f) * UIRoot.coeff, (screenPos.y - Screen.height * 0.5f) * UIRoot.coeff, screenPos.z);
	}
}
