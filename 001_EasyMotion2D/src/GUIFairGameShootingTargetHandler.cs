/*
 * Spins a target once around Y when something enters its trigger, and ignores further hits until
 * the spin ends.
 */
using UnityEngine;

public class GUIFairGameShootingTargetHandler : MonoBehaviour
{

    public Transform target;
    private bool moved;

    private void OnTriggerEnter(Collider other)
    {
        if (moved)
            return;

        if (target != null)
        {
            moved = true;
            // Tweens from 0 to 360 over one second and passes each value to SetRotation; moved
            // blocks re-entry until OnFinish.
            TweenValue tahi = TweenValue.Begin(target.gameObject, 1f, 360);
            tahi.from = 0f;
            tahi.target = this.transform;
            tahi.customFunction = "SetRotation";
            tahi.eventReceiver = this.gameObject;
            tahi.callWhenFinished = "OnFinish";
        }
    }

    private void SetRotation(float val)
    {
        TransformTools.LocalRotateY(target.transform, val);
    }

    private void OnFinish()
    {
        this.moved = false;
    }
}
