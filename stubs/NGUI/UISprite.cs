// Stands in for part of the NGUI interface library: UISprite, the plain atlas sprite (all its work is in the game's
// UIBaseSprite).
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Sprite")]
public class UISprite : UIBaseSprite
{
}
