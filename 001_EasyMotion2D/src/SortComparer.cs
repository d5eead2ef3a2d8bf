/*
 * Orders Version values ascending through their comparison operators; values neither greater nor
 * smaller give 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class SortComparer : IComparer<Version>
{
    public SortComparer() { }
    public int Compare(Version a, Version b)
    {
        int num = 0;
        if (a > b) { num = 1; }
        if (a < b) { num = -1; }
        return num;
    }
}
