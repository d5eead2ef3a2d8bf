/// <summary>
/// Screen handler for the guild hub. On Start it hides the transition and queues a GetGuildPacket
/// with no callbacks. Each building click opens its guild screen with a fresh ScreenSaveData.
/// IsGuildScreen reports whether a screen id is the hub itself or one of the six guild sub-screens
/// listed in it.
/// </summary>
public class GuildHandler : BaseScreenHandler
{
	private void Awake()
	{
	}

	protected override void Start()
	{
		base.Start();
		World.SetTransitionVisible(false);
		Packet o = new GetGuildPacket();
		ServerHandler.QueuePacket(o);
	}

	private void OnBarracksClick()
	{
		World.ShowScreenWithData(EScreenID.guild_barracks, new ScreenSaveData());
	}

	private void OnWallsClick()
	{
		World.ShowScreenWithData(EScreenID.guild_walls, new ScreenSaveData());
	}

	private void OnTreasuryClick()
	{
		World.ShowScreenWithData(EScreenID.guild_treasury, new ScreenSaveData());
	}

	private void OnHqClick()
	{
		World.ShowScreenWithData(EScreenID.guild_hq, new ScreenSaveData());
	}

	private void OnMerchantClick()
	{
	}

	private void OnInfoBoardClick()
	{
		World.ShowScreenWithData(EScreenID.guild_infoboard, new ScreenSaveData());
	}

	public static bool IsGuildScreen(EScreenID screenId)
	{
		if (screenId == EScreenID.guild || screenId == EScreenID.guild_barracks || screenId == EScreenID.guild_hq || screenId == EScreenID.guild_merchant || screenId == EScreenID.guild_treasury || screenId == EScreenID.guild_infoboard || screenId == EScreenID.guild_walls)
		{
			return true;
		}
		return false;
	}
}
