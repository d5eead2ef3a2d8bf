/*
 * Unity component that holds the static state of the current screen: its ID, its instance, the
 * load progress and the screen-changed subscribers. Start only sets a start-request flag.
 * ResetScreens clears the segment and load counters, unsubscribes from resource requests, marks
 * the current ID invalid, queues a blank server packet and reloads the current screen.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

internal class ScreenHandler:MonoBehaviour
{
    private Dictionary<string, int> m_ContainerCntScreen=new Dictionary<string, int>();

	internal static int           loadCounter;

	private int m_SegmentCurrent;
	private bool m_StartRequested;

    internal static EScreenProgress screenProgress;

	internal static EScreenID currentScreenID=EScreenID.init;
    internal static ScreenBase currentScreen;

    private static EventHandler m_ScreenChanged;

    /// <summary>
    /// Synchronized static methods lock on the type, so adding and removing subscribers from
    /// different threads cannot lose an update.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal static void AddScreenChanged(EventHandler value)
    {
        m_ScreenChanged += value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal static void RemoveScreenChanged(EventHandler value)
    {
        m_ScreenChanged -= value;
    }
    
    private void Start()
    {
        RequestStart();
    }

    private void OnResourceRequested(object sender, EventArgs e)
    {
    }

    private void ResetScreens()
    {
        m_ContainerCntScreen.Clear();
        m_SegmentCurrent = 0;
        loadCounter = 0;
        screenProgress = EScreenProgress.done;
        ResourceHandler.RemoveResourceRequested(new EventHandler(OnResourceRequested));
        currentScreenID = EScreenID.invalid;
        ServerHandler.QueuePacket(new BlankPacket());
        // Needs currentScreen to be set; a null screen makes this line throw.
        currentScreen.Reload();
    }

    internal void RequestStart()
    {
        m_StartRequested = true;
    }

    internal void QuitApplication()
    {
        Application.Quit();
    }
}
