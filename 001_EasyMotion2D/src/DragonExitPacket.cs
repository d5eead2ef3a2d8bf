using System.Collections.Generic;

internal partial class DragonExitPacket : Packet
{
	private string crcPrefix;

	internal DragonExitPacket(Dictionary<int, PacketDataBase> tmpl) : base()
	{
		this.crcPrefix = string.Empty;
		// With no hits, neither hits nor ats is sent.
		if (tmpl.Count > 0)
		{
			string hits = HitsPacket.BuildPayload(tmpl);
			this.m_form.AddField("hits", hits);
			this.ats(hits);
		}
	}

	protected override void AddCRC(string cw)
	{
		// The crc is the MD5 of crcPrefix + cw; crcPrefix is empty unless ats sets it.
		string crc = World.ComputeMd5Text(this.crcPrefix + cw);
		this.m_form.AddField("crc", crc);
	}

	/// <summary>
	/// The posted hits become the prefix that AddCRC hashes together with the cw code.
	/// </summary>
	private void ats(string hits)
	{
		this.crcPrefix = hits;
	}

	internal override string GetAddUrl()
	{
		return "dragon/exit/";
	}
}
