// Stands in for part of the NGUI interface library: UITiledSprite, a sprite whose inner part repeats over its
// size. It keeps the state of the sliced sprite; drawing is plain.
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Sprite (Tiled)")]
public class UITiledSprite : UISlicedSprite
{
}
