/*
 * Describes one download belonging to a WrapData batch. The progress routine reads Download,
 * scales the bar by Coefficient and stores any download error in Error.
 */
using System;
using UnityEngine;

public class WrapLinkData
{
    internal WrapData Data;

    internal string LinkName;

    internal string PackPath;

    internal EventHandler Callback;

    internal SaveLoadStatus Priority;

    internal WWW Download = null;

    internal float Coefficient;

    internal int RetryCount = 0;

    internal string Error = null;

    public WrapLinkData(WrapData _e, float _coeff, string _name_lnk, string _path_pack, EventHandler _callbak)
    {
        this.Priority = SaveLoadStatus.invalid;
        this.Coefficient = 1f;
        this.Data = _e;
        this.LinkName = _name_lnk;
        this.PackPath = _path_pack;
        this.Callback = _callbak;
        this.Coefficient = _coeff;
    }
}
