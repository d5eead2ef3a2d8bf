/*
 * Moves and animates a dragon on the map. In the fly state, Update steps it along the AI path. A
 * timer can switch it to a landing run: a tween to a pre-landing point, then a tween to the
 * landing point, whose animations are then queued. Queued animations run in order: each TweenValue
 * finish calls OnTweenFinish, which plays the next entry or falls back to a looping idle, so the
 * TweenValue is the clock of flyPointQueue. SetDamage and OnDragonShot edit that queue, and
 * OnDragonShot is given to the AI as its shot callback in Start. DragonAway overrides all of this
 * with a straight move to an away point. Each frame a ray along m_ShadowDir places the shadow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DragonFlyHandler : MonoBehaviour
{
    private const float DefaultFlySpeed = 30f;

    /// <summary>
    /// Статус дракона
    /// </summary>
    public enum EDragonState
    {
        /// <summary>
        /// лететь
        /// </summary>
        fly = 0,
        /// <summary>
        /// прелетать к точке пред посадкой
        /// </summary>
        tolanding = 1,
        /// <summary>
        /// прелетели
        /// </summary>
        prelanding = 2,
        /// <summary>
        /// летим
        /// </summary>
        prelandingwait = 3,
        /// <summary>
        /// садимся
        /// </summary>
        landing = 4,
        /// <summary>
        /// улетает
        /// </summary>
        away = 5,
        /// <summary>
        /// недоступен для мелкоты
        /// </summary>
        invalid = 6,
    }

    /// <summary>
    /// Анимация по очереди
    /// </summary>
    public class MoveData
    {
        /// <summary>
        /// Время на преодаление дистанции
        /// </summary>
        public float time_move;
        /// <summary>
        /// Позиция где начали двигаться
        /// </summary>
        public Vector3 p0;
        /// <summary>
        /// Позиция куда пришли
        /// </summary>
        public Vector3 p1;
        /// <summary>
        /// Трансформ ктоторый нужно двигать
        /// </summary>
        public Transform m_Transf;
        /// <summary>
        /// Событие на окончание
        /// </summary>
        public EventHandler m_Event;

        /// <summary>
        /// Ctor
        /// </summary>
        public MoveData()
        {
            p0 = Vector3.zero;
            p1 = Vector3.zero;
        }
    }

    /// <summary>
    /// Направление тени
    /// </summary>
    [SerializeField]
    private Vector3 m_ShadowDir = new Vector3(0f, -0.1f, 0.8f);
    /// <summary>
    /// Скрин тени, 
    /// </summary>
    [SerializeField]
    private UITexture m_Shadow;
    /// <summary>
    /// Ссылка на AI дракона
    /// </summary>
    [SerializeField]
    internal DragonAI m_AI;
    /// <summary>
    /// Tween value для TweenPosition контроллера
    /// </summary>
    [SerializeField]
    private TweenValue m_TweenValue;
    /// <summary>
    /// Обьект на котором вешается аним хэндлер 
    /// </summary>
    [SerializeField]
    internal Transform m_RootObject;
    /// <summary>
    /// Аним хэндлер нарисовоного обьекта
    /// </summary>
    public AnimationHandler m_AnimHandler;
    /// <summary>
    /// Менеджер карты
    /// </summary>
    [SerializeField]
    internal DragonMapHandler m_MapHandler;
    /// <summary>
    /// Огонь дракона
    /// </summary>
    [SerializeField]
    private FlameCoreScript m_Flame;
    /// <summary>
    /// Флаг достигли конца пути
    /// </summary>
    private bool isArrived;
    /// <summary>
    /// Данные для движения перелета
    /// </summary>
    private MoveData moveData;
    /// <summary>
    /// Очередь анимации
    /// </summary>
    internal Queue<FlyPointAnimData> flyPointQueue = new Queue<FlyPointAnimData>();
    /// <summary>
    /// Индекс передо
    /// </summary>
    private int prevIndex = -1;
    /// <summary>
    /// Данные для точки посадки
    /// </summary>
    private PreLandingPoint preLandingPoint;
    /// <summary>
    /// Состояние дракона на карте
    /// </summary>
    private EDragonState dragonState;
    /// <summary>
    /// Таймер ожидания посадки
    /// </summary>
    private float landingTimer = 20f;
    /// <summary>
    /// Флаг перемещения в сторону дракона
    /// </summary>
    private bool isMovingAway;
    /// <summary>
    /// Ивент при окончании анимации
    /// </summary>
    private string tweenFinishEvent = "OnTweenFinish";

    /// <summary>
    /// True once the away move in Update gets within 10 units of its target.
    /// </summary>
    internal bool HasArrived()
    {
        return isArrived;
    }

    /// <summary>
    /// Rebuilds the queue without fireball entries and keeps the rest in their order. Copying to an
    /// array first lets the queue be cleared and refilled in one pass, so the queue object itself
    /// is kept.
    /// </summary>
    internal void RemoveFireballs()
    {
        FlyPointAnimData[] items = flyPointQueue.ToArray();
        flyPointQueue.Clear();
        for ( int i = 0; i < items.Length; i++ )
        {
            if ( items[i].m_StateAnim != EDragonAnim.fireball )
            {
                flyPointQueue.Enqueue( items[i] );
            }
        }
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// The isAway guard turns repeat calls into no-ops. Because isAway is set at once, SetDamage,
    /// OnDragonShot and the fly branch of Update stop reacting right away. The actual away move
    /// starts in OnAwayDone, reached through OnWaitDone, which is handed to the "WaitForTime"
    /// coroutine with 1.6.
    /// </summary>
    internal void DragonAway()
    {
        if ( m_AI.isAway )
        {
            return;
        }
        m_AI.isAway = true;
        WrapAssignDelegate waitData = new WrapAssignDelegate( OnWaitDone, 1.6f );
        World.Instance.StartNamedCoroutine( "WaitForTime", waitData );
        m_AnimHandler.Play( "idle", WrapMode.Loop );
    }

    private void OnWaitDone( UnityEngine.Object o, WrapAssignDelegate wd )
    {
        OnAwayDone();
    }

    /// <summary>
    /// Asks the AI for the away point and stores start and target in a fresh MoveData. Update then
    /// does the moving at a fixed 50 units per second; it does not use time_move.
    /// </summary>
    private void OnAwayDone()
    {
        Vector3 awayPoint = m_AI.DragonAway();
        float num = ( awayPoint - base.transform.localPosition ).magnitude * 0.02f;
        int num2 = (int)( num / 1.6f );
        num = num2 * 1.6f;
        moveData = new MoveData();
        moveData.p0 = base.transform.localPosition;
        moveData.p1 = awayPoint;
        moveData.time_move = num;
        moveData.m_Transf = base.transform;
        // While this is set, Update moves only toward p1 and returns early, so the landing logic
        // and the shadow placement are skipped until the move ends.
        isMovingAway = true;
        m_AI.TryTurnAround( awayPoint - base.transform.localPosition, true );
    }

    private void OnDragonArrived()
    {
        isArrived = true;
    }

    /// <summary>
    /// m_AnimHandler must be fetched from m_RootObject before anything plays. The TweenValue is set
    /// to run 0 to 1 over 1.6 s and to call OnTweenFinish, which starts the queue clock. The shot
    /// callback is assigned before StartFlight is called.
    /// </summary>
    private void Start()
    {
        m_AnimHandler = m_RootObject.GetComponent<AnimationHandler>();
        m_AnimHandler.Play( "idle", WrapMode.Loop );
        m_TweenValue = base.GetComponent<TweenValue>();
        m_TweenValue.from = 0f;
        m_TweenValue.to = 1f;
        m_TweenValue.duration = 1.6f;
        m_TweenValue.callWhenFinished = "OnTweenFinish";
        m_TweenValue.enabled = true;
        m_Flame.SetTargets( base.transform, m_AnimHandler.transform );
        m_AI.m_DragonShot = OnDragonShot;
        m_AI.StartFlight();
        // Normalizes once. Update also uses .normalized on each ray, so the length of the
        // serialized value never matters.
        m_ShadowDir.Normalize();
    }

    /// <summary>
    /// Lifts the dragon 40 units over 0.5 s, starting from its current position. OnTakeOffDone then
    /// returns the state to fly and shows the shadow again, which OnMoveToPreLandingDone had
    /// hidden.
    /// </summary>
    internal void OnDragonUpBytakeoff()
    {
        TweenPosition tween = TweenPosition.Begin( base.gameObject, 0.5f, base.transform.localPosition + new Vector3( 0f, 40f, 0f ) );
        tween.from = base.transform.localPosition;
        tween.callWhenFinished = "OnTakeOffDone";
    }

    private void OnTakeOffDone()
    {
        m_AI.OnTakeOffDone();
        dragonState = EDragonState.fly;
        TransformTools.SetActiveRecursively( m_Shadow.gameObject, true );
    }

    /// <summary>
    /// Works only in the fly state and while not away. Of the pending entries it keeps only
    /// fireball and idle_turn ones, and drops fireballs too when the map forbids shots. Example:
    /// [idle_turn, fireball, other] with shots forbidden becomes [idle_turn].
    /// </summary>
    internal void SetDamage()
    {
        if ( m_AI.isAway )
        {
            return;
        }
        if ( dragonState != EDragonState.fly )
        {
            return;
        }
        Queue<FlyPointAnimData> queue = new Queue<FlyPointAnimData>();
        FlyPointAnimData[] array = flyPointQueue.ToArray();
        // CanFireShot is evaluated once, before the loop, so every fireball in the queue gets the
        // same verdict.
        bool flag = !m_MapHandler.CanFireShot();
        for ( int i = 0; i < array.Length; i++ )
        {
            if ( array[i].m_StateAnim == EDragonAnim.fireball || array[i].m_StateAnim == EDragonAnim.idle_turn )
            {
                if ( array[i].m_StateAnim == EDragonAnim.fireball && flag )
                {
                    continue;
                }
                queue.Enqueue( array[i] );
            }
        }
        // Nothing was kept, so a single 0.65 s idle_hurt is queued at the current position. If
        // idle_hurt is already the current clip, none is added and the queue stays empty.
        if ( queue.Count == 0 && m_AnimHandler.CurrentClipName != "idle_hurt" )
        {
            FlyPointAnimData flyPointAnimData = new FlyPointAnimData();
            flyPointAnimData.m_StateAnim = EDragonAnim.idle_hurt;
            flyPointAnimData.m_Time = 0.65f;
            flyPointAnimData.m_WrapAnim = WrapMode.Once;
            flyPointAnimData.m_Position = base.transform.localPosition;
            queue.Enqueue( flyPointAnimData );
        }
        flyPointQueue = queue;
        // Replaces the whole queue, then starts the first entry at once if the dragon is looping
        // idle. Otherwise it waits for the next OnTweenFinish.
        PlayNextIfIdle();
    }

    /// <summary>
    /// The return value tells the AI whether a shot was accepted. It is false when there is no AI,
    /// when the dragon is away, or when the map forbids shots; in that last case pending fireballs
    /// are also purged. Otherwise a 1.75 s fireball is appended. Nothing is played here: it waits
    /// its turn in the queue.
    /// </summary>
    internal bool OnDragonShot( object sender, EventArgs e )
    {
        if ( m_AI == null || m_AI.isAway )
        {
            return false;
        }
        if ( !m_MapHandler.CanFireShot() )
        {
            FlyPointAnimData[] array = flyPointQueue.ToArray();
            flyPointQueue.Clear();
            for ( int i = 0; i < array.Length; i++ )
            {
                if ( array[i].m_StateAnim != EDragonAnim.fireball )
                {
                    flyPointQueue.Enqueue( array[i] );
                }
            }
            return false;
        }
        FlyPointAnimData flyPointAnimData = new FlyPointAnimData();
        flyPointAnimData.m_StateAnim = EDragonAnim.fireball;
        flyPointAnimData.m_Time = 1.75f;
        flyPointAnimData.m_WrapAnim = WrapMode.Once;
        flyPointAnimData.m_Position = base.transform.localPosition;
        if ( flyPointQueue != null )
        {
            flyPointQueue.Enqueue( flyPointAnimData );
        }
        return true;
    }

    private void Update()
    {
        // The away move takes priority over everything else each frame, including the shadow
        // update below.
        if ( isMovingAway && moveData != null )
        {
            base.transform.localPosition = Vector3.MoveTowards( base.transform.localPosition, moveData.p1, Time.deltaTime * 50f );
            if ( ( base.transform.localPosition - moveData.p1 ).magnitude < 10f )
            {
                isMovingAway = false;
                isArrived = true;
                moveData = null;
            }
            return;
        }
        if ( dragonState == EDragonState.fly && !m_AI.isAway )
        {
            // The landing countdown runs only outside phase_3, phase_4 and death, but
            // MoveAlongPath runs in every fly frame.
            if ( m_AI.m_CurrPhase != DragonAI.EDragonPhase.phase_3 && m_AI.m_CurrPhase != DragonAI.EDragonPhase.death && m_AI.m_CurrPhase != DragonAI.EDragonPhase.phase_4 )
            {
                landingTimer -= Time.deltaTime;
                if ( landingTimer < 0f )
                {
                    // The first landing check comes after 20 s of flight, then every 5 s.
                    // Random.Range on ints gives 0–99, so num < 70 means a 70% chance on each
                    // check.
                    landingTimer = 5f;
                    int num = UnityEngine.Random.Range( 0, 100 );
                    if ( num < 70 )
                    {
                        dragonState = EDragonState.prelanding;
                    }
                }
            }
            m_AI.MoveAlongPath();
        }
        else if ( dragonState == EDragonState.prelanding )
        {
            // The state is moved on before the tween starts, so this branch runs only once.
            // OnMoveToPreLandingDone later sets tolanding.
            dragonState = EDragonState.prelandingwait;
            preLandingPoint = m_AI.PickPreLandingPoint();
            // Duration is distance × 0.02, rounded down to a multiple of 1.6. Example: 300 units
            // gives 6, then (int)3.75 = 3, then 4.8 s. Any distance under 80 units gives 0.
            float num2 = ( preLandingPoint.transform.localPosition - base.transform.localPosition ).magnitude * 0.02f;
            int num3 = (int)( num2 / 1.6f );
            num2 = num3 * 1.6f;
            TweenPosition tweenPosition = TweenPosition.Begin( base.gameObject, num2, preLandingPoint.transform.localPosition );
            tweenPosition.from = base.transform.localPosition;
            tweenPosition.callWhenFinished = "OnMoveToPreLandingDone";
            tweenPosition.enabled = true;
            m_AI.TryTurnAround( preLandingPoint.transform.localPosition - base.transform.localPosition, false );
        }
        else if ( dragonState == EDragonState.tolanding )
        {
            // Setting landing first keeps this branch from running again. OnMoveToLandingDone sets
            // the same state when the tween ends.
            dragonState = EDragonState.landing;
            float num4 = ( preLandingPoint.m_LandingPoint.transform.localPosition - base.transform.localPosition ).magnitude * 0.02f;
            int num5 = (int)( num4 / 1.6f );
            // Same rounding as the pre-landing move, then multiplied by 10. Example: 300 units
            // gives 3 × 1.6 × 10 = 48 s.
            num4 = 10 * num5 * 1.6f;
            TweenPosition tweenPosition2 = TweenPosition.Begin( base.gameObject, num4, preLandingPoint.m_LandingPoint.transform.localPosition );
            tweenPosition2.from = base.transform.localPosition;
            tweenPosition2.callWhenFinished = "OnMoveToLandingDone";
            tweenPosition2.enabled = true;
            m_AI.TryTurnAround( preLandingPoint.m_LandingPoint.transform.localPosition - base.transform.localPosition, false );
        }
        // Casts from the dragon's world position up to 10000 units. The shadow goes to the first
        // hit in the returned array whose collider is tagged "dragon_env", with z forced to 3.3.
        // With no such hit, the shadow stays where it was.
        Ray ray = new Ray( base.transform.TransformPoint( Vector3.zero ), m_ShadowDir.normalized );
        RaycastHit[] array = Physics.RaycastAll( ray, 10000f );
        for ( int i = 0; i < array.Length; i++ )
        {
            if ( array[i].collider.gameObject != null && array[i].collider.gameObject.tag == "dragon_env" )
            {
                Vector3 point = array[i].point;
                point.z = 3.3f;
                m_Shadow.transform.position = point;
                break;
            }
        }
    }

    private void OnMoveToPreLandingDone()
    {
        // The next Update sees tolanding and starts the tween to the landing point.
        dragonState = EDragonState.tolanding;
        TransformTools.SetActiveRecursively( m_Shadow.gameObject, false );
    }

    private void OnMoveToLandingDone()
    {
        dragonState = EDragonState.landing;
        // Appends the landing point's own animation list in order, after whatever is still queued.
        for ( int i = 0; i < preLandingPoint.m_LandingPoint.m_Anim.Count; i++ )
        {
            flyPointQueue.Enqueue( preLandingPoint.m_LandingPoint.m_Anim[i] );
        }
        PlayNextIfIdle();
    }

    internal void PlayNextIfIdle()
    {
        // Starts the next entry only when the looping idle clip is playing. Any other clip
        // finishes first, and OnTweenFinish takes over then.
        if ( m_AnimHandler.isPlaing && m_AnimHandler.CurrentClipName == EDragonAnim.idle.ToString() )
        {
            PlayNextAnim( 0f );
        }
    }

    internal void OnTweenFinish()
    {
        // With an empty queue the clock is reset to 1.6 s and idle loops, so the queue is polled
        // again every 1.6 s.
        if ( flyPointQueue.Count == 0 )
        {
            m_TweenValue.from = 0f;
            m_TweenValue.to = 1f;
            m_TweenValue.duration = 1.6f;
            m_AnimHandler.Play( "idle", WrapMode.Loop );
        }
        else
        {
            PlayNextAnim( 0f );
        }
        // Re-enabling keeps the clock running, so OnTweenFinish fires again.
        m_TweenValue.enabled = true;
    }

    private void PlayNextAnim( float time )
    {
        // A nonzero time overrides the entry's own duration. The calls shown all pass 0.
        FlyPointAnimData flyPointAnimData = flyPointQueue.Dequeue();
        if ( time != 0f )
        {
            flyPointAnimData.m_Time = time;
        }
        // The clip name is the enum member name of m_StateAnim.
        string name = flyPointAnimData.m_StateAnim.ToString();
        WrapMode wrapAnim = flyPointAnimData.m_WrapAnim;
        m_AnimHandler.Play( name, wrapAnim );
        // The named function is broadcast with its parameter to the whole root hierarchy. This
        // happens only if a name is set and the map's current scale state equals the entry's
        // m_DragonRot.
        if ( flyPointAnimData.m_Function.Trim() != string.Empty && m_MapHandler.MCurrScaleState == flyPointAnimData.m_DragonRot )
        {
            base.gameObject.transform.root.BroadcastMessage( flyPointAnimData.m_Function, flyPointAnimData.m_Parametr, SendMessageOptions.DontRequireReceiver );
        }
        float time2 = flyPointAnimData.m_Time;
        Vector3 localPosition = flyPointAnimData.m_Position;
        m_TweenValue.from = 0f;
        // Restarts the tween with the entry's m_Time as its length, so OnTweenFinish fires when
        // this animation's slot ends.
        TweenValue tweenValue = TweenValue.Begin( base.gameObject, time2, 1f );
        tweenValue.duration = time2;
        tweenValue.eventReceiver = base.gameObject;
        tweenValue.callWhenFinished = tweenFinishEvent;
        m_TweenValue.enabled = true;
    }
}
