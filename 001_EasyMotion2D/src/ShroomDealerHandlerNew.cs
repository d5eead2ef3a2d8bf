/*
 * Runs a currency dealer screen with three jobs: selling fixed currency packs for real money,
 * converting a capped currency balance into gold or tokens, and showing invite and earn windows.
 * Awake locks the spinner and queues a price request. OnDealerPricesResponse stores the rates and
 * the bonus-range tables, then RefreshSliders calls RebuildBonuses, which fills the pack
 * dictionaries keyed by pack index, and builds the "amount:cost" step tables behind the gold and
 * token sliders. The selected pack index, changed by checkboxes, drives the tooltip, the bonus
 * labels, the discount badges and every purchase call. Gold and token buys go through a confirm
 * dialog, a server packet and a rebuild of both step tables. Static delegates tell outside
 * listeners whenever a rate, the discount, the selection or the open flag is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;


/// <summary>
/// Screen handler for the dealer UI. Instance points at the live screen from Awake until OnDestroy
/// clears it.
/// </summary>
public class ShroomDealerHandlerNew : BaseScreenHandler
{
	/// <summary>
	/// Per-provider rate from the price response. RebuildBonuses copies it into m_armsDolarToARM
	/// when the current auth provider is AuthProvider.ok; m_mgatesRate plays the same role for
	/// AuthProvider.mgates.
	/// </summary>
	private int m_okRate;

	private int m_mgatesRate;

	/// <summary>
	/// Server-wide discount percent. 0 makes UpdateDiscounts fall back to the item-bag discount, if
	/// there is one.
	/// </summary>
	private int m_discountPercent;

	private bool m_isDealerOpen;

	/// <summary>
	/// Bonus table parsed by RebuildBonuses: each key is a "low..high" currency range and each
	/// value is the bonus for a pack whose currency falls inside that range.
	/// </summary>
	private Dictionary<string, int> bonusPrice = new Dictionary<string, int>();

	/// <summary>
	/// Same key format as bonusPrice, but for the first payment. A non-empty table turns on the
	/// first-pay balloon through the show flag.
	/// </summary>
	private Dictionary<string, int> firstBonusPrice = new Dictionary<string, int>();

	/// <summary>
	/// Dollar price of each pack. The list index is the pack index shared by m_PricesView,
	/// m_Discounts, the label arrays, the checkboxes and every pack dictionary. The price views
	/// show ten times the value, so 5 is shown as "50".
	/// </summary>
	private List<int> purchase = new List<int>
	{
		1,
		5,
		15,
		50,
		100,
		200
	};

	internal static ShroomDealerHandlerNew Instance;

	[SerializeField]
	private PriceInfoHandler[] m_PricesView;

	[SerializeField]
	private UILabel m_LabelInfo;

	[SerializeField]
	private UILabel m_LabelNoCredit;

	[SerializeField]
	private Transform m_ButtonQuestion;

	[SerializeField]
	private UILabel[] m_LabelSum;

	[SerializeField]
	private UILabel[] m_LabelDiscount;

	[SerializeField]
	private UILabel[] m_LabelBonus;

	[SerializeField]
	private DiscountHandler[] m_Discounts;

	/// <summary>
	/// Makes the first visit to window 1 reset the selection to pack 2; later visits keep whatever
	/// the user picked.
	/// </summary>
	private bool m_firstOpen = true;

	/// <summary>
	/// Selected pack index; the default 2 is the 15-dollar entry of purchase.
	/// </summary>
	private int m_selectedIndex = 2;

	public Transform[] Windows;

	public Transform BuyShroomsWeb;

	public UISlider shroomsSlider;

	public UILabel shroomsCostLabel;

	public UISlider goldSlider;

	public UILabel goldCostLabel;

	public UISlider JettonSlider;

	public UILabel JettonCostLabel;

	public Transform bonusBaloon;

	[SerializeField]
	private UIButtonColored ButtonGoogle;

	public UILabel customBalance;

	/// <summary>
	/// Pack dictionaries are keyed by pack index and rebuilt together in RebuildBonuses: dollars in
	/// m_dollarPacks, currency in m_shroomPacks, bonus in m_bonusPacks and first-pay bonus in
	/// m_firstPayBonus.
	/// </summary>
	private Dictionary<int, int> m_shroomPacks;

	private Dictionary<int, int> m_dollarPacks = new Dictionary<int, int>();

	private Dictionary<int, int> m_bonusPacks;

	private Dictionary<int, int> m_firstPayBonus;

	/// <summary>
	/// Slider step index mapped to an "amount:cost" string, for example "4:43"; m_tokenSteps has
	/// the same format.
	/// </summary>
	private Dictionary<int, string> m_goldSteps;

	private Dictionary<int, string> m_tokenSteps;

	/// <summary>
	/// Whether the first-pay bonus balloon may be shown. RebuildBonuses sets it when
	/// firstBonusPrice has entries, and only RemoveBonusBaloon clears it.
	/// </summary>
	private bool show;

	private int m_goldAmount;

	private int m_tokenAmount;

	/// <summary>
	/// Value put into the success dialog once the server confirms the buy; reset to 0 on every
	/// response.
	/// </summary>
	private int m_goldPending;

	private int m_tokenPending;

	private CharacterInfo m_PlayerInfo;

	private SpriteAnimationClip clip;

	private GUIJalrizo.AnimationsGUI m_animationsGui;

	public UIAnimationCollider AnimationsGUI_collider;

	private bool isJettonScreens;

	/// <summary>
	/// Index into Windows: the back button shows 0, the currency-pack button 1, the gold button 2
	/// and the earn button 3.
	/// </summary>
	internal int CurrentWindow;

	/// <summary>
	/// Multiplier applied to bonus labels and to the AuthProvider.ok buy call. It stays at its last
	/// value, starting at 1, for any other provider.
	/// </summary>
	private int m_armsDolarToARM = 1;

	private int m_balance;

	public Transform[] InviteWindows;

	public UILabel labelCodeWeb;

	public UILabel labelCodeMobile;

	[SerializeField]
	private UISprite[] m_CheckSprites;

	[SerializeField]
	private UITableChat m_Table;

	[SerializeField]
	private Transform[] m_TooltipPoints;

	[SerializeField]
	private Transform m_ToolTip;

	/// <summary>
	/// Window requested through Init, held until the price data exists; -1 means none.
	/// </summary>
	private int m_pendingWindow = -1;

	[SerializeField]
	private bool enableAD;

	internal static EventHandler DealerChanged;

	/// <summary>
	/// Amounts sent to the server, kept only so the success path can report them to analytics.
	/// </summary>
	private int m_goldPurchased;

	private int m_tokenPurchased;

	/// <summary>
	/// The change delegates are static, so listeners can subscribe without holding the screen
	/// instance. The synchronized add and remove methods below lock on the type while they combine
	/// delegates.
	/// </summary>
	private static IntHandler s_okRateChanged;

	private static IntHandler s_discountChanged;

	private static IntHandler s_mgatesRateChanged;

	private static IntHandler s_selectedIndexChanged;

	private static BoolHandler s_isDealerOpenChanged;

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void AddOkRateChangedHandler(IntHandler value)
	{
		s_okRateChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void RemoveOkRateChangedHandler(IntHandler value)
	{
		s_okRateChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void AddDiscountChangedHandler(IntHandler value)
	{
		s_discountChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void RemoveDiscountChangedHandler(IntHandler value)
	{
		s_discountChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void AddMgatesRateChangedHandler(IntHandler value)
	{
		s_mgatesRateChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void RemoveMgatesRateChangedHandler(IntHandler value)
	{
		s_mgatesRateChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void AddSelectedIndexChangedHandler(IntHandler value)
	{
		s_selectedIndexChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void RemoveSelectedIndexChangedHandler(IntHandler value)
	{
		s_selectedIndexChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void AddIsDealerOpenChangedHandler(BoolHandler value)
	{
		s_isDealerOpenChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void RemoveIsDealerOpenChangedHandler(BoolHandler value)
	{
		s_isDealerOpenChanged -= value;
	}

	internal bool GetIsDealerOpen()
	{
		return m_isDealerOpen;
	}

	/// <summary>
	/// Each setter stores the value and notifies listeners every time it is called, even when the
	/// value has not changed.
	/// </summary>
	internal void SetIsDealerOpen(bool value)
	{
		m_isDealerOpen = value;
		if (s_isDealerOpenChanged != null)
		{
			s_isDealerOpenChanged(value);
		}
	}

	internal int GetOkRate()
	{
		return m_okRate;
	}

	internal void SetOkRate(int value)
	{
		m_okRate = value;
		if (s_okRateChanged != null)
		{
			s_okRateChanged(m_okRate);
		}
	}

	internal int GetDiscountPercent()
	{
		return m_discountPercent;
	}

	internal void SetDiscountPercent(int value)
	{
		m_discountPercent = value;
		if (s_discountChanged != null)
		{
			s_discountChanged(m_discountPercent);
		}
	}

	internal int GetMgatesRate()
	{
		return m_mgatesRate;
	}

	internal void SetMgatesRate(int value)
	{
		m_mgatesRate = value;
		if (s_mgatesRateChanged != null)
		{
			s_mgatesRateChanged(m_mgatesRate);
		}
	}

	internal int GetSelectedIndex()
	{
		return m_selectedIndex;
	}

	/// <summary>
	/// Selection listeners receive the new index. OnActivateIndex reads the old index before
	/// calling this, so it can reset the old checkbox first.
	/// </summary>
	internal void SetSelectedIndex(int value)
	{
		m_selectedIndex = value;
		if (s_selectedIndexChanged != null)
		{
			s_selectedIndexChanged(m_selectedIndex);
		}
	}

	/// <summary>
	/// Switches among three exclusive layouts of the question button, the no-credit label and the
	/// info label; any other enum value changes nothing.
	/// </summary>
	private void ShowInfoState(EShowState show)
	{
		switch (show)
		{
		case EShowState.hidden:
			TransformTools.SetActiveRecursively(m_ButtonQuestion.gameObject, false);
			TransformTools.SetActiveRecursively(m_LabelNoCredit.gameObject, false);
			TransformTools.SetActiveRecursively(m_LabelInfo.gameObject, false);
			break;
		case EShowState.show_credit:
			TransformTools.SetActiveRecursively(m_ButtonQuestion.gameObject, true);
			TransformTools.SetActiveRecursively(m_LabelNoCredit.gameObject, true);
			TransformTools.SetActiveRecursively(m_LabelInfo.gameObject, false);
			break;
		case EShowState.show_info:
			TransformTools.SetActiveRecursively(m_ButtonQuestion.gameObject, false);
			TransformTools.SetActiveRecursively(m_LabelNoCredit.gameObject, false);
			TransformTools.SetActiveRecursively(m_LabelInfo.gameObject, true);
			break;
		}
	}

	/// <summary>
	/// Accepts a boxed int window index; null, non-int and negative values are ignored. The window
	/// opens only after prices arrive, so that the pack data exists first.
	/// </summary>
	internal void Init(object o)
	{
		if (o != null && o is int && (int)o > -1)
		{
			m_pendingWindow = (int)o;
		}
	}

	private void Awake()
	{
		// The spinner lock is released in OnDealerPricesResponse, whether or not the response is
		// usable.
		World.Instance.m_SpinnerHandler.SetLock("LOCK_WAIT_RESPONSE", true);
		Instance = this;
		TransformTools.SetActiveRecursively(m_ToolTip.gameObject, false);
		// Web layout: the slider window replaces Windows[1], and its slider and the first child
		// label named "LabelCost" become the currency slider and cost label.
		if (isJettonScreens)
		{
			Transform original = Windows[1];
			TransformTools.SetActiveRecursively(original.gameObject, false);
			Windows[1] = BuyShroomsWeb;
			shroomsSlider = BuyShroomsWeb.GetComponentInChildren<UISlider>();
			UILabel[] componentsInChildren = BuyShroomsWeb.GetComponentsInChildren<UILabel>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				if (componentsInChildren[i].name == "LabelCost")
				{
					shroomsCostLabel = componentsInChildren[i];
					break;
				}
			}
			// Changes to the money-two value make OnProgressChanged drop the first-pay bonus and
			// rebuild the sliders.
			World.GetCharacter().AddMoneyTwoChanged(new ProgressHandler(OnProgressChanged));
		}
		else
		{
			TransformTools.SetActiveRecursively(BuyShroomsWeb.gameObject, false);
		}
		Packet packet = new DealerPricesPacket();
		ServerHandler.QueuePacket(packet, OnDealerPricesResponse);
		// Discount changes on the item bag trigger a fresh price request through
		// OnPurchaseSucceeded.
		World.GetCharacter().GetItemBag().AddDiscountChanged(new EventHandler(OnPurchaseSucceeded));
		if (World.UseTango)
		{
			enableAD = false;
		}
		if (enableAD)
		{
			Packet packet2 = new InAppRevenueSystemsPacket();
			ServerHandler.QueuePacket(packet2, OnRevenueSystemsResponse);
		}
	}

	/// <summary>
	/// Scans the returned list of system names and attaches the plugin components only when the
	/// expected name is present; the rest are skipped.
	/// </summary>
	private void OnRevenueSystemsResponse(object sender, EventArgs e)
	{
		// Unity's overloaded equality makes a destroyed screen compare equal to null, so a late
		// callback exits here.
		if (this == null || sender == null)
		{
			return;
		}
		if (!(sender is ArrayList))
		{
			return;
		}
		ArrayList arrayList = (ArrayList)sender;
		foreach (string item in arrayList)
		{
			if (!(item == "dalvanex"))
			{
				continue;
			}
			// The DalvaNex components are added once to the shared World object and kept across
			// screen instances.
			if (World.Instance.gameObject.GetComponent<DalvaNexPluginMonoBehaviour>() == null)
			{
				World.Instance.gameObject.AddComponent<DalvaNexPluginMonoBehaviour>();
				World.Instance.gameObject.AddComponent<DalvaNexHandler>();
			}
			if (World.UseDebugLog)
			{
				Debug.LogWarning("##################### DALVANEX INIT");
			}
			break;
		}
	}

	private void OnPurchaseSucceeded(object sender, EventArgs e)
	{
		Packet packet = new DealerPricesPacket();
		ServerHandler.QueuePacket(packet, OnDealerPricesResponse);
	}

	private void OnDealerPricesResponse(object sender, EventArgs e)
	{
		// Unlocking comes before the checks, so a malformed or late response still clears the
		// spinner.
		World.Instance.m_SpinnerHandler.SetLock("LOCK_WAIT_RESPONSE", false);
		if (this == null || sender == null || !(sender is Dictionary<string, object>))
		{
			return;
		}
		// Fills the price views with default text before any parsing; the loop stops at the
		// shorter of the two collections.
		for (int i = 0; i < m_PricesView.Length && i < purchase.Count; i++)
		{
			m_PricesView[i].Init((purchase[i] * 10).ToString(), string.Empty, string.Empty, purchase[i].ToString());
		}
		Dictionary<string, object> dictionary = (Dictionary<string, object>)sender;
		if (dictionary == null)
		{
			return;
		}
		// Each key is optional, so a missing key keeps the earlier rate. Values must be boxed
		// ints, or the cast throws.
		if (dictionary.ContainsKey("dealer_dollar_to_arm"))
		{
			SetMgatesRate((int)dictionary["dealer_dollar_to_arm"]);
		}
		if (dictionary.ContainsKey("discount_percent"))
		{
			SetDiscountPercent((int)dictionary["discount_percent"]);
		}
		if (dictionary.ContainsKey("dealer_dollar_to_ok"))
		{
			SetOkRate((int)dictionary["dealer_dollar_to_ok"]);
		}
		if (dictionary.ContainsKey("money2_bonus_packs"))
		{
			bonusPrice.Clear();
			Dictionary<string, object> dictionary2 = (Dictionary<string, object>)dictionary["money2_bonus_packs"];
			foreach (KeyValuePair<string, object> item in dictionary2)
			{
				bonusPrice.Add(item.Key, (int)item.Value);
			}
		}
		if (dictionary.ContainsKey("money2_bonus_packs_first_pay"))
		{
			Dictionary<string, object> dictionary3 = (Dictionary<string, object>)dictionary["money2_bonus_packs_first_pay"];
			firstBonusPrice.Clear();
			foreach (KeyValuePair<string, object> item2 in dictionary3)
			{
				firstBonusPrice.Add(item2.Key, (int)item2.Value);
			}
		}
		// RefreshSliders must run before UpdateDiscounts, because UpdateDiscounts exits early
		// while m_dollarPacks is empty.
		RefreshSliders();
		UpdateToolTip();
		UpdateDiscounts();
		if (m_pendingWindow > -1)
		{
			ShowWindow(m_pendingWindow);
			m_pendingWindow = -1;
		}
	}

	/// <summary>
	/// The checkbox Index is used as the pack index. The old sprite is reset before
	/// SetSelectedIndex overwrites the stored index.
	/// </summary>
	private void OnActivateIndex(UICheckbox chk)
	{
		int index = chk.Index;
		m_CheckSprites[GetSelectedIndex()].spriteName = "checkbox_bg";
		m_CheckSprites[index].spriteName = "checkbox_check";
		SetSelectedIndex(index);
		UpdateToolTip();
		RefreshSliders();
		UpdateDiscounts();
	}

	private void UpdateToolTip()
	{
		// Copies the anchor's world position, then forces local z to -4 and unit scale.
		// MarkAsChanged is broadcast so the tooltip's child widgets update.
		m_ToolTip.position = m_TooltipPoints[GetSelectedIndex()].position;
		Vector3 localPosition = m_ToolTip.localPosition;
		localPosition.z = -4f;
		m_ToolTip.localPosition = localPosition;
		m_ToolTip.localScale = Vector3.one;
		m_ToolTip.BroadcastMessage("MarkAsChanged", SendMessageOptions.DontRequireReceiver);
		// The discount part of the tooltip is hidden only when neither the server percent nor an
		// item-bag discount applies.
		if (GetDiscountPercent() == 0 && World.GetCharacter().GetItemBag().AppliedDiscount == null)
		{
			m_ToolTip.SendMessage("ShowDiscount", false);
		}
	}

	protected override void Start()
	{
		base.Start();
		// m_PlayerInfo feeds the gold and token step builders and the balance checks in the
		// add-click handlers.
		m_PlayerInfo = World.Instance.Character;
		ShowWindow(0);
		LoadDealerClip();
		AnimationsGUI_collider.AnimationTarget = m_animationsGui;
		RequestMgatesBalance();
		World.GetCharacter().GetItemBag().AddDiscountChanged(new EventHandler(OnItemBagChanged));
		World.GetCharacter().GetItemBag().RefreshDiscounts();
	}

	private void OnBuyGoldClickNew()
	{
		OnAddGoldClick();
	}

	private void OnBuyJettonsClick()
	{
		OnAddTokenClick();
	}

	private void OnOtherClickNew()
	{
		OnOtherClick();
	}

	/// <summary>
	/// Rebuilds all pack and step data and resets the sliders: gold and token to step 0, and the
	/// web currency slider to step 2.
	/// </summary>
	private void RefreshSliders()
	{
		if (isJettonScreens)
		{
			shroomsSlider.NumberOfSteps = 9;
		}
		goldSlider.NumberOfSteps = 10;
		RebuildBonuses();
		BuildGoldSteps();
		BuildTokenSteps();
		goldSlider.currentStep = 0;
		JettonSlider.currentStep = 0;
		if (isJettonScreens)
		{
			shroomsSlider.currentStep = 2;
		}
		UpdateBonusLabels();
		UpdateGoldCost();
		UpdateTokenCost();
	}

	private void OnItemBagChanged(object sender, EventArgs e)
	{
		RebuildBonuses();
		// Bonus labels are refreshed only while the pack window is shown; the data is rebuilt
		// every time.
		if (CurrentWindow == 1)
		{
			UpdateBonusLabels();
		}
	}

	/// <summary>
	/// Builds the pack dictionaries from purchase. Currency is dollars times the global rate (1
	/// when no price is registered), and the bonus comes from the first range in bonusPrice that
	/// contains that currency. Example: at rate 10, pack 15 gives 150, and a key "100..499" with
	/// value 20 makes the bonus 20. When ranges overlap, the dictionary's enumeration order decides
	/// which one wins; a pack in no range gets 0.
	/// </summary>
	private void RebuildBonuses()
	{
		DollarRatePrice dollarRatePrice = (DollarRatePrice)PriceRegistry.GetPrice(GameConfigKey.rate_for_one_dollar);
		int num = 1;
		if (dollarRatePrice != null)
		{
			num = dollarRatePrice.rate;
		}
		if (LoginHandler.authData.CurrentType() == AuthProvider.mgates)
		{
			m_armsDolarToARM = GetMgatesRate();
		}
		if (LoginHandler.authData.CurrentType() == AuthProvider.ok)
		{
			m_armsDolarToARM = GetOkRate();
		}
		m_shroomPacks = new Dictionary<int, int>();
		m_bonusPacks = new Dictionary<int, int>();
		m_dollarPacks = new Dictionary<int, int>();
		// m_firstPayBonus is recreated only when first-pay data exists; otherwise show and the old
		// table keep their earlier state.
		if (firstBonusPrice.Count > 0)
		{
			show = true;
			m_firstPayBonus = new Dictionary<int, int>();
		}
		int num2 = 0;
		foreach (int item in purchase)
		{
			m_dollarPacks.Add(num2, item);
			int num3 = item * num;
			m_shroomPacks.Add(num2, num3);
			int num4 = 0;
			foreach (KeyValuePair<string, int> item2 in bonusPrice)
			{
				// "100..499" becomes "100.499" and splits into 100 and 499, and both bounds are
				// inclusive. A key in any other shape makes int.Parse throw.
				string[] array = item2.Key.Replace("..", ".").Split('.');
				int num5 = int.Parse(array[0]);
				int num6 = int.Parse(array[1]);
				if (num3 >= num5 && num3 <= num6)
				{
					num4 = item2.Value;
					break;
				}
			}
			if (show)
			{
				int value = 0;
				foreach (KeyValuePair<string, int> item3 in firstBonusPrice)
				{
					string[] array2 = item3.Key.Replace("..", ".").Split('.');
					int num7 = int.Parse(array2[0]);
					int num8 = int.Parse(array2[1]);
					if (num3 >= num7 && num3 <= num8)
					{
						value = item3.Value;
						break;
					}
				}
				m_firstPayBonus.Add(num2, value);
			}
			m_bonusPacks.Add(num2, num4);
			num2++;
		}
		UpdateBonusBaloon(show);
	}

	/// <summary>
	/// The balloon is never shown on window 0. Elsewhere it follows the flag and shows the
	/// first-pay bonus of the selected pack, or of the web slider step, with 0 when that index has
	/// no entry.
	/// </summary>
	private void UpdateBonusBaloon(bool show)
	{
		if (CurrentWindow == 0)
		{
			TransformTools.SetActiveRecursively(bonusBaloon.gameObject, false);
			return;
		}
		TransformTools.SetActiveRecursively(bonusBaloon.gameObject, show);
		UILabel componentInChildren = bonusBaloon.GetComponentInChildren<UILabel>();
		if (componentInChildren != null && show)
		{
			string value = "0";
			int num = GetSelectedIndex();
			if (isJettonScreens && shroomsSlider != null)
			{
				num = shroomsSlider.currentStep;
			}
			if (m_firstPayBonus.ContainsKey(num))
			{
				value = m_firstPayBonus[num].ToString();
			}
			// Puts the bonus into the template's &value and strips the "c:#" fragments, turning
			// "ff]" into "]".
			componentInChildren.text = Locale.GetText(1253).Replace("&value", value).Replace("c:#", string.Empty)
				.Replace("ff]", "]");
		}
	}

	/// <summary>
	/// Turns the money-two cap into slider steps whose cost is round(amount^1.5 / 0.188). Example:
	/// amount 4 gives 8 / 0.188 = 42.55, so "4:43". When the cap hits a step exactly, that step
	/// ends the table; a cap of 20 gives 1, 2, 3, 4, 5, 10, 20, which is 7 steps.
	/// </summary>
	private void BuildGoldSteps()
	{
		if (m_goldSteps != null)
		{
			// Step 0 exists in every table this method builds, so moving the slider there keeps
			// its position valid for the new table.
			goldSlider.SetCurrentStep(0);
		}
		m_goldSteps = new Dictionary<int, string>();
		int num = m_PlayerInfo.GetMoneyTwo();
		// A cap of zero or less still yields ten selectable steps, amounts 1 to 10, so the slider
		// always has entries.
		if (m_PlayerInfo.GetMoneyTwo() <= 0)
		{
			for (int i = 0; i < 10; i++)
			{
				m_goldSteps.Add(i, (i + 1) + ":" + Mathf.RoundToInt(Mathf.Pow(i + 1, 1.5f) / 0.188f));
			}
			goldSlider.NumberOfSteps = 10;
			return;
		}
		// Steps go 1..5, then 10..50, then 100..500 and so on, ending at the cap GetMoneyTwo() returns.
		// Example with cap 37: 1,2,3,4,5,10,20,30 fill indices 0-7, 40 overshoots at index 8 and
		// is replaced by 37, giving 9 steps.
		int num2 = 0;
		int num3 = 1;
		bool flag = false;
		while (!flag)
		{
			for (int j = 1; j < 6; j++)
			{
				m_goldSteps.Add(num2, j * num3 + ":" + Mathf.RoundToInt(Mathf.Pow(j * num3, 1.5f) / 0.188f));
				if (j * num3 > num)
				{
					flag = true;
					m_goldSteps[num2] = num + ":" + Mathf.RoundToInt(Mathf.Pow(num, 1.5f) / 0.188f);
					goldSlider.NumberOfSteps = num2 + 1;
					return;
				}
				if (j * num3 == num)
				{
					goldSlider.NumberOfSteps = num2 + 1;
					return;
				}
				num2++;
			}
			num3 *= 10;
		}
	}

	private void BuildTokenSteps()
	{
		if (m_tokenSteps != null)
		{
			JettonSlider.SetCurrentStep(0);
		}
		m_tokenSteps = new Dictionary<int, string>();
		// Tokens use GetMoneyTwoOnly as their cap, not the total used for gold.
		int num = m_PlayerInfo.GetMoneyTwoOnly();
		if (num <= 0)
		{
			for (int i = 0; i < 10; i++)
			{
				string text = ((i + 1) * 10).ToString();
				m_tokenSteps.Add(i, (i + 1) + ":" + text);
			}
			JettonSlider.NumberOfSteps = 0;
			return;
		}
		int num2 = 0;
		int num3 = 1;
		bool flag = false;
		while (!flag)
		{
			for (int j = 1; j < 6; j++)
			{
				// Token entries are "amount:amount*10", so 20 tokens cost 200. Steps follow the
				// same 1..5 x 10^n scheme as gold, capped at GetMoneyTwoOnly().
				string value = j * num3 + ":" + j * num3 * 10;
				m_tokenSteps.Add(num2, value);
				if (j * num3 > num)
				{
					flag = true;
					m_tokenSteps[num2] = num + ":" + num * 10;
					JettonSlider.NumberOfSteps = num2 + 1;
					return;
				}
				if (j * num3 == num)
				{
					JettonSlider.NumberOfSteps = num2 + 1;
					return;
				}
				num2++;
			}
			num3 *= 10;
		}
	}

	/// <summary>
	/// Expects no more bonus labels than packs, since every label index is looked up in
	/// m_bonusPacks. Example: bonus 20 at multiplier 3 shows "60".
	/// </summary>
	private void UpdateBonusLabels()
	{
		for (int i = 0; i < m_LabelBonus.Length; i++)
		{
			m_LabelBonus[i].text = (m_bonusPacks[i] * m_armsDolarToARM).ToString();
		}
		UpdateBonusBaloon(show);
	}

	/// <summary>
	/// With a single-entry table the slider position is ignored and entry 0 is used. The amount
	/// part goes to m_tokenAmount, and the cost template is reused with the gold icon name swapped
	/// for the token one.
	/// </summary>
	private void UpdateTokenCost()
	{
		string text = string.Empty;
		text = ((m_tokenSteps.Count != 1) ? m_tokenSteps[JettonSlider.currentStep] : m_tokenSteps[0]);
		string[] array = text.Split(':');
		m_tokenAmount = int.Parse(array[0]);
		JettonCostLabel.text = Locale.GetText(793).Replace("i_gold", "i_token").Replace("&val_shroo", array[0].ToString())
			.Replace("&val_gold", array[1].ToString())
			.Replace("c:#", string.Empty)
			.Replace("ff]", "]");
	}

	private void UpdateGoldCost()
	{
		string text = string.Empty;
		// Also resets m_goldAmount to the amount part after OnAddGoldClick has put the cost there.
		text = ((m_goldSteps.Count != 1) ? m_goldSteps[goldSlider.currentStep] : m_goldSteps[0]);
		string[] array = text.Split(':');
		m_goldAmount = int.Parse(array[0]);
		goldCostLabel.text = Locale.GetText(793).Replace("&val_shroo", array[0].ToString()).Replace("&val_gold", array[1].ToString())
			.Replace("c:#", string.Empty)
			.Replace("ff]", "]");
	}

	/// <summary>
	/// Activates only Windows[id] and sets the invite-code labels for window 3. The balloon may
	/// appear only on window 1, which also gets the tooltip and info state before UpdateDiscounts
	/// runs.
	/// </summary>
	private void ShowWindow(int id)
	{
		CurrentWindow = id;
		NGUITools.SetActiveTransform(Windows, id);
		if (id == 3)
		{
			ShowEarnWindow();
			labelCodeWeb.text = Locale.GetText(1898) + "[fea388] " + World.GetCharacter().inviteCode + "[-]";
			labelCodeMobile.text = Locale.GetText(1898) + "[fea388] " + World.GetCharacter().inviteCode + "[-]";
		}
		UpdateBonusBaloon((id == 1) ? show : false);
		ResizeCollider(Windows[id]);
		if (id == 1)
		{
			if (m_firstOpen)
			{
				m_firstOpen = false;
				SetSelectedIndex(2);
			}
			UpdateToolTip();
			EShowState state = isJettonScreens ? EShowState.show_info : EShowState.hidden;
			if (World.UseTango)
			{
				state = EShowState.show_info;
			}
			ShowInfoState(state);
		}
		UpdateDiscounts();
	}

	/// <summary>
	/// Updates the discount display, only for window 1 and only after the packs exist. With no
	/// server discount, the item-bag discount goes on the selected pack's badge and the other packs
	/// show "+ N". An item discount larger than the server one gets the same layout. Otherwise the
	/// server percent shows as "+ N" on every label and the badges are hidden. The web layout
	/// deactivates the badges instead of showing them.
	/// </summary>
	private void UpdateDiscounts()
	{
		if (m_dollarPacks.Count == 0)
		{
			return;
		}
		if (CurrentWindow == 1)
		{
			Item applied_discount = World.GetCharacter().GetItemBag().AppliedDiscount;
			if (GetDiscountPercent() == 0)
			{
				string text = string.Empty;
				if (applied_discount != null)
				{
					int value = 0;
					if (m_bonusPacks.ContainsKey(GetSelectedIndex()))
					{
						value = m_bonusPacks[GetSelectedIndex()];
					}
					text = CalculateDiscountBonus(m_dollarPacks[GetSelectedIndex()], value, applied_discount.discount_percent).ToString();
				}
				for (int i = 0; i < m_Discounts.Length; i++)
				{
					if (i == GetSelectedIndex())
					{
						if (applied_discount != null)
						{
							if (isJettonScreens)
							{
								TransformTools.SetActiveRecursively(m_Discounts[i].gameObject, false);
								m_LabelDiscount[i].text = string.Empty;
							}
							else
							{
								TransformTools.SetActiveRecursively(m_Discounts[i].gameObject, true);
								m_Discounts[i].Show(text, applied_discount.displayName);
								m_LabelDiscount[i].text = string.Empty;
							}
						}
						else if (isJettonScreens)
						{
							TransformTools.SetActiveRecursively(m_Discounts[i].gameObject, false);
							m_LabelDiscount[i].text = string.Empty;
						}
						else
						{
							m_Discounts[i].Hide();
							m_LabelDiscount[i].text = string.Empty;
						}
						continue;
					}
					if (isJettonScreens)
					{
						TransformTools.SetActiveRecursively(m_Discounts[i].gameObject, false);
						m_LabelDiscount[i].text = string.Empty;
					}
					else
					{
						m_Discounts[i].Hide();
					}
					if (applied_discount != null)
					{
						int value2 = 0;
						if (m_bonusPacks.ContainsKey(i))
						{
							value2 = m_bonusPacks[i];
						}
						string text2 = CalculateDiscountBonus(m_dollarPacks[i], value2, applied_discount.discount_percent).ToString();
						m_LabelDiscount[i].text = " + " + text2;
					}
					else
					{
						m_LabelDiscount[i].text = string.Empty;
					}
				}
				return;
			}
			if (applied_discount != null && applied_discount.discount_percent > GetDiscountPercent())
			{
				for (int j = 0; j < m_Discounts.Length; j++)
				{
					if (j == GetSelectedIndex())
					{
						if (isJettonScreens)
						{
							TransformTools.SetActiveRecursively(m_Discounts[j].gameObject, false);
							m_LabelDiscount[j].text = string.Empty;
						}
						else
						{
							TransformTools.SetActiveRecursively(m_Discounts[j].gameObject, true);
							int value3 = 0;
							if (m_bonusPacks.ContainsKey(j))
							{
								value3 = m_bonusPacks[j];
							}
							string discount = CalculateDiscountBonus(m_dollarPacks[GetSelectedIndex()], value3, applied_discount.discount_percent).ToString();
							m_Discounts[j].Show(discount, applied_discount.displayName);
							m_LabelDiscount[j].text = string.Empty;
						}
						continue;
					}
					if (isJettonScreens)
					{
						TransformTools.SetActiveRecursively(m_Discounts[j].gameObject, false);
						m_LabelDiscount[j].text = string.Empty;
					}
					else
					{
						m_Discounts[j].Hide();
					}
					if (applied_discount != null)
					{
						int value4 = 0;
						if (m_bonusPacks.ContainsKey(j))
						{
							value4 = m_bonusPacks[j];
						}
						int num3 = CalculateDiscountBonus(m_dollarPacks[j], value4, applied_discount.discount_percent);
						m_LabelDiscount[j].text = " + " + num3;
					}
					else
					{
						m_LabelDiscount[j].text = string.Empty;
					}
				}
				return;
			}
			for (int k = 0; k < m_Discounts.Length; k++)
			{
				int value5 = 0;
				if (m_bonusPacks.ContainsKey(k))
				{
					value5 = m_bonusPacks[k];
				}
				// purchase[k] equals m_dollarPacks[k], because RebuildBonuses builds one from the
				// other index by index.
				m_LabelDiscount[k].text = " + " + CalculateDiscountBonus(purchase[k], value5, GetDiscountPercent()).ToString();
				if (isJettonScreens)
				{
					TransformTools.SetActiveRecursively(m_Discounts[k].gameObject, false);
					m_LabelDiscount[k].text = string.Empty;
				}
				else
				{
					m_Discounts[k].Hide();
				}
			}
		}
	}

	/// <summary>
	/// Bonus currency from a discount: (dollars × 10 + bonus) × percent / 100, rounded up. Example:
	/// 15 dollars, bonus 20 and 10% give 170 × 10 / 100 = 17. Example: 5 dollars, no bonus and 15%
	/// give 7.5, which becomes 8.
	/// </summary>
	private int CalculateDiscountBonus(float backs, float bonus_num, float discount_percent)
	{
		float f = (backs * 10f + bonus_num) * discount_percent / 100f;
		int result = (int)Mathf.Ceil(f);
		return result;
	}

	/// <summary>
	/// The ad sub-window (index 3) appears only when ads are enabled and the plugin component is
	/// already on World; otherwise the invite sub-window (index 2) is shown.
	/// </summary>
	private void ShowEarnWindow()
	{
		if (enableAD && World.Instance.gameObject.GetComponent<DalvaNexPluginMonoBehaviour>() != null)
		{
			NGUITools.SetActiveTransform(InviteWindows, 3);
			ResizeCollider(InviteWindows[3]);
		}
		else
		{
			OnEarnInviteClick();
		}
	}

	private void OnSponsorClick()
	{
		if (World.Instance.gameObject.GetComponent<DalvaNexHandler>() != null)
		{
			DalvaNexHandler component = World.Instance.gameObject.GetComponent<DalvaNexHandler>();
			if (component != null)
			{
				component.ShowOfferWall();
			}
		}
	}

	private void OnEarnInviteClick()
	{
		NGUITools.SetActiveTransform(InviteWindows, 2);
	}

	/// <summary>
	/// Turns every sliced and plain sprite off and back on, including inactive children, and
	/// rebuilds its UVs so the newly shown window redraws.
	/// </summary>
	private void ResizeCollider(Transform trans)
	{
		UISlicedSprite[] componentsInChildren = trans.GetComponentsInChildren<UISlicedSprite>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			componentsInChildren[i].enabled = false;
			componentsInChildren[i].enabled = true;
			componentsInChildren[i].UpdateUVs(true);
		}
		UISprite[] componentsInChildren2 = trans.GetComponentsInChildren<UISprite>(true);
		for (int j = 0; j < componentsInChildren2.Length; j++)
		{
			componentsInChildren2[j].enabled = false;
			componentsInChildren2[j].enabled = true;
			componentsInChildren2[j].UpdateUVs(true);
		}
	}

	private void OnBackClick()
	{
		ShowWindow(0);
	}

	private void OnBuyShroomsClick()
	{
		// In the "stage" environment this button only logs and never opens the pack window.
		if (GameSettings.Game_Environment == "stage")
		{
			if (World.UseDebugLog)
			{
				UnityEngine.Debug.Log("click");
			}
			return;
		}
		ShowWindow(1);
		m_Table.Reposition(true);
		UpdateBonusBaloon(show);
	}

	private void OnBuyGoldClick()
	{
		ShowWindow(2);
	}

	private void OnEarnShroomsClick()
	{
		ShowWindow(3);
	}

	private void OnEditHeroClick()
	{
		World.ShowScreenWithData(EScreenID.hero_edit, new ScreenSaveData());
	}

	private void OnGoogleClick()
	{
		// A level of 3 or more offers a market choice; otherwise the in-app purchase starts
		// directly.
		if (World.GetCharacter().GetLevel() >= 3)
		{
			ShowMarketSelect();
		}
		else
		{
			BuyShrooms();
		}
	}

	private void ShowMarketSelect()
	{
		GameObject original = World.LoadGuiObjectWithSnap("GUIInterface/GUIDealerSelectMarket", PanelNames.bmw(), true, true);
		GUIDealerSelectMarketHandler component = original.GetComponent<GUIDealerSelectMarketHandler>();
		component.Init(OnMarketSelected);
	}

	private void OnMarketSelected(object sender, EventArgs e)
	{
		if (this == null)
		{
			return;
		}
		if (sender != null && sender is int)
		{
			if ((int)sender == 1)
			{
				BuyShrooms();
			}
			if ((int)sender == 2)
			{
				OnOtherClick();
			}
		}
	}

	private void BuyShrooms()
	{
		if (World.UseDebugLog)
		{
			Debug.Log("-----------------------" + GetSelectedIndex() + " " + m_dollarPacks[GetSelectedIndex()]);
		}
		// The in-app call gets the dollar price of the selected pack, not its currency amount.
		World.InAppBuyShrooms(m_dollarPacks[GetSelectedIndex()]);
	}

	private void OnOtherClick()
	{
		RequestPaymentUrl(null, null);
	}

	/// <summary>
	/// The three checks are independent, so more than one external "buy" call can fire on a single
	/// click. The arguments come from the pack at the slider's current step.
	/// </summary>
	private void OnBuyClick()
	{
		if (LoginHandler.authData.CurrentType() == AuthProvider.ok)
		{
			Application.ExternalCall("buy", new object[3]
			{
				m_dollarPacks[shroomsSlider.currentStep] * m_armsDolarToARM,
				m_shroomPacks[shroomsSlider.currentStep],
				m_bonusPacks[shroomsSlider.currentStep]
			});
		}
		if (LoginHandler.IsPending)
		{
			Application.ExternalCall("buy", new object[3]
			{
				m_shroomPacks[shroomsSlider.currentStep],
				m_bonusPacks[shroomsSlider.currentStep],
				ServerHandler.PendingServer
			});
		}
		if (LoginHandler.authData.CurrentType() == AuthProvider.mgates)
		{
			Application.ExternalCall("buy", new object[1] { m_dollarPacks[shroomsSlider.currentStep] });
		}
	}

	private void RequestPaymentUrl(object sender, EventArgs eventData)
	{
		Packet packet = new MgatesUrlPacket();
		ServerHandler.QueuePacket(packet, OnPaymentUrlResponse);
	}

	/// <summary>
	/// Treats the response as a base URL and appends the pack's currency, plus a bonus parameter
	/// only when the bonus is non-zero. Example: currency 150 and bonus 20 append
	/// "&amp;amount=150&amp;bonus=20". The slider step is the pack index when a slider exists;
	/// otherwise the selection is used.
	/// </summary>
	private void OnPaymentUrlResponse(object sender, EventArgs eventData)
	{
		if (this == null || sender == null)
		{
			return;
		}
		string text = string.Empty;
		text = ((!(shroomsSlider != null)) ? ((string)sender + "&amount=" + m_shroomPacks[m_selectedIndex] + ((m_bonusPacks[m_selectedIndex] != 0) ? ("&bonus=" + m_bonusPacks[m_selectedIndex]) : string.Empty)) : ((string)sender + "&amount=" + m_shroomPacks[shroomsSlider.currentStep] + ((m_bonusPacks[shroomsSlider.currentStep] != 0) ? ("&bonus=" + m_bonusPacks[shroomsSlider.currentStep]) : string.Empty)));
		if (text != string.Empty)
		{
			World.m_Facebook.OpenUrl(text);
		}
	}

	private void WebViewCallBack(string message)
	{
		Debug.LogWarning("############################## WEBVIEW = " + message);
	}

	private void OnShroomsSliderChange(UISlider sender)
	{
		// Moving the slider only refreshes item-bag discounts; any label changes come from the
		// handlers that refresh triggers.
		World.GetCharacter().GetItemBag().RefreshDiscounts();
	}

	private void OnGoldSliderChange(UISlider sender)
	{
		UpdateGoldCost();
	}

	private void OnTokenSliderChange(UISlider sender)
	{
		UpdateTokenCost();
	}

	/// <summary>
	/// The balance is checked against the amount from the last UpdateGoldCost. After that,
	/// m_goldAmount and m_goldPending hold the cost part, which the dialog and the later success
	/// message show.
	/// </summary>
	private void OnAddGoldClick()
	{
		if (m_PlayerInfo.GetMoneyTwo() >= m_goldAmount)
		{
			string text = m_goldSteps[goldSlider.currentStep];
			string[] array = text.Split(':');
			m_goldAmount = int.Parse(array[1]);
			WrapWndParams wndParams = DialogManager.GetWndParams(256, new ButtonResultHandler(OnGoldConfirm));
			wndParams.Payload = m_goldAmount;
			m_goldPending = m_goldAmount;
			wndParams.Extras = new Dictionary<string, object>();
			wndParams.Extras.Add("data", m_goldAmount + " [i:i_gold]");
			wndParams.Style = new ButtonResultHandler(OnGoldConfirm);
			DialogManager.ShowDialogWindowNGUI(wndParams);
		}
		else
		{
			DialogManager.ShowDialogWindowNGUI(117);
		}
	}

	private void OnAddTokenClick()
	{
		if (m_PlayerInfo.GetMoneyTwoOnly() >= m_tokenAmount)
		{
			string text = m_tokenSteps[JettonSlider.currentStep];
			string[] array = text.Split(':');
			m_tokenAmount = int.Parse(array[1]);
			WrapWndParams wndParams = DialogManager.GetWndParams(255, new ButtonResultHandler(OnTokenConfirm));
			wndParams.Payload = m_tokenAmount;
			m_tokenPending = m_tokenAmount;
			wndParams.Style = new ButtonResultHandler(OnTokenConfirm);
			wndParams.Extras = new Dictionary<string, object>();
			wndParams.Extras.Add("data", m_tokenAmount + " [i:i_tokens]");
			DialogManager.ShowDialogWindowNGUI(wndParams);
			return;
		}
		WrapWndParams wndParams2 = DialogManager.GetWndParams(260, null);
		string value = " " + ColorManager.GetColorHTML(EColor.shrooms) + World.GetCharacter().GetMoneyTwoOnly() + " [-]";
		wndParams2.text = wndParams2.text.Replace("&value", value);
		DialogManager.ShowDialogWindowNGUI(wndParams2);
	}

	/// <summary>
	/// Ok sends the amount part of the current step, or 0 if it does not parse. Any other button
	/// runs UpdateGoldCost, which restores the label and m_goldAmount. The handler returns true for
	/// every button.
	/// </summary>
	private bool OnGoldConfirm(object prm, EButton bt)
	{
		if (bt == EButton.Ok)
		{
			string text = m_goldSteps[goldSlider.currentStep];
			int num = 0;
			string[] array = text.Split(':');
			if (array != null && array.Length > 0 && !int.TryParse(array[0], out num))
			{
				num = 0;
			}
			m_goldPurchased = num;
			Packet packet = new BuyGoldPacket(num);
			ServerHandler.QueuePacket(packet, OnGoldPurchase);
		}
		else
		{
			UpdateGoldCost();
		}
		return true;
	}

	private bool OnTokenConfirm(object prm, EButton bt)
	{
		if (bt == EButton.Ok)
		{
			string text = m_tokenSteps[JettonSlider.currentStep];
			int num = 0;
			string[] array = text.Split(':');
			if (array != null && array.Length > 0 && !int.TryParse(array[0], out num))
			{
				num = 0;
			}
			m_tokenPurchased = num;
			Packet packet = new BuyJettonsPacket(num);
			ServerHandler.QueuePacket(packet, OnTokenPurchase);
		}
		else
		{
			UpdateTokenCost();
		}
		return true;
	}

	private void OnGoldPurchase(object sender, EventArgs eventData)
	{
		if (this == null)
		{
			return;
		}
		// A ServerResponse sender is the failure path: the pending values are cleared and both
		// tables rebuilt without a message. Any other sender counts as success.
		if (sender != null && sender is ServerResponse)
		{
			m_goldPending = 0;
			m_goldPurchased = 0;
			// Both step tables are rebuilt, because a gold or token purchase changes the caps they
			// read.
			BuildGoldSteps();
			UpdateGoldCost();
			BuildTokenSteps();
			UpdateTokenCost();
			return;
		}
		GoogleAnalytics.instance.TrackEvent("Shrooms", "Pay", "DealerBuyGold", m_goldPurchased);
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("value", "[dea613]" + m_goldPending + "[-]");
		m_goldPending = 0;
		dictionary.Add("icon", "[i:i_gold]");
		BuildGoldSteps();
		UpdateGoldCost();
		BuildTokenSteps();
		UpdateTokenCost();
		DialogManager.ShowDialogWindowNGUI(99, dictionary, null);
	}

	private void OnTokenPurchase(object sender, EventArgs eventData)
	{
		if (this == null)
		{
			return;
		}
		if (sender != null && sender is ServerResponse)
		{
			m_tokenPending = 0;
			m_tokenPurchased = 0;
			BuildGoldSteps();
			UpdateGoldCost();
			BuildTokenSteps();
			UpdateTokenCost();
			ServerResponse response = (ServerResponse)sender;
			// Error 10014 shows the same dialog 260 as the insufficient-balance branch of
			// OnAddTokenClick, filled with the current GetMoneyTwoOnly() value.
			if (response.error == 10014)
			{
				WrapWndParams wndParams = DialogManager.GetWndParams(260, null);
				string value = " " + ColorManager.GetColorHTML(EColor.shrooms) + World.GetCharacter().GetMoneyTwoOnly() + " [-]";
				wndParams.text = wndParams.text.Replace("&value", value);
				wndParams.NoticeId = "ib_dealer";
				DialogManager.ShowDialogWindowNGUI(wndParams);
			}
			return;
		}
		GoogleAnalytics.instance.TrackEvent("Shrooms", "Pay", "DealerBuyToken", m_tokenPurchased);
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("value", "[dea613]" + m_tokenPending + "[-]");
		m_tokenPending = 0;
		dictionary.Add("icon", "[i:i_tokens]");
		BuildTokenSteps();
		UpdateTokenCost();
		BuildGoldSteps();
		UpdateGoldCost();
		DialogManager.ShowDialogWindowNGUI(99, dictionary, null);
	}

	private void OnByEmailClick()
	{
		int num = 0;
		// Asks the Android notification class how many mail clients exist; the Java object is
		// disposed when the using block ends.
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass(NotificationPlugin.NotificationPakadgeName))
		{
			num = androidJavaClass.CallStatic<int>("getMailClients");
		}
		if (num > 0)
		{
			World.IsQuestDone = true;
			// Fills the invite template's &link and &code with the invite code and turns every '#'
			// into a line break.
			string text = Locale.GetText(1813).Replace("&link", "http://game.example/link/index/" + m_PlayerInfo.inviteCode);
			text = text.Replace("&code", m_PlayerInfo.inviteCode);
			string title = Locale.GetText(1508);
			text = text.Replace("#", "\n");
			NotificationPlugin.SendInvite(title, text);
		}
		else
		{
			DialogManager.ShowDialogWindowNGUI(new WrapWndParams(1310)
			{
				NoticeId = "ib_notice",
				Caption = Locale.GetText(1238),
				text = Locale.GetText(1310),
				sound = EDialogSound.ui_neudacha
			});
		}
	}

	private void OnEnterInviteCodeClick()
	{
		GameObject original = World.LoadGuiObjectWithSnap("GUIInterface/GUIInviteCodeDialog", PanelNames.bnr(), true, true);
		InviteCodeDialogHandler component = original.GetComponent<InviteCodeDialogHandler>();
		component.ButtonClicked = new ButtonResultHandler(OnInviteCodeEntered);
	}

	private void OnClickInviteOk()
	{
		Application.ExternalCall("invite");
	}

	/// <summary>
	/// Back closes the dialog. A blank code returns false and leaves the dialog open; any other
	/// code is trimmed, sent, and the dialog closed.
	/// </summary>
	private bool OnInviteCodeEntered(object sender, EButton btn)
	{
		InviteCodeDialogHandler inviteCodeDialogHandler = (InviteCodeDialogHandler)sender;
		if (btn == EButton.Back)
		{
			UnityEngine.Object.Destroy(inviteCodeDialogHandler.gameObject);
		}
		else
		{
			if (inviteCodeDialogHandler.codeInput.text.Trim() == string.Empty)
			{
				return false;
			}
			Packet packet = new SetReferralPacket(inviteCodeDialogHandler.codeInput.text.Trim());
			ServerHandler.QueuePacket(packet, OnReferralResponse);
			UnityEngine.Object.Destroy(inviteCodeDialogHandler.gameObject);
		}
		return true;
	}

	private void OnReferralResponse(object sender, EventArgs e)
	{
		if (this == null)
		{
			return;
		}
		if (sender == null)
		{
			return;
		}
		// A ServerResponse means an error. Three known codes each open their own dialog, and any
		// other code is ignored. A dictionary response stores the referrer id.
		if (sender.GetType() == typeof(ServerResponse))
		{
			ServerResponse response = (ServerResponse)sender;
			switch (response.error)
			{
			case 11101:
				DialogManager.ShowDialogWindowNGUI(215);
				break;
			case 11100:
				DialogManager.ShowDialogWindowNGUI(216);
				break;
			case 11102:
				DialogManager.ShowDialogWindowNGUI(217);
				break;
			}
			return;
		}
		Dictionary<string, object> dictionary = (Dictionary<string, object>)sender;
		string refererName = string.Empty;
		if (dictionary.ContainsKey("referer_id"))
		{
			World.GetCharacter().referer_id = (int)dictionary["referer_id"];
		}
		if (dictionary.ContainsKey("referer_name"))
		{
			refererName = dictionary["referer_name"].ToString();
		}
	}

	/// <summary>
	/// Turns the flag off permanently for this screen, so later rebuilds keep the balloon hidden
	/// unless first-pay data sets it again.
	/// </summary>
	private void RemoveBonusBaloon()
	{
		show = false;
		UpdateBonusBaloon(false);
	}

	private void OnByFacebookClick()
	{
		// With no current social session, a login with the enum's fixed type starts; otherwise the
		// current provider logs in again.
		if (SocialPlugin.currentSocial == null)
		{
			SocialPlugin.Login(SocialPlugin.SocialOuthType.odnoclassniki);
		}
		else
		{
			SocialPlugin.currentSocial.Login();
		}
	}

	private void OnAnimationClick(object sender, EventArgs e)
	{
		m_animationsGui.SpriteClip.scenario.JampToStep("glad");
	}

	/// <summary>
	/// A missing clip leaves m_animationsGui null. An atlas that has not loaded yet defers scenario
	/// setup to the clip's Loaded callback.
	/// </summary>
	private void LoadDealerClip()
	{
		clip = SpriteAnimationUtility.LoadClipFromFile("dealer_clip");
		if (clip == null)
		{
			return;
		}
		m_animationsGui = new GUIJalrizo.AnimationsGUI(base.transform);
		m_animationsGui.Rect = new Rect(0f, 0f, 100f, 100f);
		if (clip.atlas == null)
		{
			clip.Loaded = OnClipLoaded;
		}
		else
		{
			OnClipLoaded(null, null);
		}
	}

	private void OnClipLoaded(object sender, EventArgs e)
	{
		SpriteAnimationScenario spriteAnimationScenario = new SpriteAnimationScenario(clip);
		// Random.Range with ints excludes the upper bound, so the scenario has 3 or 4
		// decoy-glad-idle rounds, and each decoy loops 1 or 2 times.
		int num = UnityEngine.Random.Range(3, 5);
		SpriteAnimationScenarioStep spriteAnimationScenarioStep = null;
		SpriteAnimationScenarioStep firstStep = spriteAnimationScenario.AddStep("idle", "idle_b", ESpriteAnimationScenarioAction.Play);
		spriteAnimationScenario.CurrentStep = firstStep;
		for (int i = 0; i < num; i++)
		{
			spriteAnimationScenario.AddStep("decoy", "decoy", ESpriteAnimationScenarioAction.LoopCount, UnityEngine.Random.Range(1, 3));
			spriteAnimationScenario.AddStep("glad", "glad", ESpriteAnimationScenarioAction.Play);
			spriteAnimationScenarioStep = spriteAnimationScenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
		}
		// The last idle step jumps back to "idle_b", which turns the sequence into an endless
		// loop. At least three rounds exist, so the step is never null.
		spriteAnimationScenarioStep.action = ESpriteAnimationScenarioAction.PlayAndJamp;
		spriteAnimationScenarioStep.nextStepName = "idle_b";
		clip.scenario = spriteAnimationScenario;
		m_animationsGui.clickEventDown = OnAnimationClick;
		m_animationsGui.Visible = true;
		m_animationsGui.SpriteClip = clip;
		m_animationsGui.Init(base.transform, OnAnimationsInit);
	}

	private void OnAnimationsInit(object sender, EventArgs e)
	{
		m_animationsGui.Start(0);
	}

	/// <summary>
	/// Clears the static instance, removes the event handlers, deletes the animation GUI and resets
	/// the 2D camera and sprite state.
	/// </summary>
	private void OnDestroy()
	{
		Instance = null;
		if (World.GetCharacter() != null)
		{
			World.GetCharacter().RemoveMoneyTwoChanged(new ProgressHandler(OnProgressChanged));
			World.GetCharacter().GetItemBag().RemoveDiscountChanged(new EventHandler(OnItemBagChanged));
			World.GetCharacter().GetItemBag().RemoveDiscountChanged(new EventHandler(OnPurchaseSucceeded));
		}
		if (m_animationsGui != null)
		{
			m_animationsGui.Delete();
		}
		if (UnityEngine.Camera.mainCamera != null)
		{
			UnityEngine.Camera.mainCamera.SendMessage("ResetCamera2D");
		}
		SpriteAnimationUtility.ResetSpriteState();
	}

	private void RequestMgatesBalance()
	{
		if (LoginHandler.authData.CurrentType() == AuthProvider.mgates)
		{
			Packet packet = new MgatesBalancePacket();
			ServerHandler.QueuePacket(packet, OnMgatesBalance);
		}
	}

	/// <summary>
	/// A null response sets the balance to 0, a non-int response keeps the old value, and the label
	/// is refreshed in every case.
	/// </summary>
	private void OnMgatesBalance(object sender, EventArgs e)
	{
		if (sender == null)
		{
			m_balance = 0;
		}
		else if (sender is int)
		{
			m_balance = (int)sender;
		}
		UpdateBalanceLabel();
	}

	/// <summary>
	/// Any change to the currency value refreshes the balance, drops the first-pay bonus everywhere
	/// and rebuilds the sliders.
	/// </summary>
	private void OnProgressChanged(int prev, int curr)
	{
		RequestMgatesBalance();
		RemoveBonusBaloon();
		PriceRegistry.ClearFirstPayBonus();
		RefreshSliders();
	}

	private void UpdateBalanceLabel()
	{
		customBalance.text = Locale.GetText(1755) + " [79b79b]" + m_balance + " ARM[-]";
	}
}
