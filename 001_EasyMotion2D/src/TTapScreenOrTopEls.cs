/*
 * Runs one tutorial step that waits for a tap anywhere on the screen, or for a bet change, while
 * listed elements are moved forward in depth and other input is locked. Init routes clicks on this
 * object to OnClickScreen and runs the optional init screen function. It then optionally spawns a
 * guide arrow, saves each named element's BoxCollider center before overwriting its z, locks the
 * character and camera handler, and calls BringToFront with NextDone. OnClickScreen and BetOk only
 * set m_Stop. Stop and ResetLocks both put the collider centers back and unlock input; only Stop
 * also runs the close screen function and calls Notify.
 */
using System.Collections.Generic;
using UnityEngine;

//---------------------------------------------------------------------------------------------------------------------
class TTapScreenOrTopEls : TBaseAction {
    bool m_OnClick;
    GameObject m_ArrowToItemsLabel;

    /// <summary>
    /// Saved original collider centers of the raised elements; ResetElements writes them back, so
    /// an entry must be added before its center is changed.
    /// </summary>
    private List<ColliderInfo> FrontElement;

    //---------------------------------------------------------------------------------------------------------------------
    protected override void Init(ElementTutorial et)
    {
		if( World.UseDebugLog ) Debug.LogError ("---------------------  1");

        // UIButtonMessage calls the method named in functionName on the target, so a click on this
        // object reaches OnClickScreen.
        UIButtonMessage c = gameObject.AddComponent<UIButtonMessage>();
        c.functionName = "OnClickScreen";
        c.target = transform.gameObject;

        FrontElement = new List<ColliderInfo>();

        if (et.CallFuncInit != string.Empty)
        {
            World.GetCurrentScreenBase().CallFunc(et.CallFuncInit);
        }

        if (!string.IsNullOrEmpty(et.m_GUIArrowTarget))
        {
            string prefabName = "GUIInterface/GUITutorArrowMerch";
            Vector3 arrowOffsetPos = Vector3.zero;
            Transform parent = transform;
            // Only "tutor_bet" changes anything: the arrow is parented under the object of that
            // name when one is found. Any other target keeps the default prefab and is parented
            // under this action.
            switch (et.m_GUIArrowTarget)
            {
                case "tutor_bet":
                    prefabName = "GUIInterface/GUITutorArrowMerch";
                    GameObject go = GameObject.Find("tutor_bet");
                    if (go != null)
                    {
                        parent = go.transform;
                    }
                    break;
            }

            if (m_et.m_GUIArrowTarget != string.Empty)
            {
                m_ArrowToItemsLabel = World.LoadGuiObject(prefabName, "Arrow", false);
                m_ArrowToItemsLabel.BroadcastMessage("UpdateDirection", m_et.m_ArrowToObject);
                m_ArrowToItemsLabel.transform.parent = parent;
                m_ArrowToItemsLabel.transform.localScale = Vector3.one;

                Vector3 ePos = m_ArrowToItemsLabel.transform.localPosition;
                // The arrow is placed at the parent's local origin, because arrowOffsetPos stays
                // zero, and at local z of -2.
                ePos.z = -2f;

                ePos.x = arrowOffsetPos.x;
                ePos.y = arrowOffsetPos.y;
                m_ArrowToItemsLabel.transform.localPosition = ePos;
            }
        }

        for (int i = 0; i < m_et.m_BringToFrontElementNames.Length; i++)
        {
            // Missing objects are reported and skipped, and objects without a BoxCollider are
            // skipped silently.
            GameObject go = GameObject.Find(m_et.m_BringToFrontElementNames[i].name);        
            if (go != null)
            {
                BoxCollider box = go.transform.GetComponent<BoxCollider>();
                if (box == null)
                    continue;
                Vector3 center = box.center;

                // The center is stored before its z is replaced. For example, a center of (0,0,0)
                // with a ZOrder of -5 becomes (0,0,-5), and ResetElements later restores (0,0,0).
                ColliderInfo zoel = new ColliderInfo();

                zoel.Collider = box;
                zoel.Position = center;
                FrontElement.Add(zoel);

                center.z = m_et.m_BringToFrontElementNames[i].ZOrder;
                box.center = center;
            }
            else
            {
                ErrorReportException.SentFormattedMSG("go=null" + m_et.m_BringToFrontElementNames[i].name, StackTraceUtility.ExtractStackTrace());
            }
        }

        // When the close function is "SetBet", a bet step change ends the step through BetOk, in
        // the same way as a tap.
        if (m_et.CallFuncClose == "SetBet")
        {
            SlotMashineHandler.onBetStepChanged = BetOk;            
        }

        Disable(true);

		BringToFront(et, NextDone);
	}

	private void BetOk(object sender, System.EventArgs e)
	{
        m_Stop = true;
        // BetOk unhooks itself so that later bet changes no longer reach this action.
        SlotMashineHandler.onBetStepChanged = null;
	}


    //------------------------------------------------------------------------
    void Disable(bool disable)
    {
        {
            // Disable sends SetEnable with the inverted flag to the character, and to the camera
            // handler if it is found. The camera handler also receives m_NotDisableElementNames in
            // Values.
            StringListInfo m = new StringListInfo();
            m.Enabled = !disable;
            World.GetCharacter().SendMessage("SetEnable", m, SendMessageOptions.DontRequireReceiver);
        }

        // cam hnd
        {
            GameObject go = GameObject.Find(PanelNames.GetCamHandlerName());
            if (go != null)
            {
                StringListInfo m = new StringListInfo();
                m.Enabled = !disable;
                m.Values = m_et.m_NotDisableElementNames;
                go.SendMessage("SetEnable", m);
            }
        }
    }

    //---------------------------------------------------------------------------------------------------------------------
    void NextDone(object sender, System.EventArgs e)
    {
		StartDone();
    }
    
    //---------------------------------------------------------------------------------------------------------------------
    void OnDestroy()
    {
        // The arrow is not a child of this component's lifetime, so it is destroyed explicitly
        // together with the action.
        UnityEngine.Object.Destroy(m_ArrowToItemsLabel);    
    }

    //---------------------------------------------------------------------------------------------------------------------
    void OnClickScreen()
    {
        m_Stop = true;        
    }
        
    //---------------------------------------------------------------------------------------------------------------------
    protected override void Stop()
    {
        // Input is unlocked and the colliders are restored before the close function and Notify
        // run, so whatever follows sees the normal scene.
        Disable(false);
		ResetElements();
		

        if (m_et.CallFuncClose != string.Empty)
        {
            World.GetCurrentScreenBase().CallFunc(m_et.CallFuncClose);
        }

		Notify(null, null);
    }
	
	void ResetElements()
	{
		// The bet hook is cleared here as well, so it is cleared on every exit path, including
		// ResetLocks.
		SlotMashineHandler.onBetStepChanged = null;
	
		foreach(ColliderInfo zoel in FrontElement)
        {            
            // Colliders destroyed while the step was active are skipped.
            if (zoel.Collider != null)
            {
                zoel.Collider.center = zoel.Position;          
            }
        }		
	}
	
	//------------------------------------------------------------------------
    override internal void ResetLocks()
    {
		// ResetLocks restores the scene without running CallFuncClose or calling Notify.
		m_Stop = true;		
		ResetElements();
		Disable(false);        		
	}
}
