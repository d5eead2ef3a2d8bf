// Stand-in for the Unity engine (UnityEngine.dll, Unity 3.5/4.x API): not Unity itself, only the types and
// members that the game's files call, with the behaviour that the game's code relies on to run.
// This file: UnityEngine.Object, the base of every engine object (Unity's rule that a destroyed object equals null,
// Instantiate, Destroy, DontDestroyOnLoad). The run-time behind it is in Engine.cs; the host's entry is Host.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextInstanceID;

		internal string m_Name;
		internal bool m_Destroyed;
		internal bool m_DontDestroyOnLoad;
		HideFlags m_HideFlags;
		readonly int m_InstanceID;

		public Object()
		{
			m_InstanceID = System.Threading.Interlocked.Increment(ref s_NextInstanceID);
			m_Name = string.Empty;
			Engine.Track(this);
		}

		public string name
		{
			get
			{
				if (this is Component c && !ReferenceEquals(c.m_GameObject, null))
					return c.m_GameObject.m_Name;
				return m_Name;
			}
			set
			{
				if (this is Component c && !ReferenceEquals(c.m_GameObject, null))
					c.m_GameObject.m_Name = value;
				else
					m_Name = value;
			}
		}

		public HideFlags hideFlags
		{
			get { return m_HideFlags; }
			set { m_HideFlags = value; }
		}

		public int GetInstanceID()
		{
			return m_InstanceID;
		}

		/// <summary>True for a reference that is null or to an object that was destroyed (Unity's "fake null").</summary>
		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x);
			bool yNull = IsNull(y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public override bool Equals(object other)
		{
			if (other is Object o)
				return this == o;
			return other == null && m_Destroyed;
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		/// <summary>Destroys obj at the end of the frame, or t seconds of game time later.</summary>
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			Engine.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj))
				return;
			Engine.DestroyNow(obj);
		}

		/// <summary>There is one scene and no level loading: the object only keeps the mark.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target))
				return;
			GameObject go = target as GameObject ?? (target is Component c ? c.gameObject : null);
			if (!ReferenceEquals(go, null))
				go.transform.root.gameObject.m_DontDestroyOnLoad = true;
			target.m_DontDestroyOnLoad = true;
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Engine.Instantiate(original, true, position, rotation);
		}
	}
}
