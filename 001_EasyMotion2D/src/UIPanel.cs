/*
 * Finds the UIPanel that governs a transform, adding one to the hierarchy root when none is found,
 * and offers helpers that set and read the panel's local y together with its clip range y.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Panel")]
public class UIPanel : UIBasePanel
{
	private static void SetChildLayer(Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			// Recursion stops at nested panels, whose subtrees keep their own layers.
			if (child.GetComponent<UIPanel>() == null)
			{
				child.gameObject.layer = layer;
				SetChildLayer(child, layer);
			}
		}
	}

	/// <summary>
	/// Find the panel responsible for handling the specified transform.
	/// </summary>

	public static UIPanel Find(Transform trans, bool createIfMissing)
	{		
		Transform tt = trans;
		UIPanel panel = null;
		while (panel == null && trans != null)
		{
			panel = trans.GetComponent<UIPanel>();
			if (panel != null)
				break;
			
			if (trans.parent == null)
				break;
			trans = trans.parent;
		}

        // trans differs from tt only if the search moved up, so a parentless transform without a
        // panel returns null even with createIfMissing.
        if (createIfMissing && panel == null && trans != tt)
        {
            UnityEngine.Debug.LogError("ADD PANEl trans --- " + trans.name + " " + tt.name);
			panel = trans.gameObject.AddComponent<UIPanel>();		
			SetChildLayer(panel.cachedTransform, panel.gameObject.layer);
		}
		return panel;
	}

	public static UIPanel Find(Transform trans)
	{
		return Find(trans, true);
	}

	//锁定Y坐标
	public void ResetPanelPosition(float positionY, float rangeY)
	{
		Vector3 pos = transform.localPosition;
		pos.y = positionY;
		transform.localPosition = pos;

		var range = clipRange;
		range.y = rangeY;
		clipRange = range;
	}

	//获取Panel位置
	public Vector2 GetPanelPosition()
	{
		Vector2 res = Vector2.zero;
		// x carries the local y, so the pair matches ResetPanelPosition's two arguments.
		res.x = transform.localPosition.y;
		res.y = clipRange.y;
		return res;
	}
}
