using UnityEngine;

public class DragonHotspot : MonoBehaviour
{
    /// <summary>
    /// Глаза дракона для анимации, при клике показать то, что дракон злой 
    /// </summary>
    [SerializeField]
    private UIWidget m_eyes;
    /// <summary>
    /// Ссылка на последний твин
    /// </summary>
    private TweenValue lastTween;

    /// <summary>
    /// Starts the endless blink loop: each finished tween calls OnTweenDone again.
    /// </summary>
    private void Start()
    {
        OnTweenDone();
    }

    /// <summary>
    /// Вызывать при прогонке
    /// </summary>
    private void OnTweenDone()
    {
        // The eyes stay hidden for 1 s and show for 0.2 s.
        float duration = 1f;
        if ( m_eyes.alpha != 0f )
        {
            m_eyes.alpha = 0f;
        }
        else
        {
            m_eyes.alpha = 1f;
            duration = 0.2f;
        }
        lastTween = TweenValue.Begin( base.gameObject, duration, 1f );
        lastTween.from = 0f;
        lastTween.callWhenFinished = "OnTweenDone";
        lastTween.eventReceiver = base.gameObject;
        lastTween.enabled = true;
    }

    /// <summary>
    /// Сообащить на спрайт дракона про клик пальцем по карте 
    /// </summary>
    private void OnDragonClick()
    {
        // Blocked launches show a dialog only for low life or low level; other reasons return with
        // nothing shown.
        WarningKind invalid = WarningKind.invalid;
        if ( !DragonMapHandler.CheckLaunchAllowed( out invalid ) )
        {
            if ( invalid == WarningKind.low_life )
            {
                DialogManager.ShowDialogWindowNGUI( 250 );
            }
            else if ( invalid == WarningKind.low_level )
            {
                DialogManager.ShowDialogWindowNGUI( 261 );
            }
            return;
        }
        // Opens the fight screen only when the dragon timer is not below its limit.
        if ( !World.IsDragonTimerBelowLimit() )
        {
            World.ShowScreenWithData( EScreenID.game_dragon, new ScreenSaveData() );
        }
    }
}
