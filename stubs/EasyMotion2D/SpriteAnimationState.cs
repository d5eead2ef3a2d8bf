// Stand-in for part of the EasyMotion2D sprite-animation library: SpriteAnimationState, the playback state
// of one clip in a SpriteAnimation (speed, time, whether it plays).
using UnityEngine;

public class SpriteAnimationState
{
    public SpriteAnimationClip _clip;
    /// <summary>
    /// Multiplies the time that passes: 1 is normal, 2 twice as fast.
    /// </summary>
    public float speed = 1f;

    internal string name;
    /// <summary>
    /// Seconds from the clip's start.
    /// </summary>
    internal float time;
    internal bool enabled;
    internal WrapMode wrapMode;
    /// <summary>
    /// The scenario step being played, when the clip has a scenario.
    /// </summary>
    internal SpriteAnimationScenarioStep step;

    internal SpriteAnimationState(SpriteAnimationClip clip)
    {
        this._clip = clip;
        this.name = clip.name;
        this.wrapMode = clip.wrapMode;
    }
}
