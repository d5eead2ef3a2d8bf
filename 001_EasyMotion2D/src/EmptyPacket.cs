/*
 * Packet that adds no form fields and uses an empty URL suffix.
 */
using UnityEngine;

internal class EmptyPacket : Packet
{
	internal EmptyPacket() {
	}

	internal override string GetAddUrl() {
		return string.Empty;
	}
}
