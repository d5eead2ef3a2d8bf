/*
 * Stores a sprite render mode, shader and depth-sort flag as a ScriptableObject, together with the
 * materials it holds. Each enable and disable destroys and clears those materials, enable then
 * registers the setting with SpriteMaterialManager, and SetPaintParams passes one material, chosen
 * by index, to PaintParams.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
class SpriteRenderModeGroup
{
	public bool isValid ;
	public System.Collections.Hashtable materials ;
	public SpriteRenderModeSetting setting ;
	
	public SpriteRenderModeGroup()
	{
		materials = new System.Collections.Hashtable();
	}
}

public class SpriteRenderModeSetting : ScriptableObject 
{
	[HideInInspector]
	[SerializeField]
	public List<Material> materials ;
	public SpriteRenderMode renderMode = SpriteRenderMode.None;
	public Shader shader;
	public bool sortByDepth = true;
	
	
	void ClearMaterialOnDisable()
	{
		foreach(Material mat in materials)
		{
			if(mat != null  && mat != null)
			{
				// Destroy is deferred and meant for play mode; outside it, Unity requires
				// DestroyImmediate to remove objects.
				if( Application.isPlaying )
				{
					Destroy(mat);
				}
				else
				{
					DestroyImmediate(mat);
				}
			}
		}
		materials.Clear();
	}
	public SpriteRenderModeSetting()
	{
		materials = new List<Material>();
		renderMode = SpriteRenderMode.None;
	}
    void OnDisable()
    {
		ClearMaterialOnDisable();
    }
	void OnEnable()
	{
		ClearMaterialOnDisable();
		SpriteMaterialManager.RegisterSetting(this);
	}
	public void SetPaintParams(int index , PaintParams prms , Color color1 , Color color2)
	{
		if(index <materials.Count && prms != null)
		{
			prms.AssignParams(materials[index], color1 , color2);
		}
	}
	
	public void ResetPaintParams()
	{
	}
}
