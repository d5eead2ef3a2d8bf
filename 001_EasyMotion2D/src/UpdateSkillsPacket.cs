/*
 * Sends changed skill points to player/update_skill/ as one skills field holding a JSON array of
 * single-entry objects.
 */
using System;
using System.Collections.Generic;

internal class UpdateSkillsPacket : Packet
{

	internal UpdateSkillsPacket(Dictionary<SkillID, int> skills_points)
	{
		m_form.AddField("skills", BuildSkillsJson(skills_points));
	}

	/// <summary>
	/// Two entries A=2 and B=5 give [{"A":2},{"B":5}] in dictionary order, and an empty dictionary
	/// gives []. Keys use the SkillID enum name.
	/// </summary>
	private string BuildSkillsJson(Dictionary<SkillID, int> skills_points)
	{
		string text = "[";
		int num = 0;
		Dictionary<SkillID, int>.Enumerator enumerator = skills_points.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<SkillID, int> current = enumerator.Current;
				string text2 = text;
				text = string.Concat(text2, "{\"", current.Key.ToString(), "\":", current.Value.ToString(), "}");
				if (num < skills_points.Count - 1)
				{
					text += ",";
				}
				num++;
			}
			return text + "]";
		}
		finally
		{
			((IDisposable)enumerator).Dispose();
		}
	}

	internal override string GetModelName()
	{
		return "current_user";
	}

	internal override string GetAddUrl()
	{
		return "player/update_skill/";
	}
}
