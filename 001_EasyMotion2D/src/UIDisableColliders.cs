/*
 * Turns colliders off or back on for this object and all its descendants. It only touches objects
 * whose names appear in m_DisElemetns, or every object when that list is empty. A request made
 * before Start is stored and applied once Start has built the name list, because lst is null until
 * then. Only the last early request is kept.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

 [AddComponentMenu("NGUI/Interaction/Disable Colliders")]
public class UIDisableColliders : MonoBehaviour {

    [SerializeField] private string[] m_DisElemetns;

    private bool started = false;
    private bool init_dis = false;
    private bool disable = false;
    private List<string> lst;

    private void DisableCollider(bool dis)
    {
        if (lst.Contains(gameObject.name) || lst.Count == 0)
        {
            
                if (gameObject.collider != null)
                {
                    gameObject.collider.enabled = !dis;
                }
        }

        UpdateChilds(gameObject.transform.GetEnumerator(), dis);
         
    }
    internal void DisableCollidersElements(bool dis)
    {
        if (started)
        {
            DisableCollider(dis);
        }
        else
        {
            disable = dis;
            init_dis = true;
        }
    }
    
    void Start()
    {
        lst = new List<string>();
        lst.AddRange(m_DisElemetns);

        started = true;
        if (init_dis)
        {
            init_dis = false;
            DisableCollider(disable);
        }
    }

    /// <summary>
    /// Walks the hierarchy depth-first by recursing into each child's own transform enumerator,
    /// with the same name filter as DisableCollider.
    /// </summary>
    void UpdateChilds(IEnumerator ie, bool dis)
    {
        while (ie.MoveNext())
        {
            Transform t = ie.Current as Transform;
            if (lst.Contains(t.name) || lst.Count == 0)
            {
                if (t.collider != null)
                {
                    t.collider.enabled = !dis;
                }
            }
            UpdateChilds(t.GetEnumerator(), dis);
        }
    }
}
