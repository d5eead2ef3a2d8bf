// Stands in for part of the NGUI interface library: UIDraggableCamera, a camera moved by dragging (the presses, drags
// and scrolls that UIDragCamera passes on), springing back within the bounds of rootForBounds' widgets on release.
using UnityEngine;

[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/Interaction/Draggable Camera")]
public class UIDraggableCamera : IgnoreTimeScale
{
	/// <summary>
	/// Object whose widgets the camera's view is kept on, if any.
	/// </summary>
	public Transform rootForBounds;

	/// <summary>
	/// Axes the camera moves on, per screen pixel dragged.
	/// </summary>
	public Vector2 scale = Vector2.one;

	/// <summary>
	/// Units moved per unit of mouse wheel.
	/// </summary>
	public float scrollWheelFactor = 0f;

	public float springStrength = 13f;

	Transform mTrans;
	Camera mCam;
	bool mPressed = false;
	bool mSpringing = false;
	Vector3 mTarget;

	void Awake()
	{
		mTrans = transform;
		mCam = camera;
	}

	public void Press(bool isPressed)
	{
		if (isPressed)
		{
			mPressed = true;
			mSpringing = false;
		}
		else if (mPressed)
		{
			mPressed = false;
			ConstrainToBounds();
		}
	}

	/// <summary>
	/// Moves the camera against the drag, so that what is under the pointer follows it.
	/// </summary>
	public void Drag(Vector2 delta)
	{
		if (!mPressed) return;
		mTrans.localPosition += new Vector3(-delta.x * scale.x, -delta.y * scale.y, 0f) * UIRoot.coeff;
	}

	public void Scroll(float delta)
	{
		if (!enabled || !gameObject.active || scrollWheelFactor == 0f) return;
		Vector3 offset = new Vector3(scale.x, scale.y, 0f) * (delta * scrollWheelFactor);
		mTrans.localPosition += offset;
		ConstrainToBounds();
	}

	void Update()
	{
		float delta = UpdateRealTimeDelta();
		if (!mSpringing) return;

		mTrans.localPosition = NGUIMath.SpringLerp(mTrans.localPosition, mTarget, springStrength, delta);
		if ((mTrans.localPosition - mTarget).magnitude < 0.5f)
		{
			mTrans.localPosition = mTarget;
			mSpringing = false;
		}
	}

	/// <summary>
	/// When the camera's view shows past the edges of rootForBounds' widgets, springs back until it does not.
	/// </summary>
	void ConstrainToBounds()
	{
		if (rootForBounds == null || mCam == null || mTrans.parent == null) return;

		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(mTrans.parent, rootForBounds);
		float halfHeight = mCam.orthographicSize / Mathf.Max(mTrans.parent.lossyScale.y, 0.0001f);
		float halfWidth = halfHeight * Screen.width / Mathf.Max(Screen.height, 1);

		Vector3 pos = mTrans.localPosition;
		Vector3 target = pos;
		if (b.size.x <= halfWidth * 2f) target.x = b.center.x;
		else target.x = Mathf.Clamp(pos.x, b.min.x + halfWidth, b.max.x - halfWidth);
		if (b.size.y <= halfHeight * 2f) target.y = b.center.y;
		else target.y = Mathf.Clamp(pos.y, b.min.y + halfHeight, b.max.y - halfHeight);

		if (target != pos)
		{
			mTarget = target;
			mSpringing = true;
		}
	}
}
