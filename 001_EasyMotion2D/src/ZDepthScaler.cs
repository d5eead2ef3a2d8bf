using UnityEngine;

/// <summary>
/// Runs in the editor as well as in play mode, so the clamping and rescaling below also change
/// objects while a scene is being edited.
/// </summary>
[ExecuteInEditMode]
class ZDepthScaler : MonoBehaviour
{
    /// <summary>
    /// Scale used at MaxDistance. It also sets the slope of the linear scale: with FarScale 0.5 and
    /// MaxDistance 1000, each unit of depth removes 0.0005 from the scale.
    /// </summary>
    [SerializeField] private float FarScale = 1f;
    /// <summary>
    /// Serialized, but Start always replaces it with the object's own x scale. The inspector value
    /// has no effect once the component starts.
    /// </summary>
    [SerializeField] private float NearScale = 1f;
    [SerializeField] private float MinDistance;
    /// <summary>
    /// Divisor in Start, so it must not be zero. A zero value would make coeff infinite or NaN.
    /// </summary>
    [SerializeField] private float MaxDistance = 1e3f;
    private float coeff = 1f;

    [ExecuteInEditMode]
    void Start()
    {
        // Worked example: FarScale 0.5 and MaxDistance 1000 give coeff 0.0005. A depth of 500 then
        // gives a scale of 1 - 0.25 = 0.75.
        coeff = (1f - FarScale) / MaxDistance;
        // Falls back to this object's own transform only when no transform was assigned in the
        // inspector.
        if (m_Trans == null)
        {
            m_Trans = transform;
        }
        // The scale the object has at start becomes the scale used when it is clamped to
        // MinDistance.
        NearScale = m_Trans.localScale.x;
    }

    private Vector3 m_CurrScale = Vector3.one;

    [ExecuteInEditMode]
    void Update()
    {
        Vector3 pos = m_Trans.localPosition;

        // Depth past the far limit is pinned to MaxDistance and gets the fixed FarScale, instead
        // of the linear formula below.
        if (pos.z > MaxDistance)
        {
            pos.z = MaxDistance;
            m_CurrScale.x = m_CurrScale.y = m_CurrScale.z = FarScale;
            m_Trans.localScale = m_CurrScale;
            m_Trans.localPosition = pos;
            // Returning here skips the linear rescale, so the clamped scale stays in place.
            return;
        }

        // Depth before the near limit is pinned to MinDistance and gets the scale captured in
        // Start.
        if (pos.z < MinDistance)
        {
            pos.z = MinDistance;
            m_CurrScale.x = m_CurrScale.y = m_CurrScale.z = NearScale;
            m_Trans.localScale = m_CurrScale;
            m_Trans.localPosition = pos;
            return;
        }

        m_Trans.localPosition = pos;

        // Linear in depth: a depth of 0 gives a scale of 1, and a depth of MaxDistance gives
        // FarScale.
        float scale = pos.z * coeff;
        m_Trans.localScale = Vector3.one * (1 - scale);
    }

    [SerializeField] private Transform m_Trans;
}
