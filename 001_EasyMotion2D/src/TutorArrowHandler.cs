/*
 * Points a tutorial arrow in one of eight directions. UpdateDirection stores the direction,
 * activates the object if it is inactive, and applies the direction at once. Update applies any
 * other change to m_Direction on the next frame. Applying a direction sets the tween's start to
 * the matching point and rotates the child texture.
 */
using UnityEngine;

public class TutorArrowHandler : MonoBehaviour {
    private EArrowTutorialType m_Curr = EArrowTutorialType.invalid;
    public EArrowTutorialType m_Direction = EArrowTutorialType.invalid;

    [SerializeField] private Transform[] m_Points;
    [SerializeField] private Transform arrow = null;


    void Start()
    {
        m_Curr = m_Direction;
    }

    void UpdateDir()
    {
        // The invalid direction means nothing is applied.
        if (m_Direction == EArrowTutorialType.invalid)
            return; // not initialized

        TweenTransform tr = arrow.GetComponent<TweenTransform>();
        // m_Points is indexed by the enum's integer value, so the array order must follow the enum
        // order.
        tr.from = m_Points[(int)m_Direction];

        Vector3 euler = GetRot();
        gameObject.GetComponentInChildren<UITexture>().transform.rotation = Quaternion.Euler(euler);
    }

    internal void UpdateDirection(EArrowTutorialType dir)
    {
        m_Direction = dir;

        if( !gameObject.active)
        {
            TransformTools.SetActiveRecursively(gameObject, true);
        }

        UpdateDir();
    }

    /// <summary>
    /// Each direction maps to a z rotation in degrees. Any unlisted value falls through to zero,
    /// which is the same as left.
    /// </summary>
    private Vector3 GetRot()
    {
        switch( m_Direction)
        {
            case EArrowTutorialType.left:
                return new Vector3(0, 0, 0);                

            case EArrowTutorialType.left_top:
                return new Vector3(0, 0, -45);

            case EArrowTutorialType.right_bottom:
                return new Vector3( 0, 0, 140);

            case EArrowTutorialType.right:
                return new Vector3(0, 0, -180);            

            case EArrowTutorialType.right_top:
                return new Vector3(0, 0, -130);                         

            case EArrowTutorialType.top:
                return new Vector3(0, 0, 270);

            case EArrowTutorialType.left_bottom:
                return new Vector3(0, 0, 45);            

            case EArrowTutorialType.bottom:
                return new Vector3(0, 0, 90);            
        }

        return new Vector3(0, 0, 0);
    }

    void Update()
    {
        // m_Curr records the last applied direction, so UpdateDir runs only when the value
        // changes.
        if (m_Curr != m_Direction)
        {
            m_Curr = m_Direction;
            UpdateDir();
        }
    }
}
