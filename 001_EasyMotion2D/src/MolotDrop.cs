/*
 * Moves an object through its parent's local space along a unit direction, bouncing off tagged
 * colliders and knocking loose the minerals it touches. Each Update first checks mineral overlaps,
 * then casts a short ray ahead and, on a hit, picks a new direction by tag before stepping
 * forward. Bounce lets other code reflect the direction about a given normal.
 */
using UnityEngine;

public class MolotDrop : MonoBehaviour
{
    [SerializeField] private Transform m_StarHit;
    private Vector3 m_StartPosition;
    private Vector3 m_Direction;
    /// <summary>
    /// Starts heading straight down until a bounce changes it.
    /// </summary>
    public MolotDrop()
    {
        m_StartPosition = Vector3.zero;
        m_Direction = Vector3.down;
    }
    private void Start()
    {
        m_StartPosition = transform.localPosition;
    }
    internal void Bounce(float x_delta, Vector3 norm, float force)
    {
        m_Direction = Vector3.Reflect(m_Direction, norm.normalized).normalized;
    }
    private void CheckMineralHits()
    {
        // A 0.08 radius sphere finds touching colliders; a mineral is handled only while its
        // collider is not a trigger, and switching it to trigger makes each mineral count once.
        Collider[] colliders = Physics.OverlapSphere(transform.position, 0.08f);
        if (colliders != null)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                if (colliders[i] != null)
                {
                    if (colliders[i].gameObject != null)
                    {
                        if (colliders[i].gameObject.tag == "mineral")
                        {
                            if (!colliders[i].isTrigger)
                            {
                                colliders[i].isTrigger = true;
                                colliders[i].gameObject.SendMessage("Move");
                                // The star hit effect goes under the same parent at this object's
                                // local position with unit scale.
                                Transform starHit = Instantiate(m_StarHit) as Transform;
                                starHit.parent = transform.parent;
                                starHit.localPosition = transform.localPosition;
                                starHit.localScale = Vector3.one;
                            }
                        }
                    }
                }
            }
        }
    }
    private void Update()
    {
        CheckMineralHits();
        Move();
    }
    private void Move()
    {
        RaycastHit hit;
        // Looks 0.1 units ahead; with no hit the direction is kept.
        if (Physics.Raycast(transform.position, m_Direction, out hit, 0.1f))
        {
            if (hit.collider != null)
            {
                if (hit.collider.gameObject != null)
                {
                    // A random x offset of 0 to 0.5 is added before each reflection; a collider
                    // with none of the tags below leaves the new direction straight up.
                    Vector3 jitter = new Vector3(UnityEngine.Random.Range(0f, 0.5f), 0f, 0f);
                    Vector3 newDirection = Vector3.up;
                    if (hit.collider.gameObject.tag == "wall_t")
                    {
                        newDirection = Vector3.Reflect(m_Direction + jitter, Vector3.down);
                    }
                    if (hit.collider.gameObject.tag == "wall_b")
                    {
                        // Example: direction (0,-1,0) with jitter 0.2 becomes (0.2,-1,0), reflects
                        // about up to (0.2,1,0) and normalizes to about (0.196,0.981,0).
                        newDirection = Vector3.Reflect(m_Direction + jitter, Vector3.up);
                    }
                    if (hit.collider.gameObject.tag == "wall_l")
                    {
                        newDirection = Vector3.Reflect(m_Direction + jitter, Vector3.right);
                    }
                    if (hit.collider.gameObject.tag == "wall_r")
                    {
                        newDirection = Vector3.Reflect(m_Direction + jitter, Vector3.left);
                    }
                    if (hit.collider.gameObject.tag == "border")
                    {
                        newDirection = Vector3.Reflect(m_Direction + jitter, Vector3.up);
                    }
                    if (hit.collider.gameObject.tag == "mineral")
                    {
                        newDirection = Vector3.Reflect(m_Direction + jitter, Vector3.down);
                    }
                    m_Direction = newDirection.normalized;
                }
            }
        }
        // Scaling by Time.deltaTime makes the speed 200 local units per second at any frame rate.
        transform.localPosition += m_Direction * 200 * Time.deltaTime;
    }
}
