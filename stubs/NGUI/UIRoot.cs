// Stands in for part of the NGUI interface library: UIRoot, the top of the interface. It scales itself so that one
// unit is one pixel of an interface manualHeight pixels high (or as high as the screen when automatic), and keeps
// coeff, the interface units per screen pixel.
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Root")]
public class UIRoot : MonoBehaviour
{
	/// <summary>
	/// Interface units per screen pixel.
	/// </summary>
	public static float coeff = 1f;

	public bool automatic = true;
	public int manualHeight = 720;

	// The interface roots that exist.
	static List<UIRoot> mRoots = new List<UIRoot>();

	Transform mTrans;

	/// <summary>
	/// Sends the message, with the parameter, to every object under every interface root.
	/// </summary>
	internal static void Broadcast(string funcName, object param)
	{
		UIRoot[] roots = mRoots.ToArray();
		for (int i = 0; i < roots.Length; ++i)
		{
			if (roots[i] != null) roots[i].BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Awake()
	{
		mTrans = transform;
		mRoots.Add(this);
		UpdateScale();
	}

	void OnDestroy()
	{
		mRoots.Remove(this);
	}

	void Update()
	{
		UpdateScale();
	}

	void UpdateScale()
	{
		int height = automatic ? Screen.height : manualHeight;
		if (height < 2) height = 2;

		if (Screen.height > 0) coeff = (float)height / Screen.height;

		float size = 2f / height;
		Vector3 ls = mTrans.localScale;
		if (ls.x != size || ls.y != size || ls.z != size)
		{
			mTrans.localScale = new Vector3(size, size, size);
		}
	}
}
