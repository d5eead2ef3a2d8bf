/*
 * Forwards drop-target requests to the serialized ShortPanel. OpenItemPanel uses the horizontal
 * search, OpenItemPanelBounds uses FindDropTarget, and ClosePanel releases the target.
 */
using UnityEngine;

public class KeysPanel : MonoBehaviour
{
	[SerializeField]
	private ShortPanel m_PanelReceiver;
	internal void OpenItemPanel(ShortItem captured, Vector3 pos, Bounds bounds)
	{
		m_PanelReceiver.FindDropTargetHorizontal(captured, pos, bounds);
	}
	
	internal void OpenItemPanelBounds(ShortItem captured, Vector3 pos, Bounds bounds)
	{
		m_PanelReceiver.FindDropTarget(captured, pos, bounds);
	}
	
	internal void ClosePanel()
	{
		m_PanelReceiver.ReleaseDropTarget();
	}
	
}
