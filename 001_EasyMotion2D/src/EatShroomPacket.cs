/// <summary>
/// Posts to fight/eat_shroom/ for the current_user model; the id field is added only when id is not
/// empty.
/// </summary>
internal class EatShroomPacket : Packet {
  internal EatShroomPacket(string id) {
    if (id != string.Empty) {
      m_form.AddField("id", id);
    }
  }

  internal override string GetAddUrl() {
    return "fight/eat_shroom/";
  }

  internal override string GetModelName() {
    return "current_user";
  }
}
