/*
 * Runs the 3x3 variant of the forge minigame. Start fills the recipe table and the three resource
 * slots, sets the timer value and highlight colour, hands over to the base Start, and sets up the
 * first-time tutorial. The tutorial is a chain of panel texts 2273 to 2284. Each OnTutorDone_
 * handler is passed as the callback of the panel it belongs to, and it opens the next panel.
 * Between 2276 and 2279 the chain moves on element Released events instead, with m_step tracking
 * which grid cell must be tapped next. VIP accounts skip every panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIGameForge3x3Handler : GUIGameForgeHandler
{

	/// <summary>
	/// Position in the three-tap part of the tutorial: 1 waits for cell (1, 1), 2 for (2, 1) and 3
	/// for (1, 0). Only OnTutorElementClick changes it, and nothing in this class sets it back to
	/// 1.
	/// </summary>
	private int m_step = 1;

	#region implemented abstract members of GUIGameForgeHandler
	public override EForgeGame forgeGame
	{
		get 
		{
			return EForgeGame.game3x3;
		}
	}
	#endregion
	
	/// <summary>
	/// The tutorial panels are hidden for VIP accounts and once the first-3x3 flag is set, its step
	/// done. Otherwise only the small hint 2273 is shown.
	/// </summary>
	protected override void Start() 
	{
        // Subscribed on every Start, whatever the tutorial state; OnStartClick decides for itself
        // whether to show anything.
        m_StartClicked += OnStartClick;

        // With either panel unassigned no tutorial step runs at all, because OnStartClick makes
        // the same check before opening 2274.
        if(m_TutorPanelHandlerSmall != null && m_TutorPanelHandler != null)
        {
			if (World.ActiveAction.IsVipAccount() || !World.ActiveAction.IsFlagClear(TutorialFlags.VILLAGE_FORGE_FIRST_3X3))
            {
                TransformTools.SetActiveRecursively(m_TutorPanelHandlerSmall.gameObject, false);
                TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, false);
			}
			else
			{
				ArrowTutorialInfo arrowData = new ArrowTutorialInfo();
				arrowData.m_direction = EArrowTutorialType.right;
				arrowData.m_StartPos = new Vector3(250f, -46f, 0f);
                // Only the small panel opens here, with hint 2273 and no callback, so it does not
                // lead into the chain; the big panel stays hidden until OnStartClick.
                m_TutorPanelHandlerSmall.Init(checkSteps: false,
                                              textId: 2273,
				                              stepID: TutorialFlags.VILLAGE_FORGE_FIRST_3X3, 
				                              arrow: false, 
				                              callback: null, 
				                              delegatePass: false, 
				                              infoPosition: Vector3.zero, 
				                              pressStartPos: Vector3.zero, 
				                              initParam: arrowData);
                TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, false);                
			}
        }

		// Recipes, resource slots, timer value and highlight colour are all set before
		// base.Start() is called, so they are already in place when it runs.
		initRecept ();
		initSpriteItems ();
		timerGame = 60;
		// The fourth byte, alpha, is 0; the same colour also goes to the extra slot's highlight
		// sprite.
		hilightColor = new Color32(219, 155, 0, 0);
		extraSlot.element.hilightSprite.color = hilightColor;
		base.Start();
	}

    /// <summary>
    /// Runs each time m_StartClicked is raised. Unless the account is VIP or IsFlagClear returns
    /// false for VILLAGE_FORGE_FIRST_START_3X3, it sets m_IsPause and opens 2274, whose callback
    /// starts the panel chain.
    /// </summary>
    void OnStartClick(object sender, System.EventArgs e)
    {
        if(m_TutorPanelHandler != null && m_TutorPanelHandlerSmall != null)
        {
			if (World.ActiveAction.IsVipAccount() || !World.ActiveAction.IsFlagClear(TutorialFlags.VILLAGE_FORGE_FIRST_START_3X3))
			{
				TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, false);
                TransformTools.SetActiveRecursively(m_TutorPanelHandlerSmall.gameObject, false);
			}
			else
			{
				m_IsPause = true;
                TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, true);
				ArrowTutorialInfo arrowData = new ArrowTutorialInfo();
				arrowData.m_direction = EArrowTutorialType.right;
				arrowData.m_StartPos = new Vector3(-190f, 300f, 0f);                
                m_TutorPanelHandler.Init(checkSteps: false,
                                         textId: 2274,
				                         stepID: TutorialFlags.VILLAGE_FORGE_FIRST_3X3_START, 
				                         arrow: false, 
				                         callback: OnTutorDone_2274, 
				                         delegatePass: false, 
				                         infoPosition: Vector3.zero, 
				                         pressStartPos: Vector3.zero, 
				                         initParam: arrowData);
			}
        }
    }


	/// <summary>
	/// Opened from 2274's callback. In this file 2275 is one of only two panels with checkSteps
	/// true; the other is the final hint 2284.
	/// </summary>
	void OnTutorDone_2274(object sender, System.EventArgs e)
	{	
		TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, true);
		ArrowTutorialInfo arrowData = new ArrowTutorialInfo();
		arrowData.m_direction = EArrowTutorialType.right_top;
		arrowData.m_StartPos = new Vector3(-360f, 268f, 0f);
        m_TutorPanelHandler.Init(checkSteps: true,
                                 textId: 2275,
		                         stepID: TutorialFlags.VILLAGE_FORGE_FIRST_3X3_START, 
		                         arrow: false, 
		                         callback: OnTutorDone_2275, 
		                         delegatePass: false, 
		                         infoPosition: Vector3.zero, 
		                         pressStartPos: Vector3.zero, 
		                         initParam: arrowData);
	}
	
	/// <summary>
	/// Moves the chain from panel callbacks to taps: it hooks element releases, narrows input to
	/// cell (1, 1) and shows 2276 without a callback.
	/// </summary>
	void OnTutorDone_2275(object sender, System.EventArgs e)
	{		
		// Removing before adding keeps a single subscription even if this method runs twice.
		// Released is reached through the type, so it is static and the handler stays attached
		// until the third accepted tap removes it.
		GameForgeElementHandler.Released -= OnTutorElementClick;	
		GameForgeElementHandler.Released += OnTutorElementClick;
		
		int rows = elements.GetLength(0);
		int columns = elements.GetLength(1);
		
		// EnableElements(false) followed by EnableElement(1, 1, true) leaves (1, 1), the cell that
		// m_step 1 waits for, as the one re-enabled element.
		EnableElements(false);
		EnableElement(1, 1, true);
		
		TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, true);
		ArrowTutorialInfo arrowData = new ArrowTutorialInfo();
		arrowData.m_direction = EArrowTutorialType.right_top;
		arrowData.m_StartPos = new Vector3(-226f, 169f, 0f);
        // closeState is false and there is no callback, so moving past 2276 depends only on
        // OnTutorElementClick.
        m_TutorPanelHandler.Init(checkSteps: false,
                                 textId: 2276,
		                         stepID: TutorialFlags.VILLAGE_FORGE_FIRST_3X3, 
		                         arrow: false, 
		                         callback: null, 
		                         delegatePass: false, 
		                         infoPosition: Vector3.zero, 
		                         pressStartPos: Vector3.zero, 
		                         initParam: arrowData,
		                   		 closeState: false);
	}
	
	/// <summary>
	/// Moves the tap sequence forward. A tap counts only if the sender is a GameForgeElementHandler
	/// at the cell for the current m_step; any other tap, or a repeat of an earlier cell, leaves
	/// m_step and the panel as they are. For example, with m_step 2 a tap on (1, 1) is ignored,
	/// while a tap on (2, 1) shows 2278, sets m_step to 3 and enables only (1, 0).
	/// </summary>
	void OnTutorElementClick(object sender, System.EventArgs e)
	{
		if (sender != null && sender is GameForgeElementHandler)
		{
			GameForgeElementHandler elt = (GameForgeElementHandler)sender;
			if (elt.x == 1 && elt.y == 1 && m_step == 1)
			{
				TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, true);
				ArrowTutorialInfo arrowData = new ArrowTutorialInfo();
				arrowData.m_direction = EArrowTutorialType.right_top;
				arrowData.m_StartPos = new Vector3(-150f, 160f, 0f);
                m_TutorPanelHandler.Init(checkSteps: false,
                                         textId: 2277,
				                         stepID: TutorialFlags.VILLAGE_FORGE_FIRST_3X3, 
				                         arrow: false, 
				                         callback: null, 
				                         delegatePass: false, 
				                         infoPosition: Vector3.zero, 
				                         pressStartPos: Vector3.zero, 
				                         initParam: arrowData,
				                   		 closeState: false);
				
				// m_step and the enabled cell change together, so the next tap that can be
				// accepted is on (2, 1).
				m_step = 2;
				EnableElements(false);
				EnableElement(2, 1, true);
			}
			else if (elt.x == 2 && elt.y == 1 && m_step == 2)
			{
				TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, true);
				ArrowTutorialInfo arrowData = new ArrowTutorialInfo();
				arrowData.m_direction = EArrowTutorialType.right_top;
				arrowData.m_StartPos = new Vector3(-230f, 256f, 0f);
                m_TutorPanelHandler.Init(checkSteps: false,
                                         textId: 2278,
				                         stepID: TutorialFlags.VILLAGE_FORGE_FIRST_3X3, 
				                         arrow: false, 
				                         callback: null, 
				                         delegatePass: false, 
				                         infoPosition: Vector3.zero, 
				                         pressStartPos: Vector3.zero, 
				                         initParam: arrowData,
				                   		 closeState: false);
				
				m_step = 3;
				EnableElements(false);
				EnableElement(1, 0, true);
			}
			else if (elt.x == 1 && elt.y == 0 && m_step == 3)
			{
                UIBaseCamera.currentTouch.pressed = null;

				// This is the last tap step, so the Released handler is removed here and later
				// taps on the grid no longer reach this method.
				GameForgeElementHandler.Released -= OnTutorElementClick;	
				Debug.Log("----------------------------------------------------------------elt.x == 1 && elt.y == 0 && m_step == 3 ");
                
				TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, true);
				ArrowTutorialInfo arrowData = new ArrowTutorialInfo();
				arrowData.m_direction = EArrowTutorialType.right_top;
				arrowData.m_StartPos = new Vector3(-190f, 230f, 0f);
                // From 2279 on, each panel has closeState true, and its callback opens the next
                // one, so the chain runs on panel callbacks again.
                m_TutorPanelHandler.Init(checkSteps: false,
                                         textId: 2279,
				                         stepID: TutorialFlags.VILLAGE_FORGE_FIRST_3X3, 
				                         arrow: false, 
				                         callback: OnTutorDone_2279, 
				                         delegatePass: false, 
				                         infoPosition: Vector3.zero, 
				                         pressStartPos: Vector3.zero, 
				                         initParam: arrowData,
				                   		 closeState: true);
				// Re-enables the whole grid, which ends the restricted-input part of the tutorial.
				EnableElements(true);
			}
		}	
	}
	
	/// <summary>
	/// This is the only panel in the chain opened with initParam null, so no ArrowTutorialInfo is
	/// passed for 2280.
	/// </summary>
	void OnTutorDone_2279(object sender, System.EventArgs e)
	{		
		TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, true);
		m_TutorPanelHandler.Init(checkSteps: false,
                                 textId: 2280,
		                         stepID: TutorialFlags.VILLAGE_FORGE_FIRST_3X3, 
		                         arrow: false, 
		                         callback: OnTutorDone_2280, 
		                         delegatePass: false, 
		                         infoPosition: Vector3.zero, 
		                         pressStartPos: Vector3.zero, 
		                         initParam: null,
		                   		 closeState: true);
	}
	
	/// <summary>
	/// 2281, 2282 and 2283 place a left arrow at x -110 and move it down by 70 each time: y 220,
	/// 150 and then 80.
	/// </summary>
	void OnTutorDone_2280(object sender, System.EventArgs e)
	{
		TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, true);
		Debug.Log("----------------------------------------------------------------OnTutorDone_2280 ");
		ArrowTutorialInfo arrowData = new ArrowTutorialInfo();
		arrowData.m_direction = EArrowTutorialType.left;
		arrowData.m_StartPos = new Vector3(-110f, 220f, 0f);
        m_TutorPanelHandler.Init(checkSteps: false,
                                 textId: 2281,
		                         stepID: TutorialFlags.VILLAGE_FORGE_FIRST_3X3, 
		                         arrow: false, 
		                         callback: OnTutorDone_2281, 
		                         delegatePass: false, 
		                         infoPosition: Vector3.zero, 
		                         pressStartPos: Vector3.zero,
							    	initParam: arrowData,
		                   		 closeState: true);
	}
	
	void OnTutorDone_2281(object sender, System.EventArgs e)
	{
		Debug.Log("----------------------------------------------------------------OnTutorDone_2281 ");
		TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, true);
		ArrowTutorialInfo arrowData = new ArrowTutorialInfo();
		arrowData.m_direction = EArrowTutorialType.left;
		arrowData.m_StartPos = new Vector3(-110f, 150f, 0f);
        m_TutorPanelHandler.Init(checkSteps: false,
                                 textId: 2282,
		                         stepID: TutorialFlags.VILLAGE_FORGE_FIRST_3X3, 
		                         arrow: false, 
		                         callback: OnTutorDone_2282, 
		                         delegatePass: false, 
		                         infoPosition: Vector3.zero, 
		                         pressStartPos: Vector3.zero,
				    			 initParam: arrowData,
		                   		 closeState: true);
	}
	
	void OnTutorDone_2282(object sender, System.EventArgs e)
	{
		TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, true);
		ArrowTutorialInfo arrowData = new ArrowTutorialInfo();
		arrowData.m_direction = EArrowTutorialType.left;
		arrowData.m_StartPos = new Vector3(-110f, 80f, 0f);
        m_TutorPanelHandler.Init(checkSteps: false,
                                 textId: 2283,
		                         stepID: TutorialFlags.VILLAGE_FORGE_FIRST_3X3, 
		                         arrow: false, 
		                         callback: OnTutorDone_2283, 
		                         delegatePass: false, 
		                         infoPosition: Vector3.zero, 
		                         pressStartPos: Vector3.zero,
				    			 initParam: arrowData,
		                   		 closeState: true);
	}
	
	/// <summary>
	/// End of the chain. The big panel is hidden and the small one shows 2284 with checkSteps true
	/// and no callback, so no further panel follows.
	/// </summary>
	void OnTutorDone_2283(object sender, System.EventArgs e)
	{
		TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, false);
		TransformTools.SetActiveRecursively(m_TutorPanelHandlerSmall.gameObject, true);
		ArrowTutorialInfo arrowData = new ArrowTutorialInfo();
		arrowData.m_direction = EArrowTutorialType.left;
		arrowData.m_StartPos = new Vector3(134f, 80f, 0f);
        m_TutorPanelHandlerSmall.Init(checkSteps: true,
                                      textId: 2284,
			                    	  stepID: TutorialFlags.VILLAGE_FORGE_FIRST_3X3, 
			                     	  arrow: false, 
			                     	  callback: null, 
			                     	  delegatePass: false, 
			                     	  infoPosition: Vector3.zero, 
			                     	  pressStartPos: Vector3.zero, 
			                     	  initParam: arrowData,
		                   			  closeState: true);
	}

	/// <summary>
	/// Builds a new table of four recipes keyed by item name, mi_001 to mi_004. The key repeats the
	/// first constructor argument, and the third argument is the next item, which links mi_001
	/// through to mi_005. Dictionary.Add throws on a repeated key, so each key must stay unique.
	/// </summary>
	void initRecept()
	{
		forgeRecipes = new Dictionary<string, ForgeRecipe>();
		
		forgeRecipes.Add("mi_001", new ForgeRecipe("mi_001", 3, "mi_002", "mg_forge_level1"));
		forgeRecipes.Add("mi_002", new ForgeRecipe("mi_002", 3, "mi_003", "mg_forge_level2"));
		forgeRecipes.Add("mi_003", new ForgeRecipe("mi_003", 3, "mi_004", "mg_forge_level3"));
		forgeRecipes.Add("mi_004", new ForgeRecipe("mi_004", 3, "mi_005", "mg_forge_level4"));
		
	}
	
	/// <summary>
	/// Shows the first three recipe items in the three resource slots, with counts 3, 2 and 1 and
	/// costs 3, 5 and 10 for slots 1 to 3.
	/// </summary>
	void initSpriteItems()
	{
		setASpriteCine(spriteRes1, "mi_001");
		setASpriteCine(spriteRes2, "mi_002");
		setASpriteCine(spriteRes3, "mi_003");
		
		Res1Count = 3;
		Res2Count = 2;
		Res3Count = 1;
		
		Res1Cost = 3;
		Res2Cost = 5;
		Res3Cost = 10;
	}
	
	/// <summary>
	/// Sets the sprite and lets MakePixelPerfect set its scale. It then scales the sprite evenly so
	/// the larger of x and y becomes 30. A 60×40 scale gives toScale 0.5 and ends at 30×20; a 20×12
	/// scale gives 1.5 and ends at 30×18. When the sides are equal the x branch is taken, with the
	/// same result. The multiplication also scales z.
	/// </summary>
	void setASpriteCine(UISprite sprite, string spriteName)
	{
		sprite.spriteName = spriteName;
		sprite.MakePixelPerfect();
		float toScale = sprite.transform.localScale.y > sprite.transform.localScale.x ? 30f / sprite.transform.localScale.y :
			30f / sprite.transform.localScale.x;
		
		sprite.transform.localScale *= toScale;
	}
	
	
}
