/*
 * Casts a ray from the current touch through the UI camera and asks
 * EasyMotion2DUtility.PickupObject which animation part was hit. That index is then forwarded to
 * AnimationTarget's sprite animation as an OnAnimationPressDown or OnAnimationPressUp message.
 */
using UnityEngine;
using System.Collections.Generic;
using GUIJalrizo;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/UIAnimation Collider")]
public class UIAnimationCollider : MonoBehaviour
{
    public static List<GameObject> activeList = new List<GameObject>();
    public AnimationsGUI AnimationTarget;

    void OnPress (bool isPressed)
    {
        Ray ray = UIBaseCamera.currentCamera.ScreenPointToRay(UIBaseCamera.currentTouch.pos);

        int animIndex = EasyMotion2DUtility.PickupObject(ray);
        if (isPressed)
        {      
            // A press-down is forwarded only when something was picked (a non-zero index) and the
            // character is not showing a bet chip. A release is forwarded in every case, even with
            // index 0.
            if(animIndex != 0)
            {
                if (!World.GetCharacter().isShowBetChip())
                {
                    if(AnimationTarget != null)
                    if (AnimationTarget.spriteAnimation != null)
                    {
                        AnimationTarget.spriteAnimation.SendMessage("OnAnimationPressDown", animIndex, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
        else
        {
            if(AnimationTarget != null)
            if (AnimationTarget.spriteAnimation != null)
            {
                AnimationTarget.spriteAnimation.SendMessage("OnAnimationPressUp", animIndex, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
