/*
 * Pairs an AssignDelegate callback with an untyped parameter object.
 */
using UnityEngine;

public class WrapAssignDelegate
{
    public AssignDelegate Callback;

    public object m_Params = null;

    public WrapAssignDelegate(AssignDelegate ad, object p)
    {
        Callback = ad;
        m_Params = p;
    }
}
