/// <summary>
/// Snapshot of a screen ID plus an optional state object. The parameterless constructor captures
/// the current screen and, if there is one, its GetState result.
/// </summary>
public class ScreenSaveData
{
	internal EScreenID ScreenID;
	internal object State;
	
	internal ScreenSaveData( EScreenID id ) {	
		ScreenID = id;
		State = null;
	}


    internal ScreenSaveData(EScreenID id, object tg)  {	
        ScreenID = id;
        State = tg;
    }
	
	internal ScreenSaveData() {
		ScreenID = World.GetCurrentScreen();
		
		ScreenBase s = World.GetCurrentScreenBase( );
		
		if( s != null ) {
            State = s.GetState();
		} 
	}
	
}
