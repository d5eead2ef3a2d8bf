/*
 * Builds a flat mesh covering a unit square except for a rectangular hole set by maskRect,
 * textured with an atlas sprite. CreatePlane makes an outer ring of four corners and an inner ring
 * at the hole, joins them with eight triangles and maps the inner ring's UVs to the matching spot
 * on the sprite so the texture is not stretched. Awake builds the mesh once and Update rebuilds it
 * when maskRect changes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 中间挖出方形孔的网格遮罩
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public class UIMeshMaskCutIn : MonoBehaviour
{

    private MeshRenderer mr;
    private MeshFilter mf;

    private Vector3[] m_vertices;
    private int[] m_faces;

    /// <summary>
    /// x and y give the hole's left and top edges and height runs downward; values are scaled by
    /// 0.001 into the square's -0.5..0.5 space.
    /// </summary>
    public Rect maskRect = new Rect(-50, 50, 100, 100);
    /// <summary>
    /// Starts as a zero Rect, so the first Update rebuilds the mesh once more unless maskRect is
    /// also zero.
    /// </summary>
    private Rect _maskRect = new Rect();

    public UIBaseAtlas atlas;
    public string spriteName = string.Empty;
    public Color color = Color.white;


    //身上挖孔 = 白色顶点 + 中间黑色顶点方形洞
    private void Awake()
    {
        mr = GetComponent<MeshRenderer>();
        mf = GetComponent<MeshFilter>();

        CreatePlane();
    }

    private void CreatePlane()
    {
        float z = transform.localPosition.z;

        //顶点
        List<Vector3> vertices = new List<Vector3>();
        //白色顶点
        vertices.Add(new Vector3(-0.5f, -0.5f, 0));
        vertices.Add(new Vector3(-0.5f, 0.5f, 0));
        vertices.Add(new Vector3(0.5f, 0.5f, 0));
        vertices.Add(new Vector3(0.5f, -0.5f, 0));
        //黑色顶点
        vertices.Add(new Vector3(maskRect.x * 0.001f, maskRect.y * 0.001f - maskRect.height * 0.001f, z));
        vertices.Add(new Vector3(maskRect.x * 0.001f, maskRect.y * 0.001f, z));
        vertices.Add(new Vector3(maskRect.xMax * 0.001f, maskRect.y * 0.001f, z));
        vertices.Add(new Vector3(maskRect.xMax * 0.001f, maskRect.y * 0.001f - maskRect.height * 0.001f, z));

        //建立三角形
        List<int> faces = new List<int>();
        // Two triangles per side strip (left, top, right, bottom) join the rings; no triangle
        // spans vertices 4 to 7 alone, which leaves the hole open.
        AddFace(0, 1, 5, ref faces);
        AddFace(0, 5, 4, ref faces);
        AddFace(1, 2, 5, ref faces);
        AddFace(5, 2, 6, ref faces);
        AddFace(6, 2, 7, ref faces);
        AddFace(7, 2, 3, ref faces);
        AddFace(0, 4, 7, ref faces);
        AddFace(0, 7, 3, ref faces);

        //贴图uv设置                   
        UIBaseAtlas.Sprite bg = atlas.GetSprite(spriteName);
        Rect texcoord = (atlas.coordinates == UIBaseAtlas.Coordinates.Pixels) ? NGUIMath.ConvertToTexCoords(bg.inner, atlas.texture.width, atlas.texture.height) : bg.inner;

        //表面UV
        List<Vector2> uvs = new List<Vector2>();
        //左下
        uvs.Add(new Vector2(texcoord.xMin, texcoord.yMin));
        //左上  
        uvs.Add(new Vector2(texcoord.xMin, texcoord.yMax));
        //右上
        uvs.Add(new Vector2(texcoord.xMax, texcoord.yMax));
        //右下
        uvs.Add(new Vector2(texcoord.xMax, texcoord.yMin));

        Rect scaleRect = new Rect();
        scaleRect.x = maskRect.x * 0.001f;
        scaleRect.y = maskRect.y * 0.001f;
        scaleRect.width = maskRect.width * 0.001f;
        scaleRect.height = maskRect.height * 0.001f;

        Rect node = new Rect();
        // Hole position as a fraction of the square times the sprite's UV size; with the default
        // maskRect and a 0..1 sprite this gives x 0.45..0.55 and y 0.45..0.55.
        node.xMin = (0.5f + scaleRect.x) * (texcoord.xMax - texcoord.xMin);
        node.xMax = node.xMin + scaleRect.width * (texcoord.xMax - texcoord.xMin);
        node.yMin = (0.5f + scaleRect.y - scaleRect.height) * (texcoord.yMax - texcoord.yMin);
        node.yMax = (0.5f + scaleRect.y) * (texcoord.yMax - texcoord.yMin);

        //黑色
        uvs.Add(new Vector2(texcoord.xMin + node.xMin, texcoord.yMin + node.yMin));
        uvs.Add(new Vector2(texcoord.xMin + node.xMin, texcoord.yMin + node.yMax));
        uvs.Add(new Vector2(texcoord.xMin + node.xMax, texcoord.yMin + node.yMax));
        uvs.Add(new Vector2(texcoord.xMin + node.xMax, texcoord.yMin + node.yMin));

        //顶点颜色      
        List<Color> m_colors = new List<Color>();
        vertices.ForEach((v) =>
        {
            m_colors.Add(color);
        });

        //实例一个mesh
        mf.sharedMesh = new Mesh();
        mf.sharedMesh.vertices = vertices.ToArray();
        mf.sharedMesh.triangles = faces.ToArray();
        mf.sharedMesh.uv = uvs.ToArray();
        mf.sharedMesh.colors = m_colors.ToArray();
        mr.sharedMaterial = atlas.spriteMaterial;
        mf.sharedMesh.RecalculateBounds();
    }

    //顺时针建立一个三角形
    private void AddFace(int a, int b, int c, ref List<int> list)
    {
        list.Add(a);
        list.Add(b);
        list.Add(c);
    }

    private void Update()
    {
        // Only maskRect is watched; changes to atlas, spriteName or color show at the next
        // rebuild.
        if (maskRect != _maskRect)
        {
            _maskRect = maskRect;
            CreatePlane();
        }
    }
}
