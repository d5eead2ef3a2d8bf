/*
 * Drives the upgrade window for one building. The constructor hides and offsets the buildings
 * panel, hooks the character's back button and the static pre-save hook, loads the GUIUpWnd window
 * and fills it through OnUpdateView. Delete clears those hooks, gives the panel its colliders back
 * and destroys the loaded objects. BuyUpgrade checks the price with CheckUpgradeRequirements,
 * which also keeps the last costs it read in static fields, and then either queues the purchase or
 * shows a dialog about the missing money. The purchase reply reaches OnBuildingBought, which
 * refreshes the labels and may play the upgrade animation through ShowUpgradeError.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


partial class BuildingWindowController
{
	UITexture m_Texture;
	EventHandler m_BackHandler;
	EScreenID m_ScreenID;
	EBuildings m_Building;
	ConditionCheck m_RemovedEvent;
	
	GameObject m_BuildingsPanel;
	UpdateWndHandler m_UpWnd;
	GameObject m_Object;
	
	/// <summary>
	/// The screen location that Delete sends the buildings panel back to; it is -1 unless the
	/// caller passes another.
	/// </summary>
	int m_LocationFrom = -1;
	
	internal BuildingWindowController (EScreenID ScreenID, System.EventHandler eh, int location_from, ConditionCheck removed_event)
	{
		m_RemovedEvent = removed_event;
		
		m_LocationFrom = location_from;
		
		// Only these four screens hide the transition; any other screen leaves it as it is.
		switch (ScreenID) 
		{
		case EScreenID.golden_mine:
		case EScreenID.shrooms_treasury:
		case EScreenID.tower:
		case EScreenID.gold_treasury:
			World.SetTransitionVisible (false);
			break;
		}
		
		m_Building = World.BuildingFromScreen (ScreenID);
		
		m_BuildingsPanel = GameObject.Find (PanelNames.bnz ());
		// Without the panel the window still loads, and Delete and CloseDlg then skip every panel
		// message.
		if (m_BuildingsPanel != null) {
			m_BuildingsPanel.BroadcastMessage ("ForceHide", SendMessageOptions.DontRequireReceiver);
			
			// use_offset true tells the receivers of SetOffset to shift for this building;
			// location keeps its default of 0.
			BuildingPlacement o = new BuildingPlacement ();
			o.m_building = m_Building;
			o.use_offset = true;
			
			
			m_BuildingsPanel.BroadcastMessage ("SetOffset", o);
			m_BuildingsPanel.BroadcastMessage ("DisableCollider", true, SendMessageOptions.DontRequireReceiver);
		}
		
		
		m_BackHandler = eh;
		
		
		// The back hook is added only when a character exists; OnBack and Delete remove it again.
		if (World.GetCharacter () != null) {
			World.GetCharacter ().SetHudState (ViewVisibilityMode.back);
			World.GetCharacter ().AddBackClickedHandler (new System.EventHandler (OnBack));
		}
		
		// This is one static slot, so the newest controller replaces any earlier hook, and Delete
		// sets it back to null.
		CharacterSaveAction.beforeSaveHandler = new System.EventHandler (OnBeforeSave);
		
		
		
		m_ScreenID = ScreenID;
		
		
		// The window gets its header, empty descriptions and this controller before it is filled.
		// OnUpdateView returns early while m_UpWnd is null, so this load must come before that
		// call.
		m_UpWnd = World.LoadGuiObject ("GUIUpWnd", PanelNames.blf (), true).GetComponent<UpdateWndHandler> ();
		
		m_UpWnd.headerLocaleId = GetHeaderLocaleId ();
		m_UpWnd.desc1Text = string.Empty;
		m_UpWnd.desc2Text = string.Empty;
		m_UpWnd.upgradeActions = this;
		
		OnUpdateView (this, null);	
	}	

	/// <summary>
	/// Maps the building back to its screen and uses that screen's enum value as the help id.
	/// </summary>
	internal int GetHelpID ()
	{
		return (int)World.ScreenFromBuilding (m_Building);
	}
	
	/// <summary>
	/// use_hud_avatar decides whether the HUD goes back to avatar mode. The panel gets its
	/// colliders back and is sent ResetCurrscreen with m_LocationFrom, then ReinitArrows. The
	/// texture and the window are destroyed and their fields are nulled.
	/// </summary>
	internal void Delete (bool use_hud_avatar)
	{
		CharacterSaveAction.beforeSaveHandler = null;
		World.GetCharacter ().RemoveBackClickedHandler (new System.EventHandler (OnBack));
		
		World.GetCharacter ().SetHelpButtonVisible (false);
		
		
		if (use_hud_avatar)
			World.GetCharacter ().SetHudState (ViewVisibilityMode.avatar);
		
		if (m_BuildingsPanel != null) {
			m_BuildingsPanel.BroadcastMessage ("DisableCollider", false, SendMessageOptions.DontRequireReceiver);
			m_BuildingsPanel.SendMessage ("ResetCurrscreen", (int)m_LocationFrom, SendMessageOptions.DontRequireReceiver);
			m_BuildingsPanel.SendMessage ("ReinitArrows", SendMessageOptions.DontRequireReceiver);
		}
		
		m_BuildingsPanel = null;
		
		if (m_Texture != null) {
			GameObject.Destroy (m_Texture.gameObject);
		}
		m_Texture = null;
		
		
		if (m_UpWnd != null) {
			GameObject.Destroy (m_UpWnd.gameObject);
		}
		m_UpWnd = null;
		
	}
	
	/// <summary>
	/// Hides the panel's building views and turns their colliders back on, then takes the same path
	/// as the back button.
	/// </summary>
	internal void CloseDlg ()
	{
		if (m_BuildingsPanel != null) {
			BuildingPlacement o = new BuildingPlacement ();
			o.location = -1;
			o.m_building = m_Building;
			o.use_offset = false;
			
			m_BuildingsPanel.BroadcastMessage ("ForceHide");
			m_BuildingsPanel.BroadcastMessage ("DisableCollider", false);
		}
		
		OnBack (null, null);
	}
	
	/// <summary>
	/// The fresh delegate equals the one added in the constructor, because delegates compare by
	/// target and method. The caller's back handler runs only when a character exists.
	/// </summary>
	void OnBack (object sender, System.EventArgs e)
	{
		if (World.GetCharacter () != null) {
			World.GetCharacter ().SetHudState (ViewVisibilityMode.avatar);
			World.GetCharacter ().RemoveBackClickedHandler (new System.EventHandler (OnBack));
			if (m_BackHandler != null)
				m_BackHandler (null, null);
		}
	}
	
	
	
	/// <summary>
	/// A level of -1 reads the building's current level from the character. The method returns true
	/// with rez null when both balances cover the price. At the max level it returns false with
	/// rez.IsFlagged set. In every other case rez.Costs holds the price minus the balance for each
	/// currency.
	/// </summary>
	internal static bool CheckUpgradeRequirements (out PriceHolder rez, int level, EBuildings m_Building)
	{
		if (level == -1)
			level = World.Instance.Character.GetBuildingIndex (m_Building);
		if (level == BuildingConfig.GetMaxLevel (m_Building)) {
			rez = new PriceHolder ();
			rez.IsFlagged = true;
			return false;
		}
		
		// Price cells are read by key, kk-3 for the first currency and kk-2 for the second, so the
		// keys must run from 0 to Count-1. An empty cell or a "-" counts as 0; any other text must
		// parse as an int.
		Dictionary<int, string> text = TableManager.GetTableValues (m_Building, level);
		
		int kk = text.Keys.Count;
		int k = 0;
		if (text [kk - 3] != string.Empty && text [kk - 3] != "-") {
			k = int.Parse (text [kk - 3]);
		}
		int m = 0;
		if (text [kk - 2] != string.Empty && text [kk - 2] != "-") {
			m = int.Parse (text [kk - 2]);
		}

		s_FirstCost = k;
		s_SecondCost = m;
			
		bool possible_check = false;
		// Example: a price of 500 and 0 against balances of 300 and 10 gives Costs of 200 and -10
		// and returns false. A value of zero or below means that currency is not short.
		if (World.Instance.Character.GetMoneyOne () < k ||
		    World.Instance.Character.GetMoneyTwo () < m) {
			rez = new PriceHolder ();
			rez.Costs [0] = k - World.Instance.Character.GetMoneyOne ();
			rez.Costs [1] = m - World.Instance.Character.GetMoneyTwo ();
		} else {
			rez = null;
			possible_check = true;
		}
		
		return possible_check;
	}
	
	/// <summary>
	/// These are the costs read by the last CheckUpgradeRequirements call that got past the
	/// max-level test.
	/// </summary>
	static int s_FirstCost;
	static int s_SecondCost;
	
	/// <summary>
	/// Builds the text from locale 788, replacing &amp;building with the coloured building name and
	/// &amp;m_lvl with lvl. It then loads the upgrade animation, which receives the text through
	/// the delegate's params.
	/// </summary>
	internal static void ShowUpgradeError (int lvl, EBuildings m_Building)
	{
		WrapWndParams p = DialogManager.GetWndParams (55, null);
		
		p.Extras = ScreenBase.GetUpgradeErrorParamsTable (Ecurrency.gold, m_Building, null);

		string txt = Locale.GetText (788);
		txt = txt.Replace ("&building", "[feb7b5]" + World.GetBuildingName (m_Building) + "[-]");
		txt = txt.Replace ("&m_lvl", lvl.ToString());
		
		WrapAssignDelegate w = new WrapAssignDelegate (OnUpgradeAnimationLoaded, txt);
		ResourceHandler.Load ("guiupgradeanimation", w);
	}
	
	/// <summary>
	/// True for the five listed screens, including treasury, which the constructor's transition
	/// switch does not name.
	/// </summary>
	internal bool IsShowBackGroundTxt ()
	{
		return m_ScreenID == EScreenID.golden_mine ||
		m_ScreenID == EScreenID.treasury ||
		m_ScreenID == EScreenID.tower ||
		m_ScreenID == EScreenID.shrooms_treasury ||
		m_ScreenID == EScreenID.gold_treasury;
	}

	bool OnBackClick (object sender, EButton bt)
	{
		return true;
	}
	
	
	/// <summary>
	/// Shows dialog 54 with the building's name as its "building" extra; dlg receives the button
	/// result.
	/// </summary>
	internal static void ShowBuildingDialog(EBuildings bld, ButtonResultHandler dlg)
	{
		WrapWndParams p = DialogManager.GetWndParams(54, dlg);
		
		p.Extras = new Dictionary<string, object> ();
		p.Extras.Add("building", World.GetBuildingName (bld));
		
		DialogManager.ShowDialogWindowNGUI(p);
	}

	/// <summary>
	/// The upgrade window is named after the screen of its building.
	/// </summary>
	int GetHeaderLocaleId ()
	{
		return World.GetScreenResourceId (m_ScreenID);
	}

	/// <summary>
	/// The character's buildings were saved with new levels, so the window shows them.
	/// </summary>
	void OnBeforeSave (object sender, System.EventArgs e)
	{
		OnUpdateView (this, null);
	}

	/// <summary>
	/// Fills the window from the building's level and its upgrade table: the level it has, the
	/// level it goes to and the price. At the top level the upgrade is off.
	/// </summary>
	internal void OnUpdateView (object sender, System.EventArgs e)
	{
		// Called from the constructor and from the save hook; with no window or no character there
		// is nothing to fill.
		if (m_UpWnd == null || World.GetCharacter () == null)
			return;

		int level = World.GetCharacter ().GetBuildingIndex (m_Building);
		// Example: at level 3 of a max of 5, the first line reads "<name> <624> 3", the second
		// "<624> 4", and the price is the last table cell. At level 5 the second line and the
		// price stay empty.
		bool isMax = level >= BuildingConfig.GetMaxLevel (m_Building);

		m_UpWnd.desc1Text = "[feb7b5]" + World.GetBuildingName (m_Building) + " " + Locale.GetText (624) + " " + level + "[-]";
		m_UpWnd.desc2Text = isMax ? string.Empty : Locale.GetText (624) + " " + (level + 1);
		m_UpWnd.costText = string.Empty;
		if (!isMax) {
			// The last entry of the level's values is its formatted price cell.
			Dictionary<int, string> values = TableManager.GetTableValues (m_Building, level);
			if (values != null && values.Count > 0)
				m_UpWnd.costText = Locale.GetText (610) + " " + values [values.Count - 1];
		}
		m_UpWnd.SetUpgradeEnabled (isMax);
		m_UpWnd.RefreshLabels ();
	}

	/// <summary>
	/// The upgrade button: the next level is bought when the character can pay for it; otherwise a
	/// dialog says which money is short.
	/// </summary>
	internal void BuyUpgrade ()
	{
		PriceHolder rez;
		// When the purchase is possible, BuyBuildingPacket is queued with the enum name and the
		// reply goes to OnBuildingBought.
		if (CheckUpgradeRequirements (out rez, -1, m_Building)) {
			m_UpWnd.SetUpgradeEnabled (true);
			ServerHandler.QueuePacket (new BuyBuildingPacket (m_Building.ToString ()), new System.EventHandler (OnBuildingBought));
			return;
		}
		// At the max level no dialog is shown.
		if (rez.IsFlagged)
			return;
		// A gold shortage (Costs[0] > 0) shows dialog 46 with the missing amounts. Otherwise only
		// the second currency is short, and dialog 54 names the building.
		if (rez.Costs [0] > 0) {
			WrapWndParams p = DialogManager.GetWndParams (46, null);
			p.Extras = ScreenBase.GetUpgradeErrorParamsTable (Ecurrency.gold, m_Building, rez);
			DialogManager.ShowDialogWindowNGUI (p);
		} else {
			ShowBuildingDialog (m_Building, null);
		}
	}

	/// <summary>
	/// The details button: the table of every level of the building.
	/// </summary>
	internal void ShowLevelTable ()
	{
		// The table is loaded snapped under the name up_table and is filled only when the load
		// returns an object.
		GameObject table = World.LoadGuiObjectWithSnap ("GUIUpTable", "up_table", true, true);
		if (table != null)
			table.GetComponent<UpdateTablHandler> ().PopulateTable (m_Building);
	}

	/// <summary>
	/// The server bought the level: the mansion is read again, which refreshes this window, and
	/// the upgrade is celebrated. An error reply gives the button back.
	/// </summary>
	void OnBuildingBought (object sender, System.EventArgs e)
	{
		// A ServerResponse sender only refreshes the labels. Any other reply requests the mansion
		// again and plays the animation with the level the character now reports.
		if (sender != null && sender is ServerResponse) {
			OnUpdateView (this, null);
			return;
		}
		ServerHandler.QueuePacket (new MansionPacket ());
		OnUpdateView (this, null);
		ShowUpgradeError (World.GetCharacter ().GetBuildingIndex (m_Building), m_Building);
	}

	/// <summary>
	/// The upgrade animation is put over the interface with the text of the upgrade.
	/// </summary>
	static void OnUpgradeAnimationLoaded (UnityEngine.Object assigned, WrapAssignDelegate wd)
	{
		// Null means the resource did not load, so nothing is shown.
		if (assigned == null)
			return;

		GameObject go = (GameObject)assigned;
		// The animation is parented to the UI anchor at scale one, centred and moved -100 on z.
		// The text goes to the handler only if the prefab has one.
		go.transform.parent = World.Instance.m_UIAnchor.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = new Vector3 (0f, 0f, -100f);
		GUIUpgradeAnimationHandler handler = go.GetComponent<GUIUpgradeAnimationHandler> ();
		if (handler != null)
			handler.upgradeText = (string)wd.m_Params;
	}
}
