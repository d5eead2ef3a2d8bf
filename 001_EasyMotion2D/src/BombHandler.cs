using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bomb fired by the dragon game's cannon (GunHandler, TowerGunHandler). Once launched (Init) it flies along the path
/// that CalcTrajectory draws for the aim: the launch force gives its speed and gravity bends it down. When it meets a
/// part of the dragon (an object tagged dragon_head, dragon_body or dragon_tail) it records what it hit and tells the
/// map (SetDamage); when it is gone, by a hit or after its flight time, it raises m_OnDestroy with itself, and the map
/// sends the hit (or the miss) to the server.
/// </summary>
public class BombHandler : MonoBehaviour
{
	// Launch force to speed (local units per second), gravity (local units per second squared), the time between two
	// points of a drawn path, and how long a bomb flies before it counts as a miss.
	private const float ForceToSpeed = 0.05f;
	private const float Gravity = 980f;
	private const float TrajectoryStep = 0.05f;
	private const float FlightTime = 4f;

	private static readonly string[] s_PartTags = new string[] { "dragon_head", "dragon_body", "dragon_tail" };
	private static readonly EHitTarget[] s_PartTargets = new EHitTarget[] { EHitTarget.head, EHitTarget.body, EHitTarget.tail };

	/// <summary>
	/// What the bomb is (weapon) and what it did; the bombs of one cluster share one.
	/// </summary>
	internal HitData m_WeaponInfo;
	/// <summary>
	/// Raised with the bomb when it is destroyed.
	/// </summary>
	internal EventHandler m_OnDestroy;
	/// <summary>
	/// The group id shared by the bombs of one cluster, and whether this bomb is one of them.
	/// </summary>
	internal int groupID;
	internal bool elem;
	/// <summary>
	/// The id the map gives the bomb when it is fired.
	/// </summary>
	internal int tmpInternalID;
	internal EHitTarget m_Target = EHitTarget.miss;
	/// <summary>
	/// The dragon part the bomb hit; null for a miss.
	/// </summary>
	internal Transform m_pin;

	internal int multiID { get { return groupID; } set { groupID = value; } }
	internal int idBomb { get { return groupID; } set { groupID = value; } }
	internal bool isMultiTouch { get { return elem; } set { elem = value; } }
	internal bool gravity { get { return elem; } set { elem = value; } }

	private Transform m_Map;
	private Vector3 m_Start;
	private Vector3 m_Velocity;
	private float m_FlightTime;
	private float m_LifeTime;
	private bool m_Flying;
	private bool m_Done;

	/// <summary>
	/// Points of the path of a bomb launched from pos with the force V, one every TrajectoryStep seconds after the
	/// launch, in the space pos is given in.
	/// </summary>
	internal static List<Vector3> CalcTrajectory(int count, Vector3 pos, Vector3 V)
	{
		List<Vector3> points = new List<Vector3>(count);
		Vector3 speed = V * ForceToSpeed;
		for (int i = 1; i <= count; i++)
		{
			points.Add(PointAt(pos, speed, i * TrajectoryStep));
		}
		return points;
	}

	private static Vector3 PointAt(Vector3 start, Vector3 speed, float t)
	{
		Vector3 p = start + speed * t;
		p.y -= Gravity * t * t * 0.5f;
		return p;
	}

	/// <summary>
	/// Launches the bomb from where it stands with the force given; map receives SetDamage when it hits.
	/// </summary>
	internal void Init(Transform map, Vector3 force)
	{
		// A fired bomb is a copy of the gun's template, which the gun keeps hidden (a cluster's copy as a whole).
		(elem ? transform.parent.gameObject : gameObject).SetActiveRecursively(true);
		m_Map = map;
		m_Start = transform.localPosition;
		m_Velocity = force * ForceToSpeed;
		m_FlightTime = 0f;
		m_Flying = true;
	}

	private void Update()
	{
		if (m_Done)
		{
			return;
		}
		m_LifeTime += Time.deltaTime;
		if (m_Flying)
		{
			m_FlightTime += Time.deltaTime;
			transform.localPosition = PointAt(m_Start, m_Velocity, m_FlightTime);
			if (FindHit())
			{
				m_Done = true;
				if (m_Map != null)
				{
					m_Map.SendMessage("SetDamage", this, SendMessageOptions.DontRequireReceiver);
				}
				Destroy(gameObject);
				return;
			}
		}
		if (m_LifeTime >= FlightTime)
		{
			m_Done = true;
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Whether the bomb stands in the collider of a dragon part now; if so, m_Target and m_pin say which.
	/// </summary>
	private bool FindHit()
	{
		Vector3 p = transform.position;
		for (int i = 0; i < s_PartTags.Length; i++)
		{
			GameObject[] parts = GameObject.FindGameObjectsWithTag(s_PartTags[i]);
			for (int j = 0; j < parts.Length; j++)
			{
				BoxCollider col = parts[j].GetComponent<BoxCollider>();
				if (col == null || !col.enabled)
				{
					continue;
				}
				Bounds b = col.bounds;
				if (p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y)
				{
					m_Target = s_PartTargets[i];
					m_pin = parts[j].transform;
					return true;
				}
			}
		}
		return false;
	}

	private void OnDestroy()
	{
		if (m_OnDestroy != null)
		{
			m_OnDestroy(this, EventArgs.Empty);
		}
	}
}
