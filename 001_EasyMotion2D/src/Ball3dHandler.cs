/*
 * Lets the player drag a ball away from its rest position and releases it with an impulse back
 * toward rest.
 */
using UnityEngine;

public class Ball3dHandler : MonoBehaviour
{
	public Rigidbody rigitbody;
	
	private bool isPressed = false;

	private Vector3 startPoint = Vector3.zero;
	private Vector3 finishPoint = Vector3.zero;
	
	private Vector2 sumDelta = Vector3.zero;

	private Vector3 startLocalpos;
	
	private Vector3 startLocalAngle;
	
	void Awake()
	{
		// Rest position for dragging and for the release impulse.
		startLocalpos = transform.localPosition;
		
		startLocalAngle = transform.localEulerAngles;
	}
	
	void OnPress(bool pressed)
	{
		if(pressed && !isPressed)
		{
			// Start and finish points are taken in world space from the current touch and divided
			// by a constant.
			startPoint = UIBaseCamera.currentCamera.ScreenToWorldPoint(UIBaseCamera.currentTouch.pos) / 0.004166667f;
			isPressed = true;
			
			sumDelta = Vector2.zero;
		}
		
		if(isPressed && !pressed)
		{
			finishPoint = UIBaseCamera.currentCamera.ScreenToWorldPoint(UIBaseCamera.currentTouch.pos) / 0.004166667f;

			isPressed = false;
			ReceiveBall();
		}
	}
	
	void ReceiveBall()
	{
		rigitbody.isKinematic = false;

		// The impulse points from the dragged position back toward rest, scaled 0.8; a zero drag gives no
		// force.
		Vector3 diff = startLocalpos - transform.localPosition;
		rigitbody.AddForce(diff * 0.8f, ForceMode.Impulse);
	}
	
	void OnDrag (Vector2 delta)
	{
		sumDelta += delta;

		// Drag offsets are measured from rest, not accumulated on the current position. A total
		// drag of (20, 10) moves x by 2 and z by 1, and raises y by 1 × tan(0.43633226) ≈ 0.466.
		float coeffZ = sumDelta.y * 0.1f;
		
		float coeffX = sumDelta.x * 0.1f;

		Vector3 t_ = startLocalpos;

		t_.x += coeffX;
		t_.z += coeffZ;
		t_.y += coeffZ * Mathf.Tan(0.43633226f);

		transform.localPosition = t_;
	}
}
