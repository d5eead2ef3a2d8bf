/*
 * A mesh segment: one material plus triangle indices local to its own vertices. CalculateIndices
 * offsets the indices into a shared vertex buffer, and CloneMerged combines segments that share a
 * material.
 */
using System.Collections.Generic;
using UnityEngine;

public class Segment
{
    public string name;
    public int order;
    public Material material;
    public List<int> m_tris;
    public int count_vertices;

    public Segment()
    {
        name = string.Empty;
        m_tris = new List<int>();
    }

    /// <summary>
    /// Needs a material; a null material throws here.
    /// </summary>
    internal string DescribeTriangles()
    {
        string ss = string.Empty;

        foreach (int t in m_tris)
        {
            ss += t + " , ";
        }

        return ss + " mt = " + material.name;
    }

    public void Clear()
    {
        m_tris.Clear();
    }

    public static Segment Clone(Segment tmp)
    {
        Segment ret = new Segment();

        ret.material = tmp.material;

        ret.m_tris.AddRange(tmp.m_tris);

        ret.count_vertices = tmp.count_vertices;

        // name starts empty, so the clone is named after the source plus "(Clone)".
        ret.name += tmp.name + "(Clone)";

        return ret;
    }



    /// <summary>
    /// Adds the running vertex offset to every index, then moves the offset past this segment's
    /// vertices. Example: curr 0 with 4 vertices keeps [0,1,2] and leaves curr at 4; the next
    /// segment's [0,1,2] becomes [4,5,6]. An empty segment returns early and does not advance curr.
    /// The indices change in place, so calling this twice offsets them twice.
    /// </summary>
    public void CalculateIndices(ref int curr)
    {
        if (m_tris.Count == 0)
        {
            return;
        }

        string ss = string.Empty;

        for (int i = 0; i < m_tris.Count; i++)
        {
            m_tris[i] += curr;

            ss += m_tris[i] + " , ";
        }

        if (World.UseDebugLog)
        {
            Debug.Log(name + " " + curr + " " + count_vertices + " " + ss);
        }
        curr += count_vertices;
    }

    /// <summary>
    /// The same offsetting for a raw index array, which is changed in place.
    /// </summary>
    public static void CalculateIndices(int[] idx, int count_vertex, ref int curr)
    {
        if (idx.Length == 0)
        {
            return;
        }

        for (int i = 0; i < idx.Length; i++)
        {
            idx[i] += curr;
        }

        curr += count_vertex;
    }

    /// <summary>
    /// Works on clones, so the input segments stay as they are. The first segment for each material
    /// goes into the result, and later segments with that material only add their indices to it. A
    /// null material cannot be used as a dictionary key and throws.
    /// </summary>
    internal static BetterList<Segment> CloneMerged(BetterList<Segment> sgs)
    {
        if (World.UseDebugLog)
        {
            Debug.Log("size-------------------  " + sgs.size);
        }
        Dictionary<Material, Segment> ss = new Dictionary<Material, Segment>();

        BetterList<Segment> ret = new BetterList<Segment>();

        for (int i = 0; i < sgs.size; i++)
        {
            Segment sg = Clone(sgs[i]);

            if (!ss.ContainsKey(sg.material))
            {
                ss.Add(sg.material, sg);
                ret.Add(sg);
            }
            else
            {
                ss[sg.material].m_tris.AddRange(sg.m_tris);
            }
        }

        return ret;
    }
}
