/*
 * Hides its object recursively about TimeToLive seconds after each enable, because OnEnable resets
 * the countdown.
 */
using UnityEngine;

public class DragonHeroLifeMsg : MonoBehaviour
{
    public bool m_Onlytop5 = true;
    public float TimeToLive = 5f;
    private float timeLeft;

    private void Start()
    {
    }

    private void Update()
    {
        if ( base.gameObject.active )
        {
            // The check comes before the decrement, so hiding happens on the frame after timeLeft
            // goes below zero.
            if ( timeLeft < 0f )
            {
                OnTapMsg();
            }
            timeLeft -= Time.deltaTime;
        }
    }

    private void OnEnable()
    {
        timeLeft = TimeToLive;
    }

    private void OnTapMsg()
    {
        TransformTools.SetActiveRecursively( base.gameObject, false );
    }
}
