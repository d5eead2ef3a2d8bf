/*
 * Plain data for one tutorial step. It holds where the window sits, the building, arrow targets,
 * texture and dialog, which elements to hide or bring forward, and the names of functions or
 * events to call or wait for.
 */
using System;
using UnityEngine;

internal class TutorialStep
{
	public string Description;
	public Rect m_WndPosPrcnt;
	public EBuildings m_building;
	public EArrowTutorialType m_ArrowToObject;			    /*  куда вести стрелочку  */
	public int m_LocaleID;									/*  ИД описания  */
	public TutorialStepType m_UserAction;
	public int m_Targetlocation;
	public bool m_RevertImage;
	public string m_TextureName;
	public string m_GUIArrowTarget;
	public string m_GUIArrowTarget_1;
	public HideElement[] m_HidenElementNames;
	public BringFrontElement[]	m_BringToFrontElementNames;
	public string GUITargetElementName;
	public MovedItem m_MovedItem;
	public bool WaitScreen;
	public bool SentProgress;
	public int m_DlgID;
	public bool m_CloseTutor;
	public string m_ClosePrefName;
	public string WaitEvent;
	public string CallFuncInit;
	public string CallFuncClose;
	private EventHandler m_UserAccomplished;
	private TBaseAction m_Act;
	public EScreenID m_ScreenID;

	/// <summary>
	/// The constructor starts ids at -1, names at empty strings, the texture at ib_elder and
	/// SentProgress at true. All other fields keep the language defaults.
	/// </summary>
	public TutorialStep()
	{
		Description = string.Empty;
		m_WndPosPrcnt = new Rect();
		m_Targetlocation = -1;
		m_TextureName = "ib_elder";
		m_GUIArrowTarget = string.Empty;
		m_GUIArrowTarget_1 = string.Empty;
		GUITargetElementName = string.Empty;
		SentProgress = true;
		m_DlgID = -1;
		m_ClosePrefName = string.Empty;
		WaitEvent = string.Empty;
		CallFuncInit = string.Empty;
		CallFuncClose = string.Empty;
	}
}
