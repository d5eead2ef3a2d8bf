/*
 * Holds editor-visible atlas settings: a static resolution defaulting to screen800x480, a default
 * UIFont, an atlas array, a loaded-object array and a static name-keyed atlas dictionary.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class AtlasManager : MonoBehaviour
{
    [SerializeField]
    static public EScreenTypes m_Resolution = EScreenTypes.screen800x480;
    [SerializeField]
    public UIFont m_DefaultFont;
    [SerializeField]
    private UIBaseAtlas[] m_Atlases;
    [SerializeField]
    public UnityEngine.Object[] m_InMemory;

    private static System.Collections.Generic.Dictionary<string, UIBaseAtlas> m_DicAtlases = new System.Collections.Generic.Dictionary<string, UIBaseAtlas>();
}
