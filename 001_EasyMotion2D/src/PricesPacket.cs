/// <summary>
/// Posts to player/prices/ for the events and prices models, and asks for no spinner while it runs.
/// </summary>
internal class PricesPacket : Packet {
  private string url = string.Empty;
  internal PricesPacket() {
    url = "player/prices/";
  }

  internal override string GetAddUrl() {
    return url;
  }

  internal override string GetModelName() {
    return "events;prices";
  }

  internal override bool IsSendSpinner() {
    return false;
  }
}
