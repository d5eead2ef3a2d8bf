// Part of the stand-in for the Unity engine (UnityEngine.dll): the run-time behind the object model, as a Unity
// player runs it. Not a public API: Host.cs is the host's entry. It keeps the scene (every GameObject and
// MonoBehaviour), calls the life-cycle methods found by reflection (Awake, OnEnable, Start, FixedUpdate, Update,
// LateUpdate, OnDisable, OnDestroy, OnApplicationQuit, OnApplicationPause), delivers messages, runs coroutines and
// Invoke, destroys objects at the end of the frame, and copies object trees for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Engine
	{
		const BindingFlags kDeclared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>GameObjects made while this is set are prefab assets (outside the scene, never active).</summary>
		internal static bool BuildingPrefab;

		static List<GameObject> s_GameObjects = new List<GameObject>();
		static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static ConditionalWeakTable<Object, object> s_AllObjects = new ConditionalWeakTable<Object, object>();
		static List<Coroutine> s_Coroutines = new List<Coroutine>();
		static List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
		static bool s_ListsDirty;
		internal static bool s_InFrame;
		static bool s_QuitPending;
		internal static bool s_QuitRequested;
		static float s_FixedTime;

		sealed class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Name;
			public float Time;
			public bool Cancelled;
		}

		// ----------------------------------------------------------------------------------------------------
		// Registry

		internal static void Track(Object o)
		{
			s_AllObjects.AddOrUpdate(o, null);
		}

		internal static void RegisterGameObject(GameObject go)
		{
			s_GameObjects.Add(go);
		}

		internal static IEnumerable<Object> AllObjects()
		{
			List<Object> list = new List<Object>();
			foreach (KeyValuePair<Object, object> pair in s_AllObjects)
				if (!pair.Key.m_Destroyed)
					list.Add(pair.Key);
			return list;
		}

		/// <summary>Forgets the whole state: every object made so far counts as destroyed.</summary>
		internal static void Reset()
		{
			foreach (KeyValuePair<Object, object> pair in s_AllObjects)
				pair.Key.m_Destroyed = true;
			s_AllObjects = new ConditionalWeakTable<Object, object>();
			s_GameObjects = new List<GameObject>();
			s_Behaviours = new List<MonoBehaviour>();
			s_Coroutines = new List<Coroutine>();
			s_Invokes = new List<InvokeEntry>();
			s_DestroyQueue = new List<KeyValuePair<Object, float>>();
			s_ListsDirty = false;
			s_InFrame = false;
			s_QuitPending = false;
			s_QuitRequested = false;
			s_FixedTime = 0f;
			BuildingPrefab = false;
			s_Methods.Clear();
		}

		static readonly Dictionary<string, Type> s_TypesByName = new Dictionary<string, Type>();

		/// <summary>This assembly, or one built against it (only those can hold its object classes).</summary>
		static bool SeesEngine(Assembly a)
		{
			if (a == typeof(Object).Assembly)
				return true;
			foreach (AssemblyName n in a.GetReferencedAssemblies())
				if (n.Name == "UnityEngine")
					return true;
			return false;
		}

		/// <summary>An engine or game object class (a UnityEngine.Object) by its full or short name, in any loaded
		/// assembly.</summary>
		internal static Type FindType(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			lock (s_TypesByName)
			{
				if (s_TypesByName.TryGetValue(name, out Type cached))
					return cached;
				Type found = null;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type t = a.GetType(name, false);
					if (t != null && typeof(Object).IsAssignableFrom(t))
					{
						found = t;
						break;
					}
				}
				if (found == null)
				{
					foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					{
						if (a.IsDynamic || !SeesEngine(a))
							continue;
						Type[] types;
						try
						{
							types = a.GetTypes();
						}
						catch (ReflectionTypeLoadException e)
						{
							types = e.Types;
						}
						foreach (Type t in types)
						{
							if (t != null && t.Name == name && !t.IsNested && typeof(Object).IsAssignableFrom(t))
							{
								found = t;
								break;
							}
						}
						if (found != null)
							break;
					}
				}
				if (found != null)
					s_TypesByName[name] = found;
				return found;
			}
		}

		// ----------------------------------------------------------------------------------------------------
		// Life-cycle methods, found by reflection on the type and its base types (any visibility)

		sealed class LifeCycle
		{
			public MethodInfo Awake, Start, Update, LateUpdate, FixedUpdate, OnEnable, OnDisable, OnDestroy, OnGUI;
			public MethodInfo OnApplicationQuit, OnApplicationPause;
		}

		static readonly Dictionary<Type, LifeCycle> s_LifeCycles = new Dictionary<Type, LifeCycle>();

		static LifeCycle GetLifeCycle(Type type)
		{
			if (s_LifeCycles.TryGetValue(type, out LifeCycle lc))
				return lc;
			lc = new LifeCycle();
			lc.Awake = FindMethod(type, "Awake", 0);
			lc.Start = FindMethod(type, "Start", 0);
			lc.Update = FindMethod(type, "Update", 0);
			lc.LateUpdate = FindMethod(type, "LateUpdate", 0);
			lc.FixedUpdate = FindMethod(type, "FixedUpdate", 0);
			lc.OnEnable = FindMethod(type, "OnEnable", 0);
			lc.OnDisable = FindMethod(type, "OnDisable", 0);
			lc.OnDestroy = FindMethod(type, "OnDestroy", 0);
			lc.OnGUI = FindMethod(type, "OnGUI", 0);
			lc.OnApplicationQuit = FindMethod(type, "OnApplicationQuit", 0);
			lc.OnApplicationPause = FindMethod(type, "OnApplicationPause", 1);
			s_LifeCycles[type] = lc;
			return lc;
		}

		static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			foreach (MethodInfo m in GetMethods(type, name))
				if (m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition)
					return m;
			return null;
		}

		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> s_Methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

		/// <summary>The instance methods of this name declared on the type and its bases below MonoBehaviour, most
		/// derived first.</summary>
		static MethodInfo[] GetMethods(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			if (s_Methods.TryGetValue(key, out MethodInfo[] found))
				return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(kDeclared))
				{
					if (m.Name != name)
						continue;
					bool overridden = false;
					foreach (MethodInfo seen in list)
						if (m.IsVirtual && SameMethod(seen.GetBaseDefinition(), m.GetBaseDefinition()))
							overridden = true;
					if (!overridden)
						list.Add(m);
				}
			}
			found = list.ToArray();
			s_Methods[key] = found;
			return found;
		}

		static bool SameMethod(MethodInfo a, MethodInfo b)
		{
			return a.MetadataToken == b.MetadataToken && a.Module == b.Module;
		}

		static object Call(object mb, MethodInfo m, object[] args)
		{
			if (m == null)
				return null;
			try
			{
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				LogCallException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				LogCallException(e);
			}
			return null;
		}

		internal static void LogCallException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			if (e is ExitGUIException)
				return;
			Debug.LogException(e);
		}

		/// <summary>A new ScriptableObject gets Awake and OnEnable, as Unity sends them when it is made or loaded.</summary>
		internal static void InitScriptable(ScriptableObject so)
		{
			Call(so, FindMethod(so.GetType(), "Awake", 0), null);
			Call(so, FindMethod(so.GetType(), "OnEnable", 0), null);
		}

		static void CallAndRunCoroutine(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			object result = Call(mb, m, args);
			if (result is IEnumerator routine && !mb.m_Destroyed)
				StartCoroutine(mb, routine, m.Name);
		}

		// ----------------------------------------------------------------------------------------------------
		// Components and activation

		internal static Component AddComponent(GameObject go, Type type)
		{
			Component c = CreateComponent(go, type, true);
			if (c is MonoBehaviour mb && !go.m_IsPrefab)
			{
				Enter(mb);
				RefreshBehaviour(mb);
			}
			return c;
		}

		/// <summary>Makes the component on the object, with the components its class requires, and calls nothing.</summary>
		internal static Component CreateComponent(GameObject go, Type type, bool require)
		{
			if (Object.IsNull(go))
				return null;
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent: '" + type + "' is not a component class that can be added");
				return null;
			}
			if (type == typeof(Transform))
				return go.m_Transform;
			if (require)
			{
				foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				{
					foreach (Type needed in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					{
						if (needed == null || go.GetComponent(needed) != null)
							continue;
						Type make = needed == typeof(Collider) ? typeof(BoxCollider) : needed;
						if (!make.IsAbstract)
							AddComponent(go, make);
					}
				}
			}
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			catch (Exception e)
			{
				LogCallException(e);
				return null;
			}
			c.m_GameObject = go;
			go.m_Components.Add(c);
			return c;
		}

		static void Enter(MonoBehaviour mb)
		{
			if (mb.m_InScene)
				return;
			mb.m_InScene = true;
			s_Behaviours.Add(mb);
		}

		/// <summary>Runs a change of active state or parent, then sends Awake, OnEnable and OnDisable where the
		/// change asks for them.</summary>
		internal static void ChangeHierarchy(Transform root, Action change)
		{
			change();
			RefreshTree(root);
		}

		internal static void RefreshTree(Transform t)
		{
			if (t.m_GameObject.m_IsPrefab || t.m_Destroyed)
				return;
			foreach (Component c in t.m_GameObject.m_Components.ToArray())
				if (c is MonoBehaviour mb)
					RefreshBehaviour(mb);
			foreach (Transform child in t.m_Children.ToArray())
				RefreshTree(child);
		}

		internal static void RefreshBehaviour(MonoBehaviour mb)
		{
			if (!mb.m_InScene || mb.m_Destroyed || Object.IsNull(mb.m_GameObject))
				return;
			GameObject go = mb.m_GameObject;
			if (!mb.m_Awoken && go.activeInHierarchy)
			{
				mb.m_Awoken = true;
				CallAndRunCoroutine(mb, GetLifeCycle(mb.GetType()).Awake, null);
				if (mb.m_Destroyed)
					return;
			}
			bool active = go.activeInHierarchy;
			bool want = active && mb.m_Enabled;
			if (want && !mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = true;
				Call(mb, GetLifeCycle(mb.GetType()).OnEnable, null);
			}
			else if (!want && mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = false;
				Call(mb, GetLifeCycle(mb.GetType()).OnDisable, null);
			}
			if (!go.activeInHierarchy)
				StopCoroutines(mb, null);
		}

		internal static void SetParent(Transform t, Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(t.m_Parent, parent))
				return;
			if (!ReferenceEquals(parent, null) && parent.IsChildOf(t))
			{
				Debug.LogError("Can't set the parent of '" + t.name + "' to itself or one of its children");
				return;
			}
			Vector3 wp = t.position;
			Quaternion wr = t.rotation;
			Vector3 ws = t.lossyScale;
			if (!ReferenceEquals(t.m_Parent, null))
				t.m_Parent.m_Children.Remove(t);
			t.m_Parent = parent;
			if (!ReferenceEquals(parent, null))
				parent.m_Children.Add(t);
			if (worldPositionStays)
			{
				t.position = wp;
				t.rotation = wr;
				Vector3 ps = ReferenceEquals(parent, null) ? Vector3.one : parent.lossyScale;
				Vector3 ls = t.m_LocalScale;
				t.m_LocalScale = new Vector3(ps.x != 0f ? ws.x / ps.x : ls.x, ps.y != 0f ? ws.y / ps.y : ls.y, ps.z != 0f ? ws.z / ps.z : ls.z);
			}
			RefreshTree(t);
		}

		/// <summary>Active state ignoring the prefab mark (a prefab asset's own flags, for searches inside it).</summary>
		internal static bool ActiveChain(GameObject go)
		{
			for (Transform t = go.m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
				if (!t.m_GameObject.m_ActiveSelf)
					return false;
			return !go.m_Destroyed;
		}

		internal static void CollectComponents(GameObject go, Type type, bool recursive, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !(go.m_IsPrefab ? ActiveChain(go) : go.activeInHierarchy))
				return;
			foreach (Component c in go.m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
					list.Add(c);
			if (!recursive)
				return;
			foreach (Transform child in go.m_Transform.m_Children)
				CollectComponents(child.m_GameObject, type, true, includeInactive, list);
		}

		internal static T[] ToArray<T>(List<Component> list)
		{
			T[] array = new T[list.Count];
			for (int i = 0; i < list.Count; i++)
				array[i] = (T)(object)list[i];
			return array;
		}

		// ----------------------------------------------------------------------------------------------------
		// Finding

		/// <summary>The live scene objects in creation order (no game code runs while a search walks them).</summary>
		internal static IEnumerable<GameObject> SceneObjects()
		{
			List<GameObject> list = s_GameObjects;
			for (int i = 0; i < list.Count; i++)
			{
				GameObject go = list[i];
				if (!go.m_Destroyed && !go.m_IsPrefab)
					yield return go;
			}
		}

		internal static GameObject FindGameObject(string name)
		{
			if (name == null)
				return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in SceneObjects())
					if (go.m_Name == name && go.activeInHierarchy)
						return go;
				return null;
			}
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in SceneObjects())
			{
				if (go.m_Name != parts[parts.Length - 1] || !go.activeInHierarchy)
					continue;
				Transform t = go.m_Transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0; i--)
				{
					t = t.m_Parent;
					if (ReferenceEquals(t, null) || t.m_GameObject.m_Name != parts[i])
					{
						match = false;
						break;
					}
				}
				if (match && (!rooted || ReferenceEquals(t.m_Parent, null)))
					return go;
			}
			return null;
		}

		internal static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in SceneObjects())
				if (go.m_Tag == tag && go.activeInHierarchy)
					list.Add(go);
			return list.ToArray();
		}

		internal static Camera FindMainCamera()
		{
			foreach (GameObject go in SceneObjects())
			{
				if (go.m_Tag != "MainCamera" || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_Components)
					if (c is Camera cam && !cam.m_Destroyed && cam.m_Enabled)
						return cam;
			}
			return null;
		}

		// ----------------------------------------------------------------------------------------------------
		// Messages

		static bool Deliver(MonoBehaviour mb, string methodName, object value, bool hasValue)
		{
			MethodInfo[] methods = GetMethods(mb.GetType(), methodName);
			if (methods.Length == 0)
				return false;
			MethodInfo chosen = null;
			object[] args = null;
			if (hasValue && value != null)
			{
				foreach (MethodInfo m in methods)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(value))
					{
						chosen = m;
						args = new object[] { value };
						break;
					}
				}
				if (chosen == null)
				{
					foreach (MethodInfo m in methods)
					{
						ParameterInfo[] ps = m.GetParameters();
						if (ps.Length == 1 && value is IConvertible && typeof(IConvertible).IsAssignableFrom(ps[0].ParameterType) && !ps[0].ParameterType.IsEnum)
						{
							try
							{
								args = new object[] { Convert.ChangeType(value, ps[0].ParameterType) };
								chosen = m;
								break;
							}
							catch (Exception)
							{
							}
						}
					}
				}
			}
			if (chosen == null)
			{
				foreach (MethodInfo m in methods)
				{
					if (m.GetParameters().Length == 0)
					{
						chosen = m;
						args = null;
						break;
					}
				}
			}
			if (chosen == null && (!hasValue || value == null))
			{
				foreach (MethodInfo m in methods)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && !ps[0].ParameterType.IsValueType)
					{
						chosen = m;
						args = new object[] { null };
						break;
					}
				}
			}
			if (chosen == null)
			{
				Debug.LogError("Failed to call function " + methodName + " of class " + mb.GetType().Name + ": no overload takes " + (hasValue && value != null ? value.GetType().Name : "no argument"));
				return false;
			}
			CallAndRunCoroutine(mb, chosen, args);
			return true;
		}

		static bool DeliverToObject(GameObject go, string methodName, object value, bool hasValue)
		{
			if (Object.IsNull(go) || !go.activeInHierarchy)
				return false;
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_Destroyed && Deliver(mb, methodName, value, hasValue))
					received = true;
			return received;
		}

		static void NoReceiver(string methodName, object value, SendMessageOptions options)
		{
			if (options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal static void SendMessage(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			if (!DeliverToObject(go, methodName, value, hasValue))
				NoReceiver(methodName, value, options);
		}

		internal static void BroadcastMessage(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			List<GameObject> targets = new List<GameObject>();
			CollectTree(go.m_Transform, targets);
			bool received = false;
			foreach (GameObject target in targets)
				if (DeliverToObject(target, methodName, value, hasValue))
					received = true;
			if (!received)
				NoReceiver(methodName, value, options);
		}

		internal static void SendMessageUpwards(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			List<GameObject> targets = new List<GameObject>();
			for (Transform t = go.m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
				targets.Add(t.m_GameObject);
			bool received = false;
			foreach (GameObject target in targets)
				if (DeliverToObject(target, methodName, value, hasValue))
					received = true;
			if (!received)
				NoReceiver(methodName, value, options);
		}

		static void CollectTree(Transform t, List<GameObject> list)
		{
			list.Add(t.m_GameObject);
			foreach (Transform child in t.m_Children)
				CollectTree(child, list);
		}

		// ----------------------------------------------------------------------------------------------------
		// Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: the routine is null");
				return null;
			}
			if (Object.IsNull(mb) || Object.IsNull(mb.m_GameObject) || !mb.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (Object.IsNull(mb) ? "null" : mb.name) + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.m_Owner = mb;
			c.m_MethodName = methodName;
			c.m_Stack.Push(routine);
			s_Coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, string methodName, object value, bool hasValue)
		{
			MethodInfo chosen = null;
			foreach (MethodInfo m in GetMethods(mb.GetType(), methodName))
			{
				int n = m.GetParameters().Length;
				if (n == (hasValue ? 1 : 0) || (n == 0 && hasValue) || (n == 1 && !hasValue))
				{
					if (chosen == null || n == (hasValue ? 1 : 0))
						chosen = m;
				}
			}
			if (chosen == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = chosen.GetParameters().Length == 1 ? new object[] { value } : null;
			object result = Call(mb, chosen, args);
			if (result is IEnumerator routine)
				return StartCoroutine(mb, routine, methodName);
			return null;
		}

		static void Step(Coroutine c)
		{
			while (!c.m_Done)
			{
				if (c.m_Stack.Count == 0)
				{
					Finish(c);
					return;
				}
				IEnumerator top = c.m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					LogCallException(e);
					Finish(c);
					return;
				}
				if (c.m_Done)
					return;
				if (!moved)
				{
					c.m_Stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					c.m_Stack.Push(nested);
					continue;
				}
				if (y is Coroutine other && other.m_Done)
					continue;
				c.m_Current = y;
				c.m_YieldFrame = Time.s_FrameCount;
				if (y is WaitForSeconds w)
					c.m_WaitUntil = Time.s_Time + w.m_Seconds;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			if (c.m_Done)
				return;
			c.m_Done = true;
			c.m_Stack.Clear();
			s_ListsDirty = true;
			// A coroutine that waits on this one goes on at once, as in Unity.
			foreach (Coroutine waiting in s_Coroutines.ToArray())
				if (!waiting.m_Done && ReferenceEquals(waiting.m_Current, c) && Alive(waiting))
					Step(waiting);
		}

		static bool Alive(Coroutine c)
		{
			MonoBehaviour mb = c.m_Owner;
			return !Object.IsNull(mb) && !Object.IsNull(mb.m_GameObject) && mb.m_GameObject.activeInHierarchy;
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object y = c.m_Current;
			if (y is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame)
				return false;
			if (y is Coroutine other)
				return other.m_Done;
			if (Time.s_FrameCount <= c.m_YieldFrame)
				return false;
			if (y is WaitForSeconds)
				return Time.s_Time >= c.m_WaitUntil;
			if (y is WWW www)
				return www.isDone;
			if (y is AsyncOperation op)
				return op.m_IsDone;
			// Any other yielded value resumes on the next frame, after Update. That includes
			// WaitForFixedUpdate, which Unity resumes after the fixed step instead.
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done)
					continue;
				if (!Alive(c))
				{
					Finish(c);
					continue;
				}
				if (Ready(c, endOfFrame))
					Step(c);
			}
		}

		internal static void StopCoroutines(MonoBehaviour mb, string methodName)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (!c.m_Done && ReferenceEquals(c.m_Owner, mb) && (methodName == null || c.m_MethodName == methodName))
					Finish(c);
		}

		// ----------------------------------------------------------------------------------------------------
		// Invoke

		internal static void AddInvoke(MonoBehaviour mb, string methodName, float time)
		{
			InvokeEntry e = new InvokeEntry();
			e.Owner = mb;
			e.Name = methodName;
			e.Time = Time.s_Time + time;
			s_Invokes.Add(e);
		}

		internal static void CancelInvoke(MonoBehaviour mb, string methodName)
		{
			foreach (InvokeEntry e in s_Invokes)
				if (ReferenceEquals(e.Owner, mb) && (methodName == null || e.Name == methodName))
					e.Cancelled = true;
			s_ListsDirty = true;
		}

		internal static bool IsInvoking(MonoBehaviour mb, string methodName)
		{
			foreach (InvokeEntry e in s_Invokes)
				if (!e.Cancelled && ReferenceEquals(e.Owner, mb) && (methodName == null || e.Name == methodName))
					return true;
			return false;
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.Cancelled)
					continue;
				if (Object.IsNull(e.Owner))
				{
					e.Cancelled = true;
					s_ListsDirty = true;
					continue;
				}
				if (Time.s_Time < e.Time)
					continue;
				e.Cancelled = true;
				s_ListsDirty = true;
				MethodInfo m = FindMethod(e.Owner.GetType(), e.Name, 0);
				if (m == null)
				{
					Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Name + " couldn't be called.");
					e.Cancelled = true;
					s_ListsDirty = true;
					continue;
				}
				CallAndRunCoroutine(e.Owner, m, null);
			}
		}

		// ----------------------------------------------------------------------------------------------------
		// Destroying

		internal static void QueueDestroy(Object obj, float t)
		{
			s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, t > 0f ? Time.s_Time + t : float.NegativeInfinity));
		}

		static void RunDestroyQueue()
		{
			List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
			List<KeyValuePair<Object, float>> later = new List<KeyValuePair<Object, float>>();
			foreach (KeyValuePair<Object, float> pair in s_DestroyQueue)
			{
				if (pair.Value <= Time.s_Time)
					due.Add(pair);
				else
					later.Add(pair);
			}
			s_DestroyQueue = later;
			foreach (KeyValuePair<Object, float> pair in due)
				DestroyNow(pair.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj))
				return;
			if (obj is GameObject go)
			{
				DestroyGameObject(go);
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
					SendDestroy(mb);
				if (!ReferenceEquals(c.m_GameObject, null))
					c.m_GameObject.m_Components.Remove(c);
				c.m_Destroyed = true;
				s_ListsDirty = true;
				return;
			}
			if (obj is AssetBundle bundle)
				bundle.Unload(true);
			obj.m_Destroyed = true;
		}

		static void SendDestroy(MonoBehaviour mb)
		{
			if (mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = false;
				Call(mb, GetLifeCycle(mb.GetType()).OnDisable, null);
			}
			if (mb.m_Awoken && mb.m_InScene)
			{
				mb.m_Awoken = false;
				Call(mb, GetLifeCycle(mb.GetType()).OnDestroy, null);
			}
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(go.m_Transform, tree);
			foreach (GameObject g in tree)
				foreach (Component c in g.m_Components.ToArray())
					if (c is MonoBehaviour mb && mb.m_OnEnableCalled && !mb.m_Destroyed)
					{
						mb.m_OnEnableCalled = false;
						Call(mb, GetLifeCycle(mb.GetType()).OnDisable, null);
					}
			foreach (GameObject g in tree)
				foreach (Component c in g.m_Components.ToArray())
					if (c is MonoBehaviour mb && !mb.m_Destroyed)
						SendDestroy(mb);
			if (go.m_Destroyed)
				return;
			Transform parent = go.m_Transform.m_Parent;
			if (!ReferenceEquals(parent, null))
				parent.m_Children.Remove(go.m_Transform);
			go.m_Transform.m_Parent = null;
			foreach (GameObject g in tree)
			{
				g.m_Destroyed = true;
				foreach (Component c in g.m_Components)
					c.m_Destroyed = true;
			}
			s_ListsDirty = true;
		}

		static void CleanLists()
		{
			if (!s_ListsDirty)
				return;
			s_ListsDirty = false;
			s_GameObjects.RemoveAll(g => g.m_Destroyed);
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			s_Coroutines.RemoveAll(c => c.m_Done);
			s_Invokes.RemoveAll(e => e.Cancelled);
		}

		// ----------------------------------------------------------------------------------------------------
		// The frame

		internal static void RunFrame(float deltaTime)
		{
			if (s_InFrame)
				throw new InvalidOperationException("Host.RunFrame called from inside a frame");
			s_InFrame = true;
			try
			{
				Time.Advance(deltaTime);
				// FixedUpdate at Unity's fixed step of 0.02 s of game time.
				int steps = 0;
				// At most ten fixed steps run per frame, which is 0.2 s of game time. Any backlog
				// left after that is dropped by the check below. Unity instead bounds the backlog
				// through Time.maximumDeltaTime.
				while (s_FixedTime + Time.kFixedDeltaTime <= Time.s_Time && steps < 10)
				{
					s_FixedTime += Time.kFixedDeltaTime;
					steps++;
					float saved = Time.s_DeltaTime;
					Time.s_DeltaTime = Time.kFixedDeltaTime;
					foreach (MonoBehaviour mb in s_Behaviours.ToArray())
						if (Running(mb))
							Call(mb, GetLifeCycle(mb.GetType()).FixedUpdate, null);
					Time.s_DeltaTime = saved;
				}
				if (s_FixedTime + Time.kFixedDeltaTime <= Time.s_Time)
					s_FixedTime = Time.s_Time;

				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (mb.m_Destroyed || !mb.m_OnEnableCalled || mb.m_Started)
						continue;
					mb.m_Started = true;
					CallAndRunCoroutine(mb, GetLifeCycle(mb.GetType()).Start, null);
				}
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
					if (Running(mb))
						Call(mb, GetLifeCycle(mb.GetType()).Update, null);
				RunInvokes();
				RunCoroutines(false);
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
					if (Running(mb))
						Call(mb, GetLifeCycle(mb.GetType()).LateUpdate, null);
				RunGUI();
				RunCoroutines(true);
				// Queued destruction runs only here, after OnGUI and the end-of-frame coroutines.
				// Unity finishes it after the Update loop and before rendering.
				RunDestroyQueue();
				if (s_QuitPending)
				{
					s_QuitPending = false;
					SendQuit();
				}
			}
			finally
			{
				Input.EndFrame();
				CleanLists();
				s_InFrame = false;
			}
		}

		/// <summary>OnGUI, as after the frame is drawn: once for a touch of the host's (MouseDown), then once to
		/// draw (Repaint), with Event.current set meanwhile.</summary>
		static void RunGUI()
		{
			Vector2 mouse = new Vector2(Input.s_MousePosition.x, Screen.height - Input.s_MousePosition.y);
			// No Layout event is sent, though Unity sends one before each other GUI event. A press
			// of the host's gives only MouseDown, never MouseUp or MouseDrag.
			EventType[] events = Input.s_MouseDown ? new[] { EventType.MouseDown, EventType.Repaint } : new[] { EventType.Repaint };
			foreach (EventType type in events)
			{
				Event.s_Current = new Event { type = type, mousePosition = mouse };
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
					if (Running(mb))
						Call(mb, GetLifeCycle(mb.GetType()).OnGUI, null);
			}
			Event.s_Current = null;
		}

		static bool Running(MonoBehaviour mb)
		{
			return !mb.m_Destroyed && mb.m_OnEnableCalled && mb.m_Started;
		}

		internal static void RequestQuit()
		{
			if (s_QuitRequested)
				return;
			s_QuitRequested = true;
			if (s_InFrame)
				s_QuitPending = true;
			else
				SendQuit();
		}

		static void SendQuit()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.m_Destroyed && !Object.IsNull(mb.m_GameObject) && mb.m_GameObject.activeInHierarchy)
					Call(mb, GetLifeCycle(mb.GetType()).OnApplicationQuit, null);
			PlayerPrefs.Save();
		}

		internal static void SendPause(bool paused)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.m_Destroyed && !Object.IsNull(mb.m_GameObject) && mb.m_GameObject.activeInHierarchy)
					Call(mb, GetLifeCycle(mb.GetType()).OnApplicationPause, new object[] { paused });
		}

		// ----------------------------------------------------------------------------------------------------
		// Instantiate: a copy of an object tree with its components' serialized fields (public fields and
		// [SerializeField] fields of serializable types, as Unity serializes them); references to objects inside the
		// copied tree point at the copies.

		internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (Object.IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original is Component oc ? oc.m_GameObject : null);
			if (ReferenceEquals(source, null))
			{
				Object asset = CopyAsset(original);
				asset.m_Name = original.name + "(Clone)";
				return asset;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, map);
			copy.m_Name = source.m_Name + "(Clone)";
			if (placed)
			{
				copy.m_Transform.m_LocalPosition = position;
				copy.m_Transform.m_LocalRotation = rotation;
			}
			RefreshTree(copy.m_Transform);
			return map.TryGetValue(original, out Object result) ? result : copy;
		}

		/// <summary>Copies the tree into new scene objects (root without parent) and calls nothing yet; the new
		/// MonoBehaviours are in the scene, so RefreshTree on the root sends Awake and OnEnable.</summary>
		internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			bool saved = BuildingPrefab;
			BuildingPrefab = false;
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root;
			try
			{
				root = CopyObjects(source.m_Transform, null, map, pairs);
			}
			finally
			{
				BuildingPrefab = saved;
			}
			foreach (KeyValuePair<Component, Component> pair in pairs)
				CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
			foreach (KeyValuePair<Component, Component> pair in pairs)
				if (pair.Value is MonoBehaviour mb)
					Enter(mb);
			return root;
		}

		static GameObject CopyObjects(Transform src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject s = src.m_GameObject;
			GameObject g = new GameObject(s.m_Name);
			g.m_IsPrefab = false;
			g.m_ActiveSelf = s.m_ActiveSelf;
			g.m_Tag = s.m_Tag;
			g.m_Layer = s.m_Layer;
			g.hideFlags = s.hideFlags;
			map[s] = g;
			map[src] = g.m_Transform;
			Transform t = g.m_Transform;
			t.m_LocalPosition = src.m_LocalPosition;
			t.m_LocalRotation = src.m_LocalRotation;
			t.m_LocalScale = src.m_LocalScale;
			if (!ReferenceEquals(parent, null))
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
			}
			foreach (Component c in s.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component cc = CreateComponent(g, c.GetType(), false);
				if (ReferenceEquals(cc, null))
					continue;
				map[c] = cc;
				pairs.Add(new KeyValuePair<Component, Component>(c, cc));
			}
			foreach (Transform child in src.m_Children)
				if (!child.m_Destroyed)
					CopyObjects(child, t, map, pairs);
			return g;
		}

		static Object CopyAsset(Object original)
		{
			if (original is Material material)
				return new Material(material);
			Type type = original.GetType();
			Object copy;
			try
			{
				copy = (Object)Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				copy = (Object)RuntimeHelpers.GetUninitializedObject(type);
			}
			CopyFields(original, copy, type, new Dictionary<Object, Object>(), 0);
			if (copy is ScriptableObject so)
				InitScriptable(so);
			return copy;
		}

		static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;

		static readonly HashSet<Type> s_EngineBases = new HashSet<Type>
		{
			typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject), typeof(ScriptableObject),
		};

		internal static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(Behaviour))
				{
					((Behaviour)dst).m_Enabled = ((Behaviour)src).m_Enabled;
					continue;
				}
				if (s_EngineBases.Contains(t))
					continue;
				bool engine = t.Assembly == s_EngineAssembly;
				foreach (FieldInfo f in t.GetFields(kDeclared))
				{
					if (f.IsStatic || f.IsInitOnly || f.IsLiteral)
						continue;
					if (!engine && !IsSerializedField(f))
						continue;
					if (engine && f.IsNotSerialized)
						continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
				}
			}
		}

		internal static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
				return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
				return false;
			return IsSerializableType(f.FieldType);
		}

		static readonly Dictionary<Type, bool> s_Serializable = new Dictionary<Type, bool>();

		internal static bool IsSerializableType(Type t)
		{
			if (s_Serializable.TryGetValue(t, out bool known))
				return known;
			s_Serializable[t] = false;
			bool result;
			if (t.IsPrimitive || t == typeof(string) || t.IsEnum)
				result = t != typeof(IntPtr) && t != typeof(UIntPtr);
			else if (typeof(Object).IsAssignableFrom(t))
				result = true;
			else if (t.IsArray)
				result = t.GetArrayRank() == 1 && !IsCollection(t.GetElementType()) && IsSerializableType(t.GetElementType());
			else if (t.Assembly == s_EngineAssembly)
				result = t.IsValueType || t == typeof(AnimationCurve) || t == typeof(RectOffset) || t == typeof(GUIStyle);
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				result = !IsCollection(t.GetGenericArguments()[0]) && IsSerializableType(t.GetGenericArguments()[0]);
			else
				result = t.IsSerializable && !t.IsAbstract && !t.IsGenericType && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t)
					&& t.Assembly != typeof(object).Assembly && (t.Namespace == null || !t.Namespace.StartsWith("System"));
			s_Serializable[t] = result;
			return result;
		}

		static bool IsCollection(Type t)
		{
			return t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			// A null field of a plain serializable class stays null in the copy. Unity's
			// serializer fills such a field with a new instance.
			if (v == null)
				return null;
			if (v is Object o)
				return map.TryGetValue(o, out Object copy) ? copy : o;
			// The copy takes the value's run-time type, so a derived instance held in a base-typed
			// field stays derived. Without SerializeReference, Unity's serializer stores it as the
			// field's declared type.
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string)
				return v;
			if (v is Array array)
			{
				Type et = t.GetElementType();
				if (array.Rank != 1)
					return array.Clone();
				Array a = Array.CreateInstance(et, array.Length);
				for (int i = 0; i < array.Length; i++)
					a.SetValue(CopyValue(array.GetValue(i), map, depth), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v)
					list.Add(CopyValue(item, map, depth));
				return list;
			}
			if (v is AnimationCurve curve)
				return new AnimationCurve(curve.keys);
			if (v is RectOffset ro)
				return new RectOffset(ro.left, ro.right, ro.top, ro.bottom);
			if (t.Assembly == s_EngineAssembly || !IsSerializableType(t))
				return v;
			if (depth >= 7)
				return t.IsValueType ? v : null;
			object c;
			try
			{
				c = t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				c = RuntimeHelpers.GetUninitializedObject(t);
			}
			CopyFields(v, c, t, map, depth + 1);
			return c;
		}
	}
}
