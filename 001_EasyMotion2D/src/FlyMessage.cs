/*
 * Shows a short on-screen message log using immediate-mode GUI. AddMessage appends a text with a
 * 10-second lifetime and restarts a 0.7-second scroll. Update ages every message, drops expired
 * ones and runs the scroll down to zero. OnGUI stacks the messages upward from the bottom edge,
 * fading each one in and out.
 */
using System.Collections.Generic;
using UnityEngine;

internal class FlyMessage : MonoBehaviour
{
	private float messageLifetime;
	private float scrollDuration;
	private List<TimedText> messages;
	private float scrollTime;

	public FlyMessage() : base()
	{
		this.messageLifetime = 10f;
		this.scrollDuration = 0.7f;
		this.messages = new List<TimedText>();
	}

	private void Start()
	{
	}

	private void Update()
	{
		this.UpdateMessages();
	}

	private void AddMessage(string t)
	{
		TimedText item = new TimedText();
		item.Text = t;
		item.time = this.messageLifetime;
		this.messages.Add(item);
		this.scrollTime = this.scrollDuration;
	}

	private void UpdateMessages()
	{
		float deltaTime = Time.deltaTime;
		foreach (TimedText message in this.messages)
		{
			message.time -= deltaTime;
		}
		// All messages share one lifetime and are appended in order, so expired messages always
		// sit at the front.
		while ((this.messages.Count > 0) && (this.messages[0].time < 0.0))
		{
			this.messages.RemoveAt(0);
		}
		this.scrollTime -= deltaTime;
		if (this.scrollTime < 0.0)
		{
			this.scrollTime = 0f;
		}
	}

	private void OnGUI()
	{
		int num = 15;
		int count = this.messages.Count;
		// With a screen height of 600 and 3 messages at rest, the first line is at y = 553.
		// Straight after an add, the scroll adds 15, so the block starts one line lower and slides
		// up over 0.7 seconds.
		Rect position = new Rect(2f, (float) ((Screen.height - 2) - (count * num)) + ((this.scrollTime / this.scrollDuration) * num), 600f, 20f);
		for (int i = 0; i < count; i++)
		{
			string text = this.messages[i].Text;
			float time = this.messages[i].time;
			// The ratio runs from 1 down to 0. Above 0.9 (the first second) the text fades in; for
			// example, 9.5 seconds left gives alpha 0.5. Below 0.2 (the last two seconds) it fades
			// out.
			float num5 = time / this.messageLifetime;
			if (num5 < 0.2f)
			{
				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, num5 / 0.2f);
			}
			else if (num5 > 0.9f)
			{
				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1f - ((num5 - 0.9f) / (1f - 0.9f)));
			}
			else
			{
				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1f);
			}
			GUI.Label(position, text);
			position.y += num;
		}
	}
}
