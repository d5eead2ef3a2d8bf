/*
 * Screen handler for the cave. It opens alchemy or mining, and its press and release handlers turn
 * each button's UITexture highlight on and off. Access to mining depends on the character's level
 * compared with MinMinersRequired, and on the state of the shrooms_cave_timer.
 */
using UnityEngine;

public class CaveHandler : BaseScreenHandler
{
    /// <summary>
    /// Compared against the character's level, not against a count of miners.
    /// </summary>
    internal const int MinMinersRequired = 5;
    internal const int SecondaryLimit = 7;

    protected override void Start()
    {
        base.Start();
        World.PlayFx2("loc_sfx_cave_filter");
        World.SetTransitionVisible(false);
    }
    
    private void Update()
    {
    }
    
    internal void Init(object stobj)
    {
        // Turns the character to its back view when the screen is initialised.
        World.GetCharacter().SetVisibilityMode(ViewVisibilityMode.back);
    }

    private void OnAlchemy(GameObject go)
    {
        if (go != null)
        {
            // The pressed object must carry a UITexture; showing it acts as the press highlight,
            // which the matching OnRelease handler hides.
            UITexture t = go.GetComponent<UITexture>();
            t.enabled = true;
        }
    }

    private void OnMiningSelect(GameObject go)
    {
        if (go != null)
        {
            UITexture t = go.GetComponent<UITexture>();
            t.enabled = true;
        }
    }

    private void OnMining (GameObject go)
    {
        if (go != null) {
            UITexture t = go.GetComponent<UITexture>();
            t.enabled = true;
        }

        // The level is checked before the timer. For example, at level 3, 3 < 5, so dialog 132 is
        // shown and nothing else happens.
        if (World.Instance.Character.GetLevel() < MinMinersRequired) {
            DialogManager.ShowDialogWindowNGUI (132);
            return;
        }

        // check timer
        if (!World.Instance.TimerService.TimerTimeout(ETimer.shrooms_cave_timer))
        {
            return;
        }
        else
            World.ShowScreenWithData(EScreenID.shroomsmine, new ScreenSaveData());
    }

    private void OnReleaseAlchemy(GameObject go)
    {
        if (go != null) {
            UITexture t = go.GetComponent<UITexture>();
            t.enabled = false;
        }
    }

    private void OnReleaseMining(GameObject go)
    {
        if (go != null) {
            UITexture t = go.GetComponent<UITexture>();
            t.enabled = false;
        }
    }

    private void OnClickAlchemy(GameObject go1)
    {
        // If the delayed screen change is refused, the alchemy room is not opened.
        if (!World.GetCharacter().ChangeScreenWithDelay(EScreenID.alchemy, true))
            return;
        World.ShowScreenWithData(EScreenID.alchemy_room, new ScreenSaveData());
    }

    private void OnClickMining (GameObject go1)
    {
        GoToMineClick ();
    }

    internal void GoToMineClick()
    {
        // check timer
        if (!World.Instance.TimerService.TimerTimeout(ETimer.shrooms_cave_timer))
        {
            if(World.Instance.TimerService.IsThisTimerActive(ETimer.shrooms_cave_timer))
            {
                if(World.Instance.Character.GetLevel() < MinMinersRequired)
                {
                    DialogManager.ShowDialogWindowNGUI(132);
                    return;
                }
                World.LoadGuiObjectWithSnap("GUIInterface/GUIMiningDlg", "dlg", true, true);
            }
        }
        else
            World.ShowScreenWithData(EScreenID.shroomsmine, new ScreenSaveData());
    }
}
