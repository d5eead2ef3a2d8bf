/*
 * Shows a rating table built from a local EntryCollection, plus a summary row for the player. Init
 * stores the data, the item key and the callback, and reads the player's reward and damage. Start
 * builds the rows through UpdateSlots and then the summary. An Init after Start builds the rows
 * again right away. OnDestroy calls the stored callback with null arguments. Prizes come from
 * dragonChecker.money2_prizes, indexed by position.
 */
using System.Collections.Generic;
using UnityEngine;

public class DragonRatingTablHandler : MonoBehaviour
{
	[SerializeField] UIButtonsGroup m_Header;
	[SerializeField] UIButtonsGroup m_Userdata;
	[SerializeField] Transform m_Template;
	[SerializeField] UITable m_Table;
	[SerializeField] UISprite m_AvaBG;
	[SerializeField] UITexture m_Head;
	[SerializeField] UILabel m_NameHero;
	[SerializeField] UILabel m_Reward;
	[SerializeField] UILabel m_Damage;
	[SerializeField] Transform m_CurrUser;
	[SerializeField] UITexture m_Item;
	string myMoney2 = "-";
	string damage = string.Empty;
	/// <summary>
	/// Comes from rd.isEnabled; false hides the player's summary row.
	/// </summary>
	bool myInChart = true;
	EntryCollection dragonDataOFF;
	string item_key = string.Empty;
	/// <summary>
	/// Called from OnDestroy with no null check, so Init has to run before the object is destroyed.
	/// </summary>
	System.EventHandler roomname;
	/// <summary>
	/// Set at the end of Start; after that, Init rebuilds the rows itself.
	/// </summary>
	bool displayed;

	void OnGlobalBackClick()
	{
		Destroy(gameObject);
	}

	void OnDestroy()
	{
		roomname(null, null);
	}
	internal void Init(EntryCollection rd, string item_key, System.EventHandler ev)
	{
		roomname = ev;
		this.item_key = item_key;
		dragonDataOFF = rd;
		myInChart = rd.isEnabled;
		if (myInChart)
		{
			if (rd.EntriesById.ContainsKey(World.GetCharacter().m_UserID_int))
			{
				myMoney2 = rd.EntriesById[World.GetCharacter().m_UserID_int].Reward;
				damage = rd.EntriesById[World.GetCharacter().m_UserID_int].Damage;
			}
		}
		if (displayed) UpdateSlots();
	}

	void Start()
	{
		UpdateSlots();		
		m_Item.maxHeight = 40;
		m_Item.useMaxHeight = true;
		m_Item.m_UseAutoPixelPerfect = true;
		m_NameHero.text = World.GetCharacter().curUserName;
		// Empty values show "-" for the reward and "0" for damage.
		m_Reward.text = myMoney2 == string.Empty ? "-" : myMoney2.ToString();
		m_Damage.text = damage == string.Empty ? "0" :  damage;
		if (!myInChart)
		{
			TransformTools.SetActiveRecursively(m_CurrUser.gameObject, false);
		}
		else
		{
			m_Head.TextureName = World.GetCharacter().curUserAvatarURL;			
			m_AvaBG.color = ColorManager.GetRaceColor(World.GetCharacter().CurrRace);
			if (dragonDataOFF.EntriesById.ContainsKey(World.GetCharacter().m_UserID_int))
			{
				// itemNum starts at 0. A player at index 2 with prizes [500,300,100] sees "100
				// [i:i_shroo]"; an index past the array keeps the earlier reward text.
				int itemNum = dragonDataOFF.EntryList.IndexOf(dragonDataOFF.EntriesById[World.GetCharacter().m_UserID_int]);
				// The entries are compared by reference to find out whether the player is first;
				// only first place shows the item prize and a "+ " prefix.
				if ((object)dragonDataOFF.EntryList[0] == (object)dragonDataOFF.EntriesById[World.GetCharacter().m_UserID_int])
				{					
					TransformTools.SetActiveRecursively(m_Item.gameObject, true);
					m_Item.TextureName = item_key;
					// Index into money2_prizes is the player's list position; a position past
					// the prizes shows no reward.
					if (World.GetCharacter().dragonChecker.money2_prizes.Length > itemNum)
						m_Reward.text = "+ " + World.GetCharacter().dragonChecker.money2_prizes[itemNum] + " [i:i_shroo]";
				}
				else
				{
					TransformTools.SetActiveRecursively(m_Item.gameObject, false);
					if (World.GetCharacter().dragonChecker.money2_prizes.Length > itemNum)
						m_Reward.text = World.GetCharacter().dragonChecker.money2_prizes[itemNum] + " [i:i_shroo]";
				}				
			}
			else
			{
				// A player missing from the entries gets damage from dragonChecker instead.
				TransformTools.SetActiveRecursively(m_Item.gameObject, false);
				m_Reward.text = "-";
				m_Damage.text = World.GetCharacter().dragonChecker.Damage.ToString();
			}
			// Lays out the reward group again, since its text width may have changed.
			UIButtonsGroup reward = m_Reward.transform.parent.GetComponent<UIButtonsGroup>();
			if (reward != null) reward.repositionNow = true;
		}
		displayed = true;
	}

	void OnWhereIClick()
	{
		if (World.UseDebugLog)
			Debug.Log(" where click");
	}

	void OnBackClick()
	{
		Destroy(gameObject);
	}

	void AddItem(DamageEntry rd, int index)
	{
		GameObject newItem = (GameObject)GameObject.Instantiate(m_Template.gameObject);
		newItem.name = index.ToString().PadLeft(3, '0') + "Item";
		newItem.transform.parent = m_Table.transform;
		newItem.transform.localScale = Vector3.one;
		newItem.transform.localPosition = m_Template.transform.localPosition;
		DragonRatingItemHandler newItemH = newItem.GetComponent<DragonRatingItemHandler>();
		if (rd.UserId == World.GetCharacter().m_UserID_int)
		{
			string spritename = "c_gre";
			newItemH.m_SP4.spriteName = spritename;
			newItemH.m_SP3.spriteName = spritename;
			newItemH.m_SP2.spriteName = spritename;
			newItemH.m_SP1.spriteName = spritename;
			// index starts at 1, so ">= index" guarantees that prizes[index-1] exists; e.g. index
			// 3 with 3 prizes uses prizes[2]. The player's row also updates the summary reward.
			if (World.GetCharacter().dragonChecker.money2_prizes.Length >= index)
				m_Reward.text = "+ " + World.GetCharacter().dragonChecker.money2_prizes[index - 1] + " [i:i_shroo]";
		}

		newItemH.m_Num.text = index.ToString();
		newItemH.m_UserName.text = rd.UserName;
		newItemH.m_Damage.text = rd.Damage == string.Empty ? "0" : rd.Damage;
		newItemH.m_Reward.text = rd.Reward == string.Empty ? "-" : rd.Reward;
		// A prize, when there is one, overrides rd.Reward. Only place 1 gets "+ ", because it is
		// also shown with the item.
		if (World.GetCharacter().dragonChecker.money2_prizes.Length >= index)
			newItemH.m_Reward.text = (index == 1 ? "+ " : string.Empty) + World.GetCharacter().dragonChecker.money2_prizes[index - 1] + " [i:i_shroo]";

		// Only the first row shows the item_key texture.
		if (index == 1)
		{
			newItemH.m_Item.maxHeight = 40;
			newItemH.m_Item.useMaxHeight = true;
			newItemH.m_Item.m_UseAutoPixelPerfect = true;
			newItemH.m_Item.TextureName = item_key;
			UIButtonsGroup group = newItemH.m_Item.transform.parent.GetComponent<UIButtonsGroup>();
			if (group != null) group.Reposition(true);
		}
		else
		{
			TransformTools.SetActiveRecursively(newItemH.m_Item.gameObject, false);
		}
	}

	private void UpdateSlots()
	{
		int cout = 0;
		// The template is switched on while cloning so that the copies start active, then switched
		// off again. Rows are numbered in the order EntriesById enumerates them.
		TransformTools.SetActiveRecursively(m_Template.gameObject, true);
		m_Template.GetComponentInChildren<UIButtonsGroup>().Reposition(true);
		foreach (KeyValuePair<int, DamageEntry> pair in dragonDataOFF.EntriesById)
		{
			AddItem(pair.Value, ++cout);
		}
		TransformTools.SetActiveRecursively(m_Template.gameObject, false);
		m_Table.Reposition(true);
		m_Userdata.Reposition(true);
		m_Header.Reposition(true);
	}
}
