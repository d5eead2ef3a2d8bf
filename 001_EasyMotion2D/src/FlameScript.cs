/*
 * Bare MonoBehaviour with a default constructor and no members of its own.
 */
using UnityEngine;

internal class FlameScript : MonoBehaviour
{
	public FlameScript() : base()
	{
	}
}
