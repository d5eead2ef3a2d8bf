/*
 * Runs an events pop-up that lays out its text in a table and removes its own events button for an
 * active character. Clicking OK, Escape or any key closes it, and the events button opens the
 * information board first.
 */
using UnityEngine;

public class GUIInitEventsHandler : MonoBehaviour
{
	public UITableChat table = null;
	public UILabel labelHeader = null;
	public UILabel labelText = null;
	public UILabel labelDef = null;
	
	public UIButtonsGroup buttonsGroup = null;
	
	public Transform eventsButton = null;
	
	public UIDraggablePanel		dragPanel = null;
	
	#region MONOBEHAVIOUR
	
	void Awake()
	{
		if (World.GetCharacter().IsActive())
		{
			GameObject.Destroy(eventsButton.gameObject);
		}
	}
	
	void Start()
	{
		// With no body text the header moves into the default label; otherwise OnEndFillLabel
		// centres the scroll once the label is laid out.
		if (labelText.text.Trim() == string.Empty)
		{
			labelDef.text = labelHeader.text;
			labelHeader.text = string.Empty;
		}
		else
		{
			labelText.eventReciever = this.transform;
			labelText.functionNameOnRecalc = "OnEndFillLabel";
		}
		
		table.Reposition(true);
		
		World.PlayFx("ui_pop_up");
	}
	
	void OnEndFillLabel()
	{
		dragPanel.SetScrollToCenter = true;
	}
	
	void OnEventsClick()
	{
		World.ShowScreen(EScreenID.inf_board);
		
		Object.Destroy(gameObject);
	}
	
	void OnOkClick()
	{
		Object.Destroy(gameObject);
	}
	
	void OnGlobalEscapeClick()
	{
		Object.Destroy(gameObject);
	}
	
	void OnGlobalKeyClick(KeyCode key)
	{
		Object.Destroy(gameObject);
	}
	
	#endregion
}
