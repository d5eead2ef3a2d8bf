/// <summary>
/// Packet with no fields that asks to send the confirmation mail, expecting the current_user and
/// user models back.
/// </summary>
internal class SendConfirmationMailPacket : Packet {
  public SendConfirmationMailPacket() {
  }

  internal override string GetAddUrl() {
    return "player/send_confirmation_mail/";
  }

  internal override string GetModelName() {
    return "current_user;user";
  }
}
