/*
 * Builds the same centred, texture-sized quad as SPlane for intro objects, loading the texture
 * named after the object plus "_i" and drawing it with a new material made from the "introsh"
 * shader. intro is always true here, so Create never assigns a MeshCollider. Highlighting works as
 * in SPlane but through a separate static list, so ResetHighLight here leaves SPlane highlights
 * alone.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof (MeshRenderer))]
[RequireComponent(typeof (MeshFilter))]
[ExecuteInEditMode]


internal class SPlaneIntro:MonoBehaviour
{
	Material mt;
	internal Texture2D m_Sprite;
	public string m_MaterialName = string.Empty;
	public bool Visible = true;

	/// <summary>
	/// Separate from SPlane's list, so each class resets only the renderers it recorded.
	/// </summary>
	private static List<MeshRenderer> m_Hilighted; 
	float hw;
	float hh;
	MeshRenderer mr;
    
    bool intro;

	static SPlaneIntro(){
        m_Hilighted = new List<MeshRenderer>();
    }
	
	[ExecuteInEditMode]
	void Start()
	{
		intro = true;
		
		if (m_Hilighted.Count!=0)
			m_Hilighted.Clear();
        
        if(World.UsePathList)
        {
            m_Sprite = (Texture2D)ResourceHandler.Load(gameObject.name+"_i");
            Create();
        }else{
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
		// A destroyed component compares equal to null in Unity, so a load callback arriving after
		// the object is gone stops here.
		if(this == null)
			return;
		
		if (m_Sprite == null)
			return;
		
		// A fresh material per object, so setting its texture affects no other plane.
		mt = new Material(Shader.Find("introsh"));
        mt.name = "introsh";
		Vector3[] vertices=new Vector3[4];
		Vector3[] normals=new Vector3[4];
		Vector2[] uvs=new Vector2[4];
		int[] faces=new int[6];
		Vector2[] inv=new Vector2[4];
		inv[0]=new Vector2(0,0);
		inv[1]=new Vector2(0,1);
		inv[2]=new Vector2(1,0);
		inv[3]=new Vector2(1,1);

		Vector3 back = new Vector3(0,0,-1);
		
		// Example: a 300x120 texture gives hw 150 and hh 60, so the quad spans -150..150 by
		// -60..60 in local units.
		hw = m_Sprite.width/2.0f;
		hh = m_Sprite.height/2.0f;
		
		if (!Visible)
			return;
		
		vertices[0]=new Vector3(-hw, hh, 0);
		vertices[1]=new Vector3(-hw, -hh, 0);
		vertices[2]=new Vector3(hw, hh, 0);
		vertices[3]=new Vector3(hw, -hh, 0);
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
		if (!intro)
		{
			MeshCollider mc = gameObject.GetComponent<MeshCollider>();
			if (mc !=null)
			{
				mc.sharedMesh = mf.sharedMesh;
			}
		}
	}

	private void HighLight(bool highlight)
	{
		if (highlight)
		{
			mr.sharedMaterial.SetFloat("_Hot",1);
			m_Hilighted.Add(mr);
		}else
		{
			ResetHighLight();
		}
	}
	
	internal void HighLight(bool highlight, MeshRenderer mr)
	{
		if (highlight)
		{
			mr.sharedMaterial.SetFloat("_Hot",1);
			Add(mr);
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
			m_Hilighted[q].sharedMaterial.SetFloat("_Hot",0);
		}
		m_Hilighted.Clear();
	}

	/// <summary>
	/// Forgets the recorded renderers without clearing their "_Hot" value.
	/// </summary>
	internal static void Reset () {
		m_Hilighted.Clear();
	}
    
	void OnDestroy() 
	{
        // With World.UsePathList the material is left alive; otherwise the texture is detached
        // before the material this object created is destroyed.
        if(World.UsePathList)
        {
            return;   
        }
            
		mr = null; 
        
        if(mt != null)
        {
            mt.mainTexture = null;
        }
		DestroyImmediate(mt); 
		mt = null;
	}

}
