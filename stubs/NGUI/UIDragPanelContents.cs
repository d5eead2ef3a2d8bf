// Stands in for part of the NGUI interface library: UIDragPanelContents, put on the contents of a draggable panel to
// pass the presses and drags that they receive (from the host) to the panel, while sendDragToPanel is set.
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Drag Panel Contents")]
public class UIDragPanelContents : MonoBehaviour
{
	/// <summary>
	/// The panel dragged; the nearest one above when left empty.
	/// </summary>
	public UIDraggablePanel draggablePanel;

	/// <summary>
	/// Cleared while the contents are dragged for themselves (an item carried out of a slot).
	/// </summary>
	public bool sendDragToPanel = true;

	void Start()
	{
		if (draggablePanel == null) draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
	}

	void OnPress(bool pressed)
	{
		if (enabled && gameObject.active && draggablePanel != null)
		{
			if (pressed && !sendDragToPanel) return;
			draggablePanel.Press(pressed);
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled && gameObject.active && draggablePanel != null && sendDragToPanel)
		{
			draggablePanel.Drag(delta);
		}
	}
}
