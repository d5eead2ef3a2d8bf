/*
 * Sets up the swipe hint. Start points the tween from m_FromPoint to m_ToPoint, or the other way
 * round when reverse is set. A serialized tween takes precedence, and the child TweenPosition is
 * the fallback. UpdateTexture resizes the trace transform to the pixel size of a loaded texture.
 */
using UnityEngine;

public class TutorialSwipe : MonoBehaviour
{
    [SerializeField] 
    internal string TraceTextureName = "hand_trace";
    [SerializeField] 
    private bool reverse;

    private Transform TraseTransform;

    [SerializeField] 
    internal Vector3 m_FromPoint = new Vector3(-200, 0, 0);
    [SerializeField] 
    internal Vector3 m_ToPoint = new Vector3(200, 0, 0);

    [SerializeField] 
    private TweenPosition m_TweenPos;

    // Use this for initialization
    void Start () 
    {
        if( m_TweenPos == null)
        {
            m_TweenPos = GetComponentInChildren<TweenPosition>();
        }

        if(m_TweenPos!=null)
        {
            // With the default points, the swipe runs from (-200,0,0) to (200,0,0), and reverse
            // runs it from (200,0,0) to (-200,0,0).
            if (reverse)
            {
                m_TweenPos.to = m_FromPoint;
                m_TweenPos.from = m_ToPoint;
            }
            else
            {
                m_TweenPos.from = m_FromPoint;
                m_TweenPos.to = m_ToPoint;
            }
        }
    }

    void UpdateTexture( UnityEngine.Object assigned, WrapAssignDelegate wd)
    {
        // Null results are ignored, so the trace keeps its current scale.
        if (assigned != null)
        {
            Texture2D t = (Texture2D)assigned;
            if(t!=null)
            {
                // The scale equals the texture's pixel size; for example, a 64x32 texture gives a
                // scale of (64,32,1).
                Vector2 size = new Vector2(t.width, t.height);
                UpdateSize( size);
            }
        }   
    }

    void UpdateSize( Vector2 size)
    {
        TraseTransform.transform.localScale = new Vector3(size.x, size.y, 1);   
    }
}
