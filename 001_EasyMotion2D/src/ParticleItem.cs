/*
 * Plain data pair naming the texture and shader of a particle item.
 */
using UnityEngine;

    public class ParticleItem
    {
        public string TextureName;
        public string ShaderName;
    }
