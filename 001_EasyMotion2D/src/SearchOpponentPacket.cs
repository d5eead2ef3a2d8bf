/// <summary>
/// Searches for an opponent at v1/fight/find/ and sends the type name. For id and name searches it
/// also sends the name.
/// </summary>
internal class SearchOpponentPacket : Packet {
  internal SearchOpponentPacket(ESearchOpponentType param, string name) {
    m_form.AddField("type", param.ToString());

    if (param == ESearchOpponentType.id) {
      m_form.AddField("name", name);
    }

    if (param == ESearchOpponentType.name) {
      // For name searches a null name is sent as an empty string; id searches pass the name
      // unchanged.
      m_form.AddField("name", name != null ? name : string.Empty);
    }
  }

  internal override string GetAddUrl() {
    return "v1/fight/find/";
  }

  internal override string GetModelName() {
    return "state;opponent;errorID";
  }
}
