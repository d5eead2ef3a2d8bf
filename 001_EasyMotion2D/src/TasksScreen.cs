/*
 * Test screen. Init instantiates the Test/LoadScreen prefab under the UI anchor, and OnTestClick
 * only logs when debug logging is on. GetStartStepTutorial returns -1 for any step.
 */
using System;
using UnityEngine;

internal class TasksScreen : ScreenBase
{
	public TasksScreen() {}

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
        // A second Init keeps the existing object instead of loading another.
        if (m_ScreenGameObject == null)
        {
            m_ScreenGameObject = (GameObject)UnityEngine.Object.Instantiate((GameObject)Resources.Load("Test/LoadScreen"));
            m_ScreenGameObject.transform.parent = World.Instance.m_UIAnchor.transform;
        }
    }

    public void OnTestClick(object sender, EventArgs e)
    {
        if (World.UseDebugLog)
        {
            Debug.LogError((object)">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>.  OnTestClick");
        }
    }
}
