/*
 * Pairs a box collider with a position that starts at zero.
 */
using UnityEngine;



internal class ColliderInfo
{
    internal BoxCollider Collider;
    internal Vector3 Position;


    public ColliderInfo()
    {
        Position = Vector3.zero;
    }
}
