/*
 * Tasks screen: Init sets the back window state and loads GUITasks under PanelNames.blq(). It has
 * no tutorial start step and returns -1.
 */
using UnityEngine;

internal class TasksScreen2 : ScreenBase
{
    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.tasks;
        }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override void Init(object state)
    {
        World.UpdateWindowState(ViewVisibilityMode.back);
        this.m_ScreenGameObject = World.LoadGuiObject("GUIInterface/GUITasks", PanelNames.blq(), false);
    }
}
