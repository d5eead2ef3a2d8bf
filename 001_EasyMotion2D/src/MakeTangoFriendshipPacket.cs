/// <summary>
/// Posts the ids string unchanged to player/make_tango_friendship/, expecting the current_user and
/// user models back.
/// </summary>
internal class MakeTangoFriendshipPacket : Packet {
  internal MakeTangoFriendshipPacket(string ids) {
    m_form.AddField("ids", ids);
  }

  internal override string GetAddUrl() {
    return "player/make_tango_friendship/";
  }

  internal override string GetModelName() {
    return "current_user;user";
  }
}
