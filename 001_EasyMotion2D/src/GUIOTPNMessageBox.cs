/*
 * Two data holders: a cost description whose ToString joins its five strings with " || ", and a
 * selection state whose index starts at -1.
 */
using System;


class CostDescription
{
    public string header;
    public string Param1;
    public string Param2;
    public string Cost1;
    public string Cost2;

    public CostDescription()
    {
    }

    public override String ToString()
    {
        return header + " || " + Param1 + " || " + Param2 + " || " + Cost1 + " || " + Cost2;
    }
}

class SelectionState
{
    public Int32 m_Index;
    public Boolean m_Down;

    public SelectionState()
    {
        m_Index = -1;
    }
}
