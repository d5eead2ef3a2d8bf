/*
 * Plays a one-second exit tween on this object. It moves the object 400 units down its local Y
 * axis and turns it to a random Z angle between -90 and 89 degrees.
 */
using UnityEngine;

public class ItemBoilAnim : MonoBehaviour
{
	internal void PlayExitAnimation()
	{
		Vector3 targetPosition = base.transform.localPosition;
		targetPosition.y -= 400f;
		TweenPosition.Begin(base.gameObject, 1f, targetPosition);
		Quaternion targetRotation = base.transform.localRotation;
		targetRotation.eulerAngles = new Vector3(0f, 0f, (float)Random.Range(-90, 90));
		TweenRotation.Begin(base.gameObject, 1f, targetRotation);
	}
}
