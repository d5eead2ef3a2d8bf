/*
 * Animates an item icon between two points. Init must run before Start, because Start copies the
 * stored endpoints and texture name into the tween and icon, and finds the "Hand" child that
 * EnableHand toggles.
 */
using UnityEngine;

public class TutorItemMove : MonoBehaviour
{
    private Vector3 from = Vector3.zero;
    private Vector3 to = Vector3.zero;
    private string s_name = string.Empty;

    [SerializeField]
    private UITexture m_ico;
    
    private GameObject m_hand;
    
    internal void Init(Vector3 _from, Vector3 _to, string _name)
    {
        from = _from;
        to = _to;
        s_name = _name;
    }

    void Start()
    {
        TweenPosition tp = GetComponentInChildren<TweenPosition>();
        tp.to = to;
        tp.from = from;
        m_ico.TextureName = s_name;

        // The child must be named exactly "Hand" for EnableHand to work.
        m_hand = gameObject.transform.FindChild("Hand").gameObject;
    }

    void EnableHand(bool dis)
    {
        TransformTools.SetActiveRecursively(m_hand.gameObject, dis);        
    }
}
