/*
 * Decorates game screens for a holiday: each HolidayScreen entry lists prefabs to parent under
 * named scene objects, plus an optional sound override. Lookups by screen id search HolidayScreens
 * linearly. Placed prefabs are later found again by name with GameObject.Find so they can be
 * toggled or destroyed, which means instance names must match each PrefabData.prefabName.
 * AttachScreenTo places them, SetScreenActive shows or hides them, and Finish removes the prefabs
 * of every screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HolidayScreenHandler : MonoBehaviour {
    [SerializeField]
    public List<HolidayScreen> HolidayScreens;
    /// <summary>
    /// Maps a screen id to the index of its entry in HolidayScreens; InitDictionary skips ids
    /// already present, so the first entry for an id wins.
    /// </summary>
    public Dictionary<EScreenID, int> holidayDictionary;
    bool isInitialized;

    public HolidayScreenHandler() {
        holidayDictionary = new Dictionary<EScreenID, int>();
    }
    void Awake() {
        isInitialized = false;
    }
    void InitDictionary() {
        foreach (HolidayScreen screen in HolidayScreens) {
            if (!holidayDictionary.ContainsKey(screen.screenID)) {
                holidayDictionary.Add(screen.screenID, HolidayScreens.IndexOf(screen));
            }
        }
    }
    /// <summary>
    /// Returns the first entry with a matching id, or null when none matches; the callers below
    /// treat null as nothing to do.
    /// </summary>
    internal HolidayScreen GetScreen(EScreenID screenID) {
        foreach (HolidayScreen screen in HolidayScreens) {
            if (screen.screenID == screenID) {
                return screen;
            }
        }
        return null;
    }
    internal void AttachScreenTo(EScreenID screenID, Transform trans) {
        AttachPrefabs(GetScreen(screenID), trans);
    }
    /// <summary>
    /// Checks run in order: a missing entry or empty customSound keeps soundName, replaceSound
    /// always swaps, and replaceSoundRandom swaps only on a winning roll.
    /// </summary>
    internal string GetScreenSound(EScreenID screenID, string soundName) {
        HolidayScreen holScreen = GetScreen(screenID);
        if (holScreen == null) {
            return soundName;
        }
        if (string.IsNullOrEmpty(holScreen.customSound)) {
            return soundName;
        }
        if (holScreen.replaceSound) {
            return holScreen.customSound;
        }
        if (holScreen.replaceSoundRandom) {
            // Range(0, 100) on ints gives 0 to 99, so rand > 50 hits 49 of 100 values, about a 49%
            // chance of the custom sound.
            int rand = UnityEngine.Random.Range(0, 100);
            if (rand > 50) {
                return holScreen.customSound;
            } else {
                return soundName;
            }
        }
        return soundName;
    }

    internal void DestroyScreenPrefabs() {
        // Walks every screen, not just one, destroying each prefab instance found by its name.
        for (int i = 0; i < HolidayScreens.Count; i++) {
            for (int j = 0; j < HolidayScreens[i].prefabs.Count; j++) {
                GameObject go = GameObject.Find(HolidayScreens[i].prefabs[j].prefabName);
                Destroy(go);
            }
        }
    }

    /// <summary>
    /// Ends this holiday on screen: its prefabs are removed.
    /// </summary>
    internal void Finish() {
        DestroyScreenPrefabs();
    }

    internal HolidayScreen GetTimerForScreen(EScreenID screenID) {
        return GetScreen(screenID);
    }

    internal void ShowTimer(HolidayScreen hol, bool enable) {
        SetScreenActive(hol, enable);
    }

    internal void SetScreenActive(HolidayScreen hol, bool enable) {
        if (hol == null) {
            return;
        }
        // Only entries with both parentPrefab and prefabName set are touched, but the object is
        // looked up by prefabName alone.
        if (hol.prefabs != null && hol.prefabs.Count > 0) {
            foreach (PrefabData pd in hol.prefabs) {
                if (!string.IsNullOrEmpty(pd.parentPrefab) && (!string.IsNullOrEmpty(pd.prefabName))) {
                    GameObject parent = GameObject.Find(pd.prefabName);
                    if (parent != null) {
                        TransformTools.SetActiveRecursively(parent, enable);
                    }
                }
            }
        }
    }

    void AttachPrefabs(HolidayScreen hol, Transform trans) {
        if (hol == null) {
            return;
        }
        if (hol.prefabs != null && hol.prefabs.Count > 0) {
            foreach (PrefabData pd in hol.prefabs) {
                // Null list entries are skipped.
                if (pd==null) {
                    continue;
                }
                if (!string.IsNullOrEmpty(pd.parentPrefab) && (!string.IsNullOrEmpty(pd.prefabName))) {
                    GameObject parent = GameObject.Find(pd.parentPrefab);
                    if (parent == null) {
                        continue;
                    }
                    // An object already named prefabName means the prefab is placed, so a repeated
                    // AttachScreenTo call does not duplicate it.
                    GameObject santa = GameObject.Find(pd.prefabName);
                    if (santa != null) {
                        continue;
                    }
                    // IsPreabInProofs selects the loader: false loads through ResourceHandler and
                    // instantiates a copy, true goes through World.LoadGuiObject.
                    if (!pd.IsPreabInProofs) {
                        var obj = ResourceHandler.LoadRs(pd.prefabName, true);
                        if (obj != null) {
                            GameObject go = Instantiate(obj) as GameObject;
                            // Renaming drops Unity's "(Clone)" suffix, so later Find calls by
                            // prefabName locate this instance.
                            go.name = pd.prefabName;
                            go.transform.parent = parent.transform;
                            // Reparenting keeps the world transform, so scale and position are set
                            // in local space afterwards, putting the prefab at positionInParent
                            // under its parent.
                            go.transform.localScale = Vector3.one;
                            go.transform.localPosition = pd.positionInParent;
                        }
                    } else {
                        // This path skips loading while any object named "santa" is in the scene,
                        // separately from the prefabName check above.
                        if (GameObject.Find("santa") == null) {
                            GameObject go = World.LoadGuiObject(pd.prefabName, "santa", false);
                            if (go != null) {
                                go.transform.parent = parent.transform;
                                go.transform.localScale = Vector3.one;
                                go.transform.localPosition = pd.positionInParent;
                            }
                        }
                    }
                }
            }
        }
    }
}
