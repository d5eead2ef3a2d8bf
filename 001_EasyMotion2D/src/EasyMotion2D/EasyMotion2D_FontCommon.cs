/*
 * Holds font-wide metrics and reads or writes them as a fixed binary record of Int32 values, with
 * one Boolean after lineHeight. The load order mirrors the save order field for field, so a new
 * field must go into both methods at the same position.
 */
using System;
using System.IO;

namespace EasyMotion2D
{
    [Serializable]
    public class FontCommon
    {
        public int alphaChannel;

        public int baseHeight;

        public int blueChannel;

        public int greenChannel;

        public int lineHeight;

        public bool packed;

        public int pages;

        public int redChannel;

        public int scaleH;

        public int scaleW;

        public FontCommon()
        {
        }

        public void SaveToFile(BinaryWriter bw)
        {
            bw.Write(this.alphaChannel);
            bw.Write(this.baseHeight);
            bw.Write(this.blueChannel);
            bw.Write(this.greenChannel);
            bw.Write(this.lineHeight);

            // BinaryWriter writes packed as a single byte, so the reader must use ReadBoolean here
            // and not ReadInt32.
            bw.Write(this.packed);

            bw.Write(this.pages);
            bw.Write(this.redChannel);
            bw.Write(this.scaleH);
            bw.Write(this.scaleW);
        }

        public void LoadFromFile(BinaryReader bw)
        {
            this.alphaChannel = bw.ReadInt32();
            this.baseHeight = bw.ReadInt32();
            this.blueChannel = bw.ReadInt32();
            this.greenChannel = bw.ReadInt32();
            this.lineHeight = bw.ReadInt32();

            this.packed = bw.ReadBoolean();

            this.pages = bw.ReadInt32();
            this.redChannel = bw.ReadInt32();
            this.scaleH = bw.ReadInt32();
            this.scaleW = bw.ReadInt32();
        }
    }
}
