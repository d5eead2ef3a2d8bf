// Part of the stand-in for the Unity engine (UnityEngine.dll): Resources (the files under
// Application.dataPath + "/Resources", Unity's Assets/Resources) and TextAsset.
//
// Resources.Load(path[, type]) takes a path without extension, as Unity does (case is ignored), and gives:
//   .txt .bytes .json .xml .csv .html .htm .yaml .yml .fnt, or no extension   a TextAsset (text and bytes)
//   .png .jpg .jpeg .tga .psd .gif .bmp                                       a blank Texture2D (a PNG gives its size)
//   .wav .mp3 .ogg .aif .aiff                                                 a silent AudioClip
//   .anim / .mat / .ttf .otf                                                  a blank AnimationClip / Material / Font
//   .prefab                                                                   a prefab GameObject: the file holds one
//                                                                             object tree in the view form of
//                                                                             AssetBundle.cs (references: "path:" only)
// and null where no file of a fitting kind is there. The same path and type give the same object until
// UnloadAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_Bytes = new byte[0];

		/// <summary>The content as UTF-8 text (a byte order mark is dropped).</summary>
		public string text
		{
			get
			{
				byte[] b = m_Bytes;
				int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, start, b.Length - start);
			}
		}

		public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }

		public override string ToString()
		{
			return text;
		}
	}

	public sealed class Resources
	{
		static readonly string[] s_TextExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv", ".html", ".htm", ".yaml", ".yml", ".fnt", "" };
		static readonly string[] s_ImageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".gif", ".bmp" };
		static readonly string[] s_AudioExtensions = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };

		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		internal static void ResetCache()
		{
			s_Cache.Clear();
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path))
				return null;
			Type type = systemTypeInstance ?? typeof(Object);
			string key = path.ToLowerInvariant() + "|" + type.FullName;
			if (s_Cache.TryGetValue(key, out Object cached) && !IsNullObject(cached))
				return cached;
			foreach (string file in FindFiles(path))
			{
				Object o = LoadFile(file, type);
				if (o != null)
				{
					s_Cache[key] = o;
					return o;
				}
			}
			return null;
		}

		static bool IsNullObject(Object o)
		{
			return Object.IsNull(o);
		}

		/// <summary>An editor call: there is no editor, so nothing is found.</summary>
		public static Object LoadAssetAtPath(string assetPath, Type type)
		{
			return null;
		}

		/// <summary>Forgets the loaded asset, so that the next Load reads the file again.</summary>
		public static void UnloadAsset(Object assetToUnload)
		{
			if (Object.IsNull(assetToUnload))
				return;
			List<string> keys = new List<string>();
			foreach (KeyValuePair<string, Object> pair in s_Cache)
				if (ReferenceEquals(pair.Value, assetToUnload))
					keys.Add(pair.Key);
			foreach (string k in keys)
				s_Cache.Remove(k);
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		/// <summary>Every live object of the type: scene objects, inactive ones, prefabs and other assets.</summary>
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (Object o in Engine.AllObjects())
				if (type.IsInstanceOfType(o))
					found.Add(o);
			Array array = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			for (int i = 0; i < found.Count; i++)
				array.SetValue(found[i], i);
			return (Object[])array;
		}

		/// <summary>The files under Resources whose path without extension is this one (case ignored).</summary>
		static List<string> FindFiles(string path)
		{
			List<string> result = new List<string>();
			string dir = Application.dataPath + "/Resources";
			string[] parts = path.Replace('\\', '/').Trim('/').Split('/');
			for (int i = 0; i < parts.Length - 1; i++)
			{
				string next = null;
				if (!Directory.Exists(dir))
					return result;
				foreach (string d in Directory.GetDirectories(dir))
				{
					if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase))
					{
						next = d;
						if (Path.GetFileName(d) == parts[i])
							break;
					}
				}
				if (next == null)
					return result;
				dir = next;
			}
			if (!Directory.Exists(dir))
				return result;
			string name = parts[parts.Length - 1];
			foreach (string f in Directory.GetFiles(dir))
			{
				string file = Path.GetFileName(f);
				if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
					continue;
				if (string.Equals(file, name, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
					result.Add(f);
			}
			result.Sort(StringComparer.Ordinal);
			return result;
		}

		static bool Has(string[] list, string ext)
		{
			return Array.IndexOf(list, ext) >= 0;
		}

		static Object LoadFile(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			string name = Path.GetFileNameWithoutExtension(file);
			if (Has(s_TextExtensions, ext))
			{
				if (!type.IsAssignableFrom(typeof(TextAsset)))
					return null;
				TextAsset t = new TextAsset();
				t.m_Name = name;
				t.m_Bytes = File.ReadAllBytes(file);
				return t;
			}
			if (Has(s_ImageExtensions, ext))
			{
				if (!type.IsAssignableFrom(typeof(Texture2D)))
					return null;
				Texture2D tex = Texture2D.Placeholder(name);
				if (ext == ".png")
					tex.LoadImage(File.ReadAllBytes(file));
				return tex;
			}
			if (Has(s_AudioExtensions, ext))
				return type.IsAssignableFrom(typeof(AudioClip)) ? AudioClip.Placeholder(name) : null;
			if (ext == ".anim")
				return type.IsAssignableFrom(typeof(AnimationClip)) ? new AnimationClip { name = name } : null;
			if (ext == ".mat")
				return type.IsAssignableFrom(typeof(Material)) ? new Material((Shader)null) { name = name } : null;
			if (ext == ".ttf" || ext == ".otf")
				return type.IsAssignableFrom(typeof(Font)) ? new Font { name = name } : null;
			if (ext == ".prefab")
			{
				bool wantObject = type.IsAssignableFrom(typeof(GameObject));
				bool wantComponent = typeof(Component).IsAssignableFrom(type);
				if (!wantObject && !wantComponent)
					return null;
				GameObject root = ViewReader.ReadPrefab(File.ReadAllText(file, Encoding.UTF8), name, file);
				if (Object.IsNull(root))
					return null;
				return wantObject ? root : root.GetComponent(type);
			}
			return null;
		}
	}
}
