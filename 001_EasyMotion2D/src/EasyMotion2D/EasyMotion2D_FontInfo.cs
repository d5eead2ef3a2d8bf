/*
 * Describes the font face and its rendering settings and serializes them in a fixed order. Bools
 * and two length-prefixed strings come first, then padding and spacing through
 * SpriteAnimationUtility's typed value helpers, then the remaining ints and bools. LoadFromFile
 * reads the same sequence back.
 */
using System;
using System.IO;
using UnityEngine;

namespace EasyMotion2D
{
    [Serializable]
    public partial class FontInfo
    {
        public bool bold;

        public string charSet;

        public string face;

        public bool italic;

        public int outLine;

        public Rect padding;

        public int size;

        public bool smooth;

        public Vector2 spacing;

        public int stretchHeight;

        public int superSampling;

        public bool unicode;

        public FontInfo()
        {
        }


        public void SaveToFile(BinaryWriter bw)
        {
            bw.Write(this.bold);
            // BinaryWriter writes strings with a length prefix, and charSet and face must not be
            // null, or the write throws.
            bw.Write(this.charSet);
            bw.Write(this.face);
            bw.Write(italic);

            SpriteAnimationUtility.WriteValue(padding, bw);

            bw.Write(size);
            bw.Write(smooth);

            SpriteAnimationUtility.WriteValue(spacing, bw);

            bw.Write(this.stretchHeight);
            bw.Write(this.superSampling);
            bw.Write(this.unicode);
        }

        public void LoadFromFile(BinaryReader bw)
        {
            this.bold = bw.ReadBoolean();
            this.charSet = bw.ReadString();
            this.face = bw.ReadString();
            this.italic = bw.ReadBoolean();

            // ReadValue returns an object chosen by the requested type, so that type must match
            // what WriteValue stored for this field.
            padding = (Rect)SpriteAnimationUtility.ReadValue(typeof(Rect), bw);

            size = bw.ReadInt32();
            smooth = bw.ReadBoolean();

            spacing = (Vector2)SpriteAnimationUtility.ReadValue(typeof(Vector2), bw);

            this.stretchHeight = bw.ReadInt32();
            this.superSampling = bw.ReadInt32();
            unicode = bw.ReadBoolean();
        }
    }
}
