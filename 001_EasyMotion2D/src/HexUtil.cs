/*
 * Converts between hex strings and ints, and formats a Unity Color as an RGBA hex string.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class HexUtil {
    public static int HexToInt(string value) {
        try {
            // Any parse failure, including null or non-hex text, yields 0; "FF" gives 255.
            return Int32.Parse(value, NumberStyles.HexNumber);
        } catch (Exception) {
            return 0;
        }
    }
    public static string IntToHex(int value) {
        string hex = value.ToString("X");
        // Pads single digits, so 10 becomes "0A".
        if (hex.Length == 1) {
            hex = "0" + hex;
        }
        return hex;
    }
    public static string FloatToHex(float value) {
        return IntToHex((int)value);
    }
    public static string ColorToHex(Color color) {
        // Each 0..1 channel is scaled to 0..255 and truncated, e.g. 0.5 → 127 → "7F".
        return FloatToHex(color.r * 255) + FloatToHex(color.g * 255) + FloatToHex(color.b * 255) + FloatToHex(color.a * 255);
    }
}
