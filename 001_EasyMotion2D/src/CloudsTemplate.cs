/*
 * Shows a cloud on this object's mesh, also in the editor, using the texture named by
 * cloudstextname[index]. After the texture loads, it records the texture size in size.
 */
using System;
using System.IO;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
partial class CloudsTemplate : MonoBehaviour
{
    public String[] cloudstextname;
    private Plate m_splaneEx;

    MeshRenderer mr;
    MeshFilter mf;

    public int index;

    // Size of the cloud's texture, once loaded.
    public Vector2 size;

    void Start()
    {
        mf = (MeshFilter)gameObject.GetComponent(typeof(MeshFilter));
        mr = (MeshRenderer)gameObject.GetComponent(typeof(MeshRenderer));
        // Plate loads the texture into the mesh's renderer and calls OnLoadTextr when done; until
        // then size keeps its serialized value.
        Plate.Create(out m_splaneEx, cloudstextname[index], mf, mr, null, OnLoadTextr);
    }

    /// <summary>
    /// size takes the size of the loaded texture.
    /// </summary>
    void OnLoadTextr(object sender, System.EventArgs e)
    {
        if (sender != null)
        {
            Plate se = (Plate)sender;
            size.x = se.Texture.width;
            size.y = se.Texture.height;
        }
    }
}
