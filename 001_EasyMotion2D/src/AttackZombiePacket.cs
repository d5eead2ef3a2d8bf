/// <summary>
/// Packet with no form fields that posts to v1/fight/attack_zombie/ and expects the fight_log model
/// back.
/// </summary>
internal class AttackZombiePacket : Packet {
  internal AttackZombiePacket() {
  }

  internal override string GetAddUrl() {
    return "v1/fight/attack_zombie/";
  }

  internal override string GetModelName() {
    return "fight_log";
  }
}
