/*
 * Holds a name and two positions and writes them as binary or as semicolon-separated text.
 * ReadBinary restores what WriteBinary wrote, in the same order: the name, then m_Pos x, y, z,
 * then m_PosSpot x, y, z.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using System.IO;

[Serializable]
internal class TextureData
{
    [SerializeField]
    // имя
    internal string m_Name;

    [SerializeField]
    // позиция
    internal Vector3 m_Pos;

    [SerializeField]
    // позиция линии
    internal Vector3 m_PosSpot;

    public TextureData()
    {
        m_Name = String.Empty;
        m_Pos = Vector3.zero;
        m_PosSpot = Vector3.zero;
    }
    
    internal void WriteBinary(BinaryWriter bw)
    {
        // BinaryWriter writes the string length-prefixed and each coordinate as a 4-byte float,
        // matching ReadString and ReadSingle.
        bw.Write(m_Name);
        bw.Write(m_Pos.x);
        bw.Write(m_Pos.y);
        bw.Write(m_Pos.z);

        bw.Write(m_PosSpot.x);
        bw.Write(m_PosSpot.y);
        bw.Write(m_PosSpot.z);
    }

    internal void AppendText(System.Text.StringBuilder bw)
    {
        // Every field, the last one included, ends with a semicolon, and floats use the current
        // culture. Example: name a, m_Pos (1,2,3) and m_PosSpot zero give a;1;2;3;0;0;0;.
        bw.Append(m_Name + ";");
        bw.Append(m_Pos.x.ToString() + ";");
        bw.Append(m_Pos.y.ToString() + ";");
        bw.Append(m_Pos.z.ToString() + ";");

        bw.Append(m_PosSpot.x.ToString() + ";");
        bw.Append(m_PosSpot.y.ToString() + ";");
        bw.Append(m_PosSpot.z.ToString() + ";");
    }
    internal void ReadBinary(BinaryReader br)
    {
        m_Name = br.ReadString();

        m_Pos = Vector3.zero;
        m_Pos.x = br.ReadSingle();
        m_Pos.y = br.ReadSingle();
        m_Pos.z = br.ReadSingle();

        m_PosSpot = Vector3.zero;

        m_PosSpot.x = br.ReadSingle();
        m_PosSpot.y = br.ReadSingle();
        m_PosSpot.z = br.ReadSingle();
    }
}
