/*
 * Base for tutorial step components. Create adds the subclass chosen by the step's m_UserAction to
 * a GameObject and records its step number. Initialize stores the ElementTutorial, passes it
 * through ShowElements and then calls the subclass's Init. A subclass reports that it has started
 * through StartDone or OnScreenChanged, which raise the static Created event and remove the
 * "tutorial" world lock. When it finishes, Notify runs Rollback, raises ActionClosed and destroys
 * the component, whose OnDestroy then removes any arrows made by TutorialArrowsInit.
 * OnStopStepTutorEx only raises m_Stop, and the Stop override runs on the next Update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GUIJalrizo;

internal abstract class TBaseAction : MonoBehaviour
{
    /// <summary>
    /// Raised by StartDone with the starting action as sender and null args; being static, its
    /// handlers hear the start of every instance.
    /// </summary>
    internal static EventHandler Created = null;

    /// <summary>
    /// Raised by Notify with the sender and args Notify itself received, before the component is
    /// destroyed.
    /// </summary>
    internal static EventHandler ActionClosed;

    private EventHandler m_Event_BringToFront;
    private List<QuestState> m_BringToFrontEls = new List<QuestState>();

    private GameObject[] m_Arrows;

    private bool m_ScreenStarted;

	// ------------
    
    internal const int ACTION_DEPTH = -20;

    internal const float ALPHA_SHADOW = 0.35f;

	internal bool use_window = true;

    internal bool UseCorrection = true;

	// -----------

    protected bool m_Stop = false;
    
    /// <summary>
    /// Click delegates keyed by ElementName; OnStopStepTutorEx puts the stored one back on the
    /// element. A name with no entry makes that lookup throw KeyNotFoundException.
    /// </summary>
    private Dictionary<string,GUIJalrizo.ElementBase.ClickEventDelegate> m_RollBackClick = new Dictionary<string, GUIJalrizo.ElementBase.ClickEventDelegate>();
    
    /// <summary>
    /// Stays -1 until Create sets the step number through Step.
    /// </summary>
    private int m_step = -1;
    
    protected Rect m_RectTxt = new Rect();

    /// <summary>
    /// Set by Initialize; until then it is null, so Reinit passes null to Init and IsSentProgres
    /// throws NullReferenceException.
    /// </summary>
    protected ElementTutorial m_et = null;

    protected abstract void Init(ElementTutorial et);

    protected abstract void Stop();

    internal abstract void ResetLocks();

    internal void Hide()
    {
    }

    internal int Step
    {
        get{ return m_step; }
        set{ m_step = value; }
    }

    /// <summary>
    /// Called by a subclass, or by OnScreenChanged, once the step is showing; Created handlers run
    /// before the lock is removed.
    /// </summary>
    protected void StartDone()
    {
        if(Created!=null)
            Created(this, null);

        World.RemoveLock("tutorial");
    }

    /// <summary>
    /// Переинициализация и включение в игру 
    /// </summary>
    internal void Reinit(bool Correction)
    {
        // The flag is set before Init so the subclass's Init sees the new value; m_et must already
        // have been set by Initialize.
        UseCorrection = Correction;

        Init(m_et);
    }

    private void Update()
    {
        // m_Stop is raised in OnStopStepTutorEx and cleared before Stop is called, so a raise made
        // inside Stop runs Stop again on the next frame instead of being lost.
        if(m_Stop)
        {
            m_Stop =false;
            Stop();
        }
    }
    
    internal bool IsSentProgres()
    {
        return m_et.SentProgress;
    }

    protected void Notify(object sender, EventArgs e)
    {
        // Rollback makes the hidden elements visible again before ActionClosed handlers run;
        // Destroy takes effect after the current frame's updates, and OnDestroy then removes the
        // arrows.
        Rollback(m_et);

        if (ActionClosed != null)
            ActionClosed(sender, e);
        
        Destroy(this);
    }

    /// <summary>
    /// Инициализация дата элемента
    /// </summary>
    internal void Initialize(ElementTutorial et)
    {
        // The spinner keyed Tutorial_init is shown and hidden around ShowElements, a plain
        // synchronous call, so it is down again before Init runs.
        World.Instance.m_SpinnerHandler.ShowSpinningWheel("Tutorial_init", true);
        // Stored before Init because ShowArrow and TutorialArrowsInit read m_et when Init calls
        // them.
        m_et = et;
        ShowElements(false, et);
        World.Instance.m_SpinnerHandler.ShowSpinningWheel("Tutorial_init", false);
        Init(et);
		// The InitTutor lock is removed only after Init returns.
		World.RemoveLock("InitTutor");
    }

    private void ShowElements(bool bshow, ElementTutorial et)
    {
        ScreenBase sb = World.GetCurrentScreenBase();

        // A null or empty m_HidenElementNames leaves every element as it is; entries placed on the
        // Spot layer are skipped before any visibility change.
        if(et.m_HidenElementNames != null && et.m_HidenElementNames.Length > 0)
        {
            for (int i = 0; i < et.m_HidenElementNames.Length; i++)
            {
                ElementBase hide_el = null;

                switch (et.m_HidenElementNames[i].m_Placement)
                {
                    case UiLayer.Spot:
                        continue;
                }

                if (hide_el != null)
                    hide_el.IsVisible = bshow;
                else
                    if (World.UseDebugLog)
                        Debug.LogError("ERROR eb==null " + et.m_HidenElementNames[i].name);
            }
        }
    }

    private void Rollback(ElementTutorial et)
    {
        // Same spinner pattern as Initialize, under the key Tutorial_roll, with bshow true.
        World.Instance.m_SpinnerHandler.ShowSpinningWheel("Tutorial_roll", true);
        ShowElements(true, et);      
		World.Instance.m_SpinnerHandler.ShowSpinningWheel("Tutorial_roll", false);
    }

    internal static TBaseAction Create(ElementTutorial et, int step, GameObject go)
    {
        TBaseAction tact = null;
        // Every listed type is added with AddComponent. Any type not listed leaves tact
        // null, and the next line then throws.
        switch (et.m_UserAction)
        {
            case TutorialStepType.screentap:
				tact = go.AddComponent<WaitTutorial>();
                break;
            case TutorialStepType.screentapex:
				tact = go.AddComponent<ArrowTutorial>();
                break; 
            case TutorialStepType.nextlocation:
                tact = go.AddComponent<SwipeTutorial>();
                break; 
            case TutorialStepType.elementclick:
				tact = go.AddComponent<TutorialHighlightAction>();
                break; 
            case TutorialStepType.clicksceneobject:
				tact = go.AddComponent<ClickSceneObjectAction>();
                break; 
            case TutorialStepType.moveitemtoequip:
				tact = go.AddComponent<ItemMoveTutorialAction>();
                break; 
            case TutorialStepType.external:
				tact = go.AddComponent<ColliderToggleAction>();
                break;
            case TutorialStepType.elementclickex:
                tact = go.AddComponent<ClickBlockerTutorial>();
                break;
            case TutorialStepType.elementclicksimple:
                tact = go.AddComponent<ScreenWaitAction>();
                break;
            case TutorialStepType.tapscreenortopels:
                tact = go.AddComponent<TTapScreenOrTopEls>();
                break;
            case TutorialStepType.waitevent:
                tact = go.AddComponent<WaitEventAction>();
                break;
            case TutorialStepType.waiteventnowindow:
                tact = go.AddComponent<WaitForEventAction>();
                break;            
            
        }

        tact.Step = step;
        
        return tact;

    }

    protected void BringToFront(ElementTutorial et)
    {
        // No handler is passed, so nothing runs.
        BringToFront(et, null);
    }

	protected void BringToFront(ElementTutorial et, EventHandler e)
    {
        // Nothing has to be loaded for the step here, so its done handler runs at once.
        if (e != null)
            e(this, null);
    }

    /// <summary>
    /// Shows a tutorial arrow on the object of that name, pointing as the step says, in front of it
    /// as the other steps place their arrows; null when the name is empty or no such object is
    /// shown. The step destroys the arrow when it ends.
    /// </summary>
    protected GameObject ShowArrow(string target_name)
    {
        if (string.IsNullOrEmpty(target_name))
            return null;
        GameObject target = GameObject.Find(target_name);
        if (target == null)
            return null;

        // BroadcastMessage hands the step's m_ArrowToObject to UpdateDirection on the arrow's
        // components before the arrow is parented.
        GameObject arrow = World.LoadGuiObject("GUITutorArrowMerch", "Arrow", false);
        arrow.BroadcastMessage("UpdateDirection", m_et.m_ArrowToObject);
        // Scale and position are set after parenting, so they are relative to the target: the
        // target's scale, at its origin, 2 units back along local z.
        arrow.transform.parent = target.transform;
        arrow.transform.localScale = Vector3.one;
        arrow.transform.localPosition = new Vector3(0f, 0f, -2f);
        return arrow;
    }

    /// <summary>
    /// Shows the step's arrows on their targets (m_GUIArrowTarget, m_GUIArrowTarget_1); they go
    /// when the step is destroyed.
    /// </summary>
    protected void TutorialArrowsInit()
    {
        // Always two entries, either of which may be null; OnDestroy passes each one to Destroy.
        m_Arrows = new GameObject[] { ShowArrow(m_et.m_GUIArrowTarget), ShowArrow(m_et.m_GUIArrowTarget_1) };
    }

    /// <summary>
    /// A screen has been shown: a step that waits for one (WaitScreen) starts on it, once, with its
    /// arrows.
    /// </summary>
    protected void OnScreenChanged(object sender, EventArgs e)
    {
        if (m_ScreenStarted)
            return;
        m_ScreenStarted = true;

        TutorialArrowsInit();
        StartDone();
    }

    private void OnDestroy()
    {
        // Null when TutorialArrowsInit never ran for this step.
        if (m_Arrows != null)
        {
            for (int i = 0; i < m_Arrows.Length; i++)
                Destroy(m_Arrows[i]);
        }
    }

    void OnWaitDone(UnityEngine.Object assigned, WrapAssignDelegate wd)
    {
    }

    private void OnStopStepTutorEx(object sender, System.EventArgs ed)
    {
        if (World.UseDebugLog)
            Debug.LogError(" OnStopStepTutorEx OnStopStepTutorEx OnStopStepTutorEx OnStopStepTutorEx");

        // sender must be an ObjectPair holding an ElementBase in First and EventArgs in Second;
        // any other sender throws InvalidCastException.
        ObjectPair Le = (ObjectPair)sender;
        System.EventArgs e = (System.EventArgs)Le.Second;
        ElementBase eb = (ElementBase)Le.First;

		ElementBase.ClickEventDelegate d = m_RollBackClick[eb.ElementName];
	    eb.ClickEvent = d;

		ResetLocks();

        // Only the flag is raised here; Update calls Stop on the next frame.
        this.m_Stop = true;
    }
    


}
