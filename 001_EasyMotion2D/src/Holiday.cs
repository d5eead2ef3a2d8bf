/*
 * Serializable holiday settings: a name, start and finish dates with their string forms, flags,
 * and a screen handler.
 */
using System;
using UnityEngine;

[Serializable]
public class Holiday {
    public string Name;
    public DateTime DateStart;
    public DateTime DateFinish;
    public bool autoStart;
    [SerializeField]
    public HolidayScreenHandler holidayHandler;
    public string DateStartStr;
    public string DateFinishStr;
    public bool UseDate;
    public bool isEnable;

    /// <summary>
    /// The date strings start as a pattern text, and UseDate starts as true.
    /// </summary>
    public Holiday() {
        DateStartStr = "dd.mm.yyyy";
        DateFinishStr = "dd.mm.yyyy";
        UseDate = true;
    }
}
