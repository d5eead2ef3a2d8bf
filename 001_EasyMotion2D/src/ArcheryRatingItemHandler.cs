/*
 * Row in a tournament rating list. Init keeps either the results button or the clock sprite, and
 * clicking results opens the tournament result window for RatingIndex.
 */
using UnityEngine;

public class ArcheryRatingItemHandler : MonoBehaviour
{
	public UISlicedSprite spriteBgMain;
	
	public UISprite spriteClock;
	
	public UILabel mainLabel;
	
	public UILabel betLabel;
	
	public UIButton buttonResults;

	internal TournamentArcheryHandler TournamentHandler;
	
	internal int RatingIndex;
	
	internal bool UseResultsButton;
	
	internal void Init()
	{
		// Set UseResultsButton before calling Init; the unused widget is destroyed, not hidden.
		if(!UseResultsButton)
		{Destroy(buttonResults.gameObject);}
		else
		{Destroy(spriteClock.gameObject);}
	}
	
	private void OnResultsClick()
	{
		GameObject go = World.LoadGuiObjectWithSnap("GUIInterface/GUITournamentResult",PanelNames.GetTournamentPanel(),true,true);
		if(go==null)
		{return;}
		GUITournamentsResultsHandler component = go.GetComponent<GUITournamentsResultsHandler>();
		if(component==null)
		{return;}
		
		component.Init(this.RatingIndex);
	}
}
