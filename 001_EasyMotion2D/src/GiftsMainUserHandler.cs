/*
 * Panel listing the local player's received gifts, each row cloned from item_template into m_Table
 * with a radio checkbox for choosing the favorite. Init fills the header from a character,
 * forwards that character to the gift box, and builds the rows. It also subscribes to the item
 * bag's onSetGift so the list redraws on change. Start records the checked row, and on close
 * m_Event receives the favorite, only if the choice changed, together with the pressed button.
 * giftsIsActive is true from Start until OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GiftsMainUserHandler : MonoBehaviour {
	
	[SerializeField]
	private UITable m_Table;
	[SerializeField]
	private UILabel m_LabelEmpty;
	
	[SerializeField] private Transform item_template;
	
	[SerializeField] 
	private UISlicedSprite m_AvaBG;
	
	[SerializeField]
	private UITexture m_Head;
	
	[SerializeField]
	private Transform m_RootCheckBox;
	
	[SerializeField]
	private Transform m_GiftBox;
	
	[SerializeField]
	private UILabel m_LabelName;
	
	[SerializeField]
	private UILabel m_LabelLevel;
	
	[SerializeField]
	private UILabel m_Labelrace;
	
	private ButtonResultHandler m_Event;
		
	private GameObject m_GiftBuy;
	internal static Vector3 slotSize = new Vector3(50f,50f,1);
	
	private CharacterInfo m_curr_char;
	
	private Item curr_favorite;
	private Item temp_curr_favorite;
	private GiftBoxHandler giftBox;
	
	public static bool giftsIsActive = false;
	
	/// <summary>
	/// When Init is called right after loading, as GiftBoxHandler does, the rows already exist
	/// here. Both fields start equal so that an unchanged choice can be detected on close.
	/// </summary>
	void Start () {
		giftsIsActive = true;
		if (World.GetCharacter().IsHalloween())
			gameObject.GetComponent<UIDisableObject>().SendMessage("DisableElements", true);
		UIRadioButtonRoot buttonRoot = m_RootCheckBox.GetComponent<UIRadioButtonRoot>();
		UICheckBoxRadioBtn check = buttonRoot.GetChecked();
		if (check != null)
		{
			temp_curr_favorite = curr_favorite = (Item) check.Tag;
		}	
	}
	
	void Update () {
	
	}
	
	/// <summary>
	/// Shows the newly chosen gift in the gift box through SetGift.
	/// </summary>
	void OnFavoriteClick(UICheckBoxRadioBtn check)
	{
		if (check != null && check.Tag != null)
		{
			curr_favorite = (Item)check.Tag;
			string texturename = curr_favorite.displayName;
			m_GiftBox.SendMessage("SetGift", texturename);			
		}
	}
	
	/// <summary>
	/// Row names are the index zero-padded to three digits, so 3 becomes 003Item and 10 becomes
	/// 010Item, and names compare in list order. The row's checkbox starts checked when the item's
	/// primary holder is hero. The item is stored on both the checkbox and the button parameter.
	/// </summary>
	private void AddItem( Item it , int index )
	{
		GameObject item =  (GameObject)GameObject.Instantiate(item_template.gameObject) ;
		TransformTools.SetActiveRecursively(item, true);
		item.name = index.ToString().PadLeft(3, '0')+"Item";
		
		item.transform.parent = m_Table.transform;
		item.transform.localScale = Vector3.one;
		item.transform.localPosition = item_template.transform.localPosition;
		
		UILabel labelTime = (UILabel) item.transform.FindChild("LabelTime").GetComponent<UILabel>();
		UILabel labelDesc = (UILabel) item.transform.FindChild("LabelDesc").GetComponent<UILabel>();
		UISprite texture = (UISprite) item.transform.FindChild("Texture").GetComponent<UISprite>();
		texture.AutoPixelPerfect = true;
		texture.MakePixelPerfect();
		

		UICheckBoxRadioBtn checkBoxFavorite = (UICheckBoxRadioBtn) item.transform.FindChild("CheckBoxFavorite").GetComponent<UICheckBoxRadioBtn>();
		checkBoxFavorite.isChecked = it.PrimaryHolders() == ItemHolders.hero;
		
		checkBoxFavorite.Tag = it;
		UIButtonMessageParam param = item.GetComponent<UIButtonMessageParam>();
		param.m_ObjectParametr = it;
		
		m_Table.Reposition(true);
		texture.spriteName = it.displayName;
		texture.MakePixelPerfect();
		SkillLevelInfo data = it.BuildTooltipDefault(false, false, false);

		string date = ChatHandler.ConvertChatDate( it.createdAt  );

		string desc = "[feb7b5]" + it.fromUser + "[-]  "+Locale.GetText(Param.gifty)+" " + data.name;

		
		labelTime.text = date;
		labelDesc.text = desc;
		
	}
	
	private void AddChild( Transform parent, Transform child )
	{
		child.parent = parent;
		child.localScale = Vector3.one;
		child.localPosition = parent.localPosition;
	}
	
	/// <summary>
	/// A null character is logged when debug logging is on, and the panel is left unfilled.
	/// </summary>
	internal void Init( CharacterInfo _char_info, ButtonResultHandler dlg_rez, GiftBoxHandler main )
	{
		if (_char_info==null)
		{
			if (World.UseDebugLog)
				Debug.Log("char_info == null");
			return;
		}
		
		World.GetCharacter().GetItemBag().onSetGift(new EventHandler(OnSetGift));
		
		this.giftBox = main;
		m_curr_char = _char_info;
		m_AvaBG.color = ColorManager.GetRaceColor( m_curr_char.CurrRace );
		m_Head.TextureName = m_curr_char.GetAppearanceName();
		m_LabelName.text = m_curr_char.GetLocale();
		m_LabelLevel.text = Locale.GetText(Param.level) + " [feb7b5] "+ (m_curr_char.GetLevel()) +" [-]";
		m_Labelrace.text = World.GetRaceName(m_curr_char.CurrRace);
		
		m_Event = dlg_rez;
		if (m_GiftBox!=null)
			m_GiftBox.SendMessage("SetPlayer", m_curr_char);
		
		m_RedrawListGifts();
	}
	
	private void OnSetGift(System.Object sender, EventArgs e)
	{
		m_RedrawListGifts();
	}
	
	/// <summary>
	/// Row indexes start at 3 because i is pre-incremented from 2. The empty label shows only when
	/// there are no gifts, and the template is hidden after the rows are cloned from it.
	/// </summary>
	private void m_RedrawListGifts()
	{
		int i = 2;
		List<Item> gift_list = m_curr_char.GetItemBag().GetGifts();
		destroyChildren();
		if (gift_list.Count>0)
		{
			TransformTools.SetActiveRecursively(m_LabelEmpty.gameObject, false);
			for (int j=0; j<gift_list.Count; j++)
				AddItem(gift_list[j], ++i);
		}
		else
		{
			destroyChildren();
			TransformTools.SetActiveRecursively(m_LabelEmpty.gameObject, true);
		}
		
		TransformTools.SetActiveRecursively(item_template.gameObject, false);
		m_Table.repositionNow = true;
		m_Table.Reposition(true);
	}
	
	/// <summary>
	/// Walks the children from last to first, skipping the template. Each child is unparented
	/// before Destroy, which Unity defers to the end of the frame, so the following Reposition no
	/// longer sees it.
	/// </summary>
	private void destroyChildren()
	{
		int count = m_Table.transform.childCount;
		List<Transform> deleted = new List<Transform>();
		for (int i=count-1; i>=0; i--)
		{
			Transform child = m_Table.transform.GetChild(i);
			if (child != null && item_template != child)
			{
				child.parent = null;
				GameObject.Destroy(child.gameObject);
				
			}
		}
	}
	
	/// <summary>
	/// Removes the OnSetGift subscription with an equal delegate built from the same method and
	/// instance.
	/// </summary>
	void OnDestroy()
	{
		giftsIsActive = false;
		if (World.GetCharacter()!=null)
			World.GetCharacter().GetItemBag().removeOnSetGift(new EventHandler(OnSetGift));
	}
	
	/// <summary>
	/// A null sender requests the current items; OnUserItems then resends the local player to the
	/// gift box.
	/// </summary>
	void OnItemsUseDone(object sender, EventArgs e)
	{
		if (this == null)
			return;
		if (sender == null) {
			ServerHandler.QueuePacket((Packet)new CurrentItemsPacket(), new EventHandler(OnUserItems));
		}
	}
	
	void OnUserItems(object sender, EventArgs e)
	{
		if (this == null)
			return;
		if (sender == null)
		{
			m_GiftBox.SendMessage("SetPlayer", World.GetCharacter());
		}
	}
	
	/// <summary>
	/// Gifts opens the gift shop on top. Every button then reports to m_Event and closes the panel.
	/// </summary>
	void OnClickDlgBtn( EButton btn )
	{
		
		if( btn == EButton.Gifts)
		{
			m_GiftBuy = World.LoadGuiObjectWithSnap(
				"GUIGiftShop", 
				PanelNames.GiftShopPanel(), true, true 
				);
			
			GiftsShopHandler handler_ = m_GiftBuy.GetComponent<GiftsShopHandler>();
			
			if( handler_ != null )
				handler_.Init( m_curr_char, Merchant.ItemsById, null, null , giftBox );	
		}

		if (m_Event!=null)
		{
			Item favorites = null;
			if (temp_curr_favorite!=curr_favorite)
				favorites = curr_favorite;
			m_Event(favorites, btn);
		}
		Destroy( gameObject );
	}
	
	/// <summary>
	/// Unlike the buttons, Return sends the current favorite even if it is unchanged, and it keeps
	/// the panel open.
	/// </summary>
	void OnGlobalKeyClick( KeyCode key )
	{
		if( key == KeyCode.Return && m_Event != null )
		{
			m_Event( curr_favorite, EButton.Yes );
		}
	}
	
	void OnGlobalBackClick()
	{

		if (m_Event != null)
		{
			Item favorites = null;
			if (temp_curr_favorite!=curr_favorite)
				favorites = curr_favorite;
			m_Event(favorites, EButton.Back);
		}
		Destroy(gameObject);
	}
	
	/// <summary>
	/// The format text has its line breaks removed, and &amp;time is replaced with the item's
	/// activeTillTime as a colored date.
	/// </summary>
	void OnClickGiftMessage(System.Object par)
	{
		Item item = (Item)par;
		string date = Utility.ConvertDate( item.activeTillTime );
		
		string temp = Locale.GetText(Param.sent_gift_format);
		string message = temp.Replace("\n", string.Empty).Replace("&time", "[feb7b5]"+date+"[-]");
		SkillLevelInfo data = item.BuildTooltip(false, false, false, EColor.black);

		World.ShowInfoDialog(item.message, data.name, message, item.displayName, data.description );
	}
	
}
