using System;

/// <summary>
/// Serialized entry of a tutorial step: the object whose collider is lifted in front of the
/// tutorial blocker while the step runs, and the depth (collider centre z) it is lifted to.
/// </summary>
[Serializable]
internal class BringFrontElement
{
    public string name;
    public float ZOrder;

    public BringFrontElement()
    {
        name = string.Empty;
    }
}
