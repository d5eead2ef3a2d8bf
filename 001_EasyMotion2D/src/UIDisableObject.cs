/*
 * Turns colliders and an "Enable" message on or off for this object and every descendant whose
 * name is listed in m_DisElemetns. Requests made before Start are held in disable and init_dis,
 * then applied once the name list exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("NGUI/Interaction/Disable Object")]
public class UIDisableObject : MonoBehaviour
{

	private bool started;
	List<string> lst;

	[SerializeField]
	string[] m_DisElemetns;

	bool init_dis;
	bool disable;

	void Disable (bool dis)
	{
		if (lst.Contains (gameObject.name)) {
			if (gameObject.collider != null)
				gameObject.collider.enabled = !dis;
			gameObject.SendMessage ("Enable", !dis, SendMessageOptions.DontRequireReceiver);
		}

		UpdateChilds (gameObject.transform.GetEnumerator (), dis);
	}

	/// <summary>
	/// Before Start the name list is still null, so the request is stored instead; a second call
	/// before Start overwrites the first.
	/// </summary>
	internal void DisableElements(bool dis)
	{
		if (started) {
			Disable (dis);
		} else {
			disable = dis;
			init_dis = true;
		}
	}

	void Start ()
	{
		lst = new List<string> ();
		lst.AddRange (m_DisElemetns);
		started = true;

		if (init_dis) {
			init_dis = false;
			Disable (disable);
		}
	}

	/// <summary>
	/// Walks depth-first through every descendant, recursing even below names that are not listed.
	/// </summary>
	void UpdateChilds (IEnumerator ie, bool dis)
	{
		while (ie.MoveNext ()) {
			Transform t = (Transform)ie.Current;
			if (lst.Contains (t.name)) {
				if (t.collider != null)
					t.collider.enabled = !dis;
				t.SendMessage ("Enable", !dis, SendMessageOptions.DontRequireReceiver);
			}
			UpdateChilds (t.GetEnumerator (), dis);
		};
	}
}
