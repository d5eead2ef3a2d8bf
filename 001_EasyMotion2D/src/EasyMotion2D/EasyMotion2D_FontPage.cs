/*
 * Describes one texture page of a font. Only id, texid and the texture's name are stored, and
 * loading looks the texture up by that name through ResourceHandler.
 */
using System;
using UnityEngine;
using System.IO;

namespace EasyMotion2D
{
    [Serializable]
    public class FontPage 
    {
        public int id;

        [HideInInspector]
        public uint texid;

        public Texture2D texture;

        public FontPage()
        {
        }

        public void SaveToFile(BinaryWriter bw)
        {
            bw.Write(this.id);
            bw.Write(this.texid);
            bw.Write(this.texture.name);
        }

        public void LoadFromFile(BinaryReader bw)
        {
            id = bw.ReadInt32();
            texid = bw.ReadUInt32();
            string texName = bw.ReadString();

            AssignDelegate del = OnLoadedImg;
            WrapAssignDelegate wad = new WrapAssignDelegate(del, null);

            // texture first takes Load's return value, and OnLoadedImg replaces it whenever the
            // handler invokes the wrapped delegate.
            texture = (Texture2D)ResourceHandler.Load(texName, wad);
        }

        public void OnLoadedImg(UnityEngine.Object assign, WrapAssignDelegate wd)
        {
            texture = (Texture2D)assign;
        }
    }
}
