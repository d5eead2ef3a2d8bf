/// <summary>
/// Requests the result of the given tournament id from v1/tournament/result/, expecting a
/// tournament_history answer.
/// </summary>
internal class TournamentResultPacket : Packet
{
	internal TournamentResultPacket(int id) : base()
	{
		this.m_form.AddIntField("id", id);
	}

	internal override string GetAddUrl()
	{
		return "v1/tournament/result/";
	}

	internal override string GetModelName()
	{
		return "tournament_history";
	}
}
