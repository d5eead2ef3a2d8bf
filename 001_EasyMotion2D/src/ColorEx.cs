/*
 * Writes a colour as four single-precision floats in r, g, b, a order (16 bytes) and reads them
 * back in that same order, so the two methods must change together.
 */
using System;
using System.IO;
using UnityEngine;

public class ColorEx
{
    public static void WriteColor(Color cl, ref BinaryWriter bw)
    {
        bw.Write((System.Single)cl.r);
        bw.Write((System.Single)cl.g);
        bw.Write((System.Single)cl.b);
        bw.Write((System.Single)cl.a);
    }

    public static Color ReadColor(ref BinaryReader br)
    {
        Single r = br.ReadSingle();
        Single g = br.ReadSingle();
        Single b = br.ReadSingle();
        Single a = br.ReadSingle();

        Color cl = new Color(r, g, b, a);
        return cl;
    }
}
