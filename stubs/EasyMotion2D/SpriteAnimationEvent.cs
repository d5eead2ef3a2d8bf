// Stand-in for part of the EasyMotion2D sprite-animation library: SpriteAnimationEvent, a clip event that
// SpriteAnimation sends as a message (functionName) when playback passes its time.
using System.IO;

[System.Serializable]
public class SpriteAnimationEvent
{
    public int frameIndex;
    /// <summary>
    /// Seconds from the clip's start; the clip works it out from frameIndex (ScaleEventTimes).
    /// </summary>
    public float time;
    public string functionName = string.Empty;
    /// <summary>
    /// "sound" marks an event whose functionName is the sound clip to play.
    /// </summary>
    public string stringParameter = string.Empty;
    public EFXflag FxFlag;

    public SpriteAnimationEvent()
    {
    }

    /// <summary>
    /// Record: frameIndex, time, functionName, stringParameter, FxFlag; LoadFromFile reads the same order.
    /// </summary>
    public void SaveToFile(BinaryWriter bw)
    {
        bw.Write(this.frameIndex);
        bw.Write(this.time);
        bw.Write(this.functionName ?? string.Empty);
        bw.Write(this.stringParameter ?? string.Empty);
        bw.Write((int)this.FxFlag);
    }

    public void LoadFromFile(BinaryReader br)
    {
        this.frameIndex = br.ReadInt32();
        this.time = br.ReadSingle();
        this.functionName = br.ReadString();
        this.stringParameter = br.ReadString();
        this.FxFlag = (EFXflag)br.ReadInt32();
    }
}
