/*
 * Destroys its own object once about three seconds of frame time have passed.
 */
using UnityEngine;


public class SmokePostolder : MonoBehaviour
{
	private float time_life;
	public SmokePostolder(){
		time_life = 3; //Time of life
	}

	void Update(){
		if (time_life < 0)
		{
			DestroyImmediate(gameObject);
			return;
		}
		time_life -= Time.deltaTime;
	}
}
