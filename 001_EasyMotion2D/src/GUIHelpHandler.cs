/*
 * Help window that opens on the page held in the static m_step and lets the player move between a
 * list of topics and single help pages. MoveToStep is the one way a page is shown: it pushes the
 * page id on the history stack, picks the button set and switches on the id to build the list,
 * fill one page from localized text, or fill the credits list. The list is built once from clones
 * of a template, and each clone's id goes back into MoveToStep through OnHelpBtnClick. OnBackClick
 * and OnMoreClick walk the stack, and the window closes when back reaches the entry page.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GUIHelpHandler : MonoBehaviour {
	/// <summary>
	/// One history record; PageId is the step value MoveToStep received after any redirect.
	/// </summary>
	private class HelpStackEntry {
		internal int PageId;
		
		internal HelpStackEntry(int step) {
			this.PageId = step;
		}
	}
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is true while a help window exists.
	/// </summary>
	internal static bool isActive=false;
	public Transform helpForm;
	
	public Transform allHelpWnd;
	public Transform custHelpWnd;
	public Transform credHelpWnd;
	
	public Transform creditsLineTexture;
	public Transform creditsLineText;
	public Transform creditsTable;
  
	public UIGrid helpGrid;
	
	public UITexture custIcon;
	public UILabel custLabel;
	public UILabel custText;
	
	public UITexture custTexture;
	public UIDraggablePanel custPanel;
	
	public UITable custTable;
	
	public Transform buttonsBack;
	public Transform buttonsMoreBack;

	public UILabel creditsLbl1;
	public UILabel creditsLbl2;
	
	/// <summary>
	/// The entry page: Start opens it, back closes the window once it is on top, and on it the
	/// "more" button set is shown instead of plain back.
	/// </summary>
	public static int m_step = 0;
	private int current;
	private bool builded;
	private Stack<HelpStackEntry> history;
	
	public GUIHelpHandler() {
		history = new Stack<HelpStackEntry>();
	}
	
	/// <summary>
	/// helpForm is the list-row template: it gets the font, moves under this window and is hidden,
	/// so only its clones appear in the grid.
	/// </summary>
	private void Awake() {
		isActive = true;
		GUIHelpItemHandler proto = helpForm.GetComponent<GUIHelpItemHandler>();
		proto.label.font = World.GetFontComponent();
		helpForm.parent = transform;
		
		TransformTools.SetActiveRecursively(helpForm.gameObject, false);
	}
  
	private void Start() {
		builded = false;
		MoveToStep(m_step);
	}
	
	private void OnHelpBtnClick(GameObject sender) {
		// The clicked button is a child of a list row, so the row's GUIHelpItemHandler is read
		// from the parent; its helpID is the page to open.
		MoveToStep(sender.transform.parent.GetComponent<GUIHelpItemHandler>().helpID);
	}
	
	private void OnDestroy() {
		isActive = false;
	}
  
	/// <summary>
	/// Each call gives an icon, the locale id of the row label and the page id that MoveToStep
	/// switches on; rows appear in call order.
	/// </summary>
	private void BuildHelpItems() {
		AddHelpListItem("ib_place", 1414, 1);
		AddHelpListItem("ib_help", 1415, 2);
		AddHelpListItem("ib_shr_find", 1416, 3);
		AddHelpListItem("ib_gold", 1417, 4);
		AddHelpListItem("ib_token", 1418, 5);
		AddHelpListItem("ib_level", 1419, 6);
		AddHelpListItem("ib_energy", 1420, 7);
		AddHelpListItem("ib_skill", 1421, 8);
		AddHelpListItem("ib_village", 1422, 25);
		AddHelpListItem("ib_cave", 1423, 165);
		AddHelpListItem("ib_dealer", 1424, 125);
		AddHelpListItem("ib_forge", 646, 120);
		AddHelpListItem("ib_guard_ico", 1425, 105);
		AddHelpListItem("ib_arena", 1426, 20);
		AddHelpListItem("ib_fight", 1427, 9);
		AddHelpListItem("ib_tavern", 1428, 90);
		AddHelpListItem("ib_merchshop", 1429, 95);
		AddHelpListItem("ib_market", 1865, 100);
		AddHelpListItem("ib_upd_3", 1430, 115);
		AddHelpListItem("ib_guard", 1431, 210);
		AddHelpListItem("ib_inquest", 1432, 190);
		AddHelpListItem("ib_shr_cave", 1433, 160);
		AddHelpListItem("ib_no_free_ale", 1434, 170);
		AddHelpListItem("ib_stranger", 1435, 175);
		AddHelpListItem("ib_slotm", 1436, 215);
		AddHelpListItem("ib_mansion", 1437, 30);
		AddHelpListItem("ib_mine", 1438, 65);
		AddHelpListItem("ib_tower", 1439, 35);
		AddHelpListItem("ib_treas", 1440, 85);
		AddHelpListItem("ib_walls", 1441, 55);
		AddHelpListItem("ib_stable", 1442, 45);
		AddHelpListItem("ib_road", 1443, 50);
		AddHelpListItem("ib_landscape", 1444, 80);
		AddHelpListItem("ib_lvl_open", 1454, 1111);
		AddHelpListItem("ib_alch", 1622, 230);
		AddHelpListItem("ib_cauldron", 1623, 235);
		AddHelpListItem("ib_fair", 1942, 270);
		AddHelpListItem("ib_shell", 1944, 285);
		AddHelpListItem("ib_wheel", 1943, 295);
		AddHelpListItem("ib_discont", 1945, 506);
		AddHelpListItem("ib_dragon_wi", 2059, 300);
		AddHelpListItem("ib_arch", 2133, 375);
		AddHelpListItem("ib_faq", 1706, 505);
		AddHelpListItem("ib_credits", 1705, 500);
		builded = true;
		helpGrid.repositionNow = true;
	}
	
	int addid = 0;
	/// <summary>
	/// Clones the hidden template into the grid. z is set to -1 so the row sits in front of the
	/// grid's own widgets.
	/// </summary>
	private void AddHelpListItem(string icon, int localeID, int param) {
		GameObject go = Instantiate(helpForm.gameObject) as GameObject;
	    go.transform.parent = helpGrid.transform;
	    go.transform.localScale = Vector3.one;
		Vector3 pos = go.transform.localPosition;
		pos.z = -1;
		go.transform.localPosition = pos;
		
	    // The zero-padded counter keeps name order equal to creation order, for example hlp00009
	    // before hlp00010.
	    go.name = "hlp" + addid.ToString().PadLeft(5, '0');
	   	GUIHelpItemHandler item = go.GetComponent<GUIHelpItemHandler>();
	    item.icon.TextureName = icon;
	    item.label.LocaleID = localeID;
	    item.helpID = param;
		addid++;
	}
	
	private void AddHelpListItem(string icon, int localeID) {
		AddHelpListItem(icon, localeID, string.Empty);
	}
	
	/// <summary>
	/// Despite the name, this fills the single-page view: it shows only custHelpWnd and writes the
	/// icon, title and text of one topic.
	/// </summary>
	private void AddHelpListItem(string icon, int localeID, string textureName) {
		TransformTools.SetActiveRecursively(allHelpWnd.gameObject, false);
		TransformTools.SetActiveRecursively(custHelpWnd.gameObject, true);
		TransformTools.SetActiveRecursively(credHelpWnd.gameObject, false);
		
		custIcon.TextureName = icon;
		
		// The localized text is split on '~': "Title~Body" gives a title and a body, with no '~'
		// there is only a title, and three or more parts leave both labels empty.
		String[] custLabels = Locale.GetText(localeID).Split(new char[]{'~'});
		custLabel.text = String.Empty;
		custText.text = String.Empty;
		if(custLabels.Length == 1) {
			custLabel.text = custLabels[0].Trim();
		}
		if(custLabels.Length == 2) {
			custLabel.text = custLabels[0].Trim();
			custText.text = custLabels[1].Trim();
		}
		
		// A panel scrolled away from y = 0 is moved back with its clip range, so each new page
		// starts at the top.
		if(custPanel.transform.localPosition.y != 0) {
			Vector3 panelPos = custPanel.transform.localPosition;
			Vector4 clipRange = custPanel.GetComponent<UIPanel>().clipRange;
			clipRange.y = 0;
			custPanel.GetComponent<UIPanel>().clipRange = clipRange;
			panelPos.y = 0;
			custPanel.transform.localPosition = panelPos;
		}
		
		// With an empty texture name the picture is hidden; the two-argument overload always
		// passes an empty one.
		if(textureName == string.Empty) {
			TransformTools.SetActiveRecursively(custTexture.gameObject, false);
		}
		else {
			TransformTools.SetActiveRecursively(custTexture.gameObject, true);
			custTexture.TextureName = textureName;
			custTexture.MakePixelPerfect();
		}
		
		custTable.repositionNow = true;
	}
	
	/// <summary>
	/// Shows the credits view and registers OnLblFill by name on both credit labels, so the tables
	/// are laid out again when the label text is recalculated.
	/// </summary>
	private void AddHelpLongListItem(string icon, int localeID) {
		TransformTools.SetActiveRecursively(allHelpWnd.gameObject, false);
		TransformTools.SetActiveRecursively(custHelpWnd.gameObject, false);
		TransformTools.SetActiveRecursively(credHelpWnd.gameObject, true);
		
		creditsLbl1.eventReciever = transform;
		creditsLbl1.functionNameOnRecalc = "OnLblFill";
		creditsLbl2.eventReciever = transform;
		creditsLbl2.functionNameOnRecalc = "OnLblFill";
		FillCredits();
	}
	
	private void OnLblFill() {
		// Label sizes change after recalculation, so every table under the credits window is
		// marked for reposition.
		UITable[] weds = credHelpWnd.GetComponentsInChildren<UITable>();
		
		for (int i = 0; i < weds.Length; i++) {
			weds[i].repositionNow = true;
		}
	}
	
	void FillCredits() {
		// Locale 1718 holds ';'-separated entries, either "icon=localeId" or just "localeId".
		string helpText = Locale.GetText(1718);
		char cImgSeparator = ';';
		char cIDSeparator = '=';
		// For example "ib_a=1700;1701" gives row 0000 with texture ib_a and label 1700, and row
		// 0001 with text label 1701.
		String[] helpLines = helpText.Split(cImgSeparator);

		for (int i=0; i < helpLines.Length; i++) {
			String icon = String.Empty;
			int iLocID = 0;
			
			string curLine = helpLines[i];
			if(curLine.Contains(cIDSeparator.ToString())) {
				String[] params2 = curLine.Split(cIDSeparator);
				// An entry with more than one '=' is skipped.
				if(params2.Length != 2)
					continue;
				icon = params2[0].Trim();
				int.TryParse(params2[1].Trim(), out iLocID);
			}
			else {
				int.TryParse(curLine.Trim(), out iLocID);
			}
			
			// A failed or non-positive parse leaves iLocID at 0 or below and no row is made; an
			// empty icon picks the text-only template below.
			if(iLocID > 0 && !String.IsNullOrEmpty(icon)) {
				// Rows are named by the entry's four-digit index; a row whose name already exists
				// under creditsTable is not created again.
				if(creditsTable.FindChild(i.ToString().PadLeft(4, '0')) != null)
					continue;
				GameObject go = Instantiate(creditsLineTexture.gameObject) as GameObject;
				go.name = i.ToString().PadLeft(4, '0');
			    go.transform.parent = creditsLineTexture.parent;
			    go.transform.localScale = Vector3.one;
			    go.transform.localPosition = Vector3.zero;
				
				UITexture tempTex = go.GetComponentInChildren<UITexture>();
				tempTex.TextureName = icon;
				UILabel tempLabel = go.GetComponentInChildren<UILabel>();
				tempLabel.LocaleID = iLocID;
			}
			if(iLocID > 0 && String.IsNullOrEmpty(icon)) {
				if(creditsTable.FindChild(i.ToString().PadLeft(4, '0')) != null)
					continue;
				GameObject go = Instantiate(creditsLineText.gameObject) as GameObject;
				go.name = i.ToString().PadLeft(4, '0');
			    // Text-only rows are placed under the same parent as the textured rows, so both
			    // kinds mix in entry order.
			    go.transform.parent = creditsLineTexture.parent;
			    go.transform.localScale = Vector3.one;
			    go.transform.localPosition = Vector3.zero;
				
				UILabel tempLabel = go.GetComponentInChildren<UILabel>();
				tempLabel.LocaleID = iLocID;
			}
		}
		creditsTable.GetComponent<UITable>().repositionNow = true;
	}

	void RebuildUVs(Transform trans){
		// After a button set is activated, its sliced sprites have their UVs refreshed.
		UISlicedSprite[] ulWnds = trans.GetComponentsInChildren<UISlicedSprite>();

		for (int j=0; j<ulWnds.Length; j++)
		{
			ulWnds[j].UpdateUVs(true);
		}
	}
  
	private void MoveToStep(int step) {
		// Dealer help opened on the shrooms screen while the dealer's window 1 is showing is sent
		// to page 506, and m_step also changes so that page counts as the entry page.
		if (step == 125 && World.GetCurrentScreen() == EScreenID.shrooms) {
			if (ShroomDealerHandlerNew.Instance != null) {
				if (ShroomDealerHandlerNew.Instance.CurrentWindow == 1) {
					m_step = 506;
					step = 506;
				}
			}
		}
		// The page is pushed before anything is shown; the default case and OnBackClick rely on
		// this entry being on top.
		history.Push(new HelpStackEntry(step));
		current = step;
		// The entry page gets the more/back buttons. The list (0) and every other page get plain
		// back, even when 0 is the entry page.
		if (step != m_step || step == 0) {
			TransformTools.SetActiveRecursively(buttonsBack.gameObject, true);
			RebuildUVs(buttonsBack);
			TransformTools.SetActiveRecursively(buttonsMoreBack.gameObject, false);
		}
		else {
			TransformTools.SetActiveRecursively(buttonsBack.gameObject, false);;
			TransformTools.SetActiveRecursively(buttonsMoreBack.gameObject, true);
			RebuildUVs(buttonsMoreBack);
		}
		
		switch (step) {
			case 0:
				if (!builded) {
					BuildHelpItems();
				}
				TransformTools.SetActiveRecursively(allHelpWnd.gameObject, true);
				TransformTools.SetActiveRecursively(custHelpWnd.gameObject, false);
				TransformTools.SetActiveRecursively(credHelpWnd.gameObject, false);
			break;
			case 1:
				AddHelpListItem("ib_place", 1404);
			break;
			case 2:
				AddHelpListItem("ib_help", 1405);
			break;
			case 3:
				AddHelpListItem("ib_shr_find", 1406);
			break;
			case 4:
				AddHelpListItem("ib_gold", 1407);
			break;
			case 5:
				AddHelpListItem("ib_token", 1408);
			break;
			case 6:
				AddHelpListItem("ib_level", 1409);
			break;
			case 7:
				AddHelpListItem("ib_energy", 1410);
			break;
			case 8:
				AddHelpListItem("ib_skill", 1411);
			break;
			case 9:
				AddHelpListItem("ib_fight", 1386);
			break;
			case 1111:
				AddHelpListItem("ib_lvl_open", 1451);
			break;
			case 20:
				AddHelpListItem("ib_arena", 1385);
			break;
			case 25:
				AddHelpListItem("ib_village", 1381);
			break;
			case 30:
				AddHelpListItem("ib_mansion", 1396);
			break;
			case 35:
				AddHelpListItem("ib_tower", 1398);
			break;
			case 45:
				AddHelpListItem("ib_stable", 1401);
			break;
			case 50:
				AddHelpListItem("ib_road", 1402);
			break;
			case 55:
				AddHelpListItem("ib_walls", 1400);
			break;
			case 65:
				AddHelpListItem("ib_mine", 1397);
			break;
			case 80:
				AddHelpListItem("ib_landscape", 1403);
			break;
			case 85:
				AddHelpListItem("ib_treas", 1399);
			break;
			case 90:
				AddHelpListItem("ib_tavern", 1387);
			break;
			case 95:
				AddHelpListItem("ib_merchshop", 1388);
			break;
			case 100:
				AddHelpListItem("ib_market", 1866);
			break;
			case 105:
				AddHelpListItem("ib_guard_ico", 1384);
			break;
			// Pages 110 and 220 show nothing new but still stay on the history stack.
			case 110:
				break;
			case 115:
				AddHelpListItem("ib_upd_3", 1389);
			break;
			case 125:
				AddHelpListItem("ib_dealer", 1383);
			break;
			case 155:
				AddHelpListItem(string.Empty, 1386);
			break;
			case 160:
				AddHelpListItem("ib_shr_cave", 1392);
			break;
			case 165:
				AddHelpListItem("ib_cave", 1382);
			break;
			case 170:
				AddHelpListItem("ib_no_free_ale", 1393);
			break;
			case 175:
				AddHelpListItem("ib_stranger", 1394);
			break;
			case 190:
				AddHelpListItem("ib_inquest", 1391);
			break;
			case 200:
				AddHelpLongListItem("ib_faq", 0);
			break;
			case 210:
				AddHelpListItem("ib_guard", 1390);
			break;
			case 215:
				AddHelpListItem("ib_slotm", 1395);
			break;
			case 220:
				break;
			case 230:
				AddHelpListItem("ib_alch", 1620);
			break;
			case 235:
				AddHelpListItem("ib_cauldron", 1621);
			break;
			case 270:
				AddHelpListItem("ib_fair", 1946);
			break;
			case 285:
				AddHelpListItem("ib_shell", 1948);
			break;
			case 295:
				AddHelpListItem("ib_wheel", 1947);
			break;
			case 300:
				AddHelpListItem("ib_dragon_wi", 2069);
			break;
			case 500:
				AddHelpLongListItem("ib_faq", 0);
			break;
			case 505:
				AddHelpListItem("ib_credits", 1708);
			break;
			case 375:
				AddHelpListItem("ib_arch", 2121);
			break;
			case 506:
				AddHelpListItem("ib_discont", 1949);
			break;
			case 120:
				AddHelpListItem("ib_forge_smith", 2305);
			break;
			default:
				// An unknown id shows the list. The recursive call pushes 0 and this Pop removes
				// it, so the unknown id stays on top, for example stack [3, 999].
				MoveToStep(0);
				history.Pop();
			break;
		}

	}
	
	private void OnBackClick() {
		// Back from the entry page closes the window. Otherwise the current and previous entries
		// are popped, and MoveToStep pushes the previous one again: [3, 0, 25] becomes [3, 0].
		// With fewer than two entries Pop throws.
		if (history.Peek().PageId == m_step) {
			OnCloseClick();
		}
		else {
			history.Pop();
			HelpStackEntry prevStep = history.Pop();
			MoveToStep(prevStep.PageId);
		}
	}
	
	private void OnMoreClick() {
		// A non-entry page is replaced by the list, but the entry page is kept so back from the
		// list returns to it: [3] becomes [3, 0], then back gives [3].
		if (history.Peek().PageId != m_step) {
			history.Pop();
		}
		MoveToStep(0);
	}
	
	private void OnCloseClick() {
		Destroy(gameObject);
	}
}
