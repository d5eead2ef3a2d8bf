/*
 * Moves a UIPanel's transform toward a target each frame with real-time spring interpolation. It
 * shifts the panel's clip range by the opposite amount, so the content scrolls while the clipped
 * window stays in place. Begin reuses or adds the component, sets the target and strength, and
 * re-enables it. Update finishes by snapping to the target, disabling itself and messaging
 * eventReceiver.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
[AddComponentMenu("NGUI/Internal/Spring Panel")]
public class SpringPanel : IgnoreTimeScale
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	 UIPanel mPanel;
	 Transform mTrans;
	 float mThreshold;
	private UIDraggablePanel mDrag;
	public GameObject eventReceiver;
	public string callWhenFinished;

	void Start ()
	{
		mPanel = GetComponent<UIPanel>();
		mDrag = GetComponent<UIDraggablePanel>();
		mTrans = transform;
	}

	void Update ()
	{
		// Unscaled time, so the spring keeps moving while the time scale is zero.
		float delta = UpdateRealTimeDelta();

		if (mThreshold == 0f)
		{
			// The threshold is taken from the first frame after Begin resets it. A starting
			// distance of 200 units gives an arrival threshold of 2.
			mThreshold = (target - mTrans.localPosition).magnitude * 0.01f;
		}

		Vector3 before = mTrans.localPosition;
		Vector3 after = NGUIMath.SpringLerp(mTrans.localPosition, target, strength, delta);
		
		// Rounding to whole units in the direction of travel could stop short of the target. Within strength/2 on an axis
		// the value snaps, so with strength 10 that is within 5 units.
		after.x = (target.x < before.x) ? Mathf.Floor(after.x) : Mathf.Ceil(after.x);
		if (((Mathf.Abs(target.x - after.x)) < strength * .5f))
		{
			after.x = target.x;
		}
		after.y = (target.y < before.y) ? Mathf.Floor(after.y) : Mathf.Ceil(after.y);
		if ((Mathf.Abs(target.y - after.y) < strength  *.5f))
		{
			after.y = target.y;
		}
		mTrans.localPosition = after;

		// Uses the position that was actually assigned, so the clip range cancels the rounding and
		// snapping too.
		Vector3 offset = mTrans.localPosition - before;
		Vector4 cr = mPanel.clipRange;
		cr.x -= offset.x;
		cr.y -= offset.y;
		mPanel.clipRange = cr;
		if (mDrag != null)
		{
			mDrag.UpdateScrollbars(false);
		}
		// Arrived at destination
		if (mThreshold >= (target - mTrans.localPosition).magnitude)
		{
			transform.localPosition = target;
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	static public SpringPanel Begin (GameObject go, Vector3 pos, float strength)
	{
		SpringPanel comp = go.GetComponent<SpringPanel>();
		
		if (comp == null)
		{
			comp = go.AddComponent<SpringPanel>();
		}
		comp.target = pos;
		comp.strength = strength;
		// Zero tells the next Update to recompute the threshold from the new distance.
		comp.mThreshold = 0f;
		if (!comp.enabled)
		{
			comp.mThreshold = 0;
			comp.enabled = true;
		}
		return comp;
	}
}
