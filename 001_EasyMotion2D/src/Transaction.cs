/*
 * Carries a shop change to the server as a chain of requests in a fixed order: sell, take off, put
 * on, buy and use, buy. Each step queues one packet with the next step as its reply callback; when
 * its list is null or empty, it calls the next step at once with a null sender. A callback that
 * arrives with a non-null sender is passed to the error handler first, and the chain still goes
 * on. The static IsTransaction flag and the spinner stay on from Start until OnDone.
 */
using System.Collections.Generic;
using System;

// класс транзакции 
public class Transaction
{
	//  Купить + использовать
	List<string> itemsBuyAndUse = new List<string> ();
	// Купить
	List<string> itemsBuy = new List<string> ();
	// Снять
	List<string> itemsTakeOff = new List<string> ();
	// Одеть
	List<string> itemsTakeOn = new List<string> ();
	// Продать
	List<string> itemsSale = new List<string> ();

	EventHandler onEndTransaction;
	EventHandler onErrorTransaction;
	EventHandler onEndTransactionParam;
	

	/*
		1. продать
		2. снять
		3. одеть
		4. купить использовать
		5. купить
	*/
	
	internal Transaction (List<string> buy, List<string> sale, List<string> takeoff, List<string> takeon, List<string> buy_and_use, 
		EventHandler OnEndTransaction, EventHandler OnEndTransactionParam, EventHandler OnErrorTransaction)
	{
		// The parameters come in a different order from the steps they feed (buy, sale, takeoff,
		// takeon, buy_and_use), and the lists are kept by reference.
		this.onEndTransaction = OnEndTransaction;
		this.onErrorTransaction = OnErrorTransaction;
		this.onEndTransactionParam = OnEndTransactionParam;

		itemsBuyAndUse	= buy_and_use;

		itemsBuy		= buy;
		itemsTakeOff	= takeoff;
		itemsTakeOn		= takeon;
		itemsSale		= sale;

	}



	// флаг в обработке транзакции
	public static bool IsTransaction = false;

	// start process
	internal void Start()
	{
		// Shared by all instances, so it shows whether any transaction is running.
		IsTransaction = true;
        World.Instance.m_SpinnerHandler.ShowSpinner("TRANSACTION", true);
		SaleItems();
	}

	// 1. продать
	private void SaleItems()
	{
		if (itemsSale != null && itemsSale.Count > 0) {
			ServerHandler.QueuePacket(new ShopSalePacket(itemsSale), new EventHandler(TakeOffItems));
		} 
		else {
			TakeOffItems(null, null);
		}
	}

	// 2. снять
	private void TakeOffItems(object sender, EventArgs e)
	{
		// Direct calls from the previous step pass null, so only a server reply can reach the
		// error handler.
		if (sender != null && onErrorTransaction != null) onErrorTransaction(sender, e);

		if (itemsTakeOff != null && itemsTakeOff.Count > 0) {
			ServerHandler.QueuePacket(new ShopTakeOffPacket(itemsTakeOff), new EventHandler(TakeOnItems));
		} 
		else {
			TakeOnItems(null, null);
		}
	}
	
	// 3. одеть
	private void TakeOnItems(object sender, EventArgs e)
	{
		if (this == null) return;

		if (sender != null && onErrorTransaction != null)  onErrorTransaction(sender, e);

		if (itemsTakeOn != null && itemsTakeOn.Count > 0) {
			ServerHandler.QueuePacket(new UseItemsPacket(itemsTakeOn), new EventHandler(BuyAndUse));
		} 
		else {
			BuyAndUse(null, null);
		}
	}
	
	// 4. купить использовать
	private void BuyAndUse(object sender, EventArgs e)
	{
		if (this == null) return;

		if (sender != null && onErrorTransaction != null)  onErrorTransaction(sender, e);

		if (itemsBuyAndUse != null && itemsBuyAndUse.Count > 0) {
			ServerHandler.QueuePacket(new BuyAndUseItemPacket(itemsBuyAndUse), new EventHandler(Buy));
		} 
		else {
			Buy(null, null);
		}
	}
	
	// 5. купить
	private void Buy(object sender, EventArgs e)
	{
		if (this == null) return;
		
		if (sender != null && onErrorTransaction != null)  onErrorTransaction(sender, e);

		if (itemsBuy != null && itemsBuy.Count > 0) {
			ServerHandler.QueuePacket(new ShopBuyPacket(itemsBuy), new EventHandler(OnDone));
		} 
		else {
			OnDone(null, null);
		}
	}
	
	private void OnDone(object sender, EventArgs e)
	{
		if (this == null) return;

		if (sender != null && onErrorTransaction != null)  onErrorTransaction(sender, e);

		// The lists are dropped once the chain ends, before the end handler runs.
		itemsBuyAndUse = null;
		itemsBuy = null;
		itemsTakeOff = null;
		itemsTakeOn = null; 
		itemsSale = null;

		// onEndTransactionParam is handed to the end handler as its sender argument, with null
		// event args.
		if (onEndTransaction != null) onEndTransaction(onEndTransactionParam, null);

        World.Instance.m_SpinnerHandler.ShowSpinner("TRANSACTION", false);
		IsTransaction = false;
	}
	
	public override string ToString ()
	{
		return "sale: " + itemsSale.Count + 
			   "take off: " + itemsTakeOff.Count + 
			   "take on: " + itemsTakeOn.Count + 
			   "buy and use : " + itemsBuyAndUse.Count +
			   "buy: " + itemsBuy.Count;
	}
}
