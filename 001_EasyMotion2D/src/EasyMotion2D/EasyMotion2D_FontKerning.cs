/*
 * Stores the kerning adjustment between two glyph ids and saves or loads it as three Int32 values
 * in the order amount, first, second.
 */
using System;
using System.IO;

namespace EasyMotion2D
{
    [Serializable]
    public class FontKerning
    {
        public int amount;

        public int first;

        public int second;

        public FontKerning()
        {
        }

        public void SaveToFile(BinaryWriter bw)
        {
            bw.Write(this.amount);
            bw.Write(this.first);
            bw.Write(this.second);
        }

        public void LoadFromFile(BinaryReader bw)
        {
            this.amount = bw.ReadInt32();
            this.first = bw.ReadInt32();
            this.second = bw.ReadInt32();
        }
    }
}
