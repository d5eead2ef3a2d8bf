/*
 * Request to "v2/tournament/index/" with no fields, naming the tournaments model.
 */
using SimpleJSON;

class TournamentsPacket : Packet
{
	internal TournamentsPacket()
	{ }

	internal override string GetAddUrl()
	{
		return "v2/tournament/index/";
	}

	internal override string GetModelName()
	{
		return "tournaments";
	}
}
