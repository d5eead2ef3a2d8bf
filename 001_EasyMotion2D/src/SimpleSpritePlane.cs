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
}
