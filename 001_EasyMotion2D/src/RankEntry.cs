/*
 * Turns one leaderboard row into display strings for position, name, points, reward, item,
 * secondary money and experience. Each field starts at a default (empty, "0" or "-"), and a
 * present key replaces it.
 */
using System.Collections.Generic;

internal class RankEntry
{
	internal int UserId;

	internal string position;

	internal string UserName;

	internal string Points;

	internal string Reward;

	internal string Item;

	internal string SecondaryMoney;

	internal string ExperienceText;

	internal RankEntry(Dictionary<string, object> row)
	{
		position = string.Empty;
		UserName = string.Empty;
		Points = "0";
		Reward = "-";
		Item = "-";
		SecondaryMoney = string.Empty;
		ExperienceText = string.Empty;
		if (row.ContainsKey("position"))
		{
			RankEntry obj = this;
			// position, points, reward, user_id and experience must be boxed ints; any other type
			// makes the cast throw.
			int num = (int)row["position"];
			obj.position = num.ToString();
		}
		if (row.ContainsKey("points"))
		{
			RankEntry obj2 = this;
			int num = (int)row["points"];
			obj2.Points = num.ToString();
		}
		if (row.ContainsKey("user_name"))
		{
			UserName = (string)row["user_name"];
		}
		if (row.ContainsKey("reward"))
		{
			RankEntry obj3 = this;
			int num = (int)row["reward"];
			obj3.Reward = num.ToString();
		}
		if (row.ContainsKey("user_item"))
		{
			Item = (string)row["user_item"];
		}
		if (row.ContainsKey("money2"))
		{
			// money2 uses ToString, so it accepts any value type.
			SecondaryMoney = row["money2"].ToString();
		}
		if (row.ContainsKey("user_id"))
		{
			UserId = (int)row["user_id"];
		}
		if (row.ContainsKey("experience"))
		{
			// An experience of 150 gives World.GetText(150) followed by the [i:i_exper] tag.
			int num2 = (int)row["experience"];
			ExperienceText = World.GetText(num2) + "[i:i_exper]";
		}
	}
}
