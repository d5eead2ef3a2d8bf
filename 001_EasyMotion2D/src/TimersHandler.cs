/*
 * Rebuilds the scrollable list of timer entries. It clears the old entries, then clones the
 * TimeTimer template once for each listed service timer, an active shield, each active or outdated
 * item and each still-blocked ingredient, configuring every TimerHandler around its Init call.
 * Most spawned entries hold a back reference to this handler and call RemoveTimer when they
 * expire, which destroys them and re-lays out the table. The table is also flagged for
 * repositioning every frame. On start, the handler registers itself as the active tooltip, which
 * hides whichever tooltip was shown before.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimersHandler : MonoBehaviour
{
    public Transform TimeTimer;
    public UITable tableTimers;

    private void Start()
    {
      TooltipBaseHandler.ShowTooltip(gameObject);
        RebuildTimers();
    }

    internal void RebuildTimers()
    {
        int countTimers = 0;


        // Entries of the clock and count types survive a rebuild. Every other TimerHandler under
        // this object is destroyed so the loops below do not duplicate them. Destroy is deferred
        // to the end of the frame, so the old objects still exist while new ones are being added.
        TimerHandler[] ths = transform.GetComponentsInChildren<TimerHandler>();
        for (int i = 0; i < ths.Length; ++i)
        {
            if (ths[i].timerType != ETimer.timetime && ths[i].timerType != ETimer.count)
            {
                Destroy(ths[i].gameObject);
            }
        }

        DateTime ff = new DateTime(2014, 1, 1, 0, 0, 0, 0);
        double df = ff.Subtract(DateTime.Now).TotalDays;
        // df is the number of days from local now to a fixed date, truncated toward zero. The
        // extra entry therefore appears from under three days before that date until under one day
        // after it: 2.9 truncates to 2 and passes, and -0.5 truncates to 0 and also passes.
        if ((int)df <= 2 && (int)df >= 0)
        {
            GameObject obj = Instantiate(TimeTimer.gameObject) as GameObject;
            obj.transform.parent = tableTimers.transform;
            obj.transform.localScale = Vector3.one;
            TimerHandler th = obj.GetComponent<TimerHandler>();
            th.timerType = ETimer.boost;
            th.icon.spriteName = "NY_notif";
            // Init treats leftTime as seconds since the epoch, so the fixed date is converted to
            // that form here, measured from an epoch shifted to local time.
            DateTime epochLocal = new System.DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
            TimeSpan span = ff - epochLocal;
            th.leftTime = (int)span.TotalSeconds;
            th.SynchByServer = false;
            th.Init();

            tableTimers.repositionNow = true;
        }

        List<ETimer> timers = World.Instance.TimerService.Keys;
        // A non-zero ShieldLeftTime means a shield is active, and it is added as an extra key next
        // to the service timers.
        bool userhaveshield = World.GetCharacter().ShieldLeftTime != 0;
        if (userhaveshield)
        {
            timers.Add(ETimer.shield_effect);
        }
        // Only the listed timer types get an entry. Any other key hits continue, which skips to
        // the next key rather than just leaving the switch.
        foreach (ETimer key in timers)
        {
            string iconname = "clock";
            switch (key)
            {
                case ETimer.fight_timer:
                    iconname = "notif_arena";
                    break;
                case ETimer.quest_timer:
                    iconname = "notif_quest";
                    break;
                case ETimer.guard_timer:
                    iconname = "notif_guard";
                    break;
                case ETimer.shrooms_cave_timer:
                    iconname = "notif_mining";
                    break;
                case ETimer.dragon_timer:
                    iconname = "dragon_ico";
                    break;
                case ETimer.shield_effect:
                    iconname = "notif_shield";
                    break;
                default:
                    continue;
            }
            GameObject newobj = Instantiate(TimeTimer.gameObject) as GameObject;
            TimerHandler th = newobj.GetComponent<TimerHandler>();
            th.timersHandler = this;
            th.timerType = key;
            // Only the shield entry is initialised here, from the character's shield timestamp.
            // The other service timers never use end, because their Update branch reads text
            // straight from the timer service.
            if (key == ETimer.shield_effect)
            {
                th.leftTime = World.GetCharacter().ShieldLeftTime;
                th.Init();
            }
            th.icon.spriteName = iconname;
            newobj.transform.parent = tableTimers.transform;
            newobj.transform.localScale = Vector3.one;
            newobj.transform.localPosition = TimeTimer.localPosition;
            countTimers++;
        }

        // Active items, the item held in OutdatedAli when present, and outdated ingredients are
        // merged into one list, and each gets a boost-type entry.
        List<Item> boosters = World.GetCharacter().InventoryManager.GetActiveItems();
        Item alchelmalchit = World.GetCharacter().InventoryManager.OutdatedAli;
        if (alchelmalchit != null)
        {
            boosters.Add(alchelmalchit);
        }
        List <Item> outdateIngredients = World.GetCharacter().InventoryManager.GetOutdatedIngres();
        boosters.AddRange(outdateIngredients.ToArray());
        foreach (Item booster in boosters)
        {
            if (booster.placeHolder == EPlaceHolder.ingredient ||
                booster.placeHolder == EPlaceHolder.essence)
            {
                // Ingredients and essences whose blockEndTime is at or before server time are
                // skipped, so only those still blocked are shown.
                if (booster.blockEndTime - (int)World.ServerTime <= 0)
                    continue;
            }
            GameObject newobj = Instantiate(TimeTimer.gameObject) as GameObject;
            TimerHandler th = newobj.GetComponent<TimerHandler>();
            th.timerType = ETimer.boost;
            newobj.transform.parent = tableTimers.transform;
            newobj.transform.localScale = Vector3.one;
            newobj.transform.localPosition = TimeTimer.localPosition;
            th.timersHandler = this;
            if (booster.placeHolder == EPlaceHolder.ingredient ||
                booster.placeHolder == EPlaceHolder.essence)
            {
                th.icon.spriteName = World.GetIngredientByKey(booster.displayName);
                // While a non-zero unblockTime is still ahead, the entry counts down to it.
                // Otherwise it counts to blockEndTime, which the earlier check guarantees is in
                // the future.
                if (booster.unblockTime != 0 && (int)World.ServerTime < booster.unblockTime)
                {
                    th.leftTime = booster.unblockTime;
                }
                else
                {
                    th.leftTime = booster.blockEndTime;
                }
            }
            else
            {
                th.icon.spriteName = "i_" + booster.displayName;
                // Other items count down to activeTillTime, with an icon named "i_" plus their
                // displayName.
                th.leftTime = booster.activeTillTime;
            }

            th.Init();
            countTimers++;
        }

        // Resets the draggable panel to a fixed y position and its clip range to a fixed y offset.
        // The parent of tableTimers must carry both UIDraggablePanel and UIPanel.
        UIDraggablePanel dpanel = tableTimers.transform.parent.GetComponent<UIDraggablePanel>();
        Vector3 newpos = dpanel.transform.localPosition;
        newpos.y = 210f;
        dpanel.transform.localPosition = newpos;

        Vector4 clip = dpanel.transform.GetComponent<UIPanel>().clipRange;
        clip.y = -220f;
        dpanel.transform.GetComponent<UIPanel>().clipRange = clip;

        tableTimers.repositionNow = true;
    }
    /// <summary>
    /// DestroyImmediate removes the entry within this call, so the next reposition no longer counts
    /// it. The reposition flag is set even when the argument is null.
    /// </summary>
    public void RemoveTimer(TimerHandler th)
    {
        if (th != null)
        {
            DestroyImmediate(th.gameObject);
        }
        tableTimers.repositionNow = true;
    }

    private void Update()
    {
        tableTimers.repositionNow = true;
    }

    /// <summary>
    /// Returns without effect when the argument is this handler; any other argument deactivates
    /// this object and its children.
    /// </summary>
    private void HideHudTooltip(object obj)
    {
        if (obj is TimersHandler && (TimersHandler)obj == this)
            return;
        TransformTools.SetActiveRecursively(gameObject, false);
    }
}
