/*
 * Sends an item's id and key; the extra URL part is empty.
 */
using UnityEngine;

class ItemIdentityPacket : Packet
{
	internal ItemIdentityPacket (Item item) 
	{
		m_form.AddField ("id", item.id);
		m_form.AddField ("key", item.key);
	}

	internal override string GetAddUrl() 
	{
		return string.Empty;
	}
}
