/*
 * Lets the player spin the wheel by pressing and dragging it. When the spin ends, it passes the
 * final angle, the hold time and the direction to GUIFortuneHandler.StartSpin. OnPress records the
 * pointer's starting angle, OnDrag turns the wheel to follow the pointer and sets leftRotate, and
 * Update counts the hold time. The spin starts on release or when the hold reaches
 * GUIWheelOfFortuneHandler.maxTime, whichever comes first.
 */
using UnityEngine;

class FortuneWheelHandler : MonoBehaviour
{
	public GUIWheelOfFortuneHandler GUIFortuneHandler;

	bool isPressed;

	float startAngle;
	float time;
	internal BoxCollider wheelCollider;
	float startCircleAngle;

	public bool leftRotate;

	void Awake()
	{
		wheelCollider = transform.GetComponent<BoxCollider>();
		wheelCollider.isTrigger = true;
		startCircleAngle = transform.localEulerAngles.z;
	}

	void OnPress(bool pressed)
	{
		GUIFortuneHandler.HideHand();
		if (pressed && !isPressed)
		{
			time = 0;
			// The world point is divided by the same factor that OnDrag uses, so startAngle and
			// distAngle are measured in the same space as localPosition.
			Vector3 mousePos = UIBaseCamera.currentCamera.ScreenToWorldPoint(UIBaseCamera.currentTouch.pos)/0.004166667f;
			startAngle = Vector2.Angle(Vector3.right, (transform.localPosition-mousePos).normalized);

			isPressed = true;
		}		
		if(!pressed)
			RotationEnd();
	}

	void Update()
	{
		if (!isPressed)
			return;

		time += Time.deltaTime;
		if (time >= GUIWheelOfFortuneHandler.maxTime)
		{
			RotationEnd();
		}
	}

	void RotationEnd()
	{
		// This guard makes a press start at most one spin, even when both the release and the
		// timeout reach this method.
		if (!isPressed)
			return;

		isPressed = false;
		GetComponent<Collider>().isTrigger = true;

		GUIFortuneHandler.StartSpin(transform.localEulerAngles.z, time,leftRotate);		
	}

	void OnDrag(Vector2 delta)
	{
		if (!isPressed)
			return;

		Vector3 mousePos = UIBaseCamera.currentCamera.ScreenToWorldPoint(UIBaseCamera.currentTouch.pos) / 0.004166667f;
		// Pointer positions below y = 0 are ignored, so the wheel follows the pointer only in the
		// upper half.
		if (mousePos.y < 0.0f)
			return;

		leftRotate = delta.x < 0;

		float distAngle = Vector2.Angle(Vector3.right, (transform.localPosition - mousePos).normalized);

		Vector3 angle = transform.localEulerAngles;
		angle.z = (mousePos.y > transform.localPosition.y) ? (startAngle - distAngle) : (startAngle + distAngle);
		transform.localEulerAngles = angle;
	}
}
