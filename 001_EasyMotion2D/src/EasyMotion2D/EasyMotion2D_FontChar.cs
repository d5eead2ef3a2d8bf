/*
 * Holds one glyph of a bitmap font and reads or writes it as a binary record: four Int32 values,
 * then the embedded sprite's own record, then six Int32 values. LoadFromFile must read exactly
 * what SaveToFile wrote, in the same order.
 */
using UnityEngine;
using System;
using System.IO;

namespace EasyMotion2D
{
    [Serializable]
    public class FontChar
    {
        public int channel;

        public int height;

        public int id;

        public int page;

        public Sprite sprite;

        public int width;

        public int x;

        public int xAdvance;

        public int xOffset;

        public int y;

        public int yOffset;

        public FontChar()
        {
        }

        public void SaveToFile(BinaryWriter bw)
        {
            bw.Write(this.channel);
            bw.Write(this.height);
            bw.Write(this.id);
            bw.Write(this.page);

            // The sprite's data sits in the middle of the record, so sprite must be set before
            // saving.
            this.sprite.SaveToFile(bw);

            bw.Write(this.width);
            bw.Write(this.x);
            bw.Write(this.xAdvance);
            bw.Write(this.xOffset);
            bw.Write(this.y);
            bw.Write(this.yOffset);
        }

        public void LoadFromFile(BinaryReader bw)
        {
            this.channel = bw.ReadInt32();
            this.height = bw.ReadInt32();
            this.id = bw.ReadInt32();
            this.page = bw.ReadInt32();

            // A new Sprite instance is created for each glyph, filled from the stream and
            // initialized before the remaining ints are read.
            Sprite sprite = ScriptableObject.CreateInstance<Sprite>();
            sprite.LoadFromFile(bw, null);
            sprite.Init();

            this.sprite = sprite;

            this.width = bw.ReadInt32();
            this.x = bw.ReadInt32();
            this.xAdvance = bw.ReadInt32();
            this.xOffset = bw.ReadInt32();
            this.y = bw.ReadInt32();
            this.yOffset = bw.ReadInt32();
        }
    }
}
