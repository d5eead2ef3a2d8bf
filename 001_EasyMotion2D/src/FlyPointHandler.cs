/*
 * Marks one point of a fly path in the scene and holds that point's list of animation steps, which
 * FlyLine collects. Because the class runs in edit mode, the point draws as a small sphere gizmo
 * while editing. The sphere takes the parent FlyLine's colour when there is one.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class FlyPointHandler : MonoBehaviour
{
    public string Text;
    [SerializeField]
    public Vector3 HandleOffset;
    [SerializeField]
    private FlyPointAnimData m_Point;
    [SerializeField]
    public List<FlyPointAnimData> m_Anim;
    /// <summary>
    /// Hidden from the inspector and exposed through PointType; it defaults to normal.
    /// </summary>
    [SerializeField, HideInInspector]
    private EPointType m_PointType;

    public FlyPointHandler()
    {
        this.Text = string.Empty;
        this.HandleOffset = Vector3.zero;
        this.m_Anim = new List<FlyPointAnimData>();
        this.m_PointType = EPointType.normal;
    }

    /// <summary>
    /// Orders points the same way as FlyLine.SortByName.
    /// </summary>
    public static int SortByName(FlyPointHandler a, FlyPointHandler b)
    {
        return string.Compare(a.name, b.name);
    }

    public EPointType PointType
    {
        get
        {
            return this.m_PointType;
        }
        set
        {
            this.m_PointType = value;
        }
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    [ExecuteInEditMode]
    private void OnDrawGizmos()
    {
        // The point must have a parent, or this line throws. Without a FlyLine on the parent, the
        // sphere keeps whatever gizmo colour was last set.
        FlyLine component = base.transform.parent.GetComponent<FlyLine>();
        if (component != null)
        {
            Gizmos.color = component.PointsColor;
        }
        Gizmos.DrawSphere(base.transform.position, 0.05f);
    }

    public enum EPointType
    {
        invalid,
        begin,
        finish,
        normal
    }
}
