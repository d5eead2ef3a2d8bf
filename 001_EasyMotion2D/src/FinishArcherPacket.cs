using UnityEngine;

internal partial class FinishArcherPacket : Packet {
    /// <summary>
    /// The score is sent as a form field and also passed to StoreScore as its decimal text.
    /// </summary>
    internal FinishArcherPacket(int score) {
        m_crcPrefix = string.Empty;
        m_form.AddIntField("score", score);
        StoreScore(score.ToString());
    }

    /// <summary>
    /// Same crc scheme as the tournament score: MD5 of the prefix (the score, set by StoreScore) plus the given text.
    /// </summary>
    protected override void AddCRC(string cw) {
        string crc = World.ComputeMd5Text(m_crcPrefix + cw);
        m_form.AddField("crc", crc);
    }

    internal override string GetAddUrl() {
        return "fair/finish_archer/";
    }

    internal override string GetModelName() {
        return "archer_result";
    }

    /// <summary>
    /// The posted score becomes the prefix that AddCRC hashes together with the cw code.
    /// </summary>
    private void StoreScore(string score) {
        m_crcPrefix = score;
    }

    private string m_crcPrefix;
}
