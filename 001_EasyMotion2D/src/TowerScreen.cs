/*
 * Tower screen whose window is a BuildingWindowController built in Init, with OnBackClick as its
 * back handler.
 */
using UnityEngine;



internal class TowerScreen: ScreenBase
{
    internal override EScreenID ScreenID
    {
        get{return EScreenID.tower;}
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

	internal override void Init(object state)
	{
		m_UpdateWnd = new BuildingWindowController(ScreenID, OnBackClick, -1, null);
	}

    internal override void CloseDlg(bool escape)
    {
        base.CloseDlg(escape);
        // m_UpdateWnd is set only in Init, so Init must have run before CloseDlg.
        m_UpdateWnd.CloseDlg();
    }
}
