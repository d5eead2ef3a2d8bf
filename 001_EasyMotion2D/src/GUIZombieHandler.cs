/*
 * Walks a zombie toward a target point at a random speed. When a shooting ball enters its trigger,
 * it destroys the ball and then itself after 0.2 seconds.
 */
using System;
using UnityEngine;

public class GUIZombieHandler : MonoBehaviour
{
    public AnimationHandler zombieAnimation;
    private Vector3 topos = Vector3.zero;
    private float zombieSpeed = 10;
    public void GoZombie(Vector3 topos)
    {
        this.topos = topos;
        zombieAnimation.Play("go1", WrapMode.Loop);
        // Float Range is inclusive, so the speed is 5 to 40 units per second.
        zombieSpeed = UnityEngine.Random.Range(5f, 40f);
    }

    void Update()
    {
        // MoveTowards never overshoots topos.
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, topos, Time.deltaTime * zombieSpeed);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<GUIFairGameShootingBallHandler>() != null)
        {
            Destroy(other.gameObject);
            TweenValue t = TweenValue.Begin(gameObject, 0.2f, 1);
            t.eventReceiver = gameObject;
            t.callWhenFinished = "DestroyThis";
        }
    }

    void DestroyThis()
    {
        Destroy(gameObject);
    }


}
