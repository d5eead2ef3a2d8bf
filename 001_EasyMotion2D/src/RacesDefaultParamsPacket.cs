/// <summary>
/// Packet with no fields that requests the default race parameters, expecting the races and race
/// models.
/// </summary>
internal class RacesDefaultParamsPacket : Packet {
  public RacesDefaultParamsPacket() {
  }

  internal override string GetAddUrl() {
    return "player/races_default_params/";
  }

  internal override string GetModelName() {
    return "races;race";
  }
}
