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
}
