/*
 * Request to "tournament/history/" with no form fields, naming the user_tournaments model.
 */
using SimpleJSON;

class TournamentHistoryPacket : Packet
{
	internal TournamentHistoryPacket()
	{ }

	internal override string GetAddUrl()
	{
		return "tournament/history/";
	}

	internal override string GetModelName()
	{
		return "user_tournaments";
	}
}
