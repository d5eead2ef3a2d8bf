/*
 * Component with a default constructor and an Update method that does nothing.
 */
using UnityEngine;

internal class FlameThrowerSoundScript : MonoBehaviour
{
	public FlameThrowerSoundScript() : base()
	{
	}

	private void Update()
	{
	}
}
