using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using UnityEngine;

/// <summary>
/// Alchemy cauldron screen: sends the ingredients placed in the cauldron slots to the server,
/// animates the brew, puts the result into the hero bag, and keeps the list of known recipes and
/// the buyable magic book pages.
/// </summary>
public class GUIAlchemyCauldHandler : BaseScreenHandler
{
	#region INSPECTOR

	public Transform[] ReceptsWindows;
	public Transform[] InventoryWindows;
    public UITabButton[] tabButtonsInventory;

	public ReceptHandler[] Recepts;
	// Индексаторы для прокрутки
	public Transform ButtonPrev;
	public Transform ButtonNext;
	public Transform ReceptsTransform;
	
	// Инвентори для ингредиентов
	public InventoryHandler heroInventoryIng;
    public InventoryHandler heroInventoryDis;
	
	// Инвентори для котла
	public InventoryHandler slotInventory;

	// Инвентори для перемещения предметов
	public RootInventoryHandler rootInventory;
	
	// Рецепты
	public Dictionary<string, Recept> recepts = new Dictionary<string, Recept>();
	
	// Анимация котла
	public Transform MagicPanel;
	
	// Анимирование пузырьков в котле
	public BubbleHandler bubbles;
	
	// Контейнер нового элемента после варки котла
	public Transform newEllement;
	public UISprite newEllementSprite;
	
	ActiveAnimation activeAnimation = null;	
	
	// Книги магии
	public MagicBookHandler[] MagicBooks;
	
	// Блокировка котла на время варки
	public UnityEngine.BoxCollider colliderLock;
	
	// Кнопка варки
	public UnityEngine.Transform BoilButton;
	
	bool IsObtained = false;
	bool IsPerfomed = false;
	
	Item resultItem = null;
	bool isRecipeNew = false;
	bool _UpdateItem = false;
	
	bool isFuck = false;
	string fuckUrl = string.Empty;
	
	int fuckTitle = 0;
	
	public static int recipe_total_count = 14;
	/// <summary>
	/// Static flag, true only while a cook request is pending; Awake and OnDestroy reset it so a
	/// closed screen never leaves it stuck.
	/// </summary>
	public static bool boilProcess;
	
	Transform info;
	
	#endregion
	
	void OnExpandClick()
	{
		World.ShowScreenWithData(EScreenID.tower, new ScreenSaveData());
	}
	
	private void Awake()
	{
		boilProcess = false;
		World.GetCharacter().SetHudState(ViewVisibilityMode.back);
		
		activeAnimation = gameObject.GetComponent<ActiveAnimation>();
		
		// Раскраска кнопок прокрутки
		ChangeButtonState(ButtonPrev, false);
		
		// Подсвечиваем первую вкладку
		OnTabClick(0);
		UIDraggablePanel.mCurrentScreen = 0;
		
		// Список рецептов
		Packet Query = new RecipesPacket();
        ServerHandler.QueuePacket(Query, new EventHandler(ReLoadRecepts));
		
		// Актуализировать кол-во замков
		ReLoadInventoryMagicLocks();
		
		ReLoadInventoryIng();
		
		// Раскраска пустых слотов
		ReSetInventoryCountItems (heroInventoryIng.transform, ItemHolders.bag, HeroBagFiltr.bag);
		ReSetInventoryCountItems (heroInventoryDis.transform, ItemHolders.bag, HeroBagFiltr.magic);

		OnTabInvClick (0);
	}
	
	/// <summary>
	/// Раскраска ячеек инвентаря.
	/// </summary>
	/// <param name='trans'>
	/// Трансформ инвентаря.
	/// </param>
	/// <param name='fltr'>
	/// Фильтр заполнения инвентаря.
	/// </param>
	/// <param name='bagFiltr'>
	/// Фильтр инвентаря героя.
	/// </param>
	void ReSetInventoryCountItems (Transform trans, ItemHolders fltr, HeroBagFiltr bagFiltr)
	{
		// TotalSlots is the number of usable slots; slots past it are drawn as locked.
		int TotalSlots = World.GetCharacter().GetHolderCapacity(fltr);
		
		// Inactive windows are switched on so GetComponentsInChildren finds all slots; the old
		// state is restored at the end.
		bool _enable = trans.gameObject.active;

		if(!_enable)
			TransformTools.SetActiveRecursively(trans.gameObject, true);
		
		SlotHandler[] slots = trans.GetComponentsInChildren<SlotHandler>(true);
		
		int WishCount  = World.GetCharacter().GetItemBag().CountFreeSlots(bagFiltr);

		int CountItems = 0;
		
		switch (bagFiltr) 
		{
			//Ресурсы
			case HeroBagFiltr.bag:
				CountItems = World.GetCharacter().GetItemBag().GetItemsByHolder(ItemContainer.bag, ItemHolders.none, new List<EPlaceHolder>() {
					EPlaceHolder.ingredient,
					EPlaceHolder.essence
				}).Count;
				
				break;

			//Части магии
			case HeroBagFiltr.magic:

				CountItems = World.GetCharacter().GetItemBag().GetItemsByHolder(ItemContainer.bag, ItemHolders.none, new List<EPlaceHolder>() {
					EPlaceHolder.discounts,					
				}).Count;
				
				break;
		}

		UIBaseFont locFont = World.GetFontComponent();
		
		// Проходимся по всем слотом в инвентаре
		for (int i = 0; i < slots.Length; i++)
		{
			// Если слот входит в диапозон свободных ячеек
			if (i < TotalSlots) 
			{
				// Если ячейка заблокрована
				if (i >= CountItems + WishCount) 
				{
					// Раскраиваем объект
					slots[i].statusSprite.spriteName = "sl_white";
					slots[i].IsBusy = true;
				} else {
					UILabel label0 = slots[i].transform.GetComponentInChildren<UILabel>();
					
					if (label0 == null)
						continue;
					
					// Labels other than the one named by bkk() are removed, so a lock label added
					// earlier on this slot disappears once it opens.
					if (label0.name != PanelNames.bkk()) {
						UnityEngine.Object.Destroy(label0.gameObject);
					}
	
					// Раскраиваем объект
					slots[i].isExpanded = true;
					slots[i].statusSprite.spriteName = "sl_white";
					slots[i].statusSprite.color = new UnityEngine.Color (0, 0, 0, 0);
				}
			
			} else { // Если нет, признак того, что последующие слоты будут недоступны, раскрашиваем их в темно серый цвет
				slots[i].isExpanded = false;
				
				if (slots[i].SlotSprite != null)
					slots[i].SlotSprite.color = UnityEngine.Color.white;
				
				slots[i].statusSprite.color = UnityEngine.Color.gray;
				
				// A new label is added on every call, and this method also runs after each market
				// purchase.
				UILabel label = NGUITools.AddWidget<UILabel>(slots[i].gameObject);
				label.font = locFont;
				label.transform.localPosition = new Vector3(0, 0, -1);
				label.transform.localScale = new Vector3 (14, 14, 1);
				label.LocaleID = 824;
				label.lineWidth = 55;
			}
		}
		
		if(_enable != trans.gameObject.active) 
			TransformTools.SetActiveRecursively(trans.gameObject, _enable);
	}
	
	/// <summary>
	/// Собраны ли все рецепты.
	/// </summary>
    internal bool HasAllRecepts()
    {
		// recipe_total_count is a static shared by all instances; any change affects HasAllRecepts
		// and OnTabClick.
		return recepts.Count >= recipe_total_count;
    }

	void SetValueButtonAlchemToMagic(bool _enable)
	{
		if (BoilButton == null) return;

		BoilButton.GetComponent<UIButtonColored>()._isEnable = _enable;
	}

	/// <summary>
	/// Отображаем необходимое количество замков в окне алхимии в зависимости от количества собранных пачек.
	/// </summary>
	void ReLoadInventoryMagicLocks()
	{
		int count = World.GetCharacter().GetMagicBookCount();
		
		MagicBooksPrice alch = null;
		// Prices are read only while GetMagicBookCount() is below 3; at 3 or more every book gets cost 0.
		if (count < 3) alch = PriceRegistry.GetPrice(GameConfigKey.magic_books) as MagicBooksPrice;
					
		for (int i = 0; i < MagicBooks.Length; i++)
		{
			int cost = 0;
			// A book is enabled only when its Index is above GetMagicBookCount(). Its price key is the array
			// position plus one, not Index.
			if (MagicBooks[i].Index > count)
			{
				MagicBooks[i].isEnable = true;
				if (alch != null && alch.cost.ContainsKey(i + 1))
					cost = alch.cost[i + 1];
			}
			else MagicBooks[i].isEnable = false;
			
			MagicBooks[i].alchemyCauldron = this;
			MagicBooks[i].InitBook(cost); // price
		}
		
		// Если собраны все рецепты - позволяем перейти
		if (HasAllRecepts())
		{
			for (int i = 0; i < MagicBooks.Length; i++)
			{				
				MagicBooks[i].isEnable = false;				
				MagicBooks[i].alchemyCauldron = this;
				MagicBooks[i].InitBook(0); // price
			}
		}
	}
	

	/// <summary>
	/// Покупка закрытых страниц.
	/// </summary>
	/// <param name='sender'>
	/// The object, who sent me this information.
	/// </param>
	internal void OnBuyMagicBook(object sender)
	{
		// Unity's overloaded == makes this true for a destroyed component, so late server
		// callbacks stop here.
		if (this == null)
			return;	
		
		ReLoadRecepts(sender, null);
		ReLoadInventoryMagicLocks();
	}
	
	/// <summary>
	/// Загрузка рецептов.
	/// </summary>
	/// <param name='sender'>
	/// The object, who sent me this information.
	/// </param>
	/// <param name='e'>
	/// The arguments: different information depending on request.
	/// </param>
	void ReLoadRecepts (object sender, System.EventArgs e)
	{
		if (this == null)
			return;	
		
		if (sender == null)
			return;
						
		// The response is expected as an ArrayList of dictionaries; any other type throws at this
		// cast.
		ArrayList data = (ArrayList)sender;
		
		foreach(Dictionary<string, object> dicEll in data)
		{
			if (!dicEll.ContainsKey("recipe"))
				continue;
			
			AddRecept ((Dictionary<string, object>)dicEll["recipe"]);
		}
		
		SetReceptInformationFromServerData ();
	}
	
	/// <summary>
	/// Добавляем рецепт - разбираем название конструкции.
	/// </summary>
	/// <returns>
	/// Является ли рецепт новым?
	/// </returns>
	/// <param name='dicEll'>
	/// Словарь рецепта.
	/// </param>
	bool AddRecept (Dictionary<string, object> dicEll)
	{
		string elements = string.Empty;
		if (dicEll.ContainsKey("ingredients"))
			elements = dicEll["ingredients"].ToString();

		// Ingredients are space separated in up, down, left, right order; missing ones become
		// empty strings.
		string[] split_elements = elements.Trim().Split(' ');
				
		// Split always returns at least one element, so this return never fires; an empty list
		// still reaches the result check.
		if (split_elements.Length == 0)
			return false;
								
		string up_elem = split_elements.Length > 0 ? split_elements[0] : string.Empty;
		string down_elem = split_elements.Length > 1 ? split_elements[1] : string.Empty;
		string left_elem = split_elements.Length > 2 ? split_elements[2] : string.Empty;
		string right_elem = split_elements.Length > 3 ? split_elements[3] : string.Empty;

		string result_image = string.Empty;
		if (dicEll.ContainsKey("result_key"))
			result_image = dicEll["result_key"].ToString();
		
		// Key is the result plus the ingredient text, so the same result from different
		// ingredients is a separate recipe.
		string rec_key = result_image+" "+elements;
				
		if (result_image != string.Empty && !recepts.ContainsKey(rec_key))
		{
			recepts.Add(rec_key, 
				new Recept(up_elem, 
									down_elem, 
									left_elem, 
									right_elem, 
									result_image, 
									true));

			// A default recipe is still stored but not reported as new.
			if (dicEll.ContainsKey("is_default") && (bool)dicEll["is_default"])
				return false;

			return true;
		}
		
		return false;
	}
       
	/// <summary>
	/// Окончании глайда - раскраска индексаторов влево-вправо.
	/// </summary>
	/// <param name='action'>
	/// Есть ли полное закрытие пагинатора (просмотр страницы окончен)?
	/// </param>
	void OnEndDragStep(string action)
	{
		if (action != "end")
			return;
		
		int id = ReceptsTransform.GetComponent<UIDraggablePanel>().CurrentScreen;
		
		ChangeButtonState(ButtonPrev, id != 0);
		// Pages are numbered 0, -1 … -13; 0 is the first and -13 the last, matching OnPrevClick
		// and OnNextClick.
		ChangeButtonState(ButtonNext, id != -13);
	}
	
	/// <summary>
	/// Раскрасить состояние индексатора
	/// </summary>
	/// <param name='btn'>
	/// Индексатор.
	/// </param>
	/// <param name='_enable'>
	/// Переключатель доступности команды.
	/// </param>
	void ChangeButtonState(Transform btn, bool _enable)
	{
		btn.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = (_enable) ? UnityEngine.Color.white : new UnityEngine.Color (1,1,1,0.5f);
	}
	
	protected override void Start()
    {
		// Removed in OnDestroy; the static event would otherwise keep calling this destroyed
		// screen.
		MarketBuyHandler.m_UpdateEvnts += new EventHandler (OnBuyBox);
		base.Start();
		World.GetCharacter().AddLevelSet(new IntHandler(OnChangedHeroLevel));
	}

	/// <summary>
	/// Изменен уровень героя.
	/// </summary>
	/// <param name='level'>
	/// Значение нового уровня.
	/// </param>
	void OnChangedHeroLevel(int level)
	{
		// Обновить замки
		ReLoadInventoryMagicLocks();
	}
	
	/// <summary>
	/// Загрузка ингредиентов.
	/// </summary>
	void ReLoadInventoryIng()
	{
		Inventory _productModel = World.GetCharacter().GetItemBag();
		
		// Ресурсы
		List<Item> items = _productModel.GetItemsByHolder(ItemContainer.bag, 
				ItemHolders.none, 
				new List<EPlaceHolder>() { // filter holders
					EPlaceHolder.ingredient,
					EPlaceHolder.essence
				});
		
		List<ValueItem> list_vitem = new List<ValueItem>();
		
		for (int i=0; i< items.Count; i++)
		{
			if (items[i] == null) continue;
						
			ValueItem it = new ValueItem();
			
			it.m_CurrentHolder = items[i].PrimaryHolders();
			it.m_StartHolder = items[i].SecondaryHolders();
			
			it.m_item = items[i];
			
			list_vitem.Add(it);
		}
		
		Inventory.FillSlots(heroInventoryIng.transform, list_vitem);
		
		// Книги магии
		items = _productModel.GetItemsByHolder(ItemContainer.bag, 
				ItemHolders.none, 
				new List<EPlaceHolder>() { // filter holders
					EPlaceHolder.discounts,					
				});
		
		list_vitem = new List<ValueItem>();
		
		for (int i=0; i< items.Count; i++)
		{
			if (items[i] == null) continue;
						
			ValueItem it = new ValueItem();
			
			it.m_CurrentHolder = items[i].PrimaryHolders();
			it.m_StartHolder = items[i].SecondaryHolders();
			
			it.m_item = items[i];
			
			list_vitem.Add(it);
		}
		
		Inventory.FillSlots(heroInventoryDis.transform, list_vitem);

		OnTabInvClick(0);
		
		if (tabButtonsInventory != null)
			tabButtonsInventory[0].SetSelected();
	}
	
	/// <summary>
	/// Клик по вкладке рецептов.
	/// </summary>
	/// <param name='id'>
	/// Идентификатор вкладки.
	/// </param>
	void OnTabClick(int id)
	{
		// Активируем нужный инвентарь
		NGUITools.SetActiveTransform(ReceptsWindows, id);

		if (id == 0) 
		{
			TransformTools.SetActiveRecursively(ReceptsWindows[0].gameObject, false);
			// Switching off and on again forces the first recipe page to redraw.
			TransformTools.SetActiveRecursively(ReceptsWindows[0].gameObject, true); // Костыль для скрытия нормальных переходов и невидимости страниц при нажатии 
		}
		else
		if (recipe_total_count == recepts.Count
			&& World.GetCharacter().GetMagicBookCount() < 3)
		{
			// Обновить замки
			for (int i = 0; i < MagicBooks.Length; i++)
			{
				int cost = 0;

				MagicBooks[i].isEnable = false;				
				MagicBooks[i].alchemyCauldron = this;
				MagicBooks[i].InitBook(cost); // price
			}
		}
	}
	
	/// <summary>
	/// Клик по вкладке инвентаря.
	/// </summary>
	/// <param name='id'>
	/// Идентификатор вкладки.
	/// </param>
	void OnTabInvClick(int id)
	{
		if (World.UseDebugLog)
			Debug.LogWarning ("---------------------------- OnTabInvClick ");

		// Активируем нужный инвентарь
		NGUITools.SetActiveTransform(InventoryWindows, id);
	}
	
	void OnPrevClick()
	{
		int id = ReceptsTransform.GetComponent<UIDraggablePanel>().CurrentScreen;
		if (id < 0) ReceptsTransform.GetComponent<UIDraggablePanel>().SetCurrentScreen (id += 1);
	}
	
	void OnNextClick()
	{
		int id = ReceptsTransform.GetComponent<UIDraggablePanel>().CurrentScreen;
		if (id > -13) ReceptsTransform.GetComponent<UIDraggablePanel>().SetCurrentScreen (id -= 1);
	}
	
	void OnBoilClick()
	{
		IsPerfomed 				= false;
		IsObtained 				= false;

		isRecipeNew				= false;
		resultItem				= null;
		
		string data = string.Empty;
		
		ItemHandler[] items = slotInventory.GetComponentsInChildren<ItemHandler> ();
		
		// Не добавлены ингредиенты
		if (items.Length == 0)
		{
            // No ingredients: a hint is shown and nothing is sent, so no lock is set.
            WrapWndParams _dialogData = new WrapWndParams(1637);// ingr_requirement
            _dialogData.Buttons = new System.Collections.ArrayList { EButton.Back };
            _dialogData.Caption = Locale.GetText(1636);
            _dialogData.text = Locale.GetText(1637); // Для эликсира нужны ингредиенты
            _dialogData.NoticeId = "ib_notice";
            _dialogData.sound = EDialogSound.ui_negative;
			DialogManager.ShowDialogWindowNGUI(_dialogData);
            
            return;
		}
		
		for (int i=0; i< items.Length; i++)
		{
			// Ids are joined with ';', for example items 5, 9 and 12 give "5;9;12".
			data = data + (i > 0 ? ";" : string.Empty) + items[i].item.id;
		}

		if (data != string.Empty)
		{
			boilProcess = true;
			
			SetValueButtonAlchemToMagic(false);

			// isTrigger false blocks drag and drop on the cauldron; OnEndLoose and ShowWinDialog
			// switch it back.
			if (colliderLock != null)
				colliderLock.isTrigger = false;

			// Makes OnDestroy request fresh items from the server after any cook attempt.
			_UpdateItem = true;
	
			//Отправляем запрос
			Packet Query = new CookPacket(data);
	        ServerHandler.QueuePacket(Query, new EventHandler(OnGetBoilResult));
		}
	}
	
	void OnGetBoilResult(object sender, System.EventArgs e)
	{
		if(this == null || sender == null)
			return;

		isFuck = false;
		fuckUrl = string.Empty;
		
		IsObtained = true;
		resultItem = null;

		// Исключение (фолбэк)
		if (sender != null && sender.GetType() == typeof(string) && sender.ToString() == "none")
		{
			// The string "none" is handled first; a later cast to a dictionary would throw on it.
			// The ingredients go back to the bag and the empty-result animation plays.
			if (World.UseDebugLog)
				Debug.LogWarning ("OnGetBoilResult = fuck !!!!");
			
			// Возвращение ингов из котла в инвентарь
			ClearItemsFromBoil ();
			
			// Анимация котла
			PlayBoilAnimation ();
			
			boilProcess = false;
			
			return;
		}
		if (sender == null)
		{

			// Возвращение ингов из котла в инвентарь
			ClearItemsFromBoil();
			
			if (World.UseDebugLog)
				Debug.LogWarning ("OnGetBoilResult = null");
						
			boilProcess = false;
			return;
		}
		
		Dictionary<string,object> dict = (Dictionary<string,object>)sender;

		if(dict == null)
		{

			// Возвращение ингов из котла в инвентарь
			ClearItemsFromBoil();
			
			if (World.UseDebugLog)
				Debug.LogWarning ("OnGetBoilResult Dictionary<string, object> = null");
			
			boilProcess = false;
			return;
		}
		
		// The result may come wrapped as vars.cook_result or unwrapped; after this block dict
		// points at the innermost level found.
		if (dict.ContainsKey("vars"))
		{
			dict = (Dictionary<string,object>)dict["vars"];
			if (dict.ContainsKey("cook_result"))
				dict = (Dictionary<string,object>)dict["cook_result"];
		}

		// Обработка исключений
		if (dict.ContainsKey("errorID"))
		{
			// Error 12010 is the only error that still plays the animation; its key replaces the
			// result sprite in OnBoilFinish and its title is stored. Any other error returns
			// without animation, after unlocking the boil button and colliderLock; the ingredients stay
			// in the cauldron.
			if ((int)dict["errorID"] == 12010)
			{
				if (dict.ContainsKey("key"))
					fuckUrl = dict["key"].ToString();

				if (dict.ContainsKey("title"))
					fuckTitle = (int)dict["title"];
				
				isFuck = true;
				
				// Анимация котла
				PlayBoilAnimation();
				
				boilProcess = false;
				return;
			}
			
			// Прочая ошибка
			SetValueButtonAlchemToMagic(true);
			
			if (colliderLock != null)
				colliderLock.isTrigger = true;
			
			boilProcess = false;
			return;
		}

		// Возвращение ингов из котла в инвентарь
		ClearItemsFromBoil();
		
		Item item = null;	
		
		// Проверяем получен ли предмет
		if ((dict.ContainsKey("result_item") && dict["result_item"].ToString() != "none"))
		{
			World.PlayFx("sfx_boil");

			Dictionary<string,object> dict_nitem = (Dictionary<string,object>)dict["result_item"];
			if (dict_nitem.ContainsKey("user_item"))
			{
				// Добавляем полученный предмет в инвентарь
				Dictionary<string,object> item_dict = (Dictionary<string,object>)dict_nitem["user_item"];
				item = Item.FromJson(item_dict);

				item.PrimaryHolders(ItemHolders.bag);
				item.SecondaryHolders(ItemHolders.bag);
				
				resultItem = item; // Запоминаем что именно получили
			}
		}
		
		if (dict.ContainsKey("recipe"))
		{
			// Добавить рецепты из результата
			
			isRecipeNew = true;
			
			Dictionary<string,object> _dict = (Dictionary<string,object>)dict["recipe"];
			if (_dict.ContainsKey("is_default") && (bool)_dict["is_default"])
			{
				isRecipeNew = false;
			}
			
			// A recipe is stored only when GetMagicBookCount() is above zero; at zero the flag set above decides
			// the dialog text. AddRecept returns false for a default or duplicate recipe.
			if (World.GetCharacter().GetMagicBookCount() > 0)
			{
				isRecipeNew = AddRecept (_dict);
				
				SetReceptInformationFromServerData ();
			}
			
			// Essence results never count as a new recipe, even if AddRecept added one.
			if (resultItem != null
				&& resultItem.placeHolder == EPlaceHolder.essence)
				isRecipeNew = false;
		}
		
		// Анимация котла
		PlayBoilAnimation();
		
		boilProcess = false;
	}
	
	/// <summary>
	/// Анимация котла: ингредиенты уходят в котел.
	/// </summary>
	void PlayBoilAnimation()
	{
		ItemHandler[] handl = slotInventory.GetComponentsInChildren<ItemHandler>();
		for (int i = 0; i < handl.Length; i++)
		{
			UITexture texture = handl[i].transform.GetComponentInChildren<UITexture>();
			TransformTools.SetActiveRecursively(texture.gameObject, false);
			
			GameObject copy = Instantiate(texture.gameObject) as GameObject;
			copy.transform.parent = MagicPanel.transform;
			copy.transform.position = texture.transform.position;
			copy.transform.localScale = texture.transform.localScale;
			copy.AddComponent<ItemBoilAnim>().PlayExitAnimation();
		}
		
		bubbles.CountPerSecond = 12;
		
		// One-second tween from 0 to 100, used only as a timer that calls OnBoilFinish.
		TweenValueInt tween = TweenValueInt.Begin(gameObject, 1f, 0, 100);
		tween.target = transform;
		tween.functionNameFinish = "OnBoilFinish";
	}
	
	void OnBoilFinish()
	{
		string imageName = "alch_blot";
		if (resultItem != null)
			imageName = resultItem.key;

		TransformTools.SetActiveRecursively(newEllementSprite.gameObject, true);
		newEllementSprite.transform.localScale = Vector3.zero;
		// After a 12010 error with a non-empty key that key is shown; otherwise the result key, or
		// "alch_blot" when no item came back.
		newEllementSprite.spriteName = (isFuck && fuckUrl != string.Empty) ? fuckUrl : imageName;
		
		IsPerfomed = true;
		
		TweenPosition.Begin(newEllement.gameObject, 1, new Vector3(0, -100, 0));
					
		//Activate animation
		
		Animation __anim = MagicPanel.GetComponentInChildren<Animation>();
		
		__anim.gameObject.active = true;
		__anim.wrapMode = WrapMode.Once;
		__anim.Rewind();
		
		ActiveAnimation anim = ActiveAnimation.Play(__anim, __anim.clip.name, AnimationOrTween.Direction.Forward);
		anim.eventReceiver = gameObject;
		anim.callWhenFinished = "OnEndCreateNewEllement";
		
		World.PlayFx("sfx_boil_success");

		// Cauldron slots are emptied here, after the animation started, because PlayBoilAnimation
		// reads their textures first.
		ViewNewItem();
	}
	
	void OnEndCreateNewEllement()
	{
		if (World.UseDebugLog)
			Debug.LogWarning ("End Clip !!!!!!!!!!! 11");

		bubbles.CountPerSecond = 4;		
		
		// No result item: the sprite drops to y = -300 and OnEndLoose shows the failure dialog and
		// unlocks the cauldron.
		if (resultItem == null) 
		{
			if (World.UseDebugLog)
				Debug.LogWarning ("End Clip !!!!!!!!!!! 22");
			
			// Взрыв!!
		    Vector3 tp = newEllement.transform.localPosition;
			tp.y = -300;
			TweenPosition tPos = TweenPosition.Begin(newEllement.gameObject, 1.0f, tp);
			tPos.eventReceiver = gameObject;
			tPos.callWhenFinished = "OnEndLoose";
			
			return;
		}
		
		// Определже, где нужно положить предмет
		InventoryHandler _inventory = heroInventoryIng;
		// Discount items go to the magic tab, everything else to the ingredient tab; the matching
		// tab is selected so the target slot is visible.
		if ( resultItem.placeHolder == EPlaceHolder.discounts )
		{
			if (World.UseDebugLog)
				Debug.LogWarning ("End Clip !!!!!!!!!!! 33");
			
			_inventory = heroInventoryDis;
			tabButtonsInventory[1].SetSelected();
		} else {
			if (World.UseDebugLog)
				Debug.LogWarning ("End Clip !!!!!!!!!!! 44");
			tabButtonsInventory[0].SetSelected();
		}
		
		// The result is placed with no null check on the slot, so at least one free expanded slot
		// is expected here.
		SlotHandler slot = _inventory.FindEmptyExpandedSlot();
		
		// Появление предмета в инвентаре
		GameObject obj = new GameObject("nitem");
		obj.transform.parent = slot.transform;
		obj.transform.localScale = Vector3.one;
		
		// По позиции объекта анимированного
		Vector3 prefPos = newEllementSprite.transform.position;
		prefPos.z = -1f;
		obj.transform.position = prefPos;

		TransformTools.SetActiveRecursively(newEllementSprite.gameObject, false);

		UITexture sprite = NGUITools.AddWidget<UITexture>(obj);
		sprite.m_UseAutoPixelPerfect = false;
		sprite.TextureName = newEllementSprite.spriteName;
		sprite.transform.localScale = new Vector3(60, 60, 0);
		
		// Цепляем класс itemHandler под объект спрайта
		ItemHandler ih = obj.AddComponent<ItemHandler>();
		
		// Присваиваем данные об итеме
		ih.StartHolder = ItemHolders.bag;
		ih.CurrHolder = ItemHolders.bag;
		ih.item = resultItem;
		ih.mOldParent = slot.transform;
		
		slot.SetItem(ih);
		
		// The win dialog is delayed until the item handler calls back, after the item reaches its
		// slot.
		ih.SetCallback(transform, "OnEndWin");

		if (World.UseDebugLog)
			Debug.LogWarning ("End Clip !!!!!!!!!!!22");
	}
	
	void OnEndLoose()
	{
		DestroyImmediate(newEllement.gameObject.GetComponent<TweenPosition>());
		
		if (isFuck)
		{
            DialogManager.ShowDialogWindowNGUI(239);
            
			ReLoadInventoryIng();
		} else {
						
            WrapWndParams _dialogData = new WrapWndParams(1627);
            _dialogData.Buttons = new System.Collections.ArrayList { EButton.Back };
            _dialogData.Caption = Locale.GetText(1630);
            _dialogData.text = Locale.GetText(1627);
            _dialogData.NoticeId = "ib_cauldron";
            _dialogData.sound = EDialogSound.ui_negative;
			DialogManager.ShowDialogWindowNGUI(_dialogData);
		}

		SetValueButtonAlchemToMagic(true);
		
		if (colliderLock != null)
			colliderLock.isTrigger = true;
	}
	
	void OnEndWin()
	{		
		// Стоп Time
		TweenValue twNoneWin = TweenValue.Begin(gameObject, 0.8f, 10);
		twNoneWin.eventReceiver = gameObject;
		twNoneWin.callWhenFinished = "ShowWinDialog";
	}
	
	void ShowWinDialog()
	{
        WrapWndParams _dialogData = new WrapWndParams(1628);
        _dialogData.Buttons = new System.Collections.ArrayList { EButton.Back };
        _dialogData.Caption = Locale.GetText(1629);
        _dialogData.text = Locale.GetText(1628).Replace("&ingredient", resultItem.BuildTitle());
		
		// Выбор сообщения - если был получен новый символ, или нет
		if (isRecipeNew)
		{
			if (World.GetCharacter().GetMagicBookCount () == 0)
				_dialogData.text += "\n\n"+Locale.GetText(1631).Replace("&ingredient", resultItem.BuildTitle());
			else
				_dialogData.text += "\n\n"+Locale.GetText(1632).Replace("&ingredient", resultItem.BuildTitle());

		}
		
                _dialogData.NoticeId = "ib_cauldron";
                _dialogData.sound = EDialogSound.ui_positive;
		DialogManager.ShowDialogWindowNGUI(_dialogData);

		SetValueButtonAlchemToMagic(true);
		if (colliderLock != null)
			colliderLock.isTrigger = true;
	}
	
	/// <summary>
	/// Возвращение ингов из котла в инвентарь.
	/// </summary>
	void ClearItemsFromBoil()
	{
		ItemHandler[] handl = slotInventory.GetComponentsInChildren<ItemHandler>();
		for (int i = 0; i < handl.Length; i++)
		{
			World.GetCharacter().GetItemBag().PutItemBack(handl[i].item);
		}
	}
	
	/// <summary>
	/// Освобождение слотов котла.
	/// </summary>
	void ViewNewItem()
	{
		ItemHandler[] handl = slotInventory.GetComponentsInChildren<ItemHandler>();
		for (int i = 0; i < handl.Length; i++)
		{
			handl[i].GetParentSlot().SetItem(null);
			Destroy(handl[i]);
		}
	}
	
	/// <summary>
	/// Заполнение слотов рецептов.
	/// </summary>
	void SetReceptInformationFromServerData()
	{
		// Перезаполняем слоты рецептов
		int j = 0;
		foreach(KeyValuePair<string,Recept> pair in recepts)
		{
			// На случай переполнения рецептами
			if (Recepts.Length > j)
				Recepts[j].Init(pair.Value);
			else
				break;
			
			j++;
		}
	}

	void OnBuyBox(object sender, System.EventArgs e)
	{
		ReLoadInventoryIng();
		
		ReSetInventoryCountItems(heroInventoryIng.transform, ItemHolders.bag, HeroBagFiltr.bag);
		ReSetInventoryCountItems(heroInventoryDis.transform, ItemHolders.bag, HeroBagFiltr.magic);
	}
	
	void OnDestroy()
	{
		boilProcess = false;
		MarketBuyHandler.m_UpdateEvnts -= OnBuyBox;
		// One refresh is sent when this screen cooked or another screen asked for it; the shared
		// flag is cleared so it is not repeated.
		if (_UpdateItem || BaseScreenHandler.UpdateItemsFromServer)
		{
			BaseScreenHandler.UpdateItemsFromServer = false;
			Packet Query = new CurrentItemsPacket();
			ServerHandler.QueuePacket(Query);
		}
	}
	
	/// <summary>
	/// Положить предмет.
	/// </summary>
	/// <param name='it'>
	/// Предмет.
	/// </param>
	internal void PopHero(ItemHandler it)
	{
		it.item.SecondaryHolders(it.StartHolder);
		it.item.PrimaryHolders(it.CurrHolder);
				
		World.GetCharacter().RemoveItem(it.item);
	}
	
	/// <summary>
	/// Вернуть предмет.
	/// </summary>
	/// <param name='it'>
	/// Предмет.
	/// </param>
	internal void AddHero(ItemHandler it)
	{
		// An item already in the ingredient and essence list of the bag is not added a second
		// time.
		if (World.GetCharacter().GetItemBag().GetItemsByHolder(ItemContainer.bag, ItemHolders.none, 
											new List<EPlaceHolder>() { // filter holders
												EPlaceHolder.essence,
												EPlaceHolder.ingredient
											}).Contains(it.item)) return;
		
		int holder = World.GetCharacter().GetHolderCapacity(ItemHolders.bag);
		int index = World.GetCharacter().GetItemBag().FindFreeSlot(holder, it.item);

		// Holders are reset before the free slot check, so they change even when no slot is found.
		it.item.SecondaryHolders(it.StartHolder);
		it.item.PrimaryHolders(it.CurrHolder);
		
		if (index == -1) return;
		
		World.GetCharacter().GetItemBag().SetItemAt(it.item, ItemContainer.bag, index);
	}
	
	/// <summary>
	/// Show description for currently selected item.
	/// </summary>
	/// <param name="item">Item - currently selected.</param>
	private void ShowItemDescription(ItemHandler item)
	{
		if (info != null) Destroy(info.gameObject);
		
		GameObject obj = new GameObject("popup");
		obj.transform.parent = item.transform;
		obj.transform.localScale = Vector3.one;
		
		SlotMashinePopup tooltip = obj.AddComponent<SlotMashinePopup>();
		// The colour code is swapped for black and spaces for line breaks so each word has its own
		// line in the popup.
		tooltip.Init (item.item.BuildTooltipDefault(false, false, true).name.Replace("feb7b5", "000000").Replace(" ", "\n"), 46);
		info = obj.transform;
	}
}
