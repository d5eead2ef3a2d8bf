/*
 * Shows a message in its child label for four seconds, counting down with frame time, then hides
 * itself and clears the world's exit-requested flag.
 */
using UnityEngine;

public class TooltipHandler : MonoBehaviour
{
    private const float Timeout = 4f;
    private float remainTime;

    private bool isMessageShow;

    private void ShowMessage(string str)
    {
        UILabel labelMessage = GetComponentInChildren<UILabel>();
        labelMessage.text = str;
        isMessageShow = true;
        remainTime = Timeout;
    }

    private void Start()
    {
    }

    /// <summary>
    /// Nothing runs until ShowMessage sets isMessageShow. Each new message resets remainTime to the
    /// full timeout, so a second message restarts the countdown.
    /// </summary>
    private void Update()
    {
        if (!isMessageShow)
        {
            return;
        }

        if (remainTime > 0)
        {
            remainTime -= Time.deltaTime;
        }
        else
        {
            isMessageShow = false;
            World.Instance.SetExitRequested(false);
          TransformTools.SetActiveRecursively(gameObject, false);
        }
    }
}
