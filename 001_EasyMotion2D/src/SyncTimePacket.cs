/*
 * Requests sync_time/ with idm set to "0" and without the screen id.
 */
using UnityEngine;

internal class SyncTimePacket : Packet
{
	internal SyncTimePacket() : base()
	{
		this.m_form.AddField("idm", "0");
	}

	internal override string GetAddUrl()
	{
		return "sync_time/";
	}

	protected override bool IsSendScreenId()
	{
		return false;
	}
}
