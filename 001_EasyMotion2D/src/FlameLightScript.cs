/*
 * Empty MonoBehaviour component that has no fields or behaviour beyond its default constructor.
 */
using UnityEngine;

internal class FlameLightScript : MonoBehaviour
{
	public FlameLightScript() : base()
	{
	}
}
