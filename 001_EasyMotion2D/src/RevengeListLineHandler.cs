using UnityEngine;

/// <summary>
/// One row of the oracle's revenge list: its number, the player's name, the player's id and the
/// row's description.
/// </summary>
public class RevengeListLineHandler : MonoBehaviour
{
	public UILabel labelNum;

	public UILabel labelName;

	internal int player_id;

	internal string description = string.Empty;
}
