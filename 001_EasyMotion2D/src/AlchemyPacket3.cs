using UnityEngine;

/// <summary>
/// Алхимия - получить необходимые ингридиенты для крафта.
/// </summary>
class AlchemyPacket3 : Packet
{
	#region Constructor

	/// <summary>
	/// Запрос алхимии.
	/// </summary>
	internal AlchemyPacket3()
	{
	}

	#endregion
	#region Override method

	/// <summary>
	/// The request has no form fields.
	/// </summary>
	internal override string GetAddUrl()
	{
		return "shrooms_cave/alchemy/";
	}

	internal override string GetModelName()
	{
		return "alchemy";
	}
	#endregion
}
