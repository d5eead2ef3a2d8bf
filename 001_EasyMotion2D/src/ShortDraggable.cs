using UnityEngine;

/// <summary>
/// Copy of a shortcut that follows the finger while a slot of the shortcut edit panel is dragged.
/// ShortKeyController hands it the touch; while dragged it shows the bar's slot under it, and on
/// release it drops the shortcut on the bar through KeysPanel, stops the slots swaying and hides.
/// </summary>
public class ShortDraggable : MonoBehaviour
{
	[SerializeField] KeysPanel m_KeysPanel;

	ShortItem m_Captured;

	/// <summary>
	/// Shows the captured slot's screen on the copy's own slot view.
	/// </summary>
	internal void Init(ShortItem captured)
	{
		m_Captured = captured;
		ShortItem view = GetComponentInChildren<ShortItem>();
		if (view != null && view != captured)
		{
			ShortItem.TransferItem(captured, view, false);
		}
	}

	/// <summary>
	/// The drag comes in screen pixels and is turned into interface units.
	/// </summary>
	void OnDrag(Vector2 delta)
	{
		if (m_Captured == null) return;
		transform.localPosition += new Vector3(delta.x, delta.y, 0f) * UIRoot.coeff;
		if (m_KeysPanel != null)
		{
			m_KeysPanel.OpenItemPanel(m_Captured, transform.position, NGUIMath.CalculateRelativeWidgetBounds(transform));
		}
	}

	void OnPress(bool pressed)
	{
		if (pressed || m_Captured == null) return;

		ShortItem captured = m_Captured;
		m_Captured = null;
		if (m_KeysPanel != null)
		{
			m_KeysPanel.OpenItemPanelBounds(captured, transform.position, NGUIMath.CalculateRelativeWidgetBounds(transform));
		}
		if (ShortKeyController.Instance != null)
		{
			ShortKeyController.Instance.transform.BroadcastMessage("Sway", false, SendMessageOptions.DontRequireReceiver);
		}
		TransformTools.SetActiveRecursively(gameObject, false);
	}
}
