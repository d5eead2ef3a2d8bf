/*
 * Serializable per-screen holiday setup: prefabs to place plus an optional sound override.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class HolidayScreen {
    public EScreenID screenID;
    public List<PrefabData> prefabs;
    public string customSound;
    public bool replaceSound;
    public bool replaceSoundRandom;
}
