/*
 * Holds optional pre and post animation delegates, a flag for each, and a transform.
 */
using UnityEngine;

internal class SpriteAnimationHooks
{
    public bool hasPostHandler;

    public bool hasPreHandler;

    public SpriteAnimation.SpriteAnimatonDelegate postHandler;

    public SpriteAnimation.SpriteAnimatonDelegate preHandler;

    public SpriteTransform transform;
}
