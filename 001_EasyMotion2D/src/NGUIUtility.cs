/*
 * Static helpers load Unity resources by path and keep them in one shared name-keyed cache, and
 * also look up scene panels and atlas sprites. LoadAtlas and LoadFont cache the loaded GameObject
 * and fetch the component on each call, while LoadPhysicMaterial caches the material itself. The
 * cache keys on name alone, so its casts expect each name to go through one kind of loader.
 */
using UnityEngine;

using System.Collections.Generic;

public class NGUIUtility
{
	/// <summary>
	/// Static and never cleared, so entries live for the whole session and are shared by all three
	/// loaders.
	/// </summary>
	private static Dictionary<string, object> storedObjects = new Dictionary<string, object> ();

	internal static UIAtlas LoadAtlas (string name)
	{
		if (storedObjects.ContainsKey(name))
			return ((GameObject)storedObjects[name]).GetComponent<UIAtlas>();

		GameObject go = (GameObject) Resources.Load(name);

		// A failed load is not cached, so a later call with the same name tries Resources.Load
		// again.
		if (go == null)
		{
			return null;
		}
		
		if (!storedObjects.ContainsKey(name))
			storedObjects.Add(name, go);
		
		return go.GetComponent<UIAtlas>();
	}

	/// <summary>
	/// GameObject.Find searches the loaded scene by object name; if nothing matches, null is
	/// returned.
	/// </summary>
	internal static UIBasePanel FindBasePanel (string name)
	{
		GameObject go = GameObject.Find(name);

		if (go == null)
		{
			return null;
		}
		
		return go.GetComponent<UIBasePanel>();
	}

	internal static UIFont LoadFont (string name)
	{
		if (storedObjects.ContainsKey(name))
			return ((GameObject)storedObjects[name]).GetComponent<UIFont>();

		GameObject go = (GameObject) Resources.Load(name);

		if (go == null) {
			return null;
		}
		
		if (!storedObjects.ContainsKey(name))
			storedObjects.Add(name, go);
		
		return go.GetComponent<UIFont>();
	}

	internal static PhysicMaterial LoadPhysicMaterial(string name)
	{
		if (storedObjects.ContainsKey(name))
			return (PhysicMaterial)storedObjects[name];
		
		PhysicMaterial go = (PhysicMaterial) Resources.Load(name, typeof(PhysicMaterial));
		
		if (go == null) {
			return null;
		}
		
		if (!storedObjects.ContainsKey(name))
			storedObjects.Add(name, go);
		
		return go;
	}

	internal static UIBaseAtlas.Sprite FindAtlasSprite(string name, UIBaseAtlas atlas)
	{
		// Null atlas yields null without calling GetSprite.
		if (atlas == null) {
			return null;
		}
		
		return atlas.GetSprite(name);
	}

	internal static UISlicedSprite CreateSlicedSprite(string name)
	{
		return new UISlicedSprite();
	}
}
