/*
 * Tracks a dragon's health, phase and shot count, raises events when they change, and steers the
 * dragon's transform along randomly chosen fly lines. Server data enters through Update, and each
 * health, max-health or name setter calls UpdatePhase, which sets both the phase and the fly
 * speed. StartFlight or OnTakeOffDone picks a line and loads the first segment. After that,
 * MoveAlongPath runs each frame: it moves to the next segment near a point and queues a turn
 * animation when the heading no longer matches the map handler's scale state. shotCount is
 * persisted in PlayerPrefs under "USER_SHOT".
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
class DragonAI
{
    /// <summary>
    /// Distance to m_NextPoint at which MoveAlongPath drops the current segment and loads the next
    /// one.
    /// </summary>
    private const float SwitchPointDistance = 150f;
    private const float MinDistance = 0f;

    [SerializeField]
    private DragonFlyHandler m_DragonFly;

    [SerializeField]
    private AnimationCurve m_Speed;

    /// <summary>
    /// m_CurrPoint and m_NextPoint are the pair returned by GetSegmentPoints; m_SegmentStart is the
    /// dragon's position when that pair was loaded and is the origin for m_SegmentProgress.
    /// </summary>
    private Vector3 m_CurrPoint = Vector3.zero;
    private Vector3 m_NextPoint = Vector3.zero;
    private Vector3 m_SegmentStart = Vector3.zero;
    private float m_SegmentProgress = 0f;
    private Vector3 m_Direction = Vector3.zero;
    private float m_SpeedFactor = 1f;

    /// <summary>
    /// Index into m_PathPoints of m_CurrPoint; GetSegmentPoints resets it to 0 when it wraps past
    /// the end of the line.
    /// </summary>
    private int m_PointIndex = -1;
    private TransitionState m_TransitionState = TransitionState.none;
    private float m_TransitionTime;
    private float m_TransitionDuration;
    private float m_TransitionFactor = 1;
    [SerializeField]
    public bool ISUpdate = true;
    internal bool isAway;

    bool m_IsWaiting = true;

    public enum EDragonPhase
    {
        phase_1,
        phase_2,
        phase_3,
        phase_4,
        death,
        invalid
    }
    public EDragonPhase m_CurrPhase;

    public event ProgressHandler m_DragonHealthChanged;
    public event ProgressHandler m_DragonMaxHealthChanged;
    public event NameHandler m_DragonItemChanged;
    public event IntHandler m_DragonSkinChanged;
    public event NameHandler m_DragonNameChanged;

    public EventHandlerBoolean m_DragonShot;

    string m_CurrItem = string.Empty;
    int m_CurrHealth = 100;
    int m_MaxHealth = 100;
    string m_DragonName = string.Empty;
    int m_SkinIndex = -1;
    internal int shotCount;

    [SerializeField]
    PreLandingPoint[] m_PointsPreLanding;
    [SerializeField]
    FlyPointHandler[] m_DragonPoints;
    [SerializeField]
    FlyPointHandler[] m_DragonAwayPoints;
    Vector3[] m_PathPoints;
    int m_LineIndex;
    [SerializeField]
    public FlyLine[] m_lines;

    [SerializeField]
    float m_BaseSpeedDragon = 10f;
    [SerializeField]
    float m_CoeffPhase1 = 1f;
    [SerializeField]
    float m_CoeffPhase2 = 2f;
    [SerializeField]
    float m_CoeffPhase3 = 4f;

    Texture2D m_TintedTexture;
    float m_FlySpeed = 50f;

	FlyPointHandler m_StartPoint;
    bool m_IsStarted = false;

    /// <summary>
    /// Restores the shot count saved by RegisterShot and Destroy, defaulting to 0 on first run.
    /// </summary>
    internal DragonAI()
    {
        shotCount = PlayerPrefs.GetInt("USER_SHOT", 0);
    }

    /// <summary>
    /// Frees the last texture built by TintTexture and writes the shot count back to PlayerPrefs.
    /// </summary>
    internal void Destroy()
    {
        UnityEngine.Object.Destroy(m_TintedTexture);
        m_TintedTexture = null;

        PlayerPrefs.SetInt("USER_SHOT", shotCount);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// In phase_4, or when the handler's AI reports death, the target is twice the guild's stage_3
    /// hit count; every other phase gets a fixed 9.
    /// </summary>
    internal int HitsToNextPhase()
    {
        if (m_CurrPhase == EDragonPhase.phase_4 || m_DragonFly.m_AI.m_CurrPhase == EDragonPhase.death)
            return 2 * World.GetCharacter().guildData.stage_3_hits;
        return 9;
    }
    /// <summary>
    /// The event fires only when the value actually changes, so assigning the same index twice
    /// notifies listeners once.
    /// </summary>
    internal int SkinIndex
    {
        get { return m_SkinIndex; }
        set
        {
            if (m_SkinIndex != value)
            {
                m_SkinIndex = value;
                if (m_DragonSkinChanged != null)
                    m_DragonSkinChanged(m_SkinIndex);
            }
        }
    }
    /// <summary>
    /// Builds a new RGBA32 copy of txt by sending each pixel through HSB with hue offset a and
    /// back. Alpha above 0.5 snaps to 1 and lower alpha is kept. Returns null for a null source or
    /// empty pixel data. Each call overwrites m_TintedTexture, so Destroy frees only the latest
    /// texture.
    /// </summary>
    internal Texture2D TintTexture(Texture2D txt)
    {
        if (txt == null)
            return null;
        float a = 0f;
        m_TintedTexture = new Texture2D(txt.width, txt.height, TextureFormat.RGBA32, false);
        Color[] b = txt.GetPixels();
        if (b == null || b.Length == 0)
            return null;
        for (int c = 0; c < b.Length; ++c)
        {
            float d = b[c].a;
            ColorConvert.HSBColor e = ColorConvert.HSBColor.FromColor(b[c]);
            e.hue += a;
            b[c] = ColorConvert.HSBColor.ToColor(e);
            if (d > 0.5f) d = 1f;
            b[c].a = d;
        }
        m_TintedTexture.SetPixels(b);
        m_TintedTexture.Apply();
        return m_TintedTexture;
    }
    /// <summary>
    /// phase_1 is green (4, 189, 57), phase_2 is yellow, and every other phase, including death and
    /// invalid, is red.
    /// </summary>
    internal Color GetPhaseColor()
    {
        switch (m_CurrPhase)
        {
            case EDragonPhase.phase_1:
                return new Color(4f / 255f, 189f / 255f, 57f / 255f, 1f);
            case EDragonPhase.phase_2:
                return Color.yellow;
            case EDragonPhase.phase_3:
			case EDragonPhase.phase_4:
                return Color.red;
            default:
                return Color.red;
        }
    }
    /// <summary>
    /// Negative values clamp to 0. The phase is recomputed before the event fires, so listeners
    /// that receive (previous, new) already see the new phase.
    /// </summary>
    public int CurrHealth
    {
        get { return m_CurrHealth; }
        set
        {
            if (value < 0)
                value = 0;

            int l_iPrev = m_CurrHealth;
            m_CurrHealth = value;
            UpdatePhase();

            if (m_DragonHealthChanged != null)
                m_DragonHealthChanged(l_iPrev, m_CurrHealth);
        }
    }
    public string DragonName
    {
        get { return m_DragonName; }
        set
        {
            m_DragonName = value;
            UpdatePhase();

            if (m_DragonNameChanged != null)
                m_DragonNameChanged(m_DragonName);
        }
    }
    public string CurrItem
    {
        get { return m_CurrItem; }
        set
        {
            m_CurrItem = value;
            if (m_DragonItemChanged != null)
                m_DragonItemChanged(value);
        }
    }
    /// <summary>
    /// Negative values are ignored. The event fires before the field is stored, so listeners get
    /// (old, new) while MaxHealth still returns the old value.
    /// </summary>
    public int MaxHealth
    {
        get { return m_MaxHealth; }
        set
        {
            if (value < 0)
                return;

            if (m_DragonMaxHealthChanged != null)
                m_DragonMaxHealthChanged(m_MaxHealth, value);

            m_MaxHealth = value;
            UpdatePhase();
        }
    }
    /// <summary>
    /// Phases 1–3 need strictly more shots than their stage threshold, and phase_4 needs at least
    /// stage_3_hits. For example, with stage_1_hits = 10, shotCount 10 gives false and 11 gives
    /// true. Death and invalid always return true.
    /// </summary>
    internal bool HasReachedStage()
    {
        switch (m_CurrPhase)
        {
            case EDragonPhase.phase_1:
                return shotCount > World.GetCharacter().guildData.stage_1_hits;

            case EDragonPhase.phase_2:
                return shotCount > World.GetCharacter().guildData.stage_2_hits;

            case EDragonPhase.phase_3:
                return shotCount > World.GetCharacter().guildData.stage_3_hits;

            case EDragonPhase.phase_4:
                return shotCount >= World.GetCharacter().guildData.stage_3_hits;
        }

        return true;
    }
    /// <summary>
    /// The result is negative while the threshold is not yet passed. phase_4 is measured against
    /// stage_3 like phase_3, and death or invalid gives 0.
    /// </summary>
    internal int HitsBeyondStage()
    {
        switch (m_CurrPhase)
        {
            case EDragonPhase.phase_1:
                return shotCount - World.GetCharacter().guildData.stage_1_hits;

            case EDragonPhase.phase_2:
                return shotCount - World.GetCharacter().guildData.stage_2_hits;

            case EDragonPhase.phase_3:
                return shotCount - World.GetCharacter().guildData.stage_3_hits;

            case EDragonPhase.phase_4:
                return shotCount - World.GetCharacter().guildData.stage_3_hits;
        }
        return 0;
    }
    /// <summary>
    /// Because HasReachedStage stays true once a threshold is passed, m_DragonShot fires on every
    /// later shot in that phase, not only on the first one. The count is saved on every shot.
    /// </summary>
    internal void RegisterShot()
    {
        shotCount++;

        if (HasReachedStage() && m_DragonShot != null)
            m_DragonShot(null, null);

        PlayerPrefs.SetInt("USER_SHOT", shotCount);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Draws random indices from the line's points until one differs from the current index. Each
    /// draw uses one of five attempts, but a draw that lands on a non-normal point resets the
    /// counter and is discarded. If five draws in a row hit the current index, that index is
    /// returned unchanged.
    /// </summary>
    internal int PickPointIndex(int m_CurrentIndexLine, int m_CurrentIndexPoint)
    {
        int l_iNewIndex = m_CurrentIndexPoint;
        int c = 5;
        while (l_iNewIndex == m_CurrentIndexPoint && c > 0)
        {
            --c;
            l_iNewIndex = UnityEngine.Random.Range(0, m_lines[m_CurrentIndexLine].m_Points.Count);
            if (m_lines[m_CurrentIndexLine].m_Points[l_iNewIndex].PointType != FlyPointHandler.EPointType.normal)
            {
                c = 5;
                l_iNewIndex = m_CurrentIndexPoint;
            }
        }
        return l_iNewIndex;
    }
    internal PreLandingPoint PickPreLandingPoint()
    {
        int l_iRandom = UnityEngine.Random.Range(0, m_PointsPreLanding.Length);
        return m_PointsPreLanding[l_iRandom];
    }
    /// <summary>
    /// A null entry in the away array yields Vector3.zero rather than an exception.
    /// </summary>
    internal Vector3 PickAwayPoint()
    {
        int l_iRandom = UnityEngine.Random.Range(0, m_DragonAwayPoints.Length);
        if (m_DragonAwayPoints[l_iRandom] != null)
            return m_DragonAwayPoints[l_iRandom].transform.localPosition;
        return Vector3.zero;
    }
    /// <summary>
    /// Reads through the properties, so MaxHealth must already be set. For example, 30 of 100 gives
    /// 30%, which is phase_3 at speed 90. The bands are: 0% or less is death (speed unchanged),
    /// under 5% is phase_4 at 90, under 33.3% is phase_3 at 90, under 66.7% is phase_2 at 70, and
    /// anything higher is phase_1 at 50.
    /// </summary>
    private void UpdatePhase()
    {
        float percentages = CurrHealth * 100f / MaxHealth;
        if (percentages <= 0)
        {
            m_CurrPhase = EDragonPhase.death;
            return;
        }
        else if (percentages < 5f)
        {
            m_CurrPhase = EDragonPhase.phase_4;
            m_FlySpeed = 90f;
            return;
        }
        else if (percentages < 33.333332f)
        {
            m_CurrPhase = EDragonPhase.phase_3;
            m_FlySpeed = 90f;
            return;
        }
        else if (percentages >= 33.333332f && percentages < 66.666664f)
        {
            m_CurrPhase = EDragonPhase.phase_2;
            m_FlySpeed = 70f;
            return;
        }
        else if (percentages >= 66.666664f)
        {
            m_FlySpeed = 50f;
            m_CurrPhase = EDragonPhase.phase_1;
            return;
        }
    }
    /// <summary>
    /// max_life is applied before life so the phase is computed against the new maximum. A table
    /// without "life" sets health to 0, which means death. The casts expect boxed int or string
    /// values.
    /// </summary>
    internal void Update(Dictionary<string, object> m_tbl)
    {
        if (m_tbl.ContainsKey("max_life"))
        {
            MaxHealth = (int)m_tbl["max_life"];
        }
        if (m_tbl.ContainsKey("life"))
        {
            CurrHealth = (int)m_tbl["life"];
        }
        else
        {
            CurrHealth = 0;
        }

        if (m_tbl.ContainsKey("item"))
        {
            CurrItem = (string)m_tbl["item"];
        }
        if (m_tbl.ContainsKey("name"))
        {
            DragonName = (string)m_tbl["name"];
        }
        if (m_tbl.ContainsKey("will_fly_at"))
        {
            // Reading will_fly_at assumes arrived_at is present too.
            int l_iWillFlyAt = (int)m_tbl["will_fly_at"];
            int l_iArrivedAt = (int)m_tbl["arrived_at"];

            int l_iAwayDuration = l_iWillFlyAt - l_iArrivedAt;

            // до возвращения дракона осталось
            int l_iBackToEarthIn = l_iWillFlyAt - World.GetServerTimeInt();

            // The timer is set only when the return is still in the future and shorter than the
            // whole absence. For example, arrived 1000, will fly 1600 and server time 1300 give
            // 300 left of 600. At server time 900, 700 left exceeds 600, so no timer is set.
            if (l_iBackToEarthIn > 0 && l_iAwayDuration > 0 && l_iAwayDuration > l_iBackToEarthIn)
                World.Instance.TimerService.SetTimer(ETimer.dragon_timer, l_iBackToEarthIn, l_iAwayDuration, DragonMapHandler.SendInitialRequest);
        }
    }
    /// <summary>
    /// Setting both points to the same away point makes MoveAlongPath fly straight at it, because
    /// isAway skips segment switching.
    /// </summary>
    internal Vector3 DragonAway()
    {
        isAway = true;
        Vector3 p = m_CurrPoint = m_NextPoint = PickAwayPoint();
        return p;
    }
    /// <summary>
    /// Same setup as StartFlight, but flight starts from wherever the dragon currently is.
    /// </summary>
    internal void OnTakeOffDone()
    {
        PickLine();

        m_SegmentStart = m_DragonFly.transform.localPosition;

        m_PointIndex = 0;
        List<Vector3> l = GetSegmentPoints(m_PointIndex);
        m_CurrPoint = l[0];
        m_NextPoint = l[1];

        m_Direction = (m_CurrPoint - m_DragonFly.transform.localPosition).normalized;
    }
    /// <summary>
    /// Called each frame. Within SwitchPointDistance of m_NextPoint it loads the next segment and
    /// keeps the old direction for this frame. Otherwise it blends from the direction toward
    /// m_CurrPoint to the direction toward m_NextPoint by progress. Progress is the distance
    /// travelled from m_SegmentStart divided by the distance from m_SegmentStart to m_CurrPoint.
    /// For example, 100 travelled of 200 gives a halfway blend.
    /// </summary>
    internal void MoveAlongPath()
    {
        Vector3 PointA = m_NextPoint - m_DragonFly.transform.localPosition;
        Vector3 PointB = m_CurrPoint - m_DragonFly.transform.localPosition;

        if (isAway)
        {
            m_Direction = PointA.normalized;
        }
        else
        {
			if (PointA.magnitude <= SwitchPointDistance)
            {
                // подошло к тангенту, надо менять тангенты.
                m_SegmentStart = m_DragonFly.transform.localPosition;

                ++m_PointIndex;
                List<Vector3> l = GetSegmentPoints(m_PointIndex);
                m_CurrPoint = l[0];
                m_NextPoint = l[1];
            }
            else
            {
                Vector3 oldDir = PointB.normalized;
                Vector3 newDir = PointA.normalized;

                m_SegmentProgress = (m_DragonFly.transform.localPosition - m_SegmentStart).magnitude / (m_CurrPoint - m_SegmentStart).magnitude;

                m_Direction = Vector3.Lerp(oldDir, newDir, Mathf.Clamp01(m_SegmentProgress));
            }
        }
        // A lerp between two unit vectors is shorter than 1, so it is renormalized to keep the
        // speed constant.
        m_Direction.Normalize();
        // Step per frame is deltaTime × m_FlySpeed (set by phase) × m_SpeedFactor.
        m_DragonFly.transform.localPosition += m_Direction * Time.deltaTime * m_FlySpeed * m_SpeedFactor;

        bool l_bSwitchScale =
			 m_Direction.x < 0f ? m_DragonFly.m_MapHandler.MCurrScaleState == DragonMapHandler.CurrScaleState.reverse : false;
		l_bSwitchScale |=
			m_Direction.x > 0f ? m_DragonFly.m_MapHandler.MCurrScaleState == DragonMapHandler.CurrScaleState.normal : false;

        // A turn is needed when moving left under reverse scale or right under normal scale.
        // IsTurning stops the turn from being queued again on every frame until it clears.
        if (l_bSwitchScale && !m_DragonFly.m_MapHandler.IsTurning)
        {
            m_DragonFly.m_MapHandler.IsTurning = true;
            PlayTurnAround(false);
        }
    }
    /// <summary>
    /// Applies the same scale test as MoveAlongPath to an arbitrary direction and returns whether a
    /// turn was queued.
    /// </summary>
    internal bool TryTurnAround(Vector3 dir, bool force)
    {
        bool l_bTurned = false;
        bool l_bSwitchScale =
               dir.x < 0f ? m_DragonFly.m_MapHandler.MCurrScaleState == DragonMapHandler.CurrScaleState.reverse : false;
        l_bSwitchScale |=
               dir.x > 0f ? m_DragonFly.m_MapHandler.MCurrScaleState == DragonMapHandler.CurrScaleState.normal : false;

        if (l_bSwitchScale && !m_DragonFly.m_MapHandler.IsTurning)
        {
            l_bTurned = true;
            m_DragonFly.m_MapHandler.IsTurning = true;
            PlayTurnAround(force);
        }
        return l_bTurned;
    }

    /// <summary>
    /// Places a 0.65 s one-shot idle_turn at the current position at the head of the fly queue. A
    /// non-forced turn re-enqueues the old entries after it, keeping their order; a forced turn
    /// discards them.
    /// </summary>
    private void PlayTurnAround(bool force)
    {
        FlyPointAnimData l_FlyPointAnimData = new FlyPointAnimData();

        l_FlyPointAnimData.m_StateAnim = EDragonAnim.idle_turn;
        l_FlyPointAnimData.m_Time = 0.65f;
        l_FlyPointAnimData.m_WrapAnim = WrapMode.Once;
        l_FlyPointAnimData.m_Position = m_DragonFly.transform.localPosition;

        FlyPointAnimData[] l = m_DragonFly.flyPointQueue.ToArray();
        m_DragonFly.flyPointQueue.Clear();
        m_DragonFly.flyPointQueue.Enqueue(l_FlyPointAnimData);

        if (!force)
        {
            for (int c = 0; c < l.Length; ++c)
            {
                m_DragonFly.flyPointQueue.Enqueue(l[c]);

            }
        }
        m_DragonFly.PlayNextIfIdle();
    }

    void OnWaitDone(UnityEngine.Object assigned, WrapAssignDelegate wd)
    {
        m_IsWaiting = false;
    }
    internal void StartFlight()
    {
        PickLine();

        int l_iRandomStart = UnityEngine.Random.Range(0, m_DragonPoints.Length);
        m_StartPoint = m_DragonPoints[l_iRandomStart];
        m_DragonFly.transform.localPosition = m_StartPoint.transform.localPosition;
        m_SegmentStart = m_DragonFly.transform.localPosition;

        // The 0.1 s tween goes from the start point to the same position, which pins the object
        // there rather than moving it.
        TweenPosition l_TweenPosition = TweenPosition.Begin(m_DragonFly.gameObject, 0.1f, m_StartPoint.transform.localPosition);
        l_TweenPosition.from = m_StartPoint.transform.localPosition;
        l_TweenPosition.enabled = true;

        m_PointIndex = 0;
        List<Vector3> l = GetSegmentPoints(m_PointIndex);
        m_CurrPoint = l[0];
        m_NextPoint = l[1];

        m_Direction = (m_CurrPoint - m_DragonFly.transform.localPosition).normalized;

        m_IsStarted = true;
    }
    /// <summary>
    /// Returns path[index] and path[index + 1], writing the wrap back into m_PointIndex. For
    /// example, with 4 points, index 3 returns [p3, p0], resets m_PointIndex to 0 and picks a new
    /// line. The returned pair still comes from the old line, because m_PathPoints is replaced
    /// afterwards.
    /// </summary>
    List<Vector3> GetSegmentPoints(int index)
    {
        bool isEnd = false;
        List<Vector3> l_Vector3 = new List<Vector3>();

        if (index >= m_PathPoints.Length)
        {
            m_PointIndex = 0;
            index = 0;
        }
        
        Vector3 l_vA = m_PathPoints[index];

        ++index;
        if (index >= m_PathPoints.Length)
        {
            m_PointIndex = 0;
            index = 0;
            isEnd = true;
        }

        Vector3 l_vB = m_PathPoints[index];

        l_Vector3.Add(l_vA);
        l_Vector3.Add(l_vB);

        if (isEnd)
            PickLine();

        return l_Vector3;
    }
    void PickLine()
    {
        if (m_IsStarted)
        {
            int[] l_Array = new int[m_lines.Length - 1];
            int c = 0;
            int l_i = 0;
            while (c < l_Array.Length)
            {
                if (l_i == m_LineIndex)
                    ++l_i;
                else
                {
                    l_Array[c] = l_i;
                    ++l_i;
                    ++c;
                }
            }

            int l_iRandom = UnityEngine.Random.Range(0, l_Array.Length);
            m_LineIndex = l_Array[l_iRandom];
        }
        else
        {
            m_LineIndex = 0;
        }

        m_PathPoints = new Vector3[m_lines[m_LineIndex].m_Points.Count];
        for (int c = 0; c < m_lines[m_LineIndex].m_Points.Count; ++c)
        {
            m_PathPoints[c] = m_lines[m_LineIndex].m_Points[c].m_Anim[0].m_Position;
        }
    }
    enum TransitionState
    {
        enter,
        exit,
        none
    }
    internal static float FixedSpeed(Vector3 curr_pos, Vector3 prev_pos)
    {
        return 16f;
    }
}
