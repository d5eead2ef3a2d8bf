/*
 * Serializable holder for an array of texture names.
 */
using System;
using UnityEngine;

[Serializable]
class CacheTextures {
    [SerializeField]
    internal string[] m_TextureNames;
}
