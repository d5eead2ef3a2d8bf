/*
 * Serializable record of a prefab name, its parent prefab and its local position, which defaults
 * to zero.
 */
using UnityEngine;

	[System.Serializable]
    public class PrefabData
	{
	    public string parentPrefab;
	    public string prefabName;
	    public Vector3 positionInParent;
	    public bool IsPreabInProofs;
	
	    public PrefabData()
	    {
	        positionInParent = Vector3.zero;
	    }
	}
