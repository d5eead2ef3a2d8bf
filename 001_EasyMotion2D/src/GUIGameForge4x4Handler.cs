/*
 * Runs the 4x4 variant of the forge minigame. Start fills a five-recipe table and the three
 * resource slots, sets the timer value and highlight colour, and calls the base Start before
 * dealing with the first-time tutorial. The tutorial is a straight chain of panel texts 2288, 2289
 * and 2290 on one panel. Each panel's callback opens the next, with no grid restriction and no
 * m_IsPause change.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIGameForge4x4Handler : GUIGameForgeHandler
{
	#region implemented abstract members of GUIGameForgeHandler
	public override EForgeGame forgeGame
	{
		get 
		{
			return EForgeGame.game4x4;
		}
	}
	#endregion
	
	protected override void Start() 
	{
		initRecept ();
		initSpriteItems ();
		timerGame = 180;
		hilightColor = new Color32(32, 199, 255, 0);
		extraSlot.element.hilightSprite.color = hilightColor;
        // Unlike the 3x3 variant, the tutorial check runs after base.Start(), and it needs only
        // m_TutorPanelHandler to be assigned.
        base.Start();

        if(m_TutorPanelHandler != null)
        {
			// The intro chain 2288 → 2289 → 2290 is skipped for VIP accounts and once the first-4x4
			// flag is set, its step done.
			if (World.ActiveAction.IsVipAccount() || !World.ActiveAction.IsFlagClear(TutorialFlags.VILLAGE_FORGE_FIRST_4X4))
			{
                TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, false);
			}
			else
			{
                TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, true);
                m_TutorPanelHandler.Init(checkSteps: false,
                                         textId: 2288,
				                         stepID: TutorialFlags.VILLAGE_FORGE_FIRST_4X4, 
				                         arrow: false, 
				                         callback: OnTutorDone_2288, 
				                         delegatePass: false, 
				                         infoPosition: Vector3.zero, 
				                         pressStartPos: Vector3.zero, 
				                         initParam: null);
			}
        }
    }

	/// <summary>
	/// Opened as the callback of 2288 and passes OnTutorDone_2289 on, so the three texts always
	/// appear in order.
	/// </summary>
	void OnTutorDone_2288(object sender, System.EventArgs e)
	{
		TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, true);
        m_TutorPanelHandler.Init(checkSteps: false,
                                 textId: 2289,
		                         stepID: TutorialFlags.VILLAGE_FORGE_FIRST_4X4, 
		                         arrow: false, 
		                         callback: OnTutorDone_2289, 
		                         delegatePass: false, 
		                         infoPosition: Vector3.zero, 
		                         pressStartPos: Vector3.zero, 
		                         initParam: null);
	}

	void OnTutorDone_2289(object sender, System.EventArgs e)
	{
		TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, true);
        // 2290 ends the chain: checkSteps is true and there is no callback.
        m_TutorPanelHandler.Init(checkSteps: true,
                                 textId: 2290,
		                         stepID: TutorialFlags.VILLAGE_FORGE_FIRST_4X4, 
		                         arrow: false, 
		                         callback: null, 
		                         delegatePass: false, 
		                         infoPosition: Vector3.zero, 
		                         pressStartPos: Vector3.zero, 
		                         initParam: null);
	}

	/// <summary>
	/// Five recipes, mi_005 to mi_009, each naming the next item as its third argument, up to
	/// mi_010. mi_005 is where the 3x3 table's chain ends.
	/// </summary>
	void initRecept()
	{
		forgeRecipes = new Dictionary<string, ForgeRecipe>();
		
		forgeRecipes.Add("mi_005", new ForgeRecipe("mi_005", 3, "mi_006", "mg_forge_level2"));
		forgeRecipes.Add("mi_006", new ForgeRecipe("mi_006", 3, "mi_007", "mg_forge_level3"));
		forgeRecipes.Add("mi_007", new ForgeRecipe("mi_007", 3, "mi_008", "mg_forge_level4"));
		forgeRecipes.Add("mi_008", new ForgeRecipe("mi_008", 3, "mi_009", "mg_forge_level5"));
		forgeRecipes.Add("mi_009", new ForgeRecipe("mi_009", 3, "mi_010", "mg_forge_level6"));
		
		
	}
	
	/// <summary>
	/// The slots show mi_005 to mi_007, with the same counts as the 3x3 variant but costs of 5, 7
	/// and 12.
	/// </summary>
	void initSpriteItems()
	{
		setASpriteCine(spriteRes1, "mi_005");
		setASpriteCine(spriteRes2, "mi_006");
		setASpriteCine(spriteRes3, "mi_007");
		
		Res1Count = 3;
		Res2Count = 2;
		Res3Count = 1;
		
		Res1Cost = 5;
		Res2Cost = 7;
		Res3Cost = 12;
	}
	
	/// <summary>
	/// Same scaling as the 3x3 helper: the larger of x and y is brought to 30, so a 15×45 scale
	/// gets toScale 30/45 and ends at 10×30.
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
