/*
 * Builds a horizontal strip mesh from named atlas sprites once the atlas has loaded. Start asks
 * ResourceHandler to load the atlas named in m_AtlasName; the callback OnAtlasIsLoaded initialises
 * it and calls Create, which fills the MeshFilter and gives the MeshRenderer the atlas material.
 * OnDestroy releases the atlas. Enable greys the material and restores a saved colour, and the
 * Tutorial methods shift the box collider's depth.
 */
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class UIPanorama : MonoBehaviour
{
    /// <summary>
    /// Set only by OnAtlasIsLoaded; Create returns early while it is null or has no sprites.
    /// </summary>
    private UIAtlas m_Atlas;
    
    [SerializeField]
    public string m_AtlasName = string.Empty;
    
    [SerializeField]
    public string[] m_Order;

    /// <summary>
    /// Collider center z saved by TutorialSet_ZOrderCollider before it is overwritten, so
    /// TutorialReset_Z can apply it again.
    /// </summary>
    int old_Z;
    bool m_Enabled = true;
    /// <summary>
    /// Material colour captured when disabling and written back when enabled again.
    /// </summary>
    Color mBackUpColor = Color.white;
    MeshRenderer mr;

    void Awake()
    {
        mr = GetComponent<MeshRenderer>();
    }
    
    void Start()
    {
        old_Z = 0;
        CheckAtlas();
    }

    private void Enable(bool enable)
    {
        m_Enabled = enable;
        if (enable)
        {
            if(mBackUpColor != Color.black)
            {
                if(mr == null || mr.material == null)
                {
                    return;
                }

                mr.material.color = mBackUpColor;
            }
        }
        else
        {
            if (mr == null || mr.material == null)
            {
                return;
            }

            // Save the current colour before greying so a later Enable(true) can restore it.
            mBackUpColor = mr.material.color;
            mr.material.color = Color.gray;
        }
    }

    void TutorialReset_Z()
    {
        // A saved depth below -15 is reset to 0 before being applied, so -20 becomes 0.
        if(old_Z < -15)
        {
            old_Z = 0;
        }

        TutorialSet_ZOrderCollider(old_Z);
    }

    void TutorialSet_ZOrderCollider(int z)
    {
        // Assumes the attached collider is a BoxCollider; the cast throws for any other collider
        // type.
        if(collider != null)
        {
            BoxCollider bc = (BoxCollider)collider;
            Vector3 pos = bc.center;
            // Record the current depth first, then apply the new one.
            old_Z = (int)pos.z;
            pos.z = z;
            bc.center = pos;
        }
    }

    void CheckAtlas()
    {
        if (!string.IsNullOrEmpty(m_AtlasName))
        {
            // OnAtlasIsLoaded is called through this delegate when the load completes.
            WrapAssignDelegate wd = new WrapAssignDelegate(OnAtlasIsLoaded, new Placeholder());
            ResourceHandler.Load(m_AtlasName, wd);
        }
    }
    
    public void OnAtlasIsLoaded(Object assign, WrapAssignDelegate wd)
    {
        if(assign != null)
        {
            m_Atlas = ((GameObject)assign).GetComponent<UIAtlas>();
            if(m_Atlas != null)
            {
                m_Atlas.Init(true);
                Create();
            }
        }
    }
    
    void OnDestroy()
    {
        if(m_Atlas != null)
        {
            m_Atlas.ReleaseAtlas();
        }

        m_Atlas = null;
    }

    private void Create()
    {
        // Unity's overloaded null check is true once the component is destroyed, which covers a
        // callback arriving after destruction.
        if(this == null)
        {
            return;
        }

        if (m_Atlas == null || m_Atlas.spriteList.Count == 0)
            return;
        
        List<Vector3> verts = new List<Vector3>();
        List<Vector3> norms = new List<Vector3>();
        List<Vector2> uvs   = new List<Vector2>();
        List<int> indices   = new List<int>();

        Vector3 left        = new Vector3(0, 0, -1f);
        
        // Quad height comes from the first sprite only: its normalised inner height times the
        // texture height, negated so quads hang downward. For example, 0.5 of a 512 texture gives
        // -256.
        Vector3 up          = new Vector3(0, - m_Atlas.spriteList[0].inner.height * m_Atlas.spriteMaterial.mainTexture.height, 0);

        int triangleIndices = 0;

        if(gameObject == null)
        {
            return;
        }

        Vector3 pos = gameObject.transform.position;
        
        // The negative buffer moves each UV edge 0.0005 inward, which keeps sampling away from
        // neighbouring sprites in the atlas.
        float buffer        = -0.0005f;
        for (int i = 0; i < m_Order.Length; i++)
        {
            UIBaseAtlas.Sprite s = m_Atlas.GetSprite(m_Order[i]);

            // Per quad, vertex 0 is top-left, 1 is below it, 2 is top-right and 3 is below that.
            verts.Add(pos);
            verts.Add(pos + up);
            // Width is the outer rect times the texture width, so 0.25 of 1024 advances pos.x by
            // 256 and quads sit edge to edge.
            pos.x += s.outer.width * m_Atlas.spriteMaterial.mainTexture.width;
            verts.Add(pos);
            verts.Add(pos + up);

            // Triangles (0,3,1) and (0,2,3) cover the quad, and the offsets shift by 4 for each
            // sprite.
            indices.Add(triangleIndices);
            indices.Add(triangleIndices + 3);
            indices.Add(triangleIndices + 1);

            indices.Add(triangleIndices);
            indices.Add(triangleIndices + 2);
            indices.Add(triangleIndices + 3);

            triangleIndices += 4;

            // All normals face -z.
            norms.Add(left);
            norms.Add(left);
            norms.Add(left);
            norms.Add(left);

            Rect rect           = s.inner;
            Vector2 topLeft     = new Vector2(rect.x - buffer, rect.y - buffer);
            Vector2 bottomLeft  = new Vector2(rect.x - buffer, rect.yMax + buffer);
            Vector2 bottomRight = new Vector2(rect.xMax + buffer, rect.yMax + buffer);
            Vector2 topRight    = new Vector2(rect.xMax + buffer, rect.y - buffer);
            
            // UV order must match vertex order: the top vertices get rect.yMax and the lower ones
            // rect.y.
            uvs.Add(bottomLeft);
            uvs.Add(topLeft);
            uvs.Add(bottomRight);
            uvs.Add(topRight);

        }

        MeshFilter mf       = GetComponent<MeshFilter>();
        // Each Create assigns a fresh mesh, which replaces any earlier one.
        mf.sharedMesh       = new Mesh();
        mf.sharedMesh.vertices    = verts.ToArray();
        mf.sharedMesh.normals     = norms.ToArray();
        mf.sharedMesh.uv    = uvs.ToArray();
        mf.sharedMesh.triangles   = indices.ToArray();
        
        
        mr = GetComponent<MeshRenderer>();
        mr.sharedMaterial = m_Atlas.spriteMaterial;

        World.SetTransitionVisible(false);
    }
}
