/*
 * Plain data record naming a particle, an instance and a position, with an optional animation
 * component.
 */
using UnityEngine;

public class ParticleEvent
{
    public SpriteAnimationComponent component = null;
    public string particleName;
    public string InstanceName;
    public Vector3 position;
}
