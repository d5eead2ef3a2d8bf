/*
 * Controls one archery target. It caches its collider area and turns an arrow hit into a score
 * band for gameHandler. It then tweens to a random spot between topLeft and bottomRight and
 * re-enables input when that move ends. Tween callbacks named by string drive the score popup, the
 * arrow fade (which then asks gameHandler to reload) and the miss sequence. CalculateMainArea must
 * run again after each move, because bounds and colliderCenter describe the old position until
 * then.
 */
using UnityEngine;


public partial class FairBowTargetHandler : MonoBehaviour
{
    public FairGameBowHandler gameHandler;
    public UILabel scoreLabel;
    public BoxCollider boxCollider;
    public Transform chain;
    Vector3 scalePartOne;
    /// <summary>
    /// World-space x/y rectangle of the collider, which the arrow tests against its world position.
    /// </summary>
    internal Rect bounds;
    /// <summary>
    /// Collider centre in local coordinates, used to pick the score band of a hit.
    /// </summary>
    internal Vector3 colliderCenter = Vector3.zero;
    internal Vector3 targetPosition = Vector3.zero;
    internal float moveDuration = 0f;

    public bool isMainTarget = false;
    // Corners of the area the target moves in after a hit (local coordinates).
    public Vector2 topLeft;
    public Vector2 bottomRight;

    public UISprite targetSprite;
    public UISprite targetSprite1;
    internal FairBowArrowHandler arrow;
    Vector3 scoreLabelOriginalPos = Vector3.zero;
    float hitPosY;


    void Start()
    {
        boxCollider = transform.GetComponent<BoxCollider>();
        if ( scoreLabel != null )
        {
            scoreLabelOriginalPos = scoreLabel.transform.localPosition;
        }

        if ( scoreLabel != null )
        {
            scoreLabel.enabled = false;
        }
        
        CalculateMainArea();
    }


    void CalculateMainArea()
    {
        colliderCenter = transform.localPosition + boxCollider.center;
        bounds = new Rect( boxCollider.bounds.min.x, boxCollider.bounds.min.y, boxCollider.bounds.size.x, boxCollider.bounds.size.y );
    }



    internal void OnArrowHit( Transform other )
    {
        #region CALCULATE BONUS SCORES
        hitPosY = other.localPosition.y;
        // Bands come from the vertical distance to the collider centre: up to 9 passes 1, up to 30
        // passes 2, up to 60 passes 3, and beyond 60 nothing is passed. For example, a centre at
        // 100 hit at 120 gives 20, so 2.
        float difYArroAndTarget = Mathf.Abs( colliderCenter.y - hitPosY );

        // The move starts before the score is reported, so the target is already moving when
        // gameHandler reacts.
        MoveTarget();
        
        if ( difYArroAndTarget <= 9f )
        {
            gameHandler.OnArrowHit( 1 );
        }
        else if ( difYArroAndTarget <= 30f )
        {
            gameHandler.OnArrowHit( 2 );
        }
        else if ( difYArroAndTarget <= 60f )
        {
            gameHandler.OnArrowHit( 3 );
        }
        #endregion
        
        #region CHANGE ARROW PARENT
        // The arrow's collider stops being a trigger, and the arrow becomes a child of
        // targetSprite so it moves and rotates with the target.
        other.GetComponent< BoxCollider >().isTrigger = false;

        other.transform.parent = targetSprite.transform;

        scalePartOne.y = 1f;
        scalePartOne.x = transform.position.x;
        scalePartOne.z = 0;
        #endregion
    }


    /// <summary>
    /// Places the label 15 units above the hit height, relative to the target, and shows "+score".
    /// It then starts three tweens: 1.6 s on the target ending in OnEndTween, a 1.5 s label fade
    /// through SetAlfaToLabel, and a 1 s arrow fade through SetAlfaToArrow ending in
    /// OnEndTweenArrow. arrow must already be set.
    /// </summary>
    internal void ShowScore( int _score )
    {
        TweenValue tween = TweenValue.Begin( gameObject, 1.6f, 6 );
        tween.from = 0;
        tween.method = UITweener.Method.EaseOut;

        tween.target = transform;
        tween.eventReceiver = gameObject;
        tween.callWhenFinished = "OnEndTween";

        Vector3 pos = scoreLabelOriginalPos;
        scoreLabel.color = Color.white;
        pos.y = hitPosY - transform.localPosition.y + 15f;

        scoreLabel.transform.localPosition = pos;
        scoreLabel.text = "+" + _score.ToString();
        scoreLabel.enabled = true;

        TweenValue tSc = TweenValue.Begin( scoreLabel.gameObject, 1.5f, 1 );
        tSc.from = 0;
        tSc.method = UITweener.Method.EaseIn;

        tSc.target = transform;
        tSc.eventReceiver = gameObject;
        tSc.customFunction = "SetAlfaToLabel";

        TweenValue tArrow = TweenValue.Begin( arrow.gameObject, 1f, 1 );
        tArrow.from = 0;
        tArrow.method = UITweener.Method.EaseIn;

        tArrow.target = transform;
        tArrow.eventReceiver = gameObject;
        tArrow.customFunction = "SetAlfaToArrow";
        tArrow.callWhenFinished = "OnEndTweenArrow";
    }
    /// <summary>
    /// Fades the label as val nears 1 and shifts it left and up by 1 − val on each call, so the
    /// drift adds up frame by frame.
    /// </summary>
    void SetAlfaToLabel( float val )
    {
        scoreLabel.alpha = 1- val;
        
        Vector3 pos = scoreLabel.transform.localPosition;       
        pos.x -= 1 - val;
        pos.y += 1 - val;
        
        scoreLabel.transform.localPosition = pos;
    }
    void SetAlfaToArrow( float val )
    {
        arrow.sprite.alpha = 1 - val;
    }
    
    
    /// <summary>
    /// Tilts both sprites by a value that rises to 3 and falls back: val 2 gives 2, val 4 gives 2,
    /// val 6 gives 0.
    /// </summary>
    void SetValue( float val )
    {
        TransformTools.LocalRotateZ( targetSprite.transform, val < 3 ? val : 6 - val );
        TransformTools.LocalRotateZ( targetSprite1.transform, val < 3 ? val : 6 - val );
    }
    
    
    /// <summary>
    /// Resets both sprite tilts and hides the score label.
    /// </summary>
    void OnEndTween()
    {
        TransformTools.LocalRotateZ( targetSprite.transform, 0 );
        TransformTools.LocalRotateZ( targetSprite1.transform, 0 );

        scoreLabel.enabled = false;
    }
    
    
    void OnEndTweenArrow()
    {
        gameHandler.ReloadArrow();
    }



    /// <summary>
    /// The tween from 0 to 10 over one second only delays OnEndTweenLoose, which reports the miss.
    /// </summary>
    internal void PlayLooseEffect()
    {
        World.PlayFx( "mg_archery_hit" );

        TweenValue tween = TweenValue.Begin( gameObject, 1f, 10 );
        tween.from = 0;
        tween.to = 10;

        tween.eventReceiver = gameObject;
        tween.callWhenFinished = "OnEndTweenLoose";
    }


    void OnEndTweenLoose()
    {
        gameHandler.OnArrowMissed();
    }


    void MoveTarget()
    {
        float randX = Random.Range( topLeft.x, bottomRight.x );
        // The y range runs from bottomRight.y up to topLeft.y, so topLeft.y is expected to be the
        // larger of the two.
        float randY = Random.Range( bottomRight.y, topLeft.y );


        targetPosition = transform.localPosition;
        targetPosition.x = randX;
        targetPosition.y = randY;

        // Moves at 150 units per second, so a 300-unit move takes 2 seconds.
        float moveSpeed = 1f / 150f;
        
        moveDuration = Vector3.Distance( transform.localPosition, targetPosition ) * moveSpeed;
        
        TweenPosition tween = TweenPosition.Begin( gameObject, moveDuration, targetPosition );
        tween.method = UITweener.Method.EaseIn;
        tween.eventReceiver = gameObject;
        tween.callWhenFinished = "OnEndTweenPosition";
    }


    /// <param name="scaleY"></param>
    /// <param name="scaleTime"></param>
    internal void StretchTargetY( float scaleY, float scaleTime )
    {
        // Tweens only the y scale to scaleY over scaleTime and keeps x and z.
        Vector3 scale = transform.localScale;
        scale.y = scaleY;
        
        TweenScale tween = TweenScale.Begin( gameObject, scaleTime, scale );
        tween.method = UITweener.Method.EaseOut;
    }

    /// <summary>
    /// Runs when the move tween ends: input is enabled again and the hit area is recomputed for the
    /// new position.
    /// </summary>
    void OnEndTweenPosition()
    {
        gameHandler.SetInputEnabled( true );
        CalculateMainArea();
    }
}
