/// <summary>
/// An NGUI atlas component that adds nothing to UIBaseAtlas.
/// </summary>
[UnityEngine.AddComponentMenu("NGUI/UI/Atlas")]
public class UIAtlas : UIBaseAtlas
{
}
