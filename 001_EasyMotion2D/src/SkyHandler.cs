/*
 * Builds a horizontal strip of textured quads as one mesh, with one submesh and one material per
 * image. Start asks ResourceHandler to load every image named in txt, and pn_counter counts the
 * callbacks down. When it reaches zero the material named by m_NameMaterial is loaded, and only
 * its callback runs Sky, so Sky always has every texture and the template. If txt is empty no load
 * starts and no mesh is built. SetPositionX and Drag then move the finished strip along X.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
class SkyHandler : MonoBehaviour
{
    public string[] txt;
	Material template;
	public float depth;
	Texture2D[] textures;
	int pn_counter;
	
	private Vector3 m_Offset = Vector3.zero;
	
	public string m_NameMaterial = string.Empty;
	
	void Start()
	{
		textures = new Texture2D[txt.Length];
		pn_counter = txt.Length;
		
		for (int i = 0; i< txt.Length; i++)
		{
            // The index rides in the delegate so OnLoadedImg stores each texture at the same
            // position as its name in txt.
            WrapAssignDelegate wd = new WrapAssignDelegate(OnLoadedImg, i );
            ResourceHandler.Load( txt[i], wd, true);
		}
	}

	void  OnLoadedImg(Object assign, WrapAssignDelegate wd)
	{
		pn_counter--;
		textures[(int)wd.m_Params] = (Texture2D)assign;

        // The material is requested only once, after the last image has arrived.
        if (pn_counter == 0)
        {
            WrapAssignDelegate wd2 = new WrapAssignDelegate(OnLoadedMaterial, null);
            
            ResourceHandler.Load( m_NameMaterial , wd2 );			
		
        }
	}
	
	
	void  OnLoadedMaterial(Object assign, WrapAssignDelegate wd)
	{
        template = (Material)assign;
		
		Sky();
	}	
	
	internal void SetPositionX( float dlt )
    {
        // Sets an absolute world X and keeps Y and Z; Drag instead adds a relative shift along the
        // object's local X.
        gameObject.transform.position = new Vector3( dlt, gameObject.transform.position.y, gameObject.transform.position.z );
	}
	
	void OnDestroy()
	{
	}
	
	internal void Drag( float dlt )
    {
        gameObject.transform.Translate( dlt, 0, 0);
	}
	
	void Sky()
	{
        Segment[] segments = new Segment[txt.Length];
		List<Vector3> vertices = new List<Vector3>();
		List<Vector3> normals = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		
		Vector3 normal = new Vector3(0, 0, -1);
		Vector2[] tris = new Vector2[4];
		tris[0] = new Vector2(0, 0);
		tris[1] = new Vector2(0, 1);
		tris[2] = new Vector2(1, 0);
		tris[3] = new Vector2(1, 1);
		
		// Every quad takes the height of the first texture and hangs down from the top edge by
		// this offset.
		Vector3 delta = new Vector3(0, -textures[0].height, 0);
		
		int idx = 0;

		vertices = new List<Vector3>();
		normals = new List<Vector3>();
		uvs = new List<Vector2>();
		
		
		m_Offset = new Vector3( 0, textures[0].height / 2f, 0);
		
		for (int j = 0; j < txt.Length; j++)
		{
            m_Offset.x += textures[j].width;
		}
		// Half the summed widths centres the strip on X: widths 512 and 256 give 384, so the quads
		// span -384..128 and 128..384.
		m_Offset.x /= 2;
		
        // Top edge of the strip: half the base window height divided by the Y scale coefficient,
        // placed at the configured depth.
        Vector3 startV3 = new Vector3( -m_Offset.x , World.BaseWindowRect.height / 2 / World.ScaleCoeff.y, depth);
		
		for (int i = 0; i < txt.Length; i++)
		{
            segments[i] = new Segment();

            segments[i].material = ResourceHandler.CloneMaterial(template);
			
            segments[i].material.mainTexture = textures[i];

			
			// Each quad adds its vertices as top-left, bottom-left, top-right and bottom-right, at
			// indices idx to idx+3.
			vertices.Add(startV3);
			vertices.Add(startV3 + delta);
			
			startV3.x += textures[i].width;
			
			vertices.Add(startV3);
			vertices.Add(startV3 + delta);
			
            // Triangles (TL, BR, BL) and (TL, TR, BR) cover the quad. They are kept per segment so
            // each quad becomes its own submesh.
            segments[i].m_tris.Add(idx);
            segments[i].m_tris.Add(idx + 3);
            segments[i].m_tris.Add(idx + 1);

            segments[i].m_tris.Add(idx);
            segments[i].m_tris.Add(idx + 2);
            segments[i].m_tris.Add(idx + 3);
			
			idx += 4;
			
			normals.Add(normal);
			normals.Add(normal);
			normals.Add(normal);
			normals.Add(normal);
			
			// UVs follow the vertex order: the top corners get v=1 and the bottom corners v=0, so
			// each texture spans its quad once.
			uvs.Add(tris[1]);
			uvs.Add(tris[0]);
			uvs.Add(tris[3]);
			uvs.Add(tris[2]);
		}
		
        MeshFilter mesh = GetComponent<MeshFilter>() as MeshFilter;

        Material[] mats = new Material[segments.Length];
		
        mesh.sharedMesh = new Mesh();
        mesh.sharedMesh.vertices = vertices.ToArray();
        mesh.sharedMesh.normals = normals.ToArray();
        mesh.sharedMesh.uv = uvs.ToArray();
        mesh.sharedMesh.subMeshCount = segments.Length;
		
        // Submesh j pairs with material j, so each quad is drawn with the cloned material that
        // holds its own texture.
        for (int j = 0; j < segments.Length; j++)
		{
            mesh.sharedMesh.SetTriangles(segments[j].m_tris.ToArray(), j);
            mats[j] = segments[j].material;
		}
		
		MeshRenderer renderer = (MeshRenderer)GetComponent<MeshRenderer>() as MeshRenderer;
            renderer.sharedMaterials = mats;
	}
}
