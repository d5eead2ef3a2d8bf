/*
 * A sprite whose name is chosen from a list by a serialized float index, so an animation can drive
 * _SpriteIndex. Update copies the matching entry into spriteName each frame, and AddSprite
 * registers names without duplicates.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[ExecuteInEditMode]
public class UIAnimSprite : UISprite {
    
    [SerializeField]public List<string> spriteList;
    [SerializeField]private float _SpriteIndex;


    /// <summary>
    /// Returns the index of an existing name, or appends the name and returns the new last index;
    /// for example, adding "c" to ["a","b"] returns 2.
    /// </summary>
    public int AddSprite(string _spriteName){

        if(spriteList == null) 
            spriteList = new List<string>();

        foreach (string s in spriteList){
            if(s == _spriteName)
                return spriteList.IndexOf(s);
        }

        if(spriteList.Contains(_spriteName))
            return spriteList.IndexOf(_spriteName);

        spriteList.Add(_spriteName);

        return spriteList.Count - 1;
    }


	void Update () {

        
        CheckSprite();
	}

    internal void CheckSprite()
    {
        // The index is truncated, so 1.7 selects entry 1. Negative values, NaN and indexes past
        // the end leave spriteName as it is.
        if (spriteList == null ||
            (int)_SpriteIndex < 0 ||
            float.IsNaN(_SpriteIndex)) return;

        if ((int)_SpriteIndex < spriteList.Count)
        {
            base.spriteName = spriteList[(int)_SpriteIndex];
        }
    }


    void OnDestroy()
    {
        ReleaseAtlas();
    }
}
