using UnityEngine;

/// <summary>
/// Icon that flies away from a shortcut slot when another shortcut is dropped on it: it shows the
/// replaced screen's sprite where the slot was, moves to the target and hides there.
/// </summary>
public class ReturnedItem : MonoBehaviour
{
	[SerializeField] UISprite m_Icon;

	/// <summary>
	/// The caller has placed this object on the slot; the flight keeps its depth.
	/// </summary>
	internal void DoReturn(Transform target, string sprite_name)
	{
		TransformTools.SetActiveRecursively(gameObject, true);
		if (m_Icon != null)
		{
			m_Icon.spriteName = sprite_name;
		}

		Vector3 to = (transform.parent != null) ? transform.parent.InverseTransformPoint(target.position) : target.position;
		to.z = transform.localPosition.z;

		TweenPosition tp = TweenPosition.Begin(gameObject, 0.2f, to);
		tp.eventReceiver = gameObject;
		tp.callWhenFinished = "OnReturnDone";
	}

	void OnReturnDone()
	{
		TransformTools.SetActiveRecursively(gameObject, false);
	}
}
