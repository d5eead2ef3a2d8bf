/*
 * Drives the tutorial through m_Elements. Awake loads the pane GUI and adds a large collider.
 * Start registers NextStep and ActionIsCreated as the static TBaseAction callbacks and raises
 * TutorialDlgCreated. GoToStep destroys the current action, fills the pane and creates the new
 * step's action. When an action closes, NextStep advances, jumps to a pending override, or ends
 * the tutorial through the server. FinishTutorial cancels the whole tutorial: it unlocks, stores
 * flags, sends the end packet and destroys the pane GUI and the handler.
 */
using System;
using UnityEngine;


internal class TutorialHandler : MonoBehaviour
{
    /// <summary>
    /// True from Awake until OnDestroy.
    /// </summary>
    internal static bool isInstanceActive;

    [SerializeField]
    private bool DBG_MODE;

    [SerializeField]
    private int DBG_START_STEP;

    /// <summary>
    /// -1 means no override; NextStep uses an override once and then resets it to -1.
    /// </summary>
    internal static int pendingStepOverride = -1;    
    /// <summary>
    /// Index of the step whose action is current; it is static so it can be read without an
    /// instance.
    /// </summary>
    internal static int currentStepIndex;

    //--------------------------------
    public ElementTutorial[] m_Elements;
    
    private TBaseAction m_CurrentAction;

    private string m_Prefab;
    private bool m_InputEnabled;
    private BoxCollider m_Collider;

    private TutorialSteps m_Steps;

    private GameObject m_PaneGo;
    private TutorPane m_Pane;
    
    /// <summary>
    /// Static subscribers are called in each handler's Start, with the handler as sender.
    /// </summary>
    private static EventHandler TutorialDlgCreated;

    internal static void AddReadyHandler(EventHandler value)
    {
        TutorialDlgCreated += value;
    }

    internal static void RemoveReadyHandler(EventHandler value)
    {
        TutorialDlgCreated -= value;
    }

    //-------------------------------------------------------
    internal void Reinit(bool correction)
    {
        // Requires a current action; it is null after a step that failed to create one.
        m_CurrentAction.Reinit(correction);    
    }

    internal static void Hide()
    {
        GameObject gobj = GameObject.Find(PanelNames.GetTutorHandlerName());
        if (gobj != null)
        {
            TutorialHandler tutorHand = gobj.GetComponent<TutorialHandler>();
            if (tutorHand != null && tutorHand.m_CurrentAction != null)
            {
                // Only confirmation actions are hidden; other action types are left as they are.
                if (tutorHand.m_CurrentAction is ConfirmActionTutorial)
                {                    
                    tutorHand.m_CurrentAction.Hide();
                }
            }
        }        
    }

    //-------------------------------------------------------
    void OnDestroy()
    {
        if (World.Instance != null)
        {
            // The busy flag is cleared however the handler ends.
            World.Instance.IsNetworkBusy = false;
        }

        if (m_Pane != null)
        {            
            UnityEngine.Object.Destroy(m_Pane.gameObject);            
        }


        isInstanceActive = false;        
    }

    //-------------------------------------------------------
    public void ActionDone()
    {
        if (m_CurrentAction != null)
        {
            m_CurrentAction.ResetLocks();
        }
        else
        {
            ErrorReportException.SentFormattedMSG("m_CurrActiveAction == null", StackTraceUtility.ExtractStackTrace());
        }
    }

    //-------------------------------------------------------
    void Awake()
    {
        isInstanceActive = true;

        m_Steps = new TutorialSteps();

        m_PaneGo =  World.LoadGuiObject("GUITutorPane", PanelNames.GetTutorGuiName(), false);
        Vector3 sc = m_PaneGo.transform.localPosition;
        // The pane is placed at z -20, the same depth as the handler's collider center.
        sc.z = -20f;
        m_PaneGo.transform.localPosition = sc;
        m_PaneGo.transform.localScale = Vector3.one;
        m_Pane = m_PaneGo.GetComponent<TutorPane>();

        // init once
        m_Collider = gameObject.AddComponent<BoxCollider>();
        // The collider is added once, covers 8000 by 4800 units and sits at z -20.
        m_Collider.size = new Vector3(8000, 4800, 1);
        m_Collider.center = new Vector3(0, 0, -20f);
    }

    //-------------------------------------------------------   
    void Start()
    {
        // Plain assignment replaces any previous callbacks, so only the handler that started last
        // receives them.
        TBaseAction.ActionClosed = NextStep;
        TBaseAction.Created = ActionIsCreated;

        if( TutorialDlgCreated != null)
            TutorialDlgCreated(this, null);
    }

    //-------------------------------------------------------
    private void NextStep(object sender, System.EventArgs e)
    {
        if (this == null)
            return;

        // For example, at step 4 with m_CloseTutor false and no override, GoToStep(5) runs. With
        // an override of 9, GoToStep(9) runs even when step 4 closes the tutorial.
        if (!m_Elements[currentStepIndex].m_CloseTutor || pendingStepOverride != -1)
        {
            int nextIndex = currentStepIndex + 1;
            if (pendingStepOverride != -1)
                nextIndex = pendingStepOverride;
            pendingStepOverride = -1;

            GoToStep(nextIndex);
        }
        else
        {
            if (m_Elements[currentStepIndex].m_ClosePrefName != string.Empty)
            {
                // The closing pref is stored before the end packet is queued.
                World.ActiveAction.SetPrefValue(m_Elements[currentStepIndex].m_ClosePrefName);
            }

            ServerHandler.QueuePacket(new EndTutorialPacket(), DoEnd);
            // The handler is destroyed at once. DoEnd, which runs on the reply, uses only static
            // members.
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    private void DoEnd(object sender, System.EventArgs e)
    {
        ServerHandler.QueuePacket(new MerchantItemsPacket(), Merchant.OnItemListReceived);
        World.GetUiRoot().BroadcastMessage("TutorialIsCanceled", SendMessageOptions.DontRequireReceiver);
    }

    private void CreateDlg()
    {
        WrapWndParams wndpar = DialogManager.GetWndParams(DialogId.TutorialCancel, OnClickDlgBtn);
        GameObject go = DialogManager.ShowDialogWindowNGUI(wndpar);

        Vector3 ePos = go.transform.localPosition;
        ePos.z = -100f;
        go.transform.localPosition = ePos;
    }

    private bool OnClickDlgBtn(object sender, EButton bt)
    {
        switch (bt)
        {
            case EButton.Yes: // ok
                FinishTutorial();
                break;
        }

        // Every button closes the dialog, and only Yes finishes the tutorial.
        return true;
    }    

    //-------------------------------------------------------
    internal void GoToStep(int step)
    {
        if( DBG_MODE)
        {
            // In debug mode every requested step is replaced by DBG_START_STEP.
            step = DBG_START_STEP;
        }

        if (step == 13)
        {
            Packet packet = new MerchantItemsPacket();
            ServerHandler.QueuePacket(packet, null);
        }

        // The previous action is destroyed before the next one is created, so two step actions
        // never run together.
        UnityEngine.Object.Destroy(m_CurrentAction);
        m_CurrentAction = null;

        // With 10 elements, step 10 finishes the tutorial and step -3 is clamped to 0.
        if( step < m_Elements.Length)
        {
            if( step < 0)
            {
                step = 0;
            }   

            m_Pane.Init(m_Elements[step]);
            
            // The index is set before the action is created and initialized, so callbacks from it
            // see the new step.
            currentStepIndex = step;

            m_CurrentAction = TBaseAction.Create(m_Elements[step], step, gameObject);

            if (m_CurrentAction != null)
            {
                m_CurrentAction.Initialize(m_Elements[step]);
            }
            else if( World.UseDebugLog)
            {
                Debug.Log("!!! et == null !!!"+m_Elements[step].m_UserAction.ToString());
            }
        }
        else
        {
            step = 0;

            FinishTutorial();

            return;
        }
    }

    void ActionIsCreated(object sender, System.EventArgs e)
    {
        if (m_CurrentAction == null)
            return;

        // Only actions that report progress send a TutorialStepPacket, whose value SetFlags
        // derives from the current index.
        if (m_CurrentAction.IsSentProgres())
        {
            // SetFlags turns the step index into the value sent in the progress packet.
            ulong comleteStep = World.ActiveAction.SetFlags((ulong)currentStepIndex);
            Packet packet = new TutorialStepPacket(comleteStep);
            ServerHandler.QueuePacket(packet, null);
        }
    }

    internal void FinishTutorial()
    {
        // Listeners reset their depth, and the hint dialog is removed before the current action's
        // locks are released.
        World.GetUiRoot().BroadcastMessage("TutorialReset_Z", SendMessageOptions.DontRequireReceiver);
        DialogManager.RemoveDialog(DialogId.TutorialHint);
        
        if (m_CurrentAction != null)
        {
            m_CurrentAction.ResetLocks();
        }

        World.IsFirstLaunch = false;
        GameObject go = GameObject.Find(PanelNames.GetMainHandlerName());
        if (go != null)
        {
            go.SendMessage("ClearTransaction");
        }

        // Both flags are stored locally before the end packet is sent.
        World.ActiveAction.SetValue(TutorialFlags.NEW_SYSTEM | TutorialFlags.TUTOR_CANCEL);

        EndTutorialPacket packet = new EndTutorialPacket();
        ServerHandler.QueuePacket(packet, DoCancel);

        GameObject guiTut = GameObject.Find(PanelNames.GetTutorGuiName());
        // The pane GUI is found by name and destroyed; OnDestroy also destroys m_Pane if it is
        // still set.
        Destroy(guiTut);
        Destroy(gameObject);
    }

    private static void DoCancel(object sender, System.EventArgs e)
    {
        Packet packet = new MerchantItemsPacket();
        ServerHandler.QueuePacket(packet, Merchant.OnItemListReceived);
        World.GetUiRoot().BroadcastMessage("TutorialIsCanceled", SendMessageOptions.DontRequireReceiver);
    }
}
