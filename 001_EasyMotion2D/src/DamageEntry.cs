/*
 * Turns one damage-table row into display strings. It starts from defaults of an empty name, "0"
 * damage and "-" for reward and item, and each key present overwrites its default.
 */
using System.Collections.Generic;

internal class DamageEntry
{
	internal int UserId;

	internal string UserName;

	internal string Damage;

	internal string Reward;

	internal string Item;

	internal DamageEntry(Dictionary<string, object> row)
	{
		UserName = string.Empty;
		Damage = "0";
		Reward = "-";
		Item = "-";
		if (row.ContainsKey("damage"))
		{
			DamageEntry obj = this;
			// The boxed value must be exactly an int, or the cast throws.
			int num = (int)row["damage"];
			obj.Damage = num.ToString();
		}
		if (row.ContainsKey("user_name"))
		{
			UserName = (string)row["user_name"];
		}
		if (row.ContainsKey("reward"))
		{
			DamageEntry obj2 = this;
			int num = (int)row["reward"];
			obj2.Reward = num.ToString();
		}
		if (row.ContainsKey("item"))
		{
			Item = (string)row["item"];
		}
		if (row.ContainsKey("user_id"))
		{
			UserId = (int)row["user_id"];
		}
	}
}
