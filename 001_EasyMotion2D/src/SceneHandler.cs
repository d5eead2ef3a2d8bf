using UnityEngine;

/// <summary>
/// The scene of the village or the mansion: a draggable panel moved screen by screen. It opens
/// what its building buttons and arrows ask for and keeps the panel page to come back to.
/// </summary>
public class SceneHandler : MonoBehaviour
{
	[SerializeField]
	private UIDraggablePanel m_ScenePanel;

	/// <summary>
	/// The page the panel stood on when the scene was left; World sets it on a screen change.
	/// </summary>
	internal ScorePoint SavedPoint;

	/// <summary>
	/// The panel of the scene; without one set in the scene, the first one under it.
	/// </summary>
	internal UIDraggablePanel ScenePanel
	{
		get
		{
			if (m_ScenePanel == null)
			{
				m_ScenePanel = GetComponentInChildren<UIDraggablePanel>();
			}
			return m_ScenePanel;
		}
	}

	internal bool isVillage
	{
		get { return this is VillageHandler; }
	}

	/// <summary>
	/// The layout to return to: the page saved when the scene was left, null before that.
	/// </summary>
	internal ScorePoint sceneLayout
	{
		get { return SavedPoint; }
	}

	internal int GetHelpID()
	{
		return (int)(isVillage ? EScreenID.village : EScreenID.mansion);
	}

	protected virtual void Start()
	{
	}

	/// <summary>
	/// A building was chosen. The mansion's wall, road, landscape and stable are parts of this
	/// scene, so their upgrade window opens over it; any other building opens its own screen.
	/// </summary>
	private void ShowUpdateWnd(ScreenLabelInfo info)
	{
		if (info == null)
		{
			return;
		}
		MansionScreen mansion = World.GetCurrentScreenBase() as MansionScreen;
		if (mansion != null && MansionScreen.IsScenePart(info.Screen))
		{
			mansion.ShowUpdateWnd(info.Screen, ScenePanel != null ? ScenePanel.CurrentScreen : -1);
		}
		else
		{
			World.ShowScreenWithData(info.Screen, new ScreenSaveData());
		}
	}

	/// <summary>
	/// Moves the panel back to a page; -1 leaves it where it is.
	/// </summary>
	private void ResetCurrscreen(int location)
	{
		if (location >= 0 && ScenePanel != null)
		{
			ScenePanel.SetCurrentScreen(location);
		}
	}
}
