// Part of the stand-in for the Unity engine (UnityEngine.dll): cameras, renderers, materials, shaders, textures,
// meshes, lights, fonts, animation and ScriptableObject. Nothing is drawn: these hold their values. Cameras
// compute their projections (WorldToScreenPoint, ScreenToWorldPoint, ScreenPointToRay) for real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		internal static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Engine.InitScriptable(so);
			return so;
		}
	}

	public sealed class Camera : Behaviour
	{
		float m_OrthographicSize = 5f;
		bool m_Orthographic;
		float m_FieldOfView = 60f;
		float m_NearClipPlane = 0.3f;
		float m_FarClipPlane = 1000f;
		Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
		int m_CullingMask = -1;
		CameraClearFlags m_ClearFlags = CameraClearFlags.SolidColor;

		/// <summary>The enabled camera on an active object tagged MainCamera.</summary>
		public static Camera main { get { return Engine.FindMainCamera(); } }
		public static Camera mainCamera { get { return Engine.FindMainCamera(); } }

		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public bool isOrthoGraphic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		/// <summary>
		/// Private in this stub but public in Unity; farClipPlane and aspect below are private here
		/// too, so code outside the class can't reach them.
		/// </summary>
		float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
		float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }

		float aspect
		{
			get
			{
				Rect r = PixelRect();
				return r.height > 0f ? r.width / r.height : 1f;
			}
		}

		Rect PixelRect()
		{
			return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height);
		}

		/// <summary>Nothing is drawn.</summary>
		public void Render()
		{
		}

		// Camera space: the camera's position and rotation, without scale, looking along +z.
		Vector3 ToCamera(Vector3 world)
		{
			Transform t = transform;
			return Quaternion.Inverse(t.rotation) * (world - t.position);
		}

		Vector3 FromCamera(Vector3 local)
		{
			Transform t = transform;
			return t.position + t.rotation * local;
		}

		Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = ToCamera(position);
			if (m_Orthographic)
				return new Vector3(c.x / (m_OrthographicSize * aspect) * 0.5f + 0.5f, c.y / m_OrthographicSize * 0.5f + 0.5f, c.z);
			float h = (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
			float z = Math.Abs(c.z) < 1E-06f ? 1E-06f : c.z;
			return new Vector3(c.x / (z * h * aspect) * 0.5f + 0.5f, c.y / (z * h) * 0.5f + 0.5f, c.z);
		}

		Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float x = (position.x - 0.5f) * 2f;
			float y = (position.y - 0.5f) * 2f;
			if (m_Orthographic)
				return FromCamera(new Vector3(x * m_OrthographicSize * aspect, y * m_OrthographicSize, position.z));
			float h = (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
			return FromCamera(new Vector3(x * position.z * h * aspect, y * position.z * h, position.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect r = PixelRect();
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect r = PixelRect();
			return ViewportToWorldPoint(new Vector3(r.width > 0f ? (position.x - r.x) / r.width : 0f, r.height > 0f ? (position.y - r.y) / r.height : 0f, position.z));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			if (m_Orthographic)
			{
				Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
				return new Ray(origin, transform.rotation * Vector3.forward);
			}
			// Unity starts a perspective ray on the near clip plane; this stub starts it at the
			// camera's position, aimed through the point on that plane.
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
			return new Ray(transform.position, near - transform.position);
		}
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		bool m_Instanced;

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0)
					m_Materials = new Material[1];
				m_Materials[0] = value;
				m_Instanced = false;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set
			{
				m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
				m_Instanced = false;
			}
		}

		/// <summary>The renderer's own copy of its material, made on first use (as Unity does).</summary>
		public Material material
		{
			get
			{
				Instance();
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				m_Instanced = true;
			}
		}

		void Instance()
		{
			if (m_Instanced)
				return;
			m_Instanced = true;
			for (int i = 0; i < m_Materials.Length; i++)
			{
				if (!IsNull(m_Materials[i]))
				{
					Material copy = new Material(m_Materials[i]);
					copy.name = m_Materials[i].name + " (Instance)";
					m_Materials[i] = copy;
				}
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
	}

	public sealed class Shader : Object
	{
		/// <summary>A shader object with this name (there is no shader code to find).</summary>
		public static Shader Find(string name)
		{
			// Unity returns null when no shader has the name; this stub makes a new shader for any
			// name, so Find never gives null.
			Shader s = new Shader();
			s.m_Name = name;
			return s;
		}
	}

	public class Material : Object
	{
		Shader m_Shader;
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();

		public Material(Shader shader)
		{
			m_Shader = shader;
		}

		public Material(Material source)
		{
			if (IsNull(source))
				return;
			m_Name = source.m_Name;
			m_Shader = source.m_Shader;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
			m_Scales = new Dictionary<string, Vector2>(source.m_Scales);
		}

		Material()
		{
		}

		public Color color
		{
			get { return m_Colors.TryGetValue("_Color", out Color c) ? c : Color.white; }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return m_Textures.TryGetValue("_MainTex", out Texture t) ? t : null; }
			set { m_Textures["_MainTex"] = value; }
		}

		public Vector2 mainTextureOffset
		{
			get { return m_Offsets.TryGetValue("_MainTex", out Vector2 v) ? v : Vector2.zero; }
			set { m_Offsets["_MainTex"] = value; }
		}

		public void SetColor(string propertyName, Color color)
		{
			m_Colors[propertyName] = color;
		}

		public void SetFloat(string propertyName, float value)
		{
			m_Floats[propertyName] = value;
		}

		public void SetTextureScale(string propertyName, Vector2 scale)
		{
			m_Scales[propertyName] = scale;
		}
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;
		TextureWrapMode m_WrapMode;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public TextureWrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
	}

	/// <summary>A texture that holds its size and the pixels set into it (blank: clear pixels). Images are not
	/// decoded, except that a PNG gives its size.</summary>
	public sealed class Texture2D : Texture
	{
		Color[] m_Pixels;
		TextureFormat m_Format;

		public Texture2D(int width, int height)
			: this(width, height, TextureFormat.ARGB32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Width = Math.Max(0, width);
			m_Height = Math.Max(0, height);
			m_Format = format;
		}

		Color[] Pixels()
		{
			if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height)
				m_Pixels = new Color[m_Width * m_Height];
			return m_Pixels;
		}

		public Color GetPixel(int x, int y)
		{
			if (m_Width == 0 || m_Height == 0)
				return new Color(0f, 0f, 0f, 0f);
			// Out-of-range coordinates are always clamped to the edge here, whatever wrapMode
			// says; Unity clamps or repeats them by the texture's wrap mode.
			x = Mathf.Clamp(x, 0, m_Width - 1);
			y = Mathf.Clamp(y, 0, m_Height - 1);
			return m_Pixels == null ? new Color(0f, 0f, 0f, 0f) : Pixels()[y * m_Width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
				return;
			Pixels()[y * m_Width + x] = color;
		}

		public Color[] GetPixels()
		{
			return (Color[])Pixels().Clone();
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] result = new Color[Math.Max(0, blockWidth) * Math.Max(0, blockHeight)];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					result[j * blockWidth + i] = GetPixel(x + i, y + j);
			return result;
		}

		public void SetPixels(Color[] colors)
		{
			if (colors == null)
				return;
			Color[] p = Pixels();
			Array.Copy(colors, p, Math.Min(colors.Length, p.Length));
		}

		internal bool Resize(int width, int height)
		{
			m_Width = Math.Max(0, width);
			m_Height = Math.Max(0, height);
			m_Pixels = null;
			return true;
		}

		/// <summary>Nothing to upload.</summary>
		public void Apply()
		{
		}

		/// <summary>Takes the size of a PNG image; other data leave the texture as it is.</summary>
		internal bool LoadImage(byte[] data)
		{
			if (!PngSize(data, out int w, out int h))
				return false;
			Resize(w, h);
			return true;
		}

		internal static bool PngSize(byte[] data, out int width, out int height)
		{
			width = height = 0;
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G')
				return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}

		/// <summary>The blank placeholder that stands for missing art.</summary>
		internal static Texture2D Placeholder(string name)
		{
			Texture2D t = new Texture2D(2, 2);
			t.m_Name = name ?? string.Empty;
			return t;
		}
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		Color[] m_Colors = new Color[0];
		Vector3[] m_Normals = new Vector3[0];
		List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
		Bounds m_Bounds;

		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = value == null ? new Color[0] : (Color[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
		internal Bounds bounds { get { return m_Bounds; } }

		public int[] triangles
		{
			get
			{
				List<int> all = new List<int>();
				foreach (int[] sub in m_SubMeshes)
					all.AddRange(sub);
				return all.ToArray();
			}
			set
			{
				m_SubMeshes = new List<int[]> { value == null ? new int[0] : (int[])value.Clone() };
			}
		}

		public int subMeshCount
		{
			get { return m_SubMeshes.Count; }
			set
			{
				while (m_SubMeshes.Count < value)
					m_SubMeshes.Add(new int[0]);
				if (value >= 1 && m_SubMeshes.Count > value)
					m_SubMeshes.RemoveRange(value, m_SubMeshes.Count - value);
			}
		}

		public void SetTriangles(int[] triangles, int submesh)
		{
			if (submesh < 0 || submesh >= m_SubMeshes.Count)
				return;
			m_SubMeshes[submesh] = triangles == null ? new int[0] : (int[])triangles.Clone();
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				m_Bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 v in m_Vertices)
				b.Encapsulate(v);
			m_Bounds = b;
		}
	}

	public sealed class Light : Behaviour
	{
		Color m_Color = Color.white;

		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public sealed class Font : Object
	{
	}

	public sealed class AnimationClip : Object
	{
		float m_Length;

		/// <summary>
		/// Always 0 in this stub, since m_Length is private and never assigned, whereas Unity gives
		/// the clip's real length; so unless the Animation's wrapMode is Loop, isPlaying is false
		/// right after Play.
		/// </summary>
		public float length { get { return m_Length; } }
	}

	/// <summary>Holds its clip and plays it for the clip's length (a looped clip until stopped), as Unity does; a name
	/// it holds no clip for doesn't play. No clip moves anything.</summary>
	public sealed class Animation : Behaviour
	{
		AnimationClip m_Clip;
		WrapMode m_WrapMode;
		string m_Playing;
		float m_End;

		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
		public bool isPlaying { get { return m_Playing != null && (m_WrapMode == WrapMode.Loop || Time.time < m_End); } }

		public bool IsPlaying(string name)
		{
			return isPlaying && m_Playing == name;
		}

		public bool Play()
		{
			if (IsNull(m_Clip))
				return false;
			return Play(m_Clip.name);
		}

		public bool Play(string animation)
		{
			if (IsNull(m_Clip) || m_Clip.name != animation)
				return false;
			m_Playing = animation;
			m_End = Time.time + m_Clip.length;
			return true;
		}

		public void Stop()
		{
			m_Playing = null;
		}

		/// <summary>
		/// Does nothing here; Unity's Rewind sets all of the Animation's states back to their
		/// start.
		/// </summary>
		public void Rewind()
		{
		}
	}

	public sealed class Graphics
	{
		/// <summary>
		/// Draws nothing, and neither does the overload below, which also ignores its borders;
		/// Unity draws the texture into the screen rectangle.
		/// </summary>
		public static void DrawTexture(Rect screenRect, Texture texture)
		{
		}

		public static void DrawTexture(Rect screenRect, Texture texture, int leftBorder, int rightBorder, int topBorder, int bottomBorder)
		{
		}
	}

	public sealed class Gizmos
	{
		static Color s_Color = Color.white;

		public static Color color { get { return s_Color; } set { s_Color = value; } }

		/// <summary>
		/// Draws nothing; Unity draws a solid sphere in the Scene view.
		/// </summary>
		public static void DrawSphere(Vector3 center, float radius)
		{
		}
	}

	public struct LayerMask
	{
		static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 },
		};

		/// <summary>Unity's built-in layers keep their numbers; the project's own layers (its settings are not here)
		/// get the user layers 8..31 in the order they are first asked for.</summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			lock (s_Layers)
			{
				if (s_Layers.TryGetValue(layerName, out int layer))
					return layer;
				int next = 8 + s_Layers.Count - 4;
				if (next > 31)
					return -1;
				s_Layers[layerName] = next;
				return next;
			}
		}
	}
}
