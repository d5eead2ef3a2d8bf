/// <summary>
/// Request to fair/start_archer/ with model names current_user;user; and no fields of its own.
/// </summary>
internal class StartArcherPacket : Packet {
	internal StartArcherPacket() {
	}
	internal override string GetAddUrl() {
		return "fair/start_archer/";
	}

	internal override string GetModelName() {
		return "current_user;user;";
	}
}
