/*
 * Requests one page of the rating for a dragon id from dragon/rating/, sending dragon_id and page.
 */
using UnityEngine;

internal class DragonRatingPacket : Packet
{

	internal DragonRatingPacket(string dragonID, int page)
	{
		// Logs the id and page only when debug logging is on.
		if (World.UseDebugLog)
		{
			Debug.LogWarning("PacketGetDragonRatingInf ID = " + dragonID + ", page = " + page);
		}
		m_form.AddField("dragon_id", dragonID);
		m_form.AddIntField("page", page);
	}

	internal override string GetAddUrl()
	{
		return "dragon/rating/";
	}

	internal override string GetModelName()
	{
		return "dragon_rating";
	}
}
