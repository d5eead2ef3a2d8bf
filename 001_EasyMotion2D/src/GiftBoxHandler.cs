/*
 * Shows one character's gift slot: the frame sprite reflects the gift's quality and the texture
 * shows its display name. A click sets tempon and requests that character's gifts. The response is
 * written into the item bag, and because tempon was set, onGetGifts opens the gifts panel for
 * either the local player or another user. For the local player the box also listens to the item
 * bag's onSetGift and refetches. Buy and UseGift queue server packets whose replies refresh the
 * box the same way. Server callbacks first check this == null, since Unity reports a destroyed
 * component as null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GiftBoxHandler : MonoBehaviour {
	
	public UISprite boxTexture;
	public UITexture giftTexture;
	
	private CharacterInfo curr_char;
	public bool enableClick = true;
	
	private GameObject giftHUD = null;
	private BoxCollider collider_ = null;
	private bool tempon = false;
	private int budget;
	
	public static event GiftBoxHandler.EventClickGiftBox m_Event;
	public delegate bool EventClickGiftBox();
	
	/// <summary>
	/// On Halloween the whole box is deactivated. When clicks are off, the collider is made a
	/// trigger, the same state onClick sets while a request is pending.
	/// </summary>
	void Start () {
		collider_ = gameObject.GetComponent<BoxCollider>();
		if (World.GetCharacter().IsHalloween())
		{
			TransformTools.SetActiveRecursively( gameObject, false );
			return;
		}
		else {
			if (!enableClick && collider_ != null)
				collider_.isTrigger = true;
		}
	}
	
	/// <summary>
	/// Ensures the onSetGift subscription is added only once, since each gift response calls
	/// SetPlayer again.
	/// </summary>
	private bool tempPlayer = false;
	internal void SetPlayer(CharacterInfo ch)
	{
		curr_char = ch;
		Redraw();
		if (curr_char.m_UserID==World.GetCharacter().m_UserID && !tempPlayer)
		{
			World.GetCharacter().GetItemBag().onSetGift(new System.EventHandler(onGetCharacterInfo));
			tempPlayer = true;
		}
	}
	
	internal void ClickBox()
	{
		onClick();
	}
	
	/// <summary>
	/// With no gift, the frame and texture are reset and the material's texture is dropped.
	/// Otherwise the frame is chosen by quality: Blue gives one sprite and any other rating gives
	/// the other.
	/// </summary>
	private void Redraw()
	{
		Item item = curr_char.GetItemBag().GetGift();
		if (item == null)
		{
			boxTexture.spriteName = "frame_n_gift";
			giftTexture.TextureName = "";
			if (giftTexture.material!=null)
			{
				giftTexture.material.mainTexture = null;
				giftTexture.material = null;
			}
		}
		else {
			boxTexture.spriteName = (item.GetItemType() == QualityRating.Blue) ? "frame_b_gift" : "frame_g_gift";
			giftTexture.TextureName = item.displayName;
		}
	}
	
	/// <summary>
	/// Does nothing when World.CanAfford fails. budget keeps the second entry of the item's prices
	/// so that onSendGift can report it to analytics.
	/// </summary>
	internal void Buy(string m_UserId, Item m_Item, bool _private, string msg)
	{
		if (World.CanAfford(m_Item, InboxMessageKind.ib_notice.ToString()))
		{
			budget = m_Item.prices[1];
			ServerHandler.QueuePacket((Packet) new SendGiftPacket(m_UserId, m_Item.key, _private, msg), new EventHandler(onSendGift));
		}	
	}
	
	/// <summary>
	/// A true bool sender reports the payment to GoogleAnalytics. A null sender refetches gifts
	/// only when the bag holds none.
	/// </summary>
	private void onSendGift(object sender, EventArgs e)
	{
		if (this == null)
			return;
		
		if (sender != null)
		{
			if (sender is bool && (bool)sender)
				GoogleAnalytics.instance.TrackEvent("Shrooms", "Pay", "SendGift", budget );
		}
		else if (curr_char.GetItemBag().GetGifts().Count == 0)
			sendGetGifts();
	}
	
	/// <summary>
	/// An m_Event subscriber returning true consumes the click. The collider stays a trigger until
	/// onGetGifts runs.
	/// </summary>
	private void onClick()
	{
		if (m_Event != null && m_Event())
			return;
		if (curr_char == null)
			return;
		tempon = true;
		collider_.isTrigger = true;
		sendGetGifts();   
	}
	
	/// <summary>
	/// The reply's gift list is read from vars.gifts and stays null when either key is missing;
	/// UpdateGifts is called with it either way. tempon is consumed here, so only a click-started
	/// fetch passes onGetGifts and opens the panel. When this box shows the local player, their own
	/// bag gets the same data.
	/// </summary>
	private void sendGetGifts()
	{
		GiftsPacket giftsShopPacket = new GiftsPacket(true, new string[]{curr_char.m_UserID});
		
		ServerHandler.QueuePacket((Packet)giftsShopPacket, new EventHandler(delegate(object sender,EventArgs e)
		                                                                            {
			if (this == null || sender == null)
				return ;
			
			EventHandler action = null;
			if (tempon)
				action = new EventHandler(onGetGifts);
			tempon = false;
			Dictionary<string,object> dict = (Dictionary<string,object>) sender;
			ArrayList giftsData = null;
			if (dict.ContainsKey("vars"))
			{
				Dictionary<string,object> vars = (Dictionary<string,object>) dict["vars"];
				if (vars.ContainsKey("gifts"))
					giftsData = (ArrayList) vars["gifts"];
			}
			curr_char.GetItemBag().UpdateGifts(giftsData, action);
			if (curr_char.m_UserID == World.GetCharacter().m_UserID)
			{
				World.GetCharacter().GetItemBag().UpdateGifts(giftsData, null);
			}
			SetPlayer(curr_char);
		}));
	}
	
	/// <summary>
	/// The local player gets GUIGiftMainUser, snapped into the gifts panel, and anyone else gets
	/// GUIGiftUser. Both are given onBuyGift as their result handler.
	/// </summary>
	private void onGetGifts(object sender,EventArgs e)
	{
		if (this == null || collider_ == null)
			return;
		
		collider_.isTrigger = false;
		
		if (curr_char.m_UserID == World.GetCharacter().m_UserID)
		{
			giftHUD = World.LoadGuiObjectWithSnap(
				"GUIInterface/GUIGiftMainUser",
				PanelNames.GiftsPanel(), true, true 
				);
			
			GiftsMainUserHandler handler_ = giftHUD.GetComponent<GiftsMainUserHandler>();
			
			if( handler_ != null )
				handler_.Init(curr_char, new ButtonResultHandler(onBuyGift) , this);	
		}
		else
		{
			giftHUD = World.LoadGuiObject(    "GUIGiftUser", PanelNames.GiftsPanel(), true  );
			GiftsUserHandler handler_ = giftHUD.GetComponent<GiftsUserHandler>();
			if ( handler_ != null)
				handler_.Init( curr_char, new ButtonResultHandler(onBuyGift), this );	
		}
	}
	
	/// <summary>
	/// Only a true result triggers the refetch. Redraw runs at once with the current bag, and
	/// SetPlayer redraws again when the reply arrives.
	/// </summary>
	private void onGetCharacterInfo(object sender, EventArgs e)
	{
		if (sender != null)
		{
			bool result = (bool)sender;
			if (result)
			{
				
				ServerHandler.QueuePacket((Packet)new GiftsPacket(true, new string[]{World.GetCharacter().m_UserID}), new EventHandler(delegate(object msg,EventArgs eventargs)
				                                                                                                                                   {
					if (this == null || msg == null)
						return ;
					
					EventHandler action = null;
					if (tempon)
						action = new EventHandler(onGetGifts);
					tempon = false;
					Dictionary<string,object> dict = (Dictionary<string,object>) msg;
					ArrayList giftsData = null;
					if (dict.ContainsKey("vars"))
					{
						Dictionary<string,object> vars = (Dictionary<string,object>) dict["vars"];
						if (vars.ContainsKey("gifts"))
							giftsData = (ArrayList) vars["gifts"];
					}
					curr_char.GetItemBag().UpdateGifts(giftsData, action);
					if (curr_char.m_UserID == World.GetCharacter().m_UserID)
					{
						World.GetCharacter().GetItemBag().UpdateGifts(giftsData, null);
					}
					
					
					SetPlayer(curr_char);
				}));
				
				Redraw();
			}
		}
	}
	
	/// <summary>
	/// removeOnSetGift is given a new delegate for the same method and instance, which compares
	/// equal to the one SetPlayer added.
	/// </summary>
	void OnDestroy()
	{
		if (World.GetCharacter()!=null)
			if (curr_char != null)
				if (curr_char.m_UserID == World.GetCharacter().m_UserID)
					World.GetCharacter().GetItemBag().removeOnSetGift(new EventHandler(onGetCharacterInfo));
		
		if (giftHUD != null)
			GameObject.Destroy(giftHUD);
	}
	
	/// <summary>
	/// Always returns true; only an Item sender is used as a gift.
	/// </summary>
	private bool onBuyGift(System.Object sender, EButton bt)
	{
		if (sender != null && sender is Item)
		{
			UseGift((Item)sender);
		}
		return true;
	}
	
	internal void SetGift(string texturename)
	{
		giftTexture.TextureName = texturename;
	}
	
	internal void UseGift(Item curr_favorite)
	{
		
		var items = new List<Item>();
		items.Add(curr_favorite);
		
		Packet packet = new UseItemsPacket(items);
		ServerHandler.QueuePacket(packet, new EventHandler(OnItemsUseDone));
	}
	
	/// <summary>
	/// Refetches the local player's gifts only when sender is null, then handles the reply the same
	/// way sendGetGifts does.
	/// </summary>
	private void OnItemsUseDone(object sender, EventArgs e)
	{
		if (this == null)
			return;
		if (sender == null)
		{
			ServerHandler.QueuePacket((Packet)new GiftsPacket(true, new string[]{World.GetCharacter().m_UserID}), new EventHandler(delegate(object msg,EventArgs eventargs)
			                                                                                                                                   {
				if (this == null || msg == null)
					return ;
				
				EventHandler action = null;
				if (tempon)
					action = new EventHandler(onGetGifts);
				tempon = false;
				Dictionary<string,object> dict = (Dictionary<string,object>) msg;
				ArrayList giftsData = null;
				if (dict.ContainsKey("vars"))
				{
					Dictionary<string,object> vars = (Dictionary<string,object>) dict["vars"];
					if (vars.ContainsKey("gifts"))
						giftsData = (ArrayList) vars["gifts"];
				}
				curr_char.GetItemBag().UpdateGifts(giftsData, action);
				if (curr_char.m_UserID == World.GetCharacter().m_UserID)
				{
					World.GetCharacter().GetItemBag().UpdateGifts(giftsData, null);
				}
				
				
				SetPlayer(curr_char);
			}));
		}
	}
	
}
