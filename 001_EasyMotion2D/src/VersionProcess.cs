using System;
using UnityEngine;

public class VersionProcess
{
    internal static void Get(int _ver)
    {
        byte[] bytes = BitConverter.GetBytes(_ver);
        string str = string.Format($"{bytes[3]}.{bytes[2]}.{bytes[1]}.{bytes[0]}", new object[0]);
        Debug.LogError(str);
        Debug.LogError(string.Format("{0,4:X}  {1}", _ver, _ver));
    }

    internal static string VersionToString(int _ver)
    {
        byte[] bytes = BitConverter.GetBytes(_ver);
        string str = string.Format($"{bytes[3]}.{bytes[2]}.{bytes[1]}.{bytes[0]}", new object[0]);
        return str;
    }

    internal static uint VersionToNumber(string txt_ver)
    {
        string[] strArray = txt_ver.Split(new char[] { '.' });
        // Each part is cut to a byte, so 300 becomes 44. Fewer than four parts throws.
        byte num = (byte)int.Parse(strArray[0]);
        byte num2 = (byte)int.Parse(strArray[1]);
        byte num3 = (byte)int.Parse(strArray[2]);
        byte num4 = (byte)int.Parse(strArray[3]);
        return ((uint)(((num << 0x18) | (num2 << 0x10)) | (num3 << 8) | num4));
    }

    internal static string OffsetVersion(string txt_ver, uint count)
    {
        uint num = VersionToNumber(txt_ver);
        num += count;
        byte[] bytes = BitConverter.GetBytes(num);
        string str = string.Format($"{bytes[3]}.{bytes[2]}.{bytes[1]}.{bytes[0]}", new object[0]);
        return str;
    }
}
