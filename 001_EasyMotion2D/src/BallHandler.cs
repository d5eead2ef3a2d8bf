/*
 * Pushes the object's rigidbody each physics step along a direction taken from the arrow axes or
 * from the device accelerometer.
 */
using UnityEngine;

public class BallHandler : MonoBehaviour
{
	public float force = 1.0f;
	public bool simulateAccelerometer;
	
	void FixedUpdate ()
	{
		Vector3 dir = Vector3.zero;
		
		if (simulateAccelerometer)
		{
			dir.x = Input.GetAxis("Horizontal");
			dir.y = Input.GetAxis("Vertical");
		}
		else
		{
			// The accelerometer axes are remapped, and the vector is normalized only when its
			// length exceeds 1.
			dir.x = -Input.acceleration.y;
			dir.y = Input.acceleration.x;
			dir.z = Input.acceleration.z;
			
			if (dir.sqrMagnitude > 1f)
		    	dir.Normalize();
		}
		
		rigidbody.AddForce( dir * force );
	}
}
