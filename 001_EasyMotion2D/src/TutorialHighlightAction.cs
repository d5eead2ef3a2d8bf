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

    /// <summary>
    /// A screen has been shown: the highlight starts on it, once.
    /// </summary>
    private void StartOnGuiScreen(object sender, EventArgs e)
    {
        World.RemoveBackRequested(new EventHandler(StartOnGuiScreen));
        UseTaskTarget();
        StartDone();
    }

    /// <summary>
    /// Points the player at the step's element: arrows on the step's targets, the colliders of the
    /// step's front elements lifted in front of the tutorial blocker, the rest of the screen locked,
    /// and the step ended by the game event that such an element raises when it is clicked: a spin,
    /// a skill purchase, a merchant tab or the merchant's back.
    /// </summary>
    private void UseTaskTarget()
    {
        m_HighlightObject = ShowArrow(m_et.m_GUIArrowTarget);
        m_AreaObject = ShowArrow(m_et.m_GUIArrowTarget_1);

        if (m_et.m_BringToFrontElementNames != null)
        {
            for (int i = 0; i < m_et.m_BringToFrontElementNames.Length; i++)
            {
                GameObject go = GameObject.Find(m_et.m_BringToFrontElementNames[i].name);
                BoxCollider box = (go != null) ? go.GetComponent<BoxCollider>() : null;
                if (box == null)
                {
                    continue;
                }
                m_Transforms.Add(go.transform);
                // The centre is kept so ResetLocks can put the collider back.
                ColliderInfo info = new ColliderInfo();
                info.Collider = box;
                info.Position = box.center;
                m_LockedColliders.Add(info);
                Vector3 center = box.center;
                center.z = m_et.m_BringToFrontElementNames[i].ZOrder;
                box.center = center;
            }
        }

        EnableFortifications(false);

        SlotMashineHandler.onSpinStarted = OnSpinClick;
        SkillsUpdateHandler.SkillsChanged = OnBtnSkill;
        MerchantHandler.OnTabClick = OnTabClick;
        MerchantHandler.m_OnBack = OnBackClick;
    }

    /// <summary>
    /// Locks (false) or unlocks (true) the character and the scene's buttons but those the step
    /// leaves free (m_NotDisableElementNames), so only the lifted elements take a press.
    /// </summary>
    private void EnableFortifications(bool enable)
    {
        if (World.GetCharacter() != null)
        {
            StringListInfo characterLock = new StringListInfo();
            characterLock.Enabled = enable;
            World.GetCharacter().SendMessage("SetEnable", characterLock, SendMessageOptions.DontRequireReceiver);
        }
        GameObject cam = GameObject.Find(PanelNames.GetCamHandlerName());
        if (cam != null)
        {
            StringListInfo buttonLock = new StringListInfo();
            buttonLock.Enabled = enable;
            buttonLock.Values = m_et.m_NotDisableElementNames;
            cam.SendMessage("SetEnable", buttonLock, SendMessageOptions.DontRequireReceiver);
        }
    }

    private GameObject m_HighlightObject;

    private GameObject m_AreaObject;

    private List<ColliderInfo> m_LockedColliders;

    private List<Transform> m_Transforms;

    private static Dictionary<string, int> s_StepMap;

    private static Dictionary<string, int> s_NameMap;
}
