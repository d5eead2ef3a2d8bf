// Part of the stand-in for the Unity engine (UnityEngine.dll): colliders, rigidbodies and Physics. There is no
// physics world: colliders and bodies hold their values, and the queries find nothing.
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

		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return Object.IsNull(m_Collider) ? null : m_Collider.transform; } }
	}

	public sealed class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance)
		{
			return new RaycastHit[0];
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
