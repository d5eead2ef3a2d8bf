/*
 * Flies an arrow along a projectile path in local coordinates. Launch records the start point, aim
 * angle and speed, then predicts which target in targets the path crosses. Update moves and
 * rotates the arrow each frame while m_fair is set. The flight stops at the predicted hit point or
 * at the land height, and leaving the play area reports a miss to gameHandler. Update and
 * CheckPointTrajectoryAndTarget share one motion formula, so a change to one must be mirrored in
 * the other.
 */
using UnityEngine;

public partial class FairBowArrowHandler : MonoBehaviour
{
    float m_angleAim;
    float m_speedAim;
    
    public float gravity = 12f;
    // Wind: the horizontal acceleration of the arrow in flight, given by the game at launch.
    internal Vector2 m_ac = Vector2.zero;
    internal Vector2 Wind { get { return m_ac; } set { m_ac = value; } }
    
    /// <summary>
    /// Flight time since Launch, advanced at 7 units per real second.
    /// </summary>
    float t;

    /// <summary>
    /// True while the arrow is in flight; Update does nothing while it is false.
    /// </summary>
    bool m_fair;

    Vector3 m_startPos;

    /// <summary>
    /// Position from the previous frame, used to get the flight direction for the rotation.
    /// </summary>
    Vector3 m_prewPosition = Vector3.zero;

    public FairBowTargetHandler target;
    public UIFilledSprite sprite;
    public FairGameBowHandler gameHandler;
    public FairBowTargetHandler[] targets;
    public FairBowTargetHandler land;
    float m_scale;
    HitInfo m_targetHit;
    internal ArrowDirection direction;


    void Start() { }


    void Update() 
    {
        if ( m_fair )
        {
            t += Time.deltaTime * 7f;
            
            float _angle = m_angleAim * Mathf.Deg2Rad;
            float _cosA = Mathf.Cos( _angle );
            float _sinA = Mathf.Sin( _angle );
            
            // Horizontal speed is m_speedAim times 1.8 with the wind acceleration added; vertical
            // speed uses the same scale with gravity subtracted. With angle 0, speed 10 and no
            // wind, at t = 2 the arrow is 36 right of the start and 24 below it.
            float x = m_speedAim * 1.8f * _cosA * t + m_ac.x * t * t / 2f;
            float y = m_speedAim * 1.8f * _sinA * t - gravity * t * t / 2f;
            
            Vector3 pos = m_startPos + new Vector3( x, y, m_startPos.z );
            
            transform.localPosition = pos;
            
            // Moving right, the tilt is the angle between down and the heading, minus 90. A
            // heading up-right at 45 degrees gives 135 − 90 = 45. Moving left, the tilt is the
            // angle to right minus 180.
            float angle = 0;
            if ( pos.x > m_prewPosition.x )
            {
                angle = Vector3.Angle( Vector3.down, ( pos - m_prewPosition ).normalized ) - 90;
                direction = ArrowDirection.forward;
            }
            else
            {
                angle = Vector3.Angle( Vector3.right, ( m_prewPosition - pos ).normalized ) - 180;
                direction = ArrowDirection.back;
            }
            
            TransformTools.LocalRotateZ( transform, angle );
            m_prewPosition = pos;
            
            // Inside a non-main target's bounds and past the point 12 units left of its x,
            // fillAmount shrinks by the overshoot divided by the sprite's y scale. For example, 10
            // units past with a y scale of 40 gives 0.75.
            if ( transform.localPosition.x > target.transform.localPosition.x - 12f 
                && target.bounds.Contains( transform.position ) && ! target.isMainTarget )
            {
                float difX = transform.localPosition.x - ( target.transform.localPosition.x - 12f );
                sprite.fillAmount = 1 - ( difX / sprite.transform.localScale.y );
            }

            // The hit point predicted at launch ends the flight once the arrow's x reaches it, and
            // the target keeps a reference to this arrow.
            if ( m_targetHit != null )
            {
                if ( transform.localPosition.x >= m_targetHit.hitPos.x )
                {
                    Stop();

                    m_targetHit.target.arrow = this;

                    if ( m_targetHit.target.isMainTarget )
                    {
                        transform.localPosition = m_targetHit.hitPos;
                        m_targetHit.target.OnArrowHit( transform );
                    }
                    else
                    {
                        m_targetHit.target.PlayLooseEffect();
                    }

                    return;
                }
            }

            // Falling to the land object's height stops the arrow and plays land's miss effect.
            if ( transform.localPosition.y <= land.transform.localPosition.y )
            {
                Stop();

                land.arrow = this;

                land.PlayLooseEffect();
            }
            
            // Beyond ±500 in x or below -240 in y, the flight ends and a miss is reported.
            if ( transform.localPosition.x > 500 || transform.localPosition.x < -500 || transform.localPosition.y < -240 )
            {
                m_fair = false;
                gameHandler.OnArrowMissed();
            }
        }
    }


    internal void Launch( float _angle, float _speed )
    {
        GetComponent< BoxCollider >().isTrigger = true;
        InitScale();
        
        m_startPos = transform.localPosition;
        m_prewPosition = m_startPos;
        m_angleAim = _angle;
        m_speedAim = _speed;
        m_fair = true;
        t = 0f;

        m_targetHit = null;

        // Targets are checked in array order, and the first one the path meets becomes the hit, so
        // an earlier entry wins when two overlap.
        foreach ( var _target in targets )
        {
            if ( CheckPointTrajectoryAndTarget( _target ) )
            {
                break;
            }
        }
    }
    
    
    /// <summary>
    /// Predicts whether the flight path meets a target. It solves for the time the arrow reaches
    /// the left edge of the target's scaled box collider and computes the arrow's height at that
    /// time. A hit counts when that height lies within half the box height of the box centre. The
    /// +400 and +240 offsets are added to both points, so the differences between them are
    /// unchanged.
    /// </summary>
    bool CheckPointTrajectoryAndTarget( FairBowTargetHandler _target )
    {
        Vector3 location = new Vector3( _target.transform.localPosition.x + 400, _target.transform.localPosition.y + 240, _target.transform.localPosition.z );
        Vector3 P = new Vector3( transform.localPosition.x + 400, transform.localPosition.y + 240, transform.localPosition.z );
        
        Vector3 boxLocalScale = ( (BoxCollider)_target.transform.collider ).size;
        boxLocalScale.x *= _target.transform.localScale.x;
        boxLocalScale.y *= _target.transform.localScale.y;
        float boxHeigth = boxLocalScale.y * 0.5f;

        Vector3 locationDif = ( (BoxCollider)_target.transform.collider ).center;
        locationDif.x *= _target.transform.localScale.x;
        locationDif.y *= _target.transform.localScale.y;
        
        float _angle = m_angleAim * Mathf.Deg2Rad;

        float x = ( location + locationDif ).x - ( boxLocalScale.x * 0.5f );
        x -= P.x;

        float y = ( location + locationDif ).y;

        // x = a·t² + b·t, so a root of a·t² + b·t − x = 0 is the time the arrow reaches the edge;
        // t2 is the root used.
        float a = m_ac.x * 0.5f;
        float b = m_speedAim * 1.8f * Mathf.Cos( _angle );
        float c = -x;
        float t1 = (-b - Mathf.Sqrt( ( b * b ) - ( 4 * a * c ) )) / (2 * a);
        float t2 = (- b + Mathf.Sqrt( ( b * b ) - ( 4 * a * c ) )) / (2 * a);

        // With no wind the quadratic divides by zero, so t2 is set to x over the horizontal speed
        // instead. Speed 10 at angle 0 with x = 90 gives t2 = 5, by which time the arrow has
        // dropped 12·25/2 = 150.
        if ( m_ac.x == 0 )
        {
            t2 = x / ( m_speedAim * 1.8f * Mathf.Cos( _angle ) );
        }

        // An infinite time, for example from zero horizontal speed, counts as no hit.
        if( float.IsInfinity( t2 ) ) 
		{
			Debug.LogWarning( "IsInfinity" );
			return false;
        }

        float finy = ( m_speedAim * 1.8f * Mathf.Sin( _angle ) * t2 - gravity * t2 * t2 / 2f );

        finy = P.y + finy;

        float tol = Mathf.Abs( finy - y );
        if ( tol <= boxHeigth )
        {
            m_targetHit = new HitInfo();
            m_targetHit.target = _target;
            // The offsets are removed again so the stored hit point is in the same local
            // coordinates that Update compares against.
            m_targetHit.hitPos = new Vector3( ( P.x + x ) - 400, finy - 240, transform.localPosition.z );

            return true;
        }

        return false;
    }
    
    
    internal void Stop()
    {
        m_fair = false;
    }
    
    
    /// <summary>
    /// m_scale keeps the larger of the sprite's x and y scales.
    /// </summary>
    void InitScale()
    {
        m_scale = sprite.transform.localScale.x > sprite.transform.localScale.y ? sprite.transform.localScale.x : sprite.transform.localScale.y;
    }
 
 
    /// <summary>
    /// Target and local hit point predicted at launch.
    /// </summary>
    class HitInfo
    {
        public FairBowTargetHandler target;
        public Vector3 hitPos;

        public HitInfo()
        {
            hitPos = Vector3.zero;
        }
    }

    internal enum ArrowDirection
    {
        forward,
        back
    }
}
