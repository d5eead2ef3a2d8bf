using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
/// <summary>
/// Values 0 to 18 are implicit, and starhit is fixed at 19.
/// </summary>
public enum EBoneType
{
    unknow,
    Head,
    Body,
    Arm1,
    Arm2,
    Forearm1,
    Forearm2,
    Leg1,
    Leg2,
    Thigh1,
    Thigh2,
    Head_angry,
    Head_dead,
    Head_hurt,
    Head_glad,
    Head_sad,
    // The bones up to centerwheel take their sprites from the character's atlas (SpriteAnimationClip.ApplayAtlas).
    centerwheel,
    trigger,
    // Sprites from swfsprite on have their own textures, unloaded with the clip (ResetTextures).
    swfsprite,
    starhit = 19,
    /// <summary>
    /// Implicit values continue from starhit: shadow 20, Helmet 21, Armor 22, Shield 23, Weapon 24.
    /// </summary>
    shadow,
    // The last bone that is not equipment: the bones after it show the items worn (CharacterInfo.GetBoneItems).
    ShadowCape = shadow,
    Helmet,
    Armor,
    Shield,
    Weapon
}
