/*
 * Label text with start and end ints; label defaults to empty.
 */
using UnityEngine;

internal class TextSlotInfo
{
    internal string Label;

    internal int Start;

    internal int End;

    public TextSlotInfo()
    {
        this.Label = string.Empty;
    }
}
