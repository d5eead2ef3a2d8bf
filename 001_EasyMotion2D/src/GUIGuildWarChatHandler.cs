/*
 * Keeps the guild war chat current by setting GuildChatHandler's static pendingRefresh flag when
 * the panel is enabled and again every 12 seconds from a System.Timers timer; back or Backspace
 * only hides the panel.
 */
using System;
using System.Timers;
using UnityEngine;

public class GUIGuildWarChatHandler : MonoBehaviour
{	
	private Timer timerChat;
	public UIButtonColored buttonBack;
	private void Start()
	{
		// The interval is in milliseconds, so it fires every 12 seconds. Elapsed runs on a
		// thread-pool thread, so the handler only sets a flag.
		timerChat = new Timer(12000);
		timerChat.Elapsed += OnTimeElasped;
		timerChat.Start();
	}
	
	void OnEnable()
	{
		GuildChatHandler.pendingRefresh = true;
		
		World.RefreshSpriteUvs(buttonBack.gameObject);
	}
	
	void OnBackClick()
	{
		TransformTools.SetActiveRecursively(gameObject, false);
	}
	
	
	void OnGlobalKeyClick(KeyCode key)
	{
		if(key == KeyCode.Backspace)
		{
			OnBackClick();
		}
	}
	
	public void OnTimeElasped(System.Object sender, ElapsedEventArgs e)
    {
		GuildChatHandler.pendingRefresh = true;
    }
	
	private void OnDestroy()
	{
		// The timer is null if Start never ran, for example when the panel was never enabled.
		if (timerChat != null)
		{
			timerChat.Elapsed -= OnTimeElasped;
			timerChat.Stop();
		}
	}
}
