/*
 * Pages through a dragon rating that the server sends. Reset clears the rows and queues a
 * DragonRatingPacket for currPage. OnRequestRatingDone fills rows from "rating", reads the page
 * count from "total_pages" and the player's place from "user_place". The slider and panel stay
 * disabled while a request is pending. The where-am-I button goes to the player's page, and
 * bScroll delays the scroll until that page's rows have arrived.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DragonRatingInfHandler : MonoBehaviour
{
	[SerializeField] UIButtonsGroup m_Group;
	[SerializeField] Transform m_Template;
	[SerializeField] UITable m_Table;
	[SerializeField] UIButtonColored buttonWhereI;
	public UILabel pageInfoLabel;
	public UISlider slider;
	public UIBasePanel ratingPanel;
	/// <summary>
	/// Pages are counted from 1 and slider steps from 0, so page = step + 1.
	/// </summary>
	int currPage = 1;
	int totalP = 1;
	/// <summary>
	/// -1 means the server has not yet given the player's place; OnWhereIClick does nothing until
	/// both values are set.
	/// </summary>
	int WhereItemPage = -1;
	int MyItemPosition = -1;
	/// <summary>
	/// Set when the where-am-I button switches pages, so the scroll runs after the new rows are
	/// built; it is cleared after each response.
	/// </summary>
	bool bScroll;
	int dragon_id;

	void Awake()
	{
		TransformTools.SetActiveRecursively(m_Template.gameObject, false);
	}

	void OnSliderChangeEnd(UISlider sender)
	{
		currPage = sender.currentStep + 1;
		UpdatePageInf(currPage, sender.NumberOfSteps);
		Reset();
	}

	void OnSliderChange(UISlider sender)
	{
		// Re-enabled only by OnRequestRatingDone, so input is blocked until the requested page
		// loads.
		slider.IsEnable(false);
	}

	void UpdatePageInf(int cur, int total)
	{
		
		pageInfoLabel.text = Locale.GetText(1193) + "\n" + cur +"/" + total;
	}

	void Reset()
	{
		m_Group.Reposition(true);
		slider.IsEnable(false);
		ratingPanel.enabled = false;
		SetWhereIBtnEnable(false);
		// Removes every row except the hidden template before asking for the next page.
		DragonRatingItemHandler[] items = m_Table.GetComponentsInChildren<DragonRatingItemHandler>();
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i].transform != m_Template)
			{
				Destroy(items[i].gameObject);
			}
		}
		if (currPage == 0) currPage = 1;
		Packet packet = new DragonRatingPacket(dragon_id.ToString(), currPage);
		ServerHandler.QueuePacket(packet, OnRequestRatingDone);
	}

	void OnRequestRatingDone(object sender, System.EventArgs eventData)
	{		
		// The callback can arrive after this component was destroyed; Unity's overloaded == makes
		// this comparison true then.
		if (this == null || sender == null) return;
		ratingPanel.enabled = true;
		slider.IsEnable(true);
		Dictionary<string, object> _dic = (Dictionary<string, object>)sender;
		Dictionary<string, object> Item = null;
		if (_dic.ContainsKey("user_place"))
		{
			Item = (Dictionary<string, object>)_dic["user_place"];
			if (Item != null)
			{				
				// The values must be boxed ints, otherwise the cast throws.
				if (Item.ContainsKey("position")) MyItemPosition = (int)Item["position"];
				if (Item.ContainsKey("page")) WhereItemPage = (int)Item["page"];
			}			
			SetWhereIBtnEnable(true);
		}
		else
		{
			SetWhereIBtnEnable(false);
		}
		
		if (_dic.ContainsKey("total_pages"))
		{
			totalP = (int)_dic["total_pages"];
			slider.NumberOfSteps = totalP;
			UpdatePageInf(currPage, totalP);
		}

		if (_dic.ContainsKey("rating"))
		{
			ArrayList rat = (ArrayList)_dic["rating"];
			int index = 0;
			foreach (object o in rat)
			{
				RankEntry ratRec = new RankEntry((Dictionary<string, object>)o);
				// The index starts at 1 and counts only within this page; it sets the row's sort
				// name.
				AddItem(ratRec, ++index);
			}
		}

		if (bScroll)
		{
			Vector3 itempos = m_Table.transform.parent.localPosition;
			// The formula treats a page as 20 rows and a row as 46 units high. For example,
			// position 30 on page 2 gives 30-3-20 = 7, so y = 7*46-2 = 320 and clip y = -322.
			// Results under 3 go to the top, and results are capped at 16.
			int itemiD = MyItemPosition - 3 - Mathf.Clamp(WhereItemPage - 1, 0, totalP) * 20;
			if (itemiD < 3) itemiD = 0;
			if (itemiD > 16) itemiD = 16;
			itempos.y = itemiD * 46 - 2;
			m_Table.transform.parent.localPosition = itempos;

			Vector4 clpR = m_Table.transform.parent.GetComponent<UIPanel>().clipRange;
			clpR.y = -itemiD * 46;
			m_Table.transform.parent.GetComponent<UIPanel>().clipRange = clpR;
		}
		else if (m_Table.transform.parent.localPosition.y > 0)
		{
			Vector3 itempos = m_Table.transform.parent.localPosition;
			itempos.y = -2f;
			m_Table.transform.parent.localPosition = itempos;

			Vector4 clpR = m_Table.transform.parent.GetComponent<UIPanel>().clipRange;
			clpR.y = 0;
			m_Table.transform.parent.GetComponent<UIPanel>().clipRange = clpR;
		}
		bScroll = false;
		m_Table.Reposition(true);
	}

	void OnGlobalBackClick()
	{
		Destroy(gameObject);
	}

	internal void Init(int dragonID)
	{
		dragon_id = dragonID;
		slider.NumberOfSteps = 1;
		slider.currentStep = 1;
	}

	void Start()
	{
	}

	void OnWhereIClick()
	{		
		if (MyItemPosition != -1 && WhereItemPage != -1)
		{
			// If the slider is already on the player's page, the list scrolls right away;
			// otherwise moving the step leaves the scroll to the response handler through bScroll.
			if (slider.currentStep != WhereItemPage - 1)
			{
				bScroll = true;
				currPage = WhereItemPage;
				slider.currentStep = WhereItemPage - 1;
			}
			else
			{
				Vector3 itempos = m_Table.transform.parent.localPosition;
				int itemiD = MyItemPosition - 3 - Mathf.Clamp(WhereItemPage - 1, 0, totalP) * 20;

				if (itemiD < 3) itemiD = 0;
				if (itemiD > 16) itemiD = 16;
				itempos.y = itemiD * 46 - 2;
				m_Table.transform.parent.localPosition = itempos;

				Vector4 clpR = m_Table.transform.parent.GetComponent<UIPanel>().clipRange;
				clpR.y = -itemiD*46;
				m_Table.transform.parent.GetComponent<UIPanel>().clipRange = clpR;
			}
		}
	}

	void SetWhereIBtnEnable(bool _enable)
	{
		if (buttonWhereI == null) return;
		buttonWhereI.GetComponent<UIButtonColored>().IsEnable = _enable;
	}

	void OnBackClick()
	{
		Destroy(gameObject);
	}

	void AddItem(RankEntry rd, int index)
	{
		GameObject newItem = (GameObject)GameObject.Instantiate(m_Template.gameObject);
		// Zero-padded so names sort like numbers, e.g. 7 becomes "007Item".
		newItem.name = index.ToString().PadLeft(3, '0') + "Item";
		newItem.transform.parent = m_Table.transform;
		newItem.transform.localScale = Vector3.one;
		newItem.transform.localPosition = m_Template.transform.localPosition;
		DragonRatingItemHandler newItemH = newItem.GetComponent<DragonRatingItemHandler>();
		// The "+ " prefix is used only when the row also has an item prize, which "-" marks as
		// absent.
		string additem = rd.Item == "-" ? string.Empty : "+ ";
		// The player's own row is picked out by recoloring all four background sprites.
		if (rd.UserId == World.GetCharacter().m_UserID_int)
		{
			string spritename = "c_gre";
			newItemH.m_SP4.spriteName = spritename;
			newItemH.m_SP3.spriteName = spritename;
			newItemH.m_SP2.spriteName = spritename;
			newItemH.m_SP1.spriteName = spritename;
		}
		newItemH.m_Num.text = rd.position;
		// By default the reward shows only a gold icon. Secondary money replaces it, and
		// experience text is added after it.
		string reward= "[i:i_gold]";
		if (rd.SecondaryMoney != string.Empty)
		{
			reward= additem + rd.SecondaryMoney + " [i:i_shroo]";
		}
		newItemH.m_UserName.text = rd.UserName;
		newItemH.m_Damage.text = rd.Points == string.Empty ? "0" : rd.Points;

		if (!string.IsNullOrEmpty(rd.ExperienceText)) reward = reward + " " + rd.ExperienceText;
		newItemH.m_Reward.text = reward;

		// An item prize is scaled to a height of 40; rows without one hide the texture.
		if (rd.Item != "-")
		{
			newItemH.m_Item.maxHeight = 40;
			newItemH.m_Item.useMaxHeight = true;
			newItemH.m_Item.m_UseAutoPixelPerfect = true;
			newItemH.m_Item.TextureName = rd.Item;
			UIButtonsGroup group = newItemH.m_Item.transform.parent.GetComponent<UIButtonsGroup>();
			if (group != null) group.repositionNow = true;
		}
		else
		{
			TransformTools.SetActiveRecursively(newItemH.m_Item.gameObject, false);
		}
	}
}
