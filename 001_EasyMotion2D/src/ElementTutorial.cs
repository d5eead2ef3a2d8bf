/*
 * Holds the serialized settings of one tutorial step, such as target screens, dialog ids, GUI
 * element names and swipe options. It also builds the step's display text from the locale table.
 */
using UnityEngine;
using System;
using GUIJalrizo;

[Serializable]
class ElementTutorial
{
    public string Description = string.Empty;
    public Rect m_WndPosPrcnt = new Rect( 0f, 0f, 0f, 0f );
    public EBuildings m_building;
    public EArrowTutorialType m_ArrowToObject;

    public int m_LocaleID;
    public int m_LocaleAddID;
    public TutorialStepType m_UserAction;

    public int m_Targetlocation = -1;

    public bool m_RevertImage = false;
    public string m_TextureName = "ib_elder";
    public string m_GUIArrowTarget = string.Empty;
    public string m_GUIArrowTarget_1 = string.Empty;
    public HideElement[] m_HidenElementNames;
    public string[] m_NotDisableElementNames;
    public BringFrontElement[] m_BringToFrontElementNames;
    public string GUITargetElementName = string.Empty;

    public MovedItem m_MovedItem;

    public bool WaitScreen = false;
    public bool SentProgress = true;

    public EScreenID m_ScreenID;
    public EScreenID m_ScreenIDTutor;
    public int m_DlgID = -1;

    public int zOrder = 0;

    public bool m_CloseTutor;
    public string m_ClosePrefName = string.Empty;

    public int CurrentPanel = 0;
    public bool SwipeLR = false;
    public bool UseSwipeObject = false;
    public string SwipeParentName = string.Empty;
    public string WaitEvent = string.Empty;
    public string CallFuncInit = string.Empty;
    public string CallFuncClose = string.Empty;

    public int NextStep = -1;

    EventHandler m_ClickTuto;
    TBaseAction myAct;

    /// <summary>
    /// Returns the localized text for m_LocaleID. For a moveitemtoequip step it also replaces
    /// "&amp;item" with the moved item's title, wrapped in [0000ff]…[-] colour tags.
    /// </summary>
    public string GetText()
    {
        var tRez = Locale.GetText( m_LocaleID );
        if ( m_UserAction == TutorialStepType.moveitemtoequip )
        {
            try
            {
                Item tItem = null;
                // The item is looked up by m_MovedItem's filter key and slot index. A missing key
                // or an out-of-range index throws, and the catch reports the filter and slot and
                // returns the text unchanged.
                tItem = Merchant.ItemsByCategory[m_MovedItem.m_Filtr][m_MovedItem.slot_index];
                // A null slot leaves the "&item" placeholder in the text.
                if ( tItem != null )
                {
                   tRez = tRez.Replace( "&item", "[0000ff]" + tItem.BuildTitle() + "[-]" );
                }
            }
            catch
            {
                ErrorReportException.SentFormattedMSG( "error: --->>> " + m_MovedItem.m_Filtr + " " + m_MovedItem.slot_index, string.Empty );
            }
        }

        return tRez;
    }
  
}
