/*
 * Drives one recipe-book purchase entry for the alchemy cauldron. InitBook shows the price or
 * greys the entry out. OnBuyClick checks owned recipes and cash before a yes/no dialog whose Yes
 * queues RecipeBookPacket for Index. OnBuy then notifies alchemyCauldron, shows the outcome and
 * withdraws shrooms. The price is cached in _cachedPrice so OnEnable can redraw the label and
 * OnBuyClick can compare it with the character's cash.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MagicBookHandler : MonoBehaviour
{
	public int Index;
	public Transform button;
	public UILabel bookName;
	public UILabel bookPrice;
	public UIButton btn;
	public bool  isEnable = true;
	private int _cachedPrice = 0;
	internal GUIAlchemyCauldHandler alchemyCauldron;

	public void InitBook(int cost)
	{
		if (!isEnable)
		{
			bookName.color = new Color32(40, 40, 40, 255);
			bookPrice.text = string.Empty;
			if (btn != null)
				btn.isEnabled = false;
			return;
		}

		// A cost of 0 or less keeps the previous _cachedPrice and label.
		if (cost > 0)
		{
			_cachedPrice = cost;
			bookPrice.text = Locale.GetText(1245) + " [dc00c2]" + cost + "[-] [i:i_shroo]";
		}
	}

	void OnEnable()				//	чтоб инитилось после выхода на страницу
	{
		// While _cachedPrice is still 0, this call leaves the price label unchanged.
		InitBook(_cachedPrice);
	}

	void OnBuyClick()
	{
		// The check for owned recipes comes first, so a player who already has every recipe sees
		// the notice even with enough cash.
		if (alchemyCauldron.HasAllRecepts())
		{
			WrapWndParams Wnd = new WrapWndParams(1673);
			Wnd.Buttons = new ArrayList(){EButton.Ok};
			Wnd.Caption = Locale.GetText(1674);
			Wnd.text = (Locale.GetText(1673).Replace("&item", bookName.text));
			Wnd.NoticeId = "ib_confirm";
			Wnd.sound = EDialogSound.ui_message;
			DialogManager.ShowDialogWindowNGUI(Wnd);
			return;
		}
		else if (_cachedPrice > 0 && World.GetCharacter().GetCash() < _cachedPrice)
		{
			WrapWndParams Wnd = new WrapWndParams(1638);
			Wnd.Buttons = new ArrayList(){EButton.Back};
			Wnd.Caption = Locale.GetText(699);
			Wnd.text = (Locale.GetText(1638).Replace("&item", bookName.text));
			Wnd.NoticeId = "ib_no_shr";
			Wnd.sound = EDialogSound.ui_negative;
			DialogManager.ShowDialogWindowNGUI(Wnd);
			return;
		}

		
		WrapWndParams Wp = new WrapWndParams(878);
		Wp.Buttons = new ArrayList(){EButton.Yes, EButton.No};
		Wp.Caption = Locale.GetText(688);
		Wp.text = (Locale.GetText(878) + " [FEA388]" + bookName.text + "[-]");
		Wp.NoticeId = "ib_confirm";
		Wp.sound = EDialogSound.ui_message;
		Wp.Style = BuyBookClick;
		DialogManager.ShowDialogWindowNGUI(Wp);
	}

	bool BuyBookClick(System.Object sender, EButton bt)
	{
		if (bt == EButton.Yes) 
		{
			Packet p = new RecipeBookPacket(Index);
			ServerHandler.QueuePacket(p, OnBuy);
		}
		// Returns true for every button; only Yes queues the purchase.
		return true;
	}

	void OnBuy (object sender, System.EventArgs e)
	{
		// Unity's overloaded == makes this true once the component has been destroyed while the
		// request was pending.
		if (this == null || sender == null)
			return;
		
		// A ServerResponse is an error reply: nothing is shown or withdrawn.
		if (sender.GetType() == typeof(ServerResponse))
			return;

		if (alchemyCauldron != null)
			alchemyCauldron.OnBuyMagicBook(sender);

		// Index values other than 1 to 3 stop after the cauldron callback, with no dialog or
		// withdrawal.
		switch(Index)
		{
		case 1:
			GoogleAnalytics.instance.TrackEvent("Shrooms", "Pay", "AlchemyByMagicBook1", _cachedPrice);
			DialogManager.ShowDialogWindowNGUI(203);
			World.GetCharacter().withdrawShroom(Index);
			break;
		case 2:
			GoogleAnalytics.instance.TrackEvent("Shrooms", "Pay", "AlchemyByMagicBook2", _cachedPrice);
			string row = string.Empty;
			string Out = string.Empty;
			
			if (sender != null)
			{
				ArrayList tbl_Recipe = (ArrayList)sender;
				foreach (Dictionary<string, object> _val_recipe in tbl_Recipe)
				{
					if (!_val_recipe.ContainsKey("recipe"))
						continue;
					Dictionary<string, object> _val = (Dictionary<string, object>)_val_recipe["recipe"] ;
					
					// Recipes with id below 3 are left out of the listing.
					if (((int)_val["id"]) < 3)
					{ 
						row = string.Empty;
						continue;
					}
					
					string _ingredients = string.Empty;
					
					if (_val.ContainsKey("ingredients"))
						_ingredients = _val["ingredients"].ToString();
					
					string[] ingr = _ingredients.Trim().Split(' ');
					if (ingr.Length == 0) continue;
					
					string _ingrKey0 = ingr.Length > 0 ? ingr[0] : string.Empty;
					string _ingrKey1 = ingr.Length > 1 ? ingr[1] : string.Empty;
					string _ingrKey2 = ingr.Length > 2 ? ingr[2] : string.Empty;
					string _ingrKey3 = ingr.Length > 3 ? ingr[3] : string.Empty;
					string _resultKey = string.Empty;
					
					if (_val.ContainsKey("result_key"))
						_resultKey = _val["result_key"].ToString();

					// With ingredients "a b" and result r, row becomes "\n\n"+ico(a), then " +
					// "+ico(b), then " = "+ico(r). Row is cleared after each recipe, so every
					// recipe starts on a new paragraph.
					row += (_ingrKey0 == string.Empty ? string.Empty : (row == string.Empty ? "\n\n" : " + ") + InfoBoardTools.GetIngredientsIcoByKey(_ingrKey0));
					row += (_ingrKey1 == string.Empty ? string.Empty : (row == string.Empty ? "\n\n" : " + ") + InfoBoardTools.GetIngredientsIcoByKey(_ingrKey1));
					row += (_ingrKey2 == string.Empty ? string.Empty : (row == string.Empty ? "\n\n" : " + ") + InfoBoardTools.GetIngredientsIcoByKey(_ingrKey2));
					row += (_ingrKey3 == string.Empty ? string.Empty : (row == string.Empty ? "\n\n" : " + ") + InfoBoardTools.GetIngredientsIcoByKey(_ingrKey3));
					row += " = " + InfoBoardTools.GetIngredientsIcoByKey(_resultKey);
					Out += row;
					row = string.Empty;
				}
			}
			WrapWndParams Wnd = new WrapWndParams(1653);
			Wnd.Caption = ( Locale.GetText(1655) );
			Wnd.sound = EDialogSound.ui_positive;
			Wnd.text = ( Locale.GetText(1653) + Out );
			Wnd.NoticeId = "ib_cauldron";
			Wnd.Buttons = new ArrayList(){EButton.Ok};
			DialogManager.ShowDialogWindowNGUI(Wnd);
			World.GetCharacter().withdrawShroom(Index);
			break;
		case 3:
			GoogleAnalytics.instance.TrackEvent("Shrooms", "Pay", "AlchemyByMagicBook3", _cachedPrice);
			DialogManager.ShowDialogWindowNGUI(205);
			World.GetCharacter().withdrawShroom(Index);
			break;
		}
	}
}
