/*
 * Empty component class: no fields, no callbacks, only a default constructor.
 */
using UnityEngine;

internal class FlameSparksScript : MonoBehaviour
{
	public FlameSparksScript() : base()
	{
	}
}
