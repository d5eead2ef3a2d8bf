/*
 * Holds a stored object, a kind and a dragon id that starts at -1 rather than 0.
 */
using UnityEngine;

internal class DragonSlot
{
    public object m_Stored;
    public int dragon_id;
    public EKind m_kind;

    public DragonSlot()
    {
        this.dragon_id = -1;
    }
}
