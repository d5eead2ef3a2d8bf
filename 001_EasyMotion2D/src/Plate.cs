/*
 * Builds a textured quad for a mesh. The public Create bundles the renderer, filter, collider and
 * callback into a MeshHolder and starts loading the texture with that holder's callback. When
 * World.UseResources is off, it builds the mesh at once. The build sizes the quad in texture
 * pixels, centres it on the origin, gives it a material made from the shared hotspot material and
 * raises evnt with the plate as sender.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class Plate
{
    /// <summary>
    /// Loaded from "hotspot_mat" on the first build and kept for all plates. Each plate gets its
    /// own material through ResourceHandler.CloneMaterial.
    /// </summary>
    private static Material hotspotMaterial;

    private Material material;

    internal Texture2D Texture;

    private static List<MeshRenderer> renderers;

    /// <summary>
    /// Half the texture's pixel size, set during the build. A 256x128 texture gives 128 and 64.
    /// </summary>
    private float halfWidth;

    private float halfHeight;

    private MeshRenderer meshRenderer;

    static Plate()
    {
        Plate.hotspotMaterial = null;
        Plate.renderers = new List<MeshRenderer>();
    }

    internal static void Create(out Plate rez, string name, MeshFilter mf, MeshRenderer _mr, MeshCollider mc, EventHandler evnt)
    {
        // The static renderers list is emptied on every Create.
        if (Plate.renderers.Count != 0)
        {
            Plate.renderers.Clear();
        }
        rez = new Plate();
        rez.meshRenderer = _mr;
        MeshHolder holder = new MeshHolder();
        holder.meshRenderer = _mr;
        holder.meshFilter = mf;
        holder.meshCollider = mc;
        holder.parentPlate = rez;
        holder.evnt = evnt;
        WrapAssignDelegate wrapAssignDelegate = new WrapAssignDelegate(new AssignDelegate(holder.OnTextureLoaded), holder);
        // Texture is taken from the return value of Load. The build below reads its width and
        // height, so the texture must be available by the time the build runs.
        holder.parentPlate.Texture = (Texture2D)ResourceHandler.Load(name, wrapAssignDelegate, true);
        if (!World.UseResources)
        {
            Plate.Create(holder);
        }
    }

    internal static void Create(MeshHolder wc)
    {
        if (Plate.hotspotMaterial == null)
        {
            Plate.hotspotMaterial = (Material)ResourceHandler.Load("hotspot_mat");
        }
        wc.parentPlate.material = ResourceHandler.CloneMaterial(Plate.hotspotMaterial);
        // Placeholder contents; every element is overwritten below.
        Vector3[] vertices = new Vector3[] { new Vector3(), new Vector3(), new Vector3(), new Vector3() };
        Vector3[] normals = new Vector3[] { new Vector3(), new Vector3(), new Vector3(), new Vector3() };
        Vector2[] uvs = new Vector2[] { new Vector2(), new Vector2(), new Vector2(), new Vector2() };
        int[] triangles = new int[] { 1, 1, 1, 1, 1, 1 };
        Vector2[] corners = new Vector2[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 0f), new Vector2(1f, 1f) };
        Vector3 normal = new Vector3(0f, 0f, -1f);
        wc.parentPlate.halfWidth = (float)wc.parentPlate.Texture.width / 2f;
        wc.parentPlate.halfHeight = (float)wc.parentPlate.Texture.height / 2f;
        // The vertices are laid out as 0 top-left, 1 bottom-left, 2 top-right and 3 bottom-right.
        // A 256x128 texture gives (-128,64), (-128,-64), (128,64) and (128,-64).
        vertices[0] = new Vector3(-wc.parentPlate.halfWidth, wc.parentPlate.halfHeight, 0f);
        vertices[1] = new Vector3(-wc.parentPlate.halfWidth, -wc.parentPlate.halfHeight, 0f);
        vertices[2] = new Vector3(wc.parentPlate.halfWidth, wc.parentPlate.halfHeight, 0f);
        vertices[3] = new Vector3(wc.parentPlate.halfWidth, -wc.parentPlate.halfHeight, 0f);
        // Triangles (0,3,1) and (0,2,3) cover the quad. Both are wound clockwise as seen from -z,
        // the side the normals face.
        triangles[0] = 0;
        triangles[1] = 3;
        triangles[2] = 1;
        triangles[3] = 0;
        triangles[4] = 2;
        triangles[5] = 3;
        normals[0] = normal;
        normals[1] = normal;
        normals[2] = normal;
        normals[3] = normal;
        // Each vertex gets its matching texture corner, for example top-left gets (0,1), so the
        // texture shows upright and unmirrored.
        uvs[0] = corners[1];
        uvs[1] = corners[0];
        uvs[2] = corners[3];
        uvs[3] = corners[2];
        // Without a MeshFilter the build stops here. The half sizes and the material are already
        // set, but the mesh, the renderer's material, the collider and the callback are all
        // skipped.
        if (wc.meshFilter == null)
        {
            return;
        }
        // A new Mesh is made on each build.
        wc.meshFilter.sharedMesh = new Mesh();
        wc.meshFilter.sharedMesh.vertices = vertices;
        wc.meshFilter.sharedMesh.normals = normals;
        wc.meshFilter.sharedMesh.uv = uvs;
        wc.meshFilter.sharedMesh.triangles = triangles;
        wc.meshFilter.sharedMesh.RecalculateBounds();
        wc.parentPlate.material.mainTexture = wc.parentPlate.Texture;
        wc.parentPlate.meshRenderer.sharedMaterial = wc.parentPlate.material;
        if (wc.meshCollider != null)
        {
            // The collider shares the same mesh, so clicks hit exactly the visible quad.
            wc.meshCollider.sharedMesh = wc.meshFilter.sharedMesh;
        }
        if (wc.evnt != null)
        {
            wc.evnt(wc.parentPlate, null);
        }
    }

    internal Vector3 GetOffsetPosition(Vector3 pos)
    {
        if (this.Texture != null)
        {
            // The point is moved right by halfWidth and down by halfHeight, so a quad centred on
            // the result has its top-left corner at pos. For example, (10,20,5) with a 256x128
            // texture gives (138,-44,5). With no texture the result is the zero vector.
            return new Vector3(pos.x + this.halfWidth, pos.y - this.halfHeight, pos.z);
        }
        return Vector3.zero;
    }

    internal static void Reset()
    {
        Plate.renderers.Clear();
    }

    internal void Delete()
    {
        if (this.Texture != null)
        {
            Resources.UnloadAsset(this.Texture);
        }
    }
}
