/*
 * Each time it is enabled, greys out a navigation sprite and sets its collider as a trigger when
 * the screen named by id cannot be opened now, and restores white and a non-trigger collider when
 * it can.
 */
using UnityEngine;

public class ToolTipGoHandler : MonoBehaviour
{
    [SerializeField]
    private EScreenID id;

    [SerializeField]
    private UISprite m_Sprite;

    private void ChangeState(bool en)
    {
        m_Sprite.color = en ? Color.white : Color.grey;

        if (m_Sprite.gameObject.collider != null)
        {
            m_Sprite.gameObject.collider.isTrigger = !en;
        }
    }

    private void OnEnable()
    {
        // An open dialog disables the button at once, before the character is consulted.
        if (DialogManager.ContainsOpenedDialogs())
        {
            ChangeState(false);
            return;
        }

        if (World.GetCharacter() != null && m_Sprite != null)
        {
            // canShow starts from the character's own check and is then vetoed by the tutorial, a
            // non-idle dragon shot, a refusal from the current screen or a running quest timer.
            // Any single veto leaves it false.
            bool canShow = World.GetCharacter().IsPossibleChangeScreen(id, false);
            if (World.GetCharacter().isInTutorial) canShow = false;

            if (!DragonMapHandler.IsShotIdle())
            {
                canShow = false;
            }
            
            if (canShow)
            {
                ScreenBase currentScreen = World.GetCurrentScreenBase();
                if (currentScreen != null && !currentScreen.IsPossibleChangeScreen(id, true))
                {
                    canShow = false;
                }
            }
            if (World.Instance != null && World.Instance.TimerService != null)
            {
                if (World.Instance.TimerService.HasTimer(ETimer.quest_timer))
                {
                    canShow = false;
                }
            }
            ChangeState(canShow);
        }
        else
        {
            ChangeState(false);
        }
    }
}
