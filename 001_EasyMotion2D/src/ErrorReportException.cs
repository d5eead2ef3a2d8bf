/*
 * Reports client errors to the server. Constructing the exception sends its message, and
 * SentFormattedMSG skips a message already sent within the last 600 seconds. Otherwise it prunes
 * older entries, then queues a ClientErrorPacket. The packet joins version, operating system,
 * user, locale, device, screen, message and trace with #.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

internal class ErrorReportException : Exception
{
	internal ErrorReportException(string msg)
		: base(msg) {
		// The exception has not been thrown yet at this point, so StackTrace is null and the
		// report carries no trace.
		ErrorReportException.SentFormattedMSG(msg, this.StackTrace);
	}

	static ErrorReportException() {
		ErrorReportException.sentMessages = new Dictionary<string, float>();
	}

	public static void SentFormattedMSG(string msg, string trace) {
		// A message still in the table is skipped. Entries expire only when a new, different
		// message arrives and triggers the rebuild below.
		if (ErrorReportException.sentMessages.ContainsKey(msg)) {
			return;
		}

		// Rebuilds the table keeping entries at most 600 s old. For example, at Time.time 1000 an
		// entry from 350 is dropped and one from 450 is kept.
		var array = new Dictionary<string, float>();
		foreach (KeyValuePair<string, float> current in ErrorReportException.sentMessages) {
			if (Time.time - current.Value <= 600f) {
				array.Add(current.Key, current.Value);
			}
		}

		ErrorReportException.sentMessages = array;
		ErrorReportException.sentMessages.Add(msg, Time.time);
		string text = string.Empty;
		// User id stays empty and locale stays <<null>> when there is no world or character.
		string text2 = "<<null>>";
		if (World.Instance != null && World.Instance.Character != null) {
			text = World.Instance.Character.m_UserID;
			text2 = World.Instance.Character.GetLocale();
		}

		EScreenID eScreenID = EScreenID.invalid;
		if (World.GetCurrentScreenBase() != null) {
			eScreenID = World.GetCurrentScreenBase().ScreenID;
		}

		if (!string.IsNullOrEmpty(trace)) {
			// Puts each stack frame on its own line.
			trace = trace.Replace(" at ", "\n at ");
		}

		string cse = new StringBuilder().Append(ServerHandler.ClientVersion).Append("#").Append(SystemInfo.operatingSystem).Append("#").Append(text).Append("#").Append(text2).Append("#").Append(ServerHandler.GetDeviceId()).Append("#").Append(eScreenID).Append("#").Append(msg).Append("#").Append(trace).ToString();
		ClientErrorPacket packet = new ClientErrorPacket(cse);
		ServerHandler.QueuePacket(packet, null);
	}

	private const float time = 600f;

	private static Dictionary<string, float> sentMessages;
}
