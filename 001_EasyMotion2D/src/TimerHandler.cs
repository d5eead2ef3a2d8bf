/*
 * Drives one countdown or clock entry in the timer list and rewrites its label every frame. Init
 * turns leftTime, which holds an absolute Unix timestamp rather than a duration, into the end
 * moment. Shield timers also listen to the character's TimeChanged event and unsubscribe when
 * destroyed. Each frame the label is rebuilt from server time or the timer service, and once the
 * entry has expired it asks its owning TimersHandler to remove it.
 */
using System;
using UnityEngine;

public class TimerHandler : MonoBehaviour
{
    public UISprite icon;
    public UILabel label;

    public ETimer timerType;
    public int leftTime;
    public bool SynchByServer;

   private DateTime end;

    public TimersHandler timersHandler;

    public TimerHandler()
    {
        SynchByServer = true;
    }

    internal void Init()
    {

        // The event handler is reused to set end, with the timestamp passed as the sender and the
        // event arguments left null.
        end_TimeChanged((uint)leftTime, null);

        if (timerType == ETimer.shield_effect)
        {
            World.GetCharacter().TimeChanged += end_TimeChanged;
        }
    }

    private void OnDestroy()
    {
        if (timerType == ETimer.shield_effect)
        {
            if (World.GetCharacter() != null)
            {
                World.GetCharacter().TimeChanged -= end_TimeChanged;
            }
        }
    }

    /// <summary>
    /// The sender must be a boxed uint; any other type throws on the unboxing cast.
    /// </summary>
    private void end_TimeChanged(object sender, EventArgs e)
    {
        uint newTime = (uint)sender;
        end = Utility.GetDateTimeFromUnixTime(newTime);
    }

    private void Update()
    {
        switch (timerType)
        {
            case ETimer.shield_effect:
                {
                    DateTime now = Utility.GetDateTimeFromUnixTime((uint)World.ServerTime);
                    TimeSpan leftTime = end - now;
                    // Hours come from TotalHours, so durations longer than a day do not wrap: 27 h
                    // 5 min 9 s shows as 27:05:09.
                    label.text = ((int)leftTime.TotalHours).ToString().PadLeft(2, '0') + ":" + leftTime.Minutes.ToString().PadLeft(2, '0') + ":" + leftTime.Seconds.ToString().PadLeft(2, '0');
                    if(end < now)
                    {
                        if (timersHandler != null)
                            timersHandler.RemoveTimer(this);
                    }
                    break;
                }
            case ETimer.boost:
                {
                    DateTime now = Utility.GetDateTimeFromUnixTime((uint)World.ServerTime);
                    TimeSpan leftTime = end - now;
                    label.text = ((int)leftTime.TotalHours).ToString().PadLeft(2, '0') + ":" + leftTime.Minutes.ToString().PadLeft(2, '0') + ":" + leftTime.Seconds.ToString().PadLeft(2, '0');
                    if (end < now)
                    {
                        if (timersHandler != null)
                            timersHandler.RemoveTimer(this);
                    }
                    break;
                }
            case ETimer.timetime:
                {
                    label.text = DateTime.Now.ToString("HH:mm:ss");
                }
                break;
            default:
                // Timer types other than shield, boost and the clock take their text from the
                // timer service. They are removed once the service no longer holds them.
                if (World.Instance.TimerService.Contains(timerType))
                {
                    label.text = World.Instance.TimerService.GetWhenExpired(timerType);
                }
                else
                {
                    if (timersHandler != null)
                        timersHandler.RemoveTimer(this);
                }
                break;
        }
    }

    private void OnClick()
    {
        transform.SendMessageUpwards("DestroyTimers");
    }
}
