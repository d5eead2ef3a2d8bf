/// <summary>
/// Posts the number of hours to guard/resume_guarding/, with model names current_user;user.
/// </summary>
internal class ResumeGuardingPacket : Packet
{
	internal ResumeGuardingPacket(int hours) {
		m_form.AddIntField("hours", hours);
	}

	internal override string GetAddUrl() {
		return "guard/resume_guarding/";
	}

	internal override string GetModelName() {
		return "current_user;user";
	}
}
