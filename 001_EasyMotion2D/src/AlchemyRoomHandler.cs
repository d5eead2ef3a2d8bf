/*
 * Runs the alchemy room screen: on start it shows a waiting spinner and queues a
 * CurrentItemsPacket, hiding the spinner when the reply handler runs. Its click handlers open the
 * alchemy or cauldron screen with fresh save data, or go to the cave and drop these screens from
 * history.
 */
using System;

public class AlchemyRoomHandler : BaseScreenHandler
{
	protected override void Start()
	{
		base.Start();
		World.Instance.m_SpinnerHandler.ShowSpinner("LOCK_WAIT_RESPONSE",true);
		ServerHandler.QueuePacket(new CurrentItemsPacket(),new EventHandler(OnItemsReceived));
	}
	
	void OnItemsReceived(object sender, EventArgs e)
	{
		World.Instance.m_SpinnerHandler.ShowSpinner("LOCK_WAIT_RESPONSE",false);
	}
		
	void OnAlchClick()
	{
		World.ShowScreenWithData(EScreenID.alchemy, new ScreenSaveData());
	}

	void OnDoorClick()
	{
		World.ShowScreen(EScreenID.cave);
		
		World.RemoveScreenFromHistory(EScreenID.cave);
		World.RemoveScreenFromHistory(EScreenID.alchemy_room);
		World.RemoveScreenFromHistory(EScreenID.alchemy);
		World.RemoveScreenFromHistory(EScreenID.alchemy_cauld);
	}
	
	void OnCauldClick()
	{
		World.ShowScreenWithData(EScreenID.alchemy_cauld, new ScreenSaveData());
	}	
}
