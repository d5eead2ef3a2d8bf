/*
 * Destroys every object whose collider enters this trigger.
 */
using System;
using UnityEngine;

public class GUIFairGameShootingWallCollider : MonoBehaviour
{

    private void OnTriggerEnter(Collider other)
    {
        UnityEngine.Object.Destroy(other.gameObject);
    }
}
