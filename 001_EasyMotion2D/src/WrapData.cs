/*
 * Carries one batch of resource work: the file list, progress bar, completion handler and time
 * stamp that the extract routine reads, plus a list of pending link names.
 */
using System;
using System.Collections;
using UnityEngine;

public class WrapData
{
    internal float Weight;

    internal int Offset;

    internal int Revision;

    internal string Label;

    internal string TimeString;

    internal EventHandler Completed;

    internal ArrayList Files;

    internal ArrayList PendingLinks;

    internal bool IsLocked = false;

    internal UIProgressBarColored ProgressBar = null;

    internal void Remove(string str)
    {
        PendingLinks.Remove(str);
    }

    internal bool IsEmpty()
    {
        return PendingLinks.Count == 0;
    }
}
