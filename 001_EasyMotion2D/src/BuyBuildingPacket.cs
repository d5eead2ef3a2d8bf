/*
 * Request that posts the building name to mansion/buy/, with model name userbuilding.
 */
using UnityEngine;

internal class BuyBuildingPacket : Packet
{
	internal BuyBuildingPacket(string _name) {
		m_form.AddField("building", _name);
	}

	internal override string GetAddUrl() {
		return "mansion/buy/";
	}

	internal override string GetModelName() {
		return "userbuilding";
	}
}
