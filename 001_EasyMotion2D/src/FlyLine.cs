/*
 * Builds an ordered path from FlyPointHandler children. In Awake it sorts the points by GameObject
 * name, writes each point's local position into its animation entries, and appends all entries in
 * point order to m_Events. GetAnimDataFromPoint returns one point's own entry list, or null for an
 * out-of-range index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FlyLine : MonoBehaviour
{
	public Color PointsColor;
	[SerializeField]
	public List<FlyPointAnimData> m_Events;
	public List<FlyPointHandler> m_Points;

	public FlyLine() : base()
	{
		this.PointsColor = Color.white;
		this.m_Events = new List<FlyPointAnimData>();
		this.m_Points = new List<FlyPointHandler>();
	}

	public List<FlyPointAnimData> GetAnimDataFromPoint(int index)
	{
		// With 3 points, indices 0 to 2 return a list, while 3 or -1 return null.
		if ((this.m_Points.Count > index) && (index > -1))
		{
			return this.m_Points[index].m_Anim;
		}
		return null;
	}

	private void Awake()
	{
		FlyPointHandler[] componentsInChildren = base.GetComponentsInChildren<FlyPointHandler>();
		this.m_Points = new List<FlyPointHandler>();
		this.m_Points.AddRange(componentsInChildren);
		// Name order decides path order. string.Compare puts "p10" before "p2", so numbered names
		// need equal-width digits.
		this.m_Points.Sort(new Comparison<FlyPointHandler>(FlyLine.SortByName));
		for (int i = 0; i < this.m_Points.Count; i++)
		{
			for (int j = 0; j < this.m_Points[i].m_Anim.Count; j++)
			{
				// Vector3 is a struct, so this is a snapshot; later moves of the point are not
				// reflected in its entries.
				this.m_Points[i].m_Anim[j].m_Position = this.m_Points[i].transform.localPosition;
			}
			// Entries are appended after anything already serialized in m_Events.
			this.m_Events.AddRange(this.m_Points[i].m_Anim.ToArray());
		}
	}

	private void Start()
	{
	}

	public static int SortByName(Transform a, Transform b)
	{
		return string.Compare(a.name, b.name);
	}

	public static int SortByName(FlyPointHandler a, FlyPointHandler b)
	{
		return string.Compare(a.name, b.name);
	}

	public void Recalc()
	{
		FlyPointHandler[] componentsInChildren = base.GetComponentsInChildren<FlyPointHandler>();
		List<FlyPointHandler> list = new List<FlyPointHandler>();
		list.AddRange(componentsInChildren);
		list.Sort(new Comparison<FlyPointHandler>(FlyLine.SortByName));
	}
}
