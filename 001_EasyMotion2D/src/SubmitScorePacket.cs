using System.Collections.Generic;
using UnityEngine;

internal partial class SubmitScorePacket : Packet
{
	/// <summary>
	/// The score parts are joined with no separator, e.g. ["12","34"] -&gt; "1234".
	/// </summary>
	internal SubmitScorePacket(int id, List<string> score) {
		string joined = string.Empty;
		m_crcPrefix = string.Empty;
		m_form.AddIntField("id", id);
		score.ForEach(delegate(string s) {
			joined += s;
		});
		if(World.UseDebugLog) {
			Debug.LogWarning("##### " + joined);
		}

		m_form.AddField("score", joined);
		StoreScore(joined);
	}

	/// <summary>
	/// The crc is the MD5 of m_crcPrefix followed by the given text. StoreScore sets the prefix to the joined
	/// score, so the score and the cw code are hashed together.
	/// </summary>
	protected override void AddCRC(string cw) {
		string crc = World.ComputeMd5Text(m_crcPrefix + cw);
		m_form.AddField("crc", crc);
	}

	internal override string GetAddUrl() {
		return "v1/tournament/submit_score/";
	}

	internal override string GetModelName() {
		return "score_submitted";
	}

	/// <summary>
	/// The posted score becomes the prefix that AddCRC hashes together with the cw code.
	/// </summary>
	private void StoreScore(string score) {
		m_crcPrefix = score;
	}

	private string m_crcPrefix;
}
