/*
 * Dialog for sending an item as a gift, with an optional message and a private flag. The Init that
 * takes a GiftBoxHandler routes the purchase through GiftBoxHandler.Buy. The Init that takes a
 * Transform and a callback sends SendGiftPacket itself and passes the reply to that callback.
 */
using UnityEngine;
using System;

public class GiftBuyHandler : MonoBehaviour {

	[SerializeField]
	private UITexture m_Texture;
	[SerializeField]
	private UILabel m__Name;
	[SerializeField]
	private UILabel m_Description;
	[SerializeField]
	private UILabel m_Cost;
	[SerializeField]
	private UIInput m_Input;
		
	[SerializeField]
	private UICheckbox m_CheckBoxPrivate;
	
	private string m_UserId = "";
	private Item m_Item;
	private GiftBoxHandler main;
	private Transform _root;
	private EventHandler _callbackDelegate;
	private int budget;

	internal void Init(Item item, string to_user_id, GiftBoxHandler main)
	{
		m_Input.SetDefaultText( Locale.GetText(Param.set_something_gift_messege) );
		this.main = main;
		m_Item = item;
		m_UserId = to_user_id;
		m_Texture.TextureName = item.displayName;
		SkillLevelInfo info = item.BuildTooltipDefault(true, false, false);
		
		m_Description.text = info.description;
		m_Cost.text = info.cost;
		m__Name.text = info.name;
		
	}
	
	internal void Init(Item item, string to_user_id, Transform main, EventHandler _callbackDelegate)
	{
		m_Input.SetDefaultText( Locale.GetText(Param.set_something_gift_messege) );
		this._root = main;
		this._callbackDelegate = _callbackDelegate;
		m_Item = item;
		m_UserId = to_user_id;
		m_Texture.TextureName = item.displayName;
		SkillLevelInfo info = item.BuildTooltipDefault(true, false, false);
		
		m_Description.text = info.description;
		m_Cost.text = info.cost;
		m__Name.text = info.name;
		
	}
	
	/// <summary>
	/// Any button closes the dialog; only Gifts buys first.
	/// </summary>
	void OnClickDlgBtn( EButton bt )
	{
		if( bt == EButton.Gifts )
			Buy();
		
		Destroy( gameObject );
	}
	
	/// <summary>
	/// A message equal to the placeholder text, ignoring case and surrounding spaces, is sent as
	/// empty.
	/// </summary>
	private void Buy()
	{
		string message = m_Input.text.ToLower().Trim() == Locale.GetText(Param.set_something_gift_messege).ToLower().Trim()?"":m_Input.text;
		bool _private = m_CheckBoxPrivate.isChecked;
		if (main == null)
		{
			budget = m_Item.prices[1];
			ServerHandler.QueuePacket((Packet)new SendGiftPacket(m_UserId, m_Item.key, _private, message), new EventHandler(sendBudget));
		}
		else 
			main.Buy(m_UserId, m_Item, _private, message);
	}
	
	/// <summary>
	/// Reached only when main is null. A true bool sender is reported to analytics with the second
	/// price entry, and the callback receives every reply.
	/// </summary>
	void sendBudget(object sender, EventArgs e)
	{
		if (sender != null && sender is bool && (bool)sender)
		{
			GoogleAnalytics.instance.TrackEvent("Shrooms", "Pay", "SendGift", budget );
		}
		_callbackDelegate(sender, e);
	}
	
	void Start()
	{
	}
	
	void Update()
	{
	}
		
	/// <summary>
	/// Return buys but leaves the dialog open; Backspace closes it without buying.
	/// </summary>
	void OnGlobalKeyClick( KeyCode key )
	{
		if( key == KeyCode.Return )
		{
			Buy();
		}

		if( key == KeyCode.Backspace )
			Destroy( gameObject );
	}
}
