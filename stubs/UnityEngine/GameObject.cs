// Part of the stand-in for the Unity engine (UnityEngine.dll): GameObject (name, tag, layer, active state,
// components, Find by name and by path, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsPrefab;
		internal string m_Tag = "Untagged";
		internal int m_Layer;

		public GameObject()
			: this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			m_Name = name;
			m_IsPrefab = Engine.BuildingPrefab;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Engine.RegisterGameObject(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }

		public string tag
		{
			get { return m_Tag; }
			// Any string is stored here, and null or empty becomes Untagged; Unity rejects a tag
			// not defined in the Tag Manager.
			set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		public int layer
		{
			get { return m_Layer; }
			// No range check here; Unity accepts only layers 0 to 31 and logs an error otherwise.
			set { m_Layer = value; }
		}

		/// <summary>The editor's static flag: held, nothing else.</summary>
		public bool isStatic { get; set; }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || m_IsPrefab)
					return false;
				for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf)
						return false;
				return true;
			}
		}

		/// <summary>Unity 3.5's flag: reads as activeInHierarchy, sets this object's own state only.</summary>
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			Engine.ChangeHierarchy(m_Transform, () => m_ActiveSelf = value);
		}

		/// <summary>Sets the active state of this object and all its descendants.</summary>
		public void SetActiveRecursively(bool state)
		{
			Engine.ChangeHierarchy(m_Transform, () => SetSelfRecursively(m_Transform, state));
		}

		static void SetSelfRecursively(Transform t, bool state)
		{
			t.m_GameObject.m_ActiveSelf = state;
			foreach (Transform child in t.m_Children.ToArray())
				SetSelfRecursively(child, state);
		}

		// Components

		public T AddComponent<T>() where T : Component
		{
			return (T)Engine.AddComponent(this, typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return Engine.AddComponent(this, componentType);
		}

		public Component AddComponent(string className)
		{
			Type t = Engine.FindType(className);
			if (t == null || !typeof(Component).IsAssignableFrom(t))
			{
				Debug.LogError("AddComponent: no component class named '" + className + "'");
				return null;
			}
			return Engine.AddComponent(this, t);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		/// <summary>The component whose class has this name (short or full), or null.</summary>
		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
			{
				if (c.m_Destroyed)
					continue;
				for (Type t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
					if (t.Name == type || t.FullName == type)
						return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			List<Component> list = new List<Component>();
			Engine.CollectComponents(this, typeof(T), true, false, list);
			return list.Count > 0 ? (T)(object)list[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Engine.CollectComponents(this, typeof(T), true, includeInactive, list);
			return Engine.ToArray<T>(list);
		}

		// Old shortcuts of Unity 3.5/4.x

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		// Messages

		public void SendMessage(string methodName)
		{
			Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, null, false, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, value, true, options);
		}

		public void BroadcastMessage(string methodName)
		{
			Engine.BroadcastMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			Engine.BroadcastMessage(this, methodName, parameter, true, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			Engine.BroadcastMessage(this, methodName, null, false, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			Engine.BroadcastMessage(this, methodName, parameter, true, options);
		}

		public void SendMessageUpwards(string methodName)
		{
			Engine.SendMessageUpwards(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			Engine.SendMessageUpwards(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			Engine.SendMessageUpwards(this, methodName, null, false, options);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			Engine.SendMessageUpwards(this, methodName, value, true, options);
		}

		// Finding

		/// <summary>The first active object with this name; a name with '/' is a path of names from an
		/// ancestor down ("/a/b" starts at a root object).</summary>
		public static GameObject Find(string name)
		{
			return Engine.FindGameObject(name);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.FindGameObjectsWithTag(tag);
		}
	}
}
