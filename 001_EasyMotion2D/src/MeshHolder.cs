using UnityEngine;

/// <summary>
/// Mesh components tied to a plate, plus an event.
/// </summary>
internal class MeshHolder
{
	public MeshFilter meshFilter;
	public MeshRenderer meshRenderer;
	public MeshCollider meshCollider;
	public Plate parentPlate;
	public System.EventHandler evnt;

	/// <summary>
	/// The plate's texture has loaded: the plate takes it and builds its quad.
	/// </summary>
	public void OnTextureLoaded(Object assign, WrapAssignDelegate wd)
	{
		parentPlate.Texture = assign as Texture2D;
		if (parentPlate.Texture != null)
		{
			Plate.Create(this);
		}
	}
}
