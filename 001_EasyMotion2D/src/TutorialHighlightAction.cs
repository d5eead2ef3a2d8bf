using System;
using System.Collections.Generic;
using UnityEngine;

internal partial class TutorialHighlightAction : TBaseAction
{
    public TutorialHighlightAction()
    {
        m_LockedColliders = new List<ColliderInfo>();
    }

    private void Awake()
    {
        m_Transforms = new List<Transform>();
    }

    /// <summary>
    /// Each click handler clears its own hook first so a repeat click does not fire it again.
    /// </summary>
    private void OnSpinClick(object sender, EventArgs e)
    {
        SlotMashineHandler.onSpinStarted = null;
        m_Stop = true;
    }

    private void OnBtnSkill(object sender, EventArgs e)
    {
        SkillsUpdateHandler.SkillsChanged = null;
        m_Stop = true;
    }

    private void OnTabClick(object sender, EventArgs e)
    {
        MerchantHandler.OnTabClick = null;
        m_Stop = true;
    }

    private void OnBackClick(object sender, EventArgs e)
    {
        MerchantHandler.m_OnBack = null;
        m_Stop = true;
    }

    /// <summary>
    /// With WaitScreen set, the highlight starts only when the GUI screen event fires. Otherwise it
    /// starts at once.
    /// </summary>
    protected override void Init(ElementTutorial et)
    {
        m_et = et;
        if (et.WaitScreen)
        {
            World.AddBackRequested(new EventHandler(StartOnGuiScreen));
        }
        else
        {
            UseTaskTarget();
            StartDone();
        }
    }

    /// <summary>
    /// Locks are released before Notify, so listeners see an unlocked screen.
    /// </summary>
    protected override void Stop()
    {
        ResetLocks();
        Notify(null, null);
        // Removal passes a new delegate for the same method. It matches the one added in Init
        // because delegates compare by target and method.
        World.RemoveBackRequested(new EventHandler(StartOnGuiScreen));
    }

    /// <summary>
    /// Restores every locked collider's center from its saved Position, skipping colliders already
    /// destroyed.
    /// </summary>
    internal override void ResetLocks()
    {
        UnityEngine.Object.Destroy(m_HighlightObject);
        UnityEngine.Object.Destroy(m_AreaObject);
        EnableFortifications(true);
        foreach (ColliderInfo info in m_LockedColliders)
        {
            if (info.Collider != null)
            {
                info.Collider.center = info.Position;
            }
        }
        World.GetCurrentScreenBase().OnTutorClose();
    }

    private GameObject m_HighlightObject;

    private GameObject m_AreaObject;

    private List<ColliderInfo> m_LockedColliders;

    private List<Transform> m_Transforms;

    private static Dictionary<string, int> s_StepMap;

    private static Dictionary<string, int> s_NameMap;
}
