/// <summary>
/// Request to shrooms_cave/timer/ with model names current_user;user and no fields of its own.
/// </summary>
internal class ShroomsCaveTimerPacket : Packet {
	internal ShroomsCaveTimerPacket() {
	}
	internal override string GetAddUrl() {
		return "shrooms_cave/timer/";
	}

	internal override string GetModelName() {
		return "current_user;user";
	}
}
