using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
[AddComponentMenu("Sprites/Sample Sprite Plane")]
public partial class SimpleSpritePlane : MonoBehaviour
{
	private MeshFilter meshFilter;

	private MeshRenderer meshRenderer;

	public Vector2 size = Vector2.one;

	[SerializeField]
	private RectOffset border = new RectOffset(0, 0, 0, 0);

	/// <summary>
	/// Starts at (0.5, 0.5).
	/// </summary>
	private Vector2 zero = Vector2.one / 2f;

	private Vector2 textureSize = Vector2.one;

	private void Awake()
	{
		// Cached in Awake, which runs before Start calls CreatePlane. RequireComponent ensures
		// both components exist.
		meshFilter = GetComponent<MeshFilter>();
		meshRenderer = GetComponent<MeshRenderer>();
	}

	private void Start()
	{
		CreatePlane();
	}

	/// <summary>
	/// Builds a plane of size units with zero as its pivot (a fraction of the size), cut in nine by border (in
	/// texture pixels): the corners keep their size in texture pixels and the middle stretches.
	/// </summary>
	private void CreatePlane()
	{
		if (meshFilter == null)
		{
			return;
		}
		if (meshRenderer != null && meshRenderer.sharedMaterial != null && meshRenderer.sharedMaterial.mainTexture != null)
		{
			Texture tex = meshRenderer.sharedMaterial.mainTexture;
			textureSize = new Vector2(tex.width, tex.height);
		}
		float[] xs = new float[] { 0f, border.left, size.x - border.right, size.x };
		float[] ys = new float[] { 0f, border.bottom, size.y - border.top, size.y };
		float[] us = new float[] { 0f, border.left / textureSize.x, 1f - border.right / textureSize.x, 1f };
		float[] vs = new float[] { 0f, border.bottom / textureSize.y, 1f - border.top / textureSize.y, 1f };
		Vector3[] vertices = new Vector3[16];
		Vector3[] normals = new Vector3[16];
		Vector2[] uvs = new Vector2[16];
		for (int y = 0; y < 4; y++)
		{
			for (int x = 0; x < 4; x++)
			{
				int i = y * 4 + x;
				vertices[i] = new Vector3(xs[x] - zero.x * size.x, ys[y] - zero.y * size.y, 0f);
				normals[i] = new Vector3(0f, 0f, -1f);
				uvs[i] = new Vector2(us[x], vs[y]);
			}
		}
		int[] triangles = new int[54];
		int t = 0;
		for (int y = 0; y < 3; y++)
		{
			for (int x = 0; x < 3; x++)
			{
				int i = y * 4 + x;
				// Clockwise seen from -Z, as the normals face.
				triangles[t++] = i;
				triangles[t++] = i + 4;
				triangles[t++] = i + 5;
				triangles[t++] = i;
				triangles[t++] = i + 5;
				triangles[t++] = i + 1;
			}
		}
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
		meshFilter.sharedMesh = mesh;
	}
}
