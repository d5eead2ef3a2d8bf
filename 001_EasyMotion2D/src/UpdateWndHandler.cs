/*
 * Upgrade window view. Callers set the header locale id and texts in the internal fields. Start
 * caches the labels from the serialized transforms and then calls RefreshLabels, which copies
 * those values onto the labels. RefreshLabels does nothing until Start has run, so values set
 * earlier still appear. Button clicks are forwarded to upgradeActions.
 */
using UnityEngine;

public class UpdateWndHandler : MonoBehaviour
{

    UILabel	desc1Label;			
	UILabel	desc2Label;
	UILabel	desc3Label;
	UILabel	headerLabel;		
	UILabel costLabel;
	UITable	table;
		
	[SerializeField] Transform m_CostObj;
	[SerializeField] Transform m_Desc1Obj;
	[SerializeField] Transform m_Desc2Obj;
	[SerializeField] Transform m_Desc3Obj;
	[SerializeField] Transform m_HeaderObj;
	[SerializeField] Transform m_TableObj;
	
	[SerializeField] UIButtonColored	m_UpBtn;
	
	internal int				headerLocaleId;
	internal string				desc1Text = string.Empty;
	internal string				desc2Text = string.Empty;
	internal string				desc3Text = string.Empty;
	internal string				costText = string.Empty;
	
	private bool				isStarted;

	/// <summary>
	/// Starts at 0. Update sends Reposition on six consecutive frames (counter 1 to 6) and then
	/// parks it at -1.
	/// </summary>
	int							repositionFrames;
	
	internal BuildingWindowController	upgradeActions;
	
	/// <summary>
	/// Drops the controller reference when the window is destroyed.
	/// </summary>
	void OnDestroy()
	{
		upgradeActions = null;
	}
	
	void Awake()
	{
		isStarted = false;
	}
	
	protected void Start()
	{
		Vector3	pos = gameObject.transform.localPosition;
		pos.z = -10;
		gameObject.transform.localPosition = pos;
		
		costLabel = m_CostObj.GetComponent<UILabel>();
		desc1Label = m_Desc1Obj.GetComponent<UILabel>();
		desc2Label = m_Desc2Obj.GetComponent<UILabel>();
		desc3Label = m_Desc3Obj.GetComponent<UILabel>();
		headerLabel = m_HeaderObj.GetComponent<UILabel>();
		table = m_TableObj.GetComponent<UITable>();
		
		isStarted = true;
		
		RefreshLabels();			
		BaseScreenHandler.InitMusic (World.GetCurrentScreen ());
	}
	
	internal void RefreshLabels()
	{
		if(isStarted)
		{
			headerLabel.LocaleID = headerLocaleId;
			
			desc1Label.text = desc1Text;
			desc2Label.text = desc2Text;
			desc3Label.text = desc3Text;
			costLabel.text = costText;
		}
	}
	
	void Update()
	{
		if(repositionFrames != -1 && table != null)
		{
			repositionFrames++;
			table.gameObject.SendMessage("Reposition");
			
			// allow wrapContent to update at least 5 frames
			if(repositionFrames > 5)
				repositionFrames = -1;
		}
	}
	
	/// <summary>
	/// Takes a disable flag: true disables the upgrade button, false enables it.
	/// </summary>
	internal void SetUpgradeEnabled(bool dis)
	{
		m_UpBtn.SetEnable(!dis);
	}
	
	void	OnClickUpgrade()
	{
	  upgradeActions.BuyUpgrade ();		
	}
	
	void	OnClickDetails()
	{
		upgradeActions.ShowLevelTable ();
	}
}
