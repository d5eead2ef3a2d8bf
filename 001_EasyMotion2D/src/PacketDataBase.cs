/*
 * Base for packet payloads; GetData returns empty text unless overridden.
 */
using UnityEngine;

internal class PacketDataBase
{
	public PacketDataBase() {
	}

	internal virtual string GetData(bool comma) {
		return string.Empty;
	}
}
