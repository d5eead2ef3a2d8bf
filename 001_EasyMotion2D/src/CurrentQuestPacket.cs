/// <summary>
/// Request with no fields of its own to tavern/current_quest/, with model name current_quest.
/// </summary>
internal class CurrentQuestPacket : Packet {
	internal CurrentQuestPacket() {
	}

	internal override string GetAddUrl() {
		return "tavern/current_quest/";
	}

	internal override string GetModelName() {
		return "current_quest";
	}
}
