// Part of the stand-in for the Unity engine (UnityEngine.dll): AssetBundle, and ViewReader, which reads the views.
//
// An asset bundle file here (such as StreamingAssets/screen800x480/screen800x480.u3d) is JSON (UTF-8; comments and
// trailing commas allowed): one object mapping asset name to asset. The first asset is the bundle's mainAsset.
//
// An asset is an object tree (a prefab):
//   { "name": "GUIHud",              the object's name (default: the asset name, for a root)
//     "tag": "MainCamera",           optional, default "Untagged"
//     "layer": 8,                    optional, default 0 (a number, or a layer name as LayerMask.NameToLayer takes)
//     "active": false,               optional, default true
//     "components": [ { "type": "UIPanel", "fields": { "depth": 2, "m_Target": "path:Anchor/Button" } }, ... ],
//     "children": [ { "name": ..., ... }, ... ] }
// "type" is a component class name (short or full) found in any loaded assembly ("Transform" sets the transform's
// own values: localPosition, localRotation, localScale, localEulerAngles). "fields" sets fields (any visibility,
// on the class or its bases) or, where no field has the name, a settable property. Values:
//   numbers, strings, booleans; enum names as strings ("A, B" for flags) or numbers;
//   Vector2/3/4 [x, y(, z(, w))]; Quaternion [x, y, z, w] or Euler angles [x, y, z]; Color [r, g, b(, a)] in 0..1
//   or "#RRGGBB(AA)"; Color32 [r, g, b, a] in 0..255; Rect [x, y, width, height]; RectOffset [left, right, top,
//   bottom]; Bounds [cx, cy, cz, sx, sy, sz]; AnimationCurve [[time, value(, inTangent, outTangent)], ...];
//   arrays and List<T> as JSON arrays of these; a [Serializable] class as an object of its fields; null;
//   references to engine objects as strings:
//     "path:A/B"   the object at that path inside the same asset tree, relative to its root ("path:" is the root);
//                  the field gets that GameObject, its Transform, or its component of the field's type;
//     "asset:Name" another asset of the same bundle: its root GameObject, the component of the field's type on it,
//                  or the asset itself;
//     any other string, in a field of an art type (Texture, Texture2D, Material, Shader, Font, AudioClip,
//                  AnimationClip): a blank placeholder of that type with that name (art is not shipped).
// An asset that is not an object tree is an object with a "type" naming an engine or game Object class:
//   { "type": "Texture2D", "width": 64, "height": 64 }       a blank texture
//   { "type": "TextAsset", "text": "..." }                   a text asset
//   { "type": "AudioClip" } / "AnimationClip" / "Material" / "Font" / "Shader"   a blank placeholder
//   { "type": "SomeScriptableObject", "fields": { ... } }    an instance with those fields
// Load(name) builds an asset once (a tree as an inactive prefab outside the scene: no Awake, not found by
// GameObject.Find) and returns it; Object.Instantiate makes live copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();

		JsonDocument m_Document;
		readonly List<string> m_Names = new List<string>();
		readonly Dictionary<string, Object> m_Built = new Dictionary<string, Object>();
		readonly Dictionary<string, Object> m_Placeholders = new Dictionary<string, Object>();
		bool m_Unloaded;

		AssetBundle()
		{
		}

		internal static void ResetAll()
		{
			foreach (AssetBundle b in s_Loaded.ToArray())
				b.Release();
			s_Loaded.Clear();
		}

		/// <summary>Reads a bundle from its bytes (JSON, the form above); null, with an error logged, if they are
		/// not one.</summary>
		internal static AssetBundle FromBytes(byte[] bytes, string source)
		{
			try
			{
				JsonDocument doc = JsonDocument.Parse(bytes, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
				if (doc.RootElement.ValueKind != JsonValueKind.Object)
					throw new FormatException("the top is not a JSON object");
				AssetBundle b = new AssetBundle();
				b.m_Document = doc;
				b.m_Name = source == null ? string.Empty : Path.GetFileNameWithoutExtension(source);
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					b.m_Names.Add(p.Name);
				s_Loaded.Add(b);
				return b;
			}
			catch (Exception e)
			{
				Debug.LogError("The asset bundle '" + source + "' can't be loaded: " + e.Message);
				return null;
			}
		}

		/// <summary>The first asset of the file.</summary>
		public Object mainAsset
		{
			get { return m_Names.Count > 0 ? Load(m_Names[0]) : null; }
		}

		public Object Load(string name)
		{
			return Load(name, typeof(Object));
		}

		internal Object Load(string name, Type type)
		{
			if (m_Unloaded || name == null)
				return null;
			string key = FindName(name);
			if (key == null)
				return null;
			Object asset = Build(key);
			return Fit(asset, type ?? typeof(Object));
		}


		/// <summary>Unload(false) frees the bundle (what was loaded stays); Unload(true) also destroys what was
		/// loaded from it.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (m_Unloaded)
				return;
			if (unloadAllLoadedObjects)
			{
				foreach (Object o in m_Built.Values)
					if (!IsNull(o))
						Engine.DestroyNow(o);
				foreach (Object o in m_Placeholders.Values)
					if (!IsNull(o))
						o.m_Destroyed = true;
			}
			Release();
			s_Loaded.Remove(this);
		}

		void Release()
		{
			m_Unloaded = true;
			if (m_Document != null)
				m_Document.Dispose();
			m_Document = null;
		}

		string FindName(string name)
		{
			foreach (string n in m_Names)
				if (n == name)
					return n;
			foreach (string n in m_Names)
				if (string.Equals(n, name, StringComparison.OrdinalIgnoreCase))
					return n;
			foreach (string n in m_Names)
			{
				JsonElement e = m_Document.RootElement.GetProperty(n);
				if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("name", out JsonElement nm) && nm.ValueKind == JsonValueKind.String && nm.GetString() == name)
					return n;
			}
			return null;
		}

		internal static Object Fit(Object asset, Type type)
		{
			if (IsNull(asset))
				return null;
			if (type.IsInstanceOfType(asset))
				return asset;
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
				return go.GetComponent(type);
			return null;
		}

		internal Object Build(string key)
		{
			if (m_Built.TryGetValue(key, out Object done))
				return done;
			JsonElement e = m_Document.RootElement.GetProperty(key);
			ViewReader reader = new ViewReader(this);
			return reader.ReadAsset(key, e, m_Built);
		}

		internal Object Asset(string name)
		{
			if (m_Unloaded)
				return null;
			string key = FindName(name);
			return key == null ? null : Build(key);
		}

		internal Object Placeholder(Type type, string name)
		{
			string key = type.FullName + "|" + name;
			if (m_Placeholders.TryGetValue(key, out Object o) && !IsNull(o))
				return o;
			o = ViewReader.MakePlaceholder(type, name);
			if (o != null)
				m_Placeholders[key] = o;
			return o;
		}
	}

	/// <summary>Builds objects from the view form described at the top of this file.</summary>
	internal sealed class ViewReader
	{
		const BindingFlags kAll = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		readonly AssetBundle m_Bundle;
		GameObject m_Root;
		readonly List<KeyValuePair<Component, JsonElement>> m_Pending = new List<KeyValuePair<Component, JsonElement>>();

		internal ViewReader(AssetBundle bundle)
		{
			m_Bundle = bundle;
		}

		/// <summary>One object tree from a .prefab file of Resources (references "path:" only).</summary>
		internal static GameObject ReadPrefab(string json, string name, string source)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
				{
					ViewReader reader = new ViewReader(null);
					return (GameObject)reader.ReadAsset(name, doc.RootElement, new Dictionary<string, Object>());
				}
			}
			catch (Exception e)
			{
				Debug.LogError("Cannot read the prefab '" + source + "': " + e.Message);
				return null;
			}
		}

		internal Object ReadAsset(string key, JsonElement e, Dictionary<string, Object> built)
		{
			if (e.ValueKind != JsonValueKind.Object)
			{
				Debug.LogError("View asset '" + key + "' is not a JSON object");
				return null;
			}
			if (e.TryGetProperty("type", out JsonElement typeName) && !e.TryGetProperty("components", out _) && !e.TryGetProperty("children", out _))
			{
				Object asset = ReadOther(key, typeName.GetString(), e);
				if (asset != null)
					built[key] = asset;
				return asset;
			}
			bool saved = Engine.BuildingPrefab;
			Engine.BuildingPrefab = true;
			try
			{
				m_Root = ReadObject(e, null, key);
			}
			finally
			{
				Engine.BuildingPrefab = saved;
			}
			built[key] = m_Root;
			foreach (KeyValuePair<Component, JsonElement> pair in m_Pending)
				SetFields(pair.Key, pair.Key.GetType(), pair.Value);
			return m_Root;
		}

		GameObject ReadObject(JsonElement e, Transform parent, string defaultName)
		{
			string name = e.TryGetProperty("name", out JsonElement n) && n.ValueKind == JsonValueKind.String ? n.GetString() : defaultName;
			GameObject go = new GameObject(name ?? "GameObject");
			go.m_IsPrefab = true;
			if (e.TryGetProperty("tag", out JsonElement tag) && tag.ValueKind == JsonValueKind.String)
				go.tag = tag.GetString();
			if (e.TryGetProperty("layer", out JsonElement layer))
				go.layer = layer.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(layer.GetString()) : layer.GetInt32();
			if (e.TryGetProperty("active", out JsonElement active) && active.ValueKind == JsonValueKind.False)
				go.m_ActiveSelf = false;
			if (!ReferenceEquals(parent, null))
			{
				go.m_Transform.m_Parent = parent;
				parent.m_Children.Add(go.m_Transform);
			}
			if (e.TryGetProperty("components", out JsonElement comps) && comps.ValueKind == JsonValueKind.Array)
			{
				foreach (JsonElement c in comps.EnumerateArray())
				{
					string typeName = c.TryGetProperty("type", out JsonElement t) ? t.GetString() : null;
					Type type = Engine.FindType(typeName);
					if (type == null || !typeof(Component).IsAssignableFrom(type))
					{
						Debug.LogWarning("View '" + name + "': no component class '" + typeName + "'");
						continue;
					}
					Component comp = type == typeof(Transform) ? go.m_Transform : (go.GetComponent(type) is Component existing && existing.GetType() == type ? existing : Engine.CreateComponent(go, type, true));
					if (ReferenceEquals(comp, null))
						continue;
					if (c.TryGetProperty("fields", out JsonElement fields) && fields.ValueKind == JsonValueKind.Object)
						m_Pending.Add(new KeyValuePair<Component, JsonElement>(comp, fields));
				}
			}
			if (e.TryGetProperty("children", out JsonElement children) && children.ValueKind == JsonValueKind.Array)
				foreach (JsonElement c in children.EnumerateArray())
					ReadObject(c, go.m_Transform, "GameObject");
			return go;
		}

		Object ReadOther(string key, string typeName, JsonElement e)
		{
			Type type = Engine.FindType(typeName);
			if (type == null || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
			{
				Debug.LogWarning("View asset '" + key + "': no asset class '" + typeName + "'");
				return null;
			}
			Object asset;
			if (type == typeof(Texture2D))
			{
				int w = e.TryGetProperty("width", out JsonElement we) ? we.GetInt32() : 2;
				int h = e.TryGetProperty("height", out JsonElement he) ? he.GetInt32() : 2;
				asset = new Texture2D(w, h);
			}
			else if (type == typeof(TextAsset))
			{
				TextAsset t = new TextAsset();
				if (e.TryGetProperty("text", out JsonElement text))
					t.m_Bytes = Encoding.UTF8.GetBytes(text.GetString() ?? string.Empty);
				asset = t;
			}
			else
			{
				asset = MakePlaceholder(type, key);
				if (asset == null)
					asset = (Object)Activator.CreateInstance(type, true);
				if (e.TryGetProperty("fields", out JsonElement fields) && fields.ValueKind == JsonValueKind.Object)
					SetFields(asset, type, fields);
				if (asset is ScriptableObject so)
					Engine.InitScriptable(so);
			}
			asset.m_Name = e.TryGetProperty("name", out JsonElement n) && n.ValueKind == JsonValueKind.String ? n.GetString() : key;
			return asset;
		}

		internal static Object MakePlaceholder(Type type, string name)
		{
			if (type == typeof(Texture) || type == typeof(Texture2D))
				return Texture2D.Placeholder(name);
			if (type == typeof(AudioClip))
				return AudioClip.Placeholder(name);
			if (type == typeof(AnimationClip))
				return new AnimationClip { name = name };
			if (type == typeof(Material))
				return new Material((Shader)null) { name = name };
			if (type == typeof(Shader))
				return Shader.Find(name);
			if (type == typeof(Font))
				return new Font { name = name };
			return null;
		}

		static bool IsArt(Type t)
		{
			return t == typeof(Texture) || t == typeof(Texture2D) || t == typeof(AudioClip) || t == typeof(AnimationClip) || t == typeof(Material) || t == typeof(Shader) || t == typeof(Font);
		}

		// Fields

		void SetFields(object target, Type type, JsonElement fields)
		{
			foreach (JsonProperty p in fields.EnumerateObject())
			{
				Type memberType;
				Action<object> set = FindMember(target, type, p.Name, out memberType);
				if (set == null)
				{
					Debug.LogWarning("View: " + type.Name + " has no field '" + p.Name + "'");
					continue;
				}
				try
				{
					set(Convert(p.Value, memberType));
				}
				catch (Exception ex)
				{
					Debug.LogWarning("View: cannot set " + type.Name + "." + p.Name + ": " + ex.Message);
				}
			}
		}

		static Action<object> FindMember(object target, Type type, string name, out Type memberType)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, kAll);
				if (f != null && !f.IsStatic && !f.IsLiteral)
				{
					memberType = f.FieldType;
					return v => f.SetValue(target, v);
				}
			}
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				PropertyInfo p = t.GetProperty(name, kAll);
				if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0)
				{
					memberType = p.PropertyType;
					return v => p.SetValue(target, v);
				}
			}
			memberType = null;
			return null;
		}

		object Convert(JsonElement v, Type type)
		{
			if (v.ValueKind == JsonValueKind.Null)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type == typeof(string))
				return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (type == typeof(bool))
				return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0);
			if (type.IsEnum)
			{
				if (v.ValueKind == JsonValueKind.String)
					return Enum.Parse(type, v.GetString(), true);
				return Enum.ToObject(type, v.GetInt64());
			}
			if (type.IsPrimitive)
			{
				if (v.ValueKind == JsonValueKind.String)
					return System.Convert.ChangeType(v.GetString(), type, CultureInfo.InvariantCulture);
				if (type == typeof(float) || type == typeof(double))
					return System.Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
				if (type == typeof(char))
					return (char)v.GetInt32();
				return System.Convert.ChangeType(v.TryGetInt64(out long l) ? l : (long)Math.Round(v.GetDouble()), type, CultureInfo.InvariantCulture);
			}
			if (type == typeof(decimal))
				return v.GetDecimal();
			if (typeof(Object).IsAssignableFrom(type))
				return Reference(v, type);
			if (type == typeof(object))
				return Plain(v);
			if (type == typeof(Vector2))
			{
				float[] f = Floats(v);
				return new Vector2(At(f, 0), At(f, 1));
			}
			if (type == typeof(Vector3))
			{
				float[] f = Floats(v);
				return new Vector3(At(f, 0), At(f, 1), At(f, 2));
			}
			if (type == typeof(Vector4))
			{
				float[] f = Floats(v);
				return new Vector4(At(f, 0), At(f, 1), At(f, 2), At(f, 3));
			}
			if (type == typeof(Quaternion))
			{
				float[] f = Floats(v);
				return f.Length == 3 ? Quaternion.Euler(f[0], f[1], f[2]) : new Quaternion(At(f, 0), At(f, 1), At(f, 2), f.Length > 3 ? f[3] : 1f);
			}
			if (type == typeof(Color))
				return ReadColor(v);
			if (type == typeof(Color32))
			{
				if (v.ValueKind == JsonValueKind.String)
					return (Color32)ReadColor(v);
				float[] f = Floats(v);
				return new Color32((byte)At(f, 0), (byte)At(f, 1), (byte)At(f, 2), f.Length > 3 ? (byte)f[3] : (byte)255);
			}
			if (type == typeof(Rect))
			{
				float[] f = Floats(v);
				return new Rect(At(f, 0), At(f, 1), At(f, 2), At(f, 3));
			}
			if (type == typeof(RectOffset))
			{
				float[] f = Floats(v);
				return new RectOffset((int)At(f, 0), (int)At(f, 1), (int)At(f, 2), (int)At(f, 3));
			}
			if (type == typeof(Bounds))
			{
				float[] f = Floats(v);
				return new Bounds(new Vector3(At(f, 0), At(f, 1), At(f, 2)), new Vector3(At(f, 3), At(f, 4), At(f, 5)));
			}
			if (type == typeof(AnimationCurve))
			{
				List<Keyframe> keys = new List<Keyframe>();
				foreach (JsonElement k in v.EnumerateArray())
				{
					float[] f = Floats(k);
					keys.Add(new Keyframe(At(f, 0), At(f, 1), At(f, 2), At(f, 3)));
				}
				return new AnimationCurve(keys.ToArray());
			}
			if (type.IsArray)
			{
				Type et = type.GetElementType();
				List<object> items = new List<object>();
				foreach (JsonElement item in v.EnumerateArray())
					items.Add(Convert(item, et));
				Array a = Array.CreateInstance(et, items.Count);
				for (int i = 0; i < items.Count; i++)
					a.SetValue(items[i], i);
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement item in v.EnumerateArray())
					list.Add(Convert(item, et));
				return list;
			}
			if (v.ValueKind == JsonValueKind.Object && !type.IsInterface && !type.IsAbstract)
			{
				object o = type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
				SetFields(o, type, v);
				return o;
			}
			throw new FormatException("no reading for a value of type " + type.Name);
		}

		static object Plain(JsonElement v)
		{
			switch (v.ValueKind)
			{
				case JsonValueKind.String: return v.GetString();
				case JsonValueKind.Number: return v.TryGetInt32(out int i) ? (object)i : (float)v.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return v.GetRawText();
			}
		}

		static float[] Floats(JsonElement v)
		{
			if (v.ValueKind == JsonValueKind.Number)
				return new float[] { (float)v.GetDouble() };
			List<float> list = new List<float>();
			foreach (JsonElement e in v.EnumerateArray())
				list.Add((float)e.GetDouble());
			return list.ToArray();
		}

		static float At(float[] f, int i)
		{
			return i < f.Length ? f[i] : 0f;
		}

		static Color ReadColor(JsonElement v)
		{
			if (v.ValueKind == JsonValueKind.String)
			{
				string s = v.GetString().TrimStart('#');
				uint x = uint.Parse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
				if (s.Length <= 6)
					x = (x << 8) | 0xFF;
				return new Color(((x >> 24) & 0xFF) / 255f, ((x >> 16) & 0xFF) / 255f, ((x >> 8) & 0xFF) / 255f, (x & 0xFF) / 255f);
			}
			float[] f = Floats(v);
			return new Color(At(f, 0), At(f, 1), At(f, 2), f.Length > 3 ? f[3] : 1f);
		}

		Object Reference(JsonElement v, Type type)
		{
			if (v.ValueKind != JsonValueKind.String)
				throw new FormatException("a reference is a string (\"path:...\" or \"asset:...\")");
			string s = v.GetString();
			if (s.StartsWith("path:"))
			{
				if (ReferenceEquals(m_Root, null))
					throw new FormatException("\"" + s + "\": a path needs an object tree");
				string path = s.Substring(5);
				Transform t = path.Length == 0 ? m_Root.m_Transform : m_Root.m_Transform.Find(path);
				if (ReferenceEquals(t, null))
					throw new FormatException("no object at " + s);
				Object found = AssetBundle.Fit(t.m_GameObject, type);
				if (found == null && type == typeof(Object))
					found = t.m_GameObject;
				if (found == null)
					throw new FormatException("no " + type.Name + " at " + s);
				return found;
			}
			if (s.StartsWith("asset:"))
			{
				string name = s.Substring(6);
				Object asset = m_Bundle == null ? null : m_Bundle.Asset(name);
				if (asset == null && IsArt(type))
					return m_Bundle == null ? MakePlaceholder(type, name) : m_Bundle.Placeholder(type, name);
				if (asset == null)
					throw new FormatException("no asset '" + name + "' in the bundle");
				Object fit = AssetBundle.Fit(asset, type);
				if (fit == null)
					throw new FormatException("asset '" + name + "' is not a " + type.Name);
				return fit;
			}
			if (IsArt(type))
				return m_Bundle == null ? MakePlaceholder(type, s) : m_Bundle.Placeholder(type, s);
			throw new FormatException("\"" + s + "\" is not a reference (\"path:...\" or \"asset:...\")");
		}
	}
}
