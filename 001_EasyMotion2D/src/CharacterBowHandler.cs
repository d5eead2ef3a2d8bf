/*
 * Loops the assigned AnimationHandler's "idle" clip from Start, including in the editor because of
 * ExecuteInEditMode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CharacterBowHandler : MonoBehaviour
{
    public AnimationHandler _animation;

    private void Start()
    {
        _animation.Play("idle", WrapMode.Loop);
    }
}
