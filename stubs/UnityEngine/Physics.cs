// Part of the stand-in for the Unity engine (UnityEngine.dll): colliders, rigidbodies and Physics. There is no
// physics world: colliders and bodies hold their values; rays meet the bounds of the enabled box colliders of active
// objects, and the other queries find nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_Enabled = true;
		bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
	}

	public sealed class BoxCollider : Collider
	{
		Vector3 m_Center = Vector3.zero;
		Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		public Vector3 extents { get { return m_Size * 0.5f; } set { m_Size = value * 2f; } }

		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 s = Vector3.Scale(m_Size, t.lossyScale);
				return new Bounds(t.TransformPoint(m_Center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}

	public sealed class MeshCollider : Collider
	{
		Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
	}

	public sealed class PhysicMaterial : Object
	{
	}

	public sealed class Rigidbody : Component
	{
		bool m_IsKinematic;

		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }

		public void AddForce(Vector3 force)
		{
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
		}
	}

	public struct RaycastHit
	{
		Vector3 m_Point;
		Collider m_Collider;
		float m_Distance;

		internal RaycastHit(Collider collider, Vector3 point, float distance)
		{
			m_Collider = collider;
			m_Point = point;
			m_Distance = distance;
		}

		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public float distance { get { return m_Distance; } }
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return Object.IsNull(m_Collider) ? null : m_Collider.transform; } }
	}

	public sealed class Physics
	{
		/// <summary>The nearest hit along the ray within the distance.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit hit in RaycastAll(new Ray(origin, direction), distance))
			{
				if (!found || hit.distance < hitInfo.distance)
					hitInfo = hit;
				found = true;
			}
			return found;
		}

		/// <summary>Every collider the ray enters within the distance, in no order; as in Unity, not those that the
		/// ray starts inside.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float distance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_Components)
				{
					BoxCollider box = c as BoxCollider;
					float enter;
					if (box != null && !box.m_Destroyed && box.enabled && Enters(ray, box.bounds, out enter) && enter <= distance)
						hits.Add(new RaycastHit(box, ray.GetPoint(enter), enter));
				}
			}
			return hits.ToArray();
		}

		/// <summary>Whether the ray enters the box ahead of its origin, and at what distance.</summary>
		static bool Enters(Ray ray, Bounds b, out float enter)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			Vector3 ro = ray.origin, rd = ray.direction, bmin = b.min, bmax = b.max;
			float[] o = { ro.x, ro.y, ro.z }, d = { rd.x, rd.y, rd.z }, min = { bmin.x, bmin.y, bmin.z }, max = { bmax.x, bmax.y, bmax.z };
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1E-06f)
				{
					if (o[i] < min[i] || o[i] > max[i])
						near = float.PositiveInfinity;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			enter = near;
			return near >= 0f && near <= far;
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance)
		{
			return new RaycastHit[0];
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return new Collider[0];
		}
	}
}
