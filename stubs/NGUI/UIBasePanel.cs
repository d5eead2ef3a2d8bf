// Stands in for part of the NGUI interface library: UIBasePanel, the panel that holds widgets and clips them to a
// rectangle (base of the game's UIPanel). It keeps the clip rectangle and the visibility request; drawing and culling
// are plain.
using UnityEngine;

public class UIBasePanel : MonoBehaviour
{
	// Clip rectangle: x, y centre and z, w size, in the panel's local space.
	[HideInInspector][SerializeField] Vector4 mClipRange = Vector4.zero;

	Transform mTrans;

	/// <summary>
	/// Asks the panel to work out again which of its widgets lie inside the clip rectangle.
	/// </summary>
	public bool CheckVisibility;

	public Transform cachedTransform
	{
		get
		{
			if (mTrans == null) mTrans = transform;
			return mTrans;
		}
	}

	public Vector4 clipRange
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}
}
