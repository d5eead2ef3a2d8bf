internal partial class HitsPacket : Packet
{
	/// <summary>
	/// Builds the bracketed payload once, posts it as the hits field and keeps it for AddCRC. This
	/// overload never asks for a spinner.
	/// </summary>
	internal HitsPacket(global::System.Collections.Generic.Dictionary<int, global::PacketDataBase> tmpl)
	{
		// The CRC prefix starts empty; SetPayload sets it to the payload.
		crcPrefix = string.Empty;
		sendSpinner = false;
		global::System.String payload = BuildPayload(tmpl);
		m_form.AddField("hits", payload);
		SetPayload(payload);
	}

	internal HitsPacket(global::System.Collections.Generic.Dictionary<int, global::PacketDataBase> tmpl, global::System.Boolean sp)
	{
		crcPrefix = string.Empty;
		sendSpinner = sp;
		global::System.String payload = BuildPayload(tmpl);
		m_form.AddField("hits", payload);
		SetPayload(payload);
	}

	/// <summary>
	/// The crc field is World.ComputeMd5Text of the stored payload followed by cw.
	/// </summary>
	protected override void AddCRC(global::System.String cw)
	{
		global::System.String crc = World.ComputeMd5Text(crcPrefix + cw);
		m_form.AddField("crc", crc);
	}

	internal override global::System.Boolean IsSendSpinner()
	{
		return sendSpinner;
	}

	/// <summary>
	/// Entries are added in the dictionary's enumeration order, and every GetData call gets true
	/// except the last: three entries get true, true, false. An empty dictionary gives "[]".
	/// </summary>
	internal static global::System.String BuildPayload(global::System.Collections.Generic.Dictionary<global::System.Int32, global::PacketDataBase> tmpl)
	{
		global::System.String payload = "[";
		global::System.Int32 index = 0;
		foreach (global::System.Collections.Generic.KeyValuePair<global::System.Int32, global::PacketDataBase> entry in tmpl)
		{
			payload += entry.Value.GetData(index < tmpl.Count - 1);
			index++;
		}
		payload += "]";
		if (World.UseDebugLog)
			global::UnityEngine.Debug.Log((global::System.Object)("--------------------------- " + payload));
		return payload;
	}

	internal override global::System.String GetAddUrl()
	{
		return "dragon/attack";
	}

	internal override global::System.String GetModelName()
	{
		return "dragon";
	}

	/// <summary>
	/// The posted payload becomes the prefix that AddCRC hashes together with the cw code.
	/// </summary>
	private void SetPayload(global::System.String payload)
	{
		crcPrefix = payload;
	}

	private global::System.String crcPrefix;

	private global::System.Boolean sendSpinner;
}
