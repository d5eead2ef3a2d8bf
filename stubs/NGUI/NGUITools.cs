// Stands in for part of the NGUI interface library: NGUITools, helpers that build and switch interface objects
// (children, widgets, sprites, colliders, activation, lookups up the hierarchy).
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// A copy of the prefab under the parent, at the parent's origin, unrotated, at scale one, on the parent's layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.Euler(0f, 0f, 0f);
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>
	/// A new widget of type T on a new child of go, drawn above the widgets already under go.
	/// </summary>
	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		int depth = CalculateNextDepth(go);

		GameObject child = new GameObject(GetName<T>());
		Transform t = child.transform;
		if (go != null)
		{
			t.parent = go.transform;
			child.layer = go.layer;
		}
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.Euler(0f, 0f, 0f);
		t.localScale = new Vector3(100f, 100f, 1f);

		T widget = child.AddComponent<T>();
		widget.depth = depth;
		return widget;
	}

	/// <summary>
	/// A new sprite of the atlas, showing the named sprite, on a new child of go.
	/// </summary>
	public static UISprite AddSprite(GameObject go, UIBaseAtlas atlas, string spriteName)
	{
		UISprite sprite = AddWidget<UISprite>(go);
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>
	/// Gives the object a box collider (its other collider removed) that covers its widgets.
	/// </summary>
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		if (go == null) return null;

		Collider col = go.collider;
		BoxCollider box = col as BoxCollider;
		if (box == null)
		{
			if (col != null) Object.DestroyImmediate(col);
			box = go.AddComponent<BoxCollider>();
		}

		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform);
		box.isTrigger = true;
		box.center = b.center;
		box.size = new Vector3(b.size.x, b.size.y, 0f);
		return box;
	}

	/// <summary>
	/// Activates or deactivates the object and everything under it.
	/// </summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActiveRecursively(state);
	}

	/// <summary>
	/// Activates the one at index and deactivates the others.
	/// </summary>
	public static void SetActiveTransform(Transform[] list, int index)
	{
		if (list == null) return;
		for (int i = 0; i < list.Length; ++i)
		{
			if (list[i] != null && i != index) SetActive(list[i].gameObject, false);
		}
		if (index >= 0 && index < list.Length && list[index] != null) SetActive(list[index].gameObject, true);
	}

	/// <summary>
	/// The nearest component of type T on the object or above it.
	/// </summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		Transform t = go.transform;
		while (t != null)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
			t = t.parent;
		}
		return null;
	}

	/// <summary>
	/// The number at the end of a name ("Color_7" gives 7); zero when the name does not end with one.
	/// </summary>
	public static int ParseIndex(string name)
	{
		if (string.IsNullOrEmpty(name)) return 0;
		int end = name.Length;
		int start = end;
		while (start > 0 && char.IsDigit(name[start - 1])) --start;
		int index;
		if (start < end && int.TryParse(name.Substring(start, end - start), out index)) return index;
		return 0;
	}

	/// <summary>
	/// Marks an object as changed for the editor's save; a running player has nothing to save.
	/// </summary>
	public static void SetDirty(Object obj)
	{
	}

	static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		if (go != null)
		{
			UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
			for (int i = 0; i < widgets.Length; ++i) depth = Mathf.Max(depth, widgets[i].depth);
		}
		return depth + 1;
	}

	static string GetName<T>()
	{
		string s = typeof(T).Name;
		if (s.StartsWith("UI")) s = s.Substring(2);
		return s;
	}
}
