/*
 * Runs the forge screen: clicks on the two mini-games, the stithy, the table and the board open
 * other screens, with the mansion or village variant chosen by isMyForge where one exists. On
 * first visit it runs a chain of four tutorial panels, waiting for an active action before it
 * starts.
 */
using UnityEngine;
using GUIJalrizo;

// Forge screen
public class GUIForgeVillageRentHandler : BaseScreenHandler {
    /// <summary>
    /// Chooses the ore, metal and stithy screen variants; the table and board always open the
    /// mansion screens.
    /// </summary>
    public bool isMyForge = false;

    [SerializeField]
    private TutorPaneMinigame m_TutorPanelHandler;
    /// <summary>
    /// Unhooks itself from the character's vars-applied callbacks, then either shows the tutorial
    /// or, when there is no active action yet, queues itself with AddActionToDo to run again.
    /// </summary>
    private void InitTutor(object sender, System.EventArgs e)
    {
        World.GetCharacter().RemoveVarsApplied(InitTutor);
        if (World.ActiveAction != null)
        {
            if (m_TutorPanelHandler != null)
            {
                if (World.ActiveAction.IsDoneOnceConditionPassed())
                {
                    TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, false);
                }
                else
                {
                    m_TutorPanelHandler.Init(false, 2269,
                        TutorialFlags.VILLAGE_FORGE_SMITH_FIRST, false, HandleOnActionDoneEvent1, false, Vector3.zero, Vector3.zero, null);
                }
            }
        }
        else
        {
            World.GetCharacter().AddActionToDo(InitTutor);
        }
    }
    /// <summary>
    /// Chain of panels 2269, 2270, 2271, 2272: each done handler reactivates the panel and shows
    /// the next text with its own arrow position; the last passes true and no callback, ending the
    /// chain.
    /// </summary>
    private void HandleOnActionDoneEvent1(object sender, System.EventArgs e)
    {
        TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, true);
        var arrowBck = new ArrowTutorialInfo { m_direction = EArrowTutorialType.right, m_StartPos = new Vector3(-190, 230, 0) };
        m_TutorPanelHandler.Init(false, 2270,
            TutorialFlags.VILLAGE_FORGE_SMITH_FIRST, false, HandleOnActionDoneEvent2, false, Vector3.zero, Vector3.zero, arrowBck);
    }
    private void HandleOnActionDoneEvent2(object sender, System.EventArgs e)
    {

        TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, true);
        var arrowBck = new ArrowTutorialInfo { m_direction = EArrowTutorialType.right, m_StartPos = new Vector3(120, 230, 0) };
        m_TutorPanelHandler.Init(false, 2271,
            TutorialFlags.VILLAGE_FORGE_SMITH_FIRST, false, HandleOnActionDoneEvent3, false, Vector3.zero, Vector3.zero, arrowBck);
    }
    private void HandleOnActionDoneEvent3(object sender, System.EventArgs e)
    {

        TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, true);
        var arrowBck = new ArrowTutorialInfo { m_direction = EArrowTutorialType.top, m_StartPos = new Vector3(200, 200, 0) };
        m_TutorPanelHandler.Init(true, 2272,
            TutorialFlags.VILLAGE_FORGE_SMITH_FIRST, false, null, false, Vector3.zero, Vector3.zero, arrowBck);
    }

    protected override void Start()
	{
        // The tutorial is set up before base.Start.
        InitTutor(null, null);
        base.Start();
    }
    
	private void OnGame3x3Click ()
	{
		World.ShowScreenWithData ( isMyForge ? EScreenID.game_forge_ore_man : EScreenID.game_forge_ore, new ScreenSaveData());
	}
	
	private void OnGame4x4Click ()
	{
		World.ShowScreenWithData ( isMyForge ? EScreenID.game_forge_metal_man : EScreenID.game_forge_metal, new ScreenSaveData());
	}

	private void OnStithyClick ()
	{
		World.ShowScreenWithData ( isMyForge ? EScreenID.forge_mansion_stithy : EScreenID.forge_village_stithy, new ScreenSaveData() );
	}

	private void OnTableClick ()
	{
		// Table and board ignore isMyForge.
		World.ShowScreenWithData ( EScreenID.forge_mansion_table, new ScreenSaveData() );
	}

	private void OnBoardClick ()
	{
		World.ShowScreenWithData ( EScreenID.forge_mansion_board, new ScreenSaveData() );
    }
}
