/*
 * Swings a pointer arrow as parts of the fortune wheel pass it, then snaps it back with a click.
 * While a collider stays in its trigger, the arrow tilts toward that collider. On exit it plays
 * the click sound and tweens back from a 42-degree tilt to rest.
 */
using System.Linq;
using UnityEngine;

class FortuneArrowHandler : MonoBehaviour
{
	public FortuneWheelHandler fortuneWheelHandler;
	
	void OnTriggerStay(Collider other) 
    {
		Vector3 center = Camera.mainCamera.WorldToScreenPoint(transform.position);
		Vector3 forse = Camera.mainCamera.WorldToScreenPoint(other.transform.position);

		// The arrow follows only colliders on the side that matches the spin direction: the left
		// side when leftRotate is set, the right side otherwise.
		if(fortuneWheelHandler.leftRotate && forse.x > center.x)
			return;

		if(!fortuneWheelHandler.leftRotate && forse.x < center.x)
			return;

		// This is the unsigned angle from straight down to the collider, so a collider directly to
		// the side gives 90. Its sign comes from leftRotate.
		float angl = Vector2.Angle(Vector3.down, (other.transform.position - transform.position).normalized);
		transform.localEulerAngles = new Vector3(0, 0, fortuneWheelHandler.leftRotate ? -angl : angl);
    }
	
	void OnTriggerExit(Collider other) 
    {
		AudioDataWrap audioData = new AudioDataWrap();
		audioData.PlayFromPosition = true;
		audioData.position = 0.14f;
		World.PlayFx("wheel_click", audioData);
		
		TweenRotation tr = TweenRotation.Begin(gameObject, 0.05f, new Quaternion());
		float ang = fortuneWheelHandler.leftRotate ? -42 : 42;
		tr.from = new Vector3(0,0,ang);
    }
}
