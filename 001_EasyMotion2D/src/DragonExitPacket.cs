using System.Collections.Generic;

internal partial class DragonExitPacket : Packet
{
	private string crcPrefix;

	internal DragonExitPacket(Dictionary<int, PacketDataBase> tmpl) : base()
	{
		this.crcPrefix = string.Empty;
		// With no hits, hits is not sent and SetCrcPrefix is not called.
		if (tmpl.Count > 0)
		{
			string hits = HitsPacket.BuildPayload(tmpl);
			this.m_form.AddField("hits", hits);
			this.SetCrcPrefix(hits);
		}
	}

	protected override void AddCRC(string cw)
	{
		// The crc is the MD5 of crcPrefix + cw; crcPrefix is empty unless SetCrcPrefix sets it.
		string crc = World.ComputeMd5Text(this.crcPrefix + cw);
		this.m_form.AddField("crc", crc);
	}

	/// <summary>
	/// The posted hits become the prefix that AddCRC hashes together with the cw code.
	/// </summary>
	private void SetCrcPrefix(string hits)
	{
		this.crcPrefix = hits;
	}

	internal override string GetAddUrl()
	{
		return "dragon/exit/";
	}
}
