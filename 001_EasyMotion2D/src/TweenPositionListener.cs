/*
 * Each LateUpdate places this object at its starting local position plus the target's local
 * position; a start of (10,0,0) with the target at (0,5,0) gives (10,5,0).
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Position Listener")]
internal class TweenPositionListener : MonoBehaviour
{
	[SerializeField]
	public Transform target;
	
	private Vector3 startPosition;
	
	private void Start()
	{
		this.startPosition = base.transform.localPosition;
	}
	
	private void LateUpdate()
	{
		if (this.target == null)
		{
			return;
		}
		base.transform.localPosition = this.startPosition + this.target.transform.localPosition;
	}
}
