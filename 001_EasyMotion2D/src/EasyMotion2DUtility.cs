using UnityEngine;

public class EasyMotion2DUtility
{

    /// <summary>
    /// Ray and triangle test in the Moller and Trumbore style. t, u and v are passed by value, so
    /// the scaled results never reach the caller; only the bool is used.
    /// </summary>
    static bool IntersectTriangle(Vector3 orig, Vector3 dir ,Vector3 v0, Vector3 v1, Vector3 v2, float t, float u, float v)
    {
        #region IntersectTriangle
        // Find vectors for two edges sharing vert0       
        Vector3 edge1 = v1 - v0;
        Vector3 edge2 = v2 - v0;
 
        // Begin calculating determinant - also used to calculate U parameter        
        Vector3 pvec = Vector3.Cross(dir, edge2);
 
        // If determinant is near zero, ray lies in plane of triangle        
        float det = Vector3.Dot(edge1, pvec);
 
        Vector3 tvec;
        // Flipping tvec and det together keeps det positive, so the bound checks below need only
        // compare against det.
        if (det > 0)
        {
            tvec = orig - v0;
        }
        else
        {
            tvec = v0 - orig;
            det = -det;
        }

        // A near-zero determinant means the ray is parallel to the triangle plane, so no hit is
        // reported.
        if (det < 0.0001f)
        {
            return false;            
        }
                
        // Calculate U parameter and test bound
        u = Vector3.Dot(tvec, pvec);
        if (u < 0.0f || u > det)
        {            
            return false;
        }
                
        // Prepare to test V parameter
        Vector3 qvec = Vector3.Cross(tvec, edge1);
        
        // Calculate V parameter and test bound
        v = Vector3.Dot(dir, qvec);
        // Barycentric bounds: u and v must be non-negative and sum to at most det, which means at
        // most 1 after scaling.
        if ( (v < 0.0f ) || (u + v > det))
        {
            return false;
        }
        // Calculate t, scale parameters, ray intersects triangle
        t = Vector3.Dot(edge2, qvec);	 
                        
        // Finally, scale parameters and t to proper values
        float fInvDet = 1.0f / det;
        t *= fInvDet;
        u *= fInvDet;
        v *= fInvDet;
        #endregion
        return true;
    }

    /// <summary>
    /// Layers are searched in registry order and each quad is tested as two triangles, 0-1-2 and
    /// 0-2-3; the first visible hit wins, and 0 is returned when nothing is hit.
    /// </summary>
    public static int PickupObject(Ray ray)
    {
        foreach( int layerID in SpriteLayerRegistry.GetLayerOrder() )
        {
            SpriteLayer layer = SpriteLayerRegistry.GetLayer( layerID );
            for( int i = 0, imax = layer.size; i < imax; ++i )
            {
                SpritePrimitive prm = layer[i];
                if( prm.visible )
                { 
                    if( IntersectTriangle( ray.origin, ray.direction, prm.position[ 0 ], prm.position[ 1 ], prm.position[ 2 ], 0, 0, 0 )
                        || IntersectTriangle( ray.origin, ray.direction, prm.position[ 0 ], prm.position[ 2 ], prm.position[ 3 ], 0, 0, 0 ) )
                    {
                        return prm.ownerID;
                    } 
                }              
            }
        }

        return 0;
    }
}
