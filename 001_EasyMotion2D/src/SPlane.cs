/*
 * Builds a centred quad mesh sized to a texture named after its object plus "_i", drawn with a
 * material loaded by name, and reports the quad's world and screen rectangles. Start loads the
 * texture at once or through a callback, depending on World.UsePathList; both paths end in Create,
 * which sets the half extents the rectangles use. A static list shared by all planes records
 * renderers given "_Hot" 1, so ResetHighLight clears them together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof (MeshRenderer))]
[RequireComponent(typeof (MeshFilter))]
[ExecuteInEditMode]
internal class SPlane:MonoBehaviour
{
	Material mt;
	internal Texture2D m_Sprite;
	public string m_MaterialName = string.Empty;
	public bool Visible = true;

	/// <summary>
	/// Shared by all instances; each Start empties it without resetting "_Hot", so highlights
	/// recorded before a new plane starts stay lit.
	/// </summary>
	private static List<MeshRenderer> m_Hilighted;

	/// <summary>
	/// Half the texture width and height in pixels, set by Create; until the texture loads both are
	/// zero and the rectangles have zero size.
	/// </summary>
	float hw;
	float hh;
	MeshRenderer mr;
	
    bool intro;

	static SPlane(){m_Hilighted = new List<MeshRenderer>();}

	/// <summary>
	/// Centre minus half extents, with the size scaled by World.ScaleCoeff: at position (100, 50)
	/// with a 64x32 texture and coefficient (1, 1), the result is (68, 34, 64, 32).
	/// </summary>
	internal Rect GetWorldRect()
	{
		Rect r = new Rect();
		r.x= gameObject.transform.position.x - hw ;
		r.y= gameObject.transform.position.y - hh;
		r.width = 2 * hw * World.ScaleCoeff.x;
		r.height =2 * hh* World.ScaleCoeff.y;
		
		return r;
		
	}
	
	internal Rect GetScreenRect()
	{
		Rect rect = new Rect();
		
        Transform posTr = gameObject.transform.FindChild("pos");
        if(posTr == null)
        {
            posTr = gameObject.transform;   
        }
        
		Vector3 value = Camera.main.WorldToScreenPoint(posTr.position);
		rect.x = value.x - hw*World.ScaleCoeff.x;
        
        // Screen points count y from the bottom, so subtracting from Screen.height flips to a
        // top-down y; both axes are then made relative to World.BaseWindowRect.
        rect.y = Screen.height -value.y - hh*World.ScaleCoeff.y - World.BaseWindowRect.y;
		rect.x -= World.BaseWindowRect.x;
		
		rect.width = 2 * hw * World.ScaleCoeff.x;
		rect.height =2 * hh* World.ScaleCoeff.y;
		
		return rect;
	}
	
	[ExecuteInEditMode]
	void Start()
	{

        
		if(World.UsePathList)
        {
            intro = true;
        }else{
            intro = (World.GetCurrentScreenBase().ScreenID == EScreenID.intro);	
        }
		if (m_Hilighted.Count!=0)
			m_Hilighted.Clear();

		if(World.UsePathList)
		{
			m_Sprite = (Texture2D)ResourceHandler.Load(gameObject.name+"_i");
			Create();
		}else
		{
			WrapAssignDelegate asd = new WrapAssignDelegate(OnLoaded, null);
			ResourceHandler.Load(gameObject.name+"_i", asd);
        }
    }

	void  OnLoaded ( UnityEngine.Object assign, WrapAssignDelegate wd)
	{
		m_Sprite = (Texture2D)assign;
		Create();
	}
	
	string GetName()
	{
		if (m_MaterialName == string.Empty || m_MaterialName == null)
			return "hotspot_mat";
		
		return m_MaterialName;
	}
	
	[ExecuteInEditMode]
	void  Create()
	{
		if (m_Sprite == null)
			return;

		// Create a material for the plane.
		mt = ResourceHandler.CloneMaterial((Material)ResourceHandler.Load(GetName()));
		Vector3[] vertices=new Vector3[4];
		Vector3[] normals=new Vector3[4];
		Vector2[] uvs=new Vector2[4];
		int[] faces=new int[6];
		Vector2[] inv=new Vector2[4];
		inv[0]=new Vector2(0,0);
		inv[1]=new Vector2(0,1f);
		inv[2]=new Vector2(1f,0);
		inv[3]=new Vector2(1f,1f);

		Vector3 back = new Vector3(0,0,-1f);

		hw = m_Sprite.width*0.50f;
		hh = m_Sprite.height*0.50f;

		if (!Visible)
			return;

		vertices[0]=new Vector3(-hw, hh, 0);
		vertices[1]=new Vector3(-hw, -hh, 0);
		vertices[2]=new Vector3(hw, hh, 0);
		vertices[3]=new Vector3(hw, -hh, 0);

		// Two triangles, 0-3-1 and 0-2-3, cover the quad; each UV below matches its vertex's
		// corner, top-left to (0, 1).
		faces[0]=0; faces[1]=3; faces[2]=1;
		faces[3]=0; faces[4]=2; faces[5]=3;
		
		normals[0]=back;
		normals[1]=back;
		normals[2]=back;
		normals[3]=back;
		uvs[0]=inv[1];
		uvs[1]=inv[0];
		uvs[2]=inv[3];
		uvs[3]=inv[2];

		MeshFilter mf = GetComponent<MeshFilter>();
		mf.sharedMesh = new Mesh();
		mf.sharedMesh.vertices = vertices;
		mf.sharedMesh.normals = normals;
		mf.sharedMesh.uv = uvs;
		mf.sharedMesh.triangles = faces;
		
		mf.sharedMesh.RecalculateBounds();

		mr = GetComponent<MeshRenderer>();
		mt.mainTexture = m_Sprite;
		mr.sharedMaterial = mt;

		// The collider shares the render mesh only outside the intro, and only when a MeshCollider
		// is already on the object.
		if (!intro)
		{
			MeshCollider mc = gameObject.GetComponent<MeshCollider>();
			if (mc != null )
			{
				mc.sharedMesh = mf.sharedMesh;
			}
		}        
	}
	
	
 
	/// <summary>
	/// Passing false clears every highlight in the shared list, not only this plane's.
	/// </summary>
	private void HighLight(bool highlight)
	{
		if (highlight)
		{
			if (mr != null && mr.sharedMaterial != null)
			{
				mr.sharedMaterial.SetFloat("_Hot",1);
				m_Hilighted.Add(mr);
			}
		}else
		{
			ResetHighLight();
		}
	}
	
	internal void HighLight(bool highlight, MeshRenderer mr)
	{
		if (highlight)
		{
			if (mr != null && mr.sharedMaterial != null)
			{
				mr.sharedMaterial.SetFloat("_Hot",1);
				Add(mr);
			}
		}else
		{
			ResetHighLight();
		}
	}
	
	internal static void Add(MeshRenderer mr)
	{
		m_Hilighted.Add(mr);
	}
	
	internal static void ResetHighLight()
	{
		for (int q=0; q<m_Hilighted.Count; ++q)
		{
			if (m_Hilighted[q] != null && m_Hilighted[q].sharedMaterial != null)
				m_Hilighted[q].sharedMaterial.SetFloat("_Hot",0);
		}
		m_Hilighted.Clear();
	}

	internal static void Reset () {
		m_Hilighted.Clear();
	}

	void OnDestroy()
	{
		if(World.UsePathList)
		{
			return;
		}

		mr = null;
		if (mt != null)
		{
			mt.mainTexture = null;
			DestroyImmediate(mt);
		}
		mt = null;
	}

}
