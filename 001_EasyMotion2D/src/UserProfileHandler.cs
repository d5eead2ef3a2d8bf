/*
 * Shows a player's profile: name, level, race, head texture, equipped items in slot handlers,
 * booster icons and online status. The player arrives directly through SetPlayer or ShowProfile,
 * or from a server reply after RequestProfile. Every path ends in AssignData, which fills the view
 * and rebuilds the boosters. While the component lives, inventory events also rebuild the
 * boosters. The button handlers open chat, friend or arena flows for the shown player, or close
 * the window.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UserProfileHandler : MonoBehaviour
{
	public SkillHandler skillHandler;
	
	public UILabel playerName;
	public UILabel playerLevel;
	public UILabel playerRace;
	public UITexture playerHead;
	public UISprite playerAvaBg;
	
	private CharacterInfo player;
	
	public Transform itemInfoBaloon;
	
	public OnlineFrameHandler m_OnlineFrameHandler;
	
	public Transform btnAttack;
	public Transform btnSend;
	public Transform btnBack;
	public Transform btnFriends;


	public UIGrid boostsGrid;

    [SerializeField] public Transform m_GiftBox;


    

	void Start ()
	{
		// OnDestroy removes the same pair of handlers.
		Inventory.AddMagicAdded (new EventHandler (OnServerResponse));
		Inventory.AddItemsUpdated (new EventHandler (OnServerResponse));
		TransformTools.SetActiveRecursively(itemInfoBaloon.gameObject, false);
		if(LockSendMessage)
			Destroy(btnSend.gameObject);			
		
		btnBack.parent.GetComponent<UIButtonsGroup>().repositionNow = true;
	}
	
	internal void SetPlayer(CharacterInfo _player)
	{
		this.player = _player;
		AssignData ();
	}
	
	void OnServerResponse(System.Object sender, System.EventArgs e)
	{
		// Unity's overloaded comparison is true once this component is destroyed, so late
		// callbacks are ignored.
		if (this == null)
			return;
		
		CleanBoosters();
	}
	
	void OnDestroy()
	{
		Inventory.RemoveMagicAdded(new EventHandler (OnServerResponse));
		Inventory.RemoveItemsUpdated(new EventHandler (OnServerResponse));
	}

	/// <summary>
	/// Buttons whose flag is false are destroyed before the group repositions. Skill labels are
	/// cleared with null, then AssignData fills them for the player.
	/// </summary>
	internal void ShowProfile(CharacterInfo _player, bool _attackBtn, bool _messageBtn, bool _friendsBtn)
	{
		if(!_attackBtn)
			Destroy(btnAttack.gameObject);
		if(!_messageBtn)
			Destroy(btnSend.gameObject);
		if(!_friendsBtn)
			Destroy(btnFriends.gameObject);		
		
		btnBack.parent.GetComponent<UIButtonsGroup>().repositionNow = true;
		
		if(skillHandler != null)
		skillHandler.UpdateSkillLabels(null);
		
		this.player = _player;
		AssignData ();
	}

	internal void RequestProfile(int id, bool _attackBtn, bool _messageBtn, bool _friendsBtn)
	{
		if(!_attackBtn)
			Destroy(btnAttack.gameObject);
		if(!_messageBtn)
			Destroy(btnSend.gameObject);
		if(!_friendsBtn)
			Destroy(btnFriends.gameObject);		
		
		btnBack.parent.GetComponent<UIButtonsGroup>().repositionNow = true;
		
		if(skillHandler != null )
		skillHandler.UpdateSkillLabels(null);
		
		// The id is sent as a string, and the reply is handled later by OnPlayerInfoResponse.
		Packet request = new PlayerInfoPacket((object)id.ToString(), true);
		ServerHandler.QueuePacket (request, new EventHandler(this.OnPlayerInfoResponse));
	}

	private void OnPlayerInfoResponse(System.Object sender, System.EventArgs e)
	{
		if (this == null || sender == null)
			return;
			
		// The reply is read from sender as nested dictionaries: vars, then player, then user and
		// user_items. A reply without player leaves the view unchanged.
		Dictionary<string, object> r = (Dictionary<string, object>)((Dictionary<string, object>)sender)["vars"];
		if (r.ContainsKey("player"))
		{
			r = (Dictionary<string, object>)r["player"];
				
			// A fresh opponent-side character gets its own bag and receives the user table and
			// items before AssignData runs.
			player = new CharacterInfo(EPoliticalSide.opponent);
            player.CreateBag();
			
			Dictionary<string, object> r0 = r;
			Dictionary<string, object> rUser = new Dictionary<string, object>();
			if(r0!=null)
			{
				if (r0.ContainsKey("user"))
				{
					rUser = (Dictionary<string, object>)r0["user"];
					player.ApplyTable(rUser, false);
				}
				if (r0.ContainsKey("user_items"))
				{
					player.ApplyItemsFromServer(r0);
				}
			}
			
			
				
			AssignData ();
		}
	}
	
	private void AssignData ()
	{
		if (skillHandler != null)
			skillHandler.UpdateSkillLabels(player);
			
		playerName.text = player.GetLocale();
		playerLevel.text = Locale.GetText(624)+" "+player.GetLevel();
		
		playerRace.text = World.GetRaceName(player.CurrRace);
		playerHead.TextureName = player.GetAppearanceName();
	
		playerAvaBg.color = ColorManager.GetRaceColor(player.CurrRace);
		
        UserProfileItem[] itemHandlers = transform.GetComponentsInChildren<UserProfileItem>();


		List<Item> items = player.GetEquippedItems();
		foreach (Item item in items)
		{
			if (item == null)
				continue;
			
			// Each equipped item goes to the first slot whose itemType equals its placeHolder as
			// an integer. An item with no matching slot is not shown.
			for (int i = 0; i < itemHandlers.Length; i++)
			{
				if ((int)itemHandlers[i].itemType == (int)item.placeHolder)
				{				
					itemHandlers[i].itemInfoBaloon = itemInfoBaloon;
					itemHandlers[i].SetItem(item);
					break;
				}
			}
		}
		
		CleanBoosters();
		
		if (m_GiftBox != null)
			m_GiftBox.SendMessage("SetPlayer", player);

		m_OnlineFrameHandler.SetStatus(player.isOnlineFlag);
	}
	
	
	/// <summary>
	/// Destroys children from last to first with DestroyImmediate, so they are gone before new
	/// icons are added and the grid repositions.
	/// </summary>
	private void ClearBoosters()
	{
		int items = boostsGrid.transform.childCount;
		for(int i = items-1; i>=0; --i)
		{
			DestroyImmediate(boostsGrid.transform.GetChild(i).gameObject);
		}
	}
	
	/// <summary>
	/// Rebuilds the booster icons, one per booster in the player's bag. Each icon gets a sprite, a
	/// PopUpBoostHandler holding the item, drag support and a 28 by 28 collider. Names are
	/// zero-padded to three digits, e.g. index 7 gives 007_Spr.
	/// </summary>
	private void CleanBoosters()
	{
		if ( boostsGrid == null )
			return;
		
		ClearBoosters();
		
		List<Item> items = player.GetItemBag().GetBoosters();
		
		int it = 0;
		foreach(var m_item in items){

			GameObject icon = new GameObject(it.ToString().PadLeft(3,'0')+"_Spr");

			icon.transform.parent = boostsGrid.transform;
            icon.transform.localScale = Vector3.one;
            icon.transform.localPosition = Vector3.zero;
			UISprite sprite = NGUITools.AddWidget<UISprite>(icon);
			sprite.depth = 1;
			sprite.atlas = World.GetIconAtlas();
			sprite.spriteName = "i_"+m_item.displayName;
			
			sprite.gameObject.name = it.ToString().PadLeft(3,'0')+"Spr";
			sprite.MakePixelPerfect();
			
			PopUpBoostHandler script = icon.AddComponent<PopUpBoostHandler>();
			script.item = m_item;
				
			icon.AddComponent<UIDragPanelContents>();
			
			BoxCollider c = NGUITools.AddWidgetCollider(icon);
			c.isTrigger = false;
			c.size = new Vector3(28,28,-1);
			c.center = new Vector3(0,0,-2);
			it++;
		}
		boostsGrid.repositionNow = true;
		boostsGrid.Reposition(true);
	}

	void OnAttackClick()
	{
		// If the fight timer cannot start, the profile just closes. With less than one unit of
		// money one, a dialog is shown instead.
		if(!World.Instance.TimerService.CanStartTimerSaving(ETimer.fight_timer, false)) {
			Destroy(this.gameObject);
			return;
		}
		
		if(World.GetCharacter().GetMoneyOne() < 1)
		{
			DialogManager.ShowDialogWindowNGUI(21);
			return;
		}
		
		// The arena is told to search for this player by name. The current screen's state, if any,
		// is passed along with the screen switch.
		ArenaHandler.AutoSearchByName = true;
		ArenaHandler.AutoSearchName = player.GetLocale();
	
		ScreenBase currScreen = World.GetCurrentScreenBase();
		System.Object save = null;
		if(currScreen!=null) save = currScreen.GetState();
		World.ShowScreenWithTag(EScreenID.arena,new ScreenSaveData(), save);
		Destroy(this.gameObject);
	}
	
	void OnFriendsClick()
	{
		var window = World.LoadGuiObjectWithSnap("GUIAddFriends",PanelNames.bmy(),true,true);
		if(window==null) return;
		var script = window.GetComponent<NewFriendHandler>();
		if(script == null) return;
		
		script.Init(player.m_UserID_int, player.GetLocale());
	}
	
	/// <summary>
	/// When set before Start, the send button is destroyed at startup.
	/// </summary>
	public bool LockSendMessage;
	
	void OnSendClick()
	{		
		var window = World.LoadGuiObjectWithSnap("GUIInterface/GUIChatMessage",PanelNames.bmr(),true,true);
		if(window==null) return;
		
		var script = window.GetComponent<GUIChatMessageHandler>();
		if(script == null) return;
		
		script.Init(player.m_UserID_int, player.GetLocale(),true);			
		script.RepositionButtons();
		script.lockPlayerInfo = true;
	}
	
	void OnBackClick()
	{	
		Destroy (this.gameObject);
	}
}
