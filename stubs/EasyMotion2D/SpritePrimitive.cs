// Stand-in for part of the EasyMotion2D sprite-animation library: SpritePrimitive, one quad on a sprite
// layer, holding what the layer, picking and sorting code reads.
using UnityEngine;

internal class SpritePrimitive
{
    /// <summary>
    /// Sort key: a larger key is drawn later.
    /// </summary>
    public long compareKey;
    /// <summary>
    /// Id of the layer the primitive is on.
    /// </summary>
    public int id;
    public NodeHandle<SpritePrimitive> node;
    /// <summary>
    /// Id of the object that owns the quad; picking answers it.
    /// </summary>
    public int ownerID;
    /// <summary>
    /// The quad's four corners in world space.
    /// </summary>
    public Vector3[] position = new Vector3[4];
    public SpriteRenderable renderable;
    public bool visible;
}
