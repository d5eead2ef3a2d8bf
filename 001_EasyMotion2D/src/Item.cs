/*
 * Turns a server item record (a loose string/object dictionary) into an Item and builds the text
 * shown for it in tooltips, info columns and shop requests. FromJson reads the fields and derives
 * the placeholder and localized parameter maps from the key when needed. It then calls Init, which
 * sets m_ItemType from the key and builds the action set, so the buy, sell and use calls work only
 * after Init has run. Most display text comes from Locale ids, where each "&name" placeholder is
 * replaced with a value from one of the parameter maps. Update and ResetSlotBlock share
 * previousPrices to restore market prices after a block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Item
{
	/// <summary>
	/// Icon-then-value template for one bonus entry. "&amp;ico" becomes a texture name and
	/// "&amp;bonus" the value text; _desc_manual uses the same literal inline.
	/// </summary>
	private const string BONUS_WITH_ICON_MASK = "[i:&ico]&bonus";

	/// <summary>
	/// Value-then-icon version of the bonus template, used inline by BuildInfo.
	/// </summary>
	private const string BONUS_WITH_ICON_MASK_2 = "&bonus[i:&ico]";

	/// <summary>
	/// Six slots in two rows of three, filled in order by BuildInfo; any slot without an entry is
	/// replaced with an empty string.
	/// </summary>
	private const string BONUS_MASK = "&param1&param2&param3\n&param4&param5&param6";

	/// <summary>
	/// Read and written through PrimaryHolders(); FromJson sets it to supply when the item is in
	/// use and to bag otherwise.
	/// </summary>
	private ItemHolders _place_holder = ItemHolders.invalid;

	/// <summary>
	/// Read and written through SecondaryHolders(); FromJson gives it the same value as the primary
	/// holder.
	/// </summary>
	private ItemHolders _holder = ItemHolders.invalid;

	/// <summary>
	/// Set only by CreateCopy; a template cannot be grabbed (see CanBeGrabbed).
	/// </summary>
	internal bool isTemplate;

	/// <summary>
	/// Maps a placeholder name without its leading '&amp;' to the text that replaces it in the
	/// localized description. FromJson replaces this dictionary with a new one when it finds
	/// placeholders.
	/// </summary>
	internal Dictionary<string, string> descriptionParams = new Dictionary<string, string>();

	internal Dictionary<string, string> effectParams = new Dictionary<string, string>();

	/// <summary>
	/// Filled from "next_level_effect" but matched against the effect text, so it feeds the same
	/// template as effectParams with next-level values.
	/// </summary>
	internal Dictionary<string, string> nextLevelEffectParams = new Dictionary<string, string>();

	internal Dictionary<string, string> requirementParams = new Dictionary<string, string>();

	/// <summary>
	/// Locale ids; 0 means "none". BuildTooltip falls back to the manual skill list only when all
	/// three are 0.
	/// </summary>
	internal int descriptionId;

	internal int effectId;

	internal int requirementId;

	internal List<int> titleIds = new List<int>();

	/// <summary>
	/// Flat skill values. FromJson also stores requiredLevel here under SkillID.level, so the level
	/// shows up among the bonuses.
	/// </summary>
	internal Dictionary<SkillID, int> skillLevels = new Dictionary<SkillID, int>();

	/// <summary>
	/// Percent bonuses; FromJson adds an entry only for a nonzero percent, so an empty map means
	/// "no percent bonuses".
	/// </summary>
	internal Dictionary<SkillID, int> skillBonusPercents = new Dictionary<SkillID, int>();

	/// <summary>
	/// Unix time the item stays active until; 0 hides the "active till" line in BuildInfo.
	/// </summary>
	internal int activeTillTime;

	internal int activeHours;

	internal EPlaceHolder placeHolder;

	/// <summary>
	/// Server id as text. "0" means the item has no id, which is what HasNoId checks; FromJson
	/// turns a missing id into "0".
	/// </summary>
	internal string id = "0";

	internal string key = string.Empty;

	internal bool isGift;

	internal int requiredLevel;

	internal int level;

	/// <summary>
	/// One entry per currency: index 0, 1 and 2 match the price_money1, price_money2 and
	/// price_money3 keys.
	/// </summary>
	internal int[] prices = new int[3];

	/// <summary>
	/// Holds the prices saved by Update before it overwrites them, so ResetSlotBlock can put them
	/// back; only the first two currencies are used.
	/// </summary>
	internal int[] previousPrices = new int[3];

	internal string[] itemStrings = new string[3];

	/// <summary>
	/// Refund per currency, read from the sell_cost_money keys; BuildTooltip shows these instead of
	/// prices when not in merchant mode.
	/// </summary>
	internal int[] sellCosts = new int[3];

	internal string displayName = string.Empty;

	internal QualityRating itemType = QualityRating.invalid;

	internal int shopPosition;

	internal int reduceHealth;

	internal int reducePercentHealth;

	internal string damageBlockText = string.Empty;

	internal string actCondition = string.Empty;

	internal bool canAct;

	internal bool canBuy = true;

	internal string message = string.Empty;

	internal string fromUser = string.Empty;

	internal int createdAt;

	internal bool isBlocked;

	internal int unblockTime;

	internal int blockEndTime;

	internal int startBlockTime;

	internal int[] marketAvgPrices = new int[3];

	internal int live_time;

	internal bool market_can_be_sold_for_money1 = true;

	internal bool market_can_be_sold_for_money2 = true;

	/// <summary>
	/// These initial values apply only to items built without FromJson, which writes 0 when the key
	/// is absent.
	/// </summary>
	internal int market_min_sell_price_money1 = 25;

	internal int market_min_sell_price_money2 = 1;

	internal int discount_percent;

	internal bool isRare;

	internal int expireAt;

	internal int tavern_minigame_chance_to_get_ho;

	internal string tavern_minigame_chance_to_get_puzzle = string.Empty;

	internal bool inUse;

	internal string extraText = string.Empty;

	internal ItemContainer extraSchedule;

	internal bool hasTimer;

	internal int extending_time;

	internal int level_item;

	internal int[] skip_extend_time_price = new int[3];

	internal int extending_end_time;

	private ItemActionSet actions;

	/// <summary>
	/// Set by Init from the key; every Is... check and _create_action read it, so it must be set
	/// before the actions are built.
	/// </summary>
	public EItemType m_ItemType;

	/// <summary>
	/// Private, so instances come only from Create and the factories built on it.
	/// </summary>
	private Item()
	{
	}

	#region Methods

		internal static Item Create()
		{
			return new Item();
		}

		/// <summary>
		/// Returns a fixed effect name for every item; being virtual, a subclass can choose its
		/// own.
		/// </summary>
		internal virtual string GetUseFX()
		{
			return "ui_drink";
		}

		internal string GetKeyText()
		{
			return World.GetResourceName(this.key, false);
		}

		/// <summary>
		/// Builds the tooltip card. The colored title (the "[-]" closes the color) goes into name,
		/// the cost line into cost, and the localized texts into description or skills.
		/// from_alchemy leaves out the active-hours and expiry lines.
		/// </summary>
		internal SkillLevelInfo BuildTooltip(bool merch, bool from_info, bool from_alchemy, EColor title_color)
		{
			SkillLevelInfo itemCardVars = new SkillLevelInfo();
			string text = ColorManager.GetColorHTML(title_color) + this.BuildTitle() + "[-]";
			// Boosts and discounts get an "active for N hours" line and, when expireAt is set, an
			// expiry date line.
			if (this.placeHolder == EPlaceHolder.boost || this.placeHolder == EPlaceHolder.discounts)
			{
				if (!from_alchemy)
				{
					string text2 = Locale.GetText(1496);
					text2 = text2.Replace("&time", ColorManager.GetColorHTML(EColor.level) + this.activeHours.ToString() + "[-]");
					string text3 = "\n";
					// For b_015 the two lines and the title are joined with a single newline
					// instead of a blank line.
					if (this.key == "b_015")
					{
						text3 = string.Empty;
					}
					if (this.expireAt != 0)
					{
						string text4 = Locale.GetText(1935);
						DateTime dateTimeFromUnixTime = Utility.GetDateTimeFromUnixTime((uint)this.expireAt);
						text2 += text3 + text4.Replace("&date", ColorManager.GetColorHTML(EColor.level) + dateTimeFromUnixTime.ToString("dd/MM/yyyy") + "[-]");
					}
					text = text + "\n" + text3 + text2;
				}
			}
			itemCardVars.description = string.Empty;
			itemCardVars.name = text;
			// merch chooses the buy prices; otherwise the sell costs are shown. For example, with
			// sellCosts {40,0,0} the line is the label text followed by the formatted 40.
			itemCardVars.cost = Locale.GetText(610) + CostFormatter._getDrops(merch ? this.prices : this.sellCosts);
			// The manual skill list is used only when the item has no description, effect or
			// requirement id at all.
			bool flag = this.descriptionId == 0;
			if (this.requirementId != 0 || this.effectId != 0)
			{
				flag = false;
			}
			if (flag)
			{
				itemCardVars.skills = this._desc_manual();
			}
			else
			{
				string text5 = string.Empty;
				// Description and effect texts are joined with no separator; only the requirement
				// text is put on a new line.
				if (this.descriptionId != 0)
				{
					text5 = this.get_description(this.descriptionId, this.descriptionParams);
				}
				if (this.effectId != 0)
				{
					text5 += this.get_description(this.effectId, this.effectParams);
				}
				if (this.effectId != 0)
				{
					// The next-level text uses the same effect template with
					// nextLevelEffectParams, plus the requirement line when there is one.
					itemCardVars.description_next_level = this.get_description(this.effectId, this.nextLevelEffectParams);
				}
				if (this.requirementId != 0)
				{
					text5 += "\n";
					text5 += this.get_description(this.requirementId, this.requirementParams);
					if (this.effectId != 0)
					{
						itemCardVars.description_next_level = itemCardVars.description_next_level + "\n" + this.get_description(this.requirementId, this.requirementParams);
					}
				}
				// These two keys show their text in the skills area instead of the description.
				if (this.key == "b_016" || this.key == "b_017")
				{
					itemCardVars.skills = text5;
				}
				else
				{
					itemCardVars.description = text5;
				}
			}
			// Added for every path, so b_013 to b_015 always end with their extra localized line.
			itemCardVars.skills += Item._get_special_local_from_key(this.key);
			return itemCardVars;
		}

		/// <summary>
		/// Returns a newline plus a fixed localized line for b_013, b_014 and b_015, and an empty
		/// string for any other key.
		/// </summary>
		private static string _get_special_local_from_key(string key)
		{
			switch (key)
			{
			case "b_015":
				return "\n" + Locale.GetText(1974);
			case "b_014":
				return "\n" + Locale.GetText(1973);
			case "b_013":
				return "\n" + Locale.GetText(1972);
			}
			return string.Empty;
		}

		internal SkillLevelInfo BuildTooltipDefault(bool merch, bool from_info, bool from_alchemy)
		{
			return this.BuildTooltip(merch, from_info, from_alchemy, EColor.level);
		}

		/// <summary>
		/// Builds the icon-and-value line used when an item has no localized description. Non-magic
		/// potions show only health; everything else lists its skill values. A damage-block entry
		/// is added last in both cases.
		/// </summary>
		private string _desc_manual()
		{
			string text = string.Empty;
			if (this.placeHolder == EPlaceHolder.potions && !this.IsMagic())
			{
				// A percent value takes precedence: reducePercentHealth 20 gives "[i:i_health]
				// 20%". Only when it is 0 does reduceHealth 50 give "[i:i_health] +50". When both
				// are 0, nothing is shown.
				if (this.reducePercentHealth != 0 || this.reduceHealth != 0)
				{
					if (this.reducePercentHealth == 0)
					{
						text = text + "[i:i_health] +" + this.reduceHealth;
					}
					else
					{
						text = text + "[i:i_health] " + this.reducePercentHealth + "%";
					}
				}
			}
			else
			{
				Dictionary<SkillID, int> dictionary = this.skillLevels;
				string text2 = string.Empty;
				// When any percent bonus exists, only the percent map is listed with a "%" suffix
				// and flat values are dropped. The one exception is the level entry, which is
				// copied into a new map first so it still appears.
				if (this.skillBonusPercents.Count > 0)
				{
					text2 = "%";
					dictionary = this.skillBonusPercents;
					if (this.skillLevels.ContainsKey(SkillID.level))
					{
						Dictionary<SkillID, int> dictionary2 = new Dictionary<SkillID, int>();
						dictionary2.Add(SkillID.level, this.skillLevels[SkillID.level]);
						foreach (KeyValuePair<SkillID, int> keyValuePair in dictionary)
						{
							dictionary2.Add(keyValuePair.Key, keyValuePair.Value);
						}
						dictionary = dictionary2;
					}
				}
				foreach (KeyValuePair<SkillID, int> keyValuePair2 in dictionary)
				{
					if (keyValuePair2.Value != 0)
					{
						string text3 = "[i:&ico]&bonus";
						text3 = text3.Replace("&ico", TextureManager.GetTexture(keyValuePair2.Key, ESkillsGroupIconSize.middle));
						string text4 = string.Empty;
						// Positive values get "+", but the level entry never gets "+" or "%". For
						// example, attack 5% shows "+5% " and level 10 shows "10 ". Zero values
						// are skipped.
						if (keyValuePair2.Value > 0 && keyValuePair2.Key != SkillID.level)
						{
							text4 = "+";
						}
						text3 = text3.Replace("&bonus", string.Concat(new object[]
						{
							text4,
							keyValuePair2.Value,
							(keyValuePair2.Key == SkillID.level) ? string.Empty : text2,
							" "
						}));
						text += text3;
					}
				}
			}
			// damageBlockText is already formatted by FromJson, so it is inserted as is with the
			// fixed block icon.
			if (this.damageBlockText != string.Empty)
			{
				string text5 = "[i:&ico]&bonus";
				text5 = text5.Replace("&ico", "i_damage_block");
				text5 = text5.Replace("&bonus", this.damageBlockText + " ");
				text += text5;
			}
			return text;
		}

		/// <summary>
		/// The checks run in order and the first match wins. For example, a blocked ring below the
		/// required level reports req_level, not blocked.
		/// </summary>
		internal EEquipState GetEquipState()
		{
			if (World.GetCharacter().GetLevel() < this.requiredLevel)
			{
				return EEquipState.req_level;
			}
			// An owned amulet or ring that the server marks as unable to act is reported as a
			// level requirement too. Shop items without an id skip this check.
			if (!this.canAct && (this.placeHolder == EPlaceHolder.amulet || this.placeHolder == EPlaceHolder.ring) && !this.HasNoId())
			{
				return EEquipState.req_level;
			}
			if (this.placeHolder == EPlaceHolder.ingredient || this.placeHolder == EPlaceHolder.essence)
			{
				return EEquipState.specific_item;
			}
			if (this.isBlocked)
			{
				return EEquipState.blocked;
			}
			return EEquipState.possible;
		}

		internal bool CanUse()
		{
			return true;
		}

		/// <summary>
		/// Run at the end of FromJson. Any key containing "b_" becomes a boost first, and the
		/// switch then overrides listed keys; for example, b_006 ends up as special_boost. A key
		/// that matches nothing keeps its previous type.
		/// </summary>
		internal void Init()
		{
			if (this.key.Contains("b_"))
			{
				this.m_ItemType = EItemType.boost;
			}
			switch (this.key)
			{
			case "b_006":
			case "b_007":
			case "b_008":
			case "b_009":
			case "b_010":
			case "b_011":
			case "b_012":
			case "b_013":
			case "b_014":
			case "b_015":
				this.m_ItemType = EItemType.special_boost;
				break;
			case "p_008":
			case "p_009":
				this.m_ItemType = EItemType.magic;
				break;
			case "p_010":
			case "p_011":
			case "p_012":
				this.m_ItemType = EItemType.shield;
				break;
			case "d_001":
			case "d_002":
			case "d_003":
			case "d_004":
				this.m_ItemType = EItemType.discount;
				break;
			case "p_005":
			case "p_006":
			case "p_007":
				this.m_ItemType = EItemType.potions;
				break;
			case "i_001":
			case "i_002":
			case "i_003":
			case "i_004":
			case "i_005":
			case "i_006":
			case "i_007":
			case "i_008":
			case "i_009":
			case "e_001":
				this.m_ItemType = EItemType.ingridient;
				break;
			}
			// The actions are built after m_ItemType is set, because _create_action picks each
			// action type from it.
			ItemAction action = ItemAction.buy;
			ItemAction action2 = ItemAction.buy_and_use;
			ItemAction action3 = ItemAction.sell;
			ItemAction action4 = ItemAction.take_off;
			ItemAction action5 = ItemAction.use;
			this.actions = new ItemActionSet(this._create_action(action), this._create_action(action2), this._create_action(action3), this._create_action(action4), this._create_action(action5));
		}

		/// <summary>
		/// Clears every block field on both the slot and its item, and restores the first two
		/// prices from the values Update saved. Removes the market timer label when one exists.
		/// </summary>
		internal void ResetSlotBlock(SlotHandler slot)
		{
			slot.isBlocked = false;
			slot.GetItem().item.unblockTime = 0;
			slot.GetItem().item.startBlockTime = 0;
			slot.GetItem().item.blockEndTime = 0;
			slot.GetItem().item.isBlocked = false;
			if (slot.GetItem().MarketTimer != null)
			{
				slot.GetItem().ResetTimerLabel();
			}
			// For example, after Update changed prices[0] from 100 to 80, this sets it back to
			// 100.
			slot.GetItem().item.prices[0] = slot.GetItem().item.previousPrices[0];
			slot.GetItem().item.prices[1] = slot.GetItem().item.previousPrices[1];
			slot.isBlocked = false;
			slot.GetItem().item.unblockTime = 0;
			slot.GetItem().item.startBlockTime = 0;
			slot.GetItem().item.blockEndTime = 0;
			slot.GetItem().item.isBlocked = false;
		}

		internal QualityRating GetItemType()
		{
			return this.itemType;
		}

		internal string GetRequirementText()
		{
			string result = string.Empty;
			if (this.requirementId != 0)
			{
				result = this.get_description(this.requirementId, this.requirementParams);
			}
			return result;
		}

		internal ItemHolders SecondaryHolders()
		{
			return this._holder;
		}

		internal void SecondaryHolders(ItemHolders value)
		{
			this._holder = value;
		}

		internal ItemHolders PrimaryHolders()
		{
			return this._place_holder;
		}

		internal void PrimaryHolders(ItemHolders value)
		{
			this._place_holder = value;
		}

		/// <summary>
		/// Joins the localized titles with single spaces and no trailing space. For example, ids
		/// [12, 34] give text(12) + " " + text(34); a null list gives an empty string.
		/// </summary>
		internal string BuildTitle()
		{
			if (this.titleIds == null)
			{
				return string.Empty;
			}
			string text = string.Empty;
			for (int i = 0; i < this.titleIds.Count; i++)
			{
				text += Locale.GetText(this.titleIds[i]);
				if (i != this.titleIds.Count - 1)
				{
					text += " ";
				}
			}
			return text;
		}

		/// <summary>
		/// Same substitution as get_description, but bound to descriptionId and descriptionParams;
		/// returns empty when there is no description id.
		/// </summary>
		internal string BuildDescription()
		{
			if (this.descriptionId == 0)
			{
				return string.Empty;
			}
			string text = Locale.GetText(this.descriptionId);
			if (this.descriptionParams != null)
			{
				foreach (KeyValuePair<string, string> keyValuePair in this.descriptionParams)
				{
					text = text.Replace("&" + keyValuePair.Key, keyValuePair.Value);
				}
			}
			return text;
		}

		internal bool HasNoId()
		{
			return this.id == "0";
		}

		/// <summary>
		/// Builds the info column. Non-magic amulets, rings and potions show a single text: the
		/// effect text if there is one, otherwise the text found through the key. Every other item
		/// gets a grid of up to six bonus entries.
		/// </summary>
		internal ColumnInfo BuildInfo()
		{
			ColumnInfo qe = new ColumnInfo();
			qe.Title = this.BuildTitle();
			// The discounts clause never changes the result, since a discounts placeholder is not
			// one of the three excluded kinds.
			if ((this.placeHolder != EPlaceHolder.amulet && this.placeHolder != EPlaceHolder.ring && this.placeHolder != EPlaceHolder.potions) || this.IsMagic() || this.placeHolder == EPlaceHolder.discounts)
			{
				List<string> list = new List<string>();
				foreach (KeyValuePair<SkillID, int> keyValuePair in this.skillLevels)
				{
					if (keyValuePair.Value != 0)
					{
						string text2 = "&bonus[i:&ico]";
						text2 = text2.Replace("&ico", TextureManager.GetTexture(keyValuePair.Key, ESkillsGroupIconSize.middle));
						string text3 = string.Empty;
						if (keyValuePair.Value > 0 && keyValuePair.Key != SkillID.level)
						{
							text3 = "+";
						}
						text2 = text2.Replace("&bonus", text3 + keyValuePair.Value + " ");
						list.Add(text2);
					}
				}
				foreach (KeyValuePair<SkillID, int> keyValuePair2 in this.skillBonusPercents)
				{
					if (keyValuePair2.Value != 0)
					{
						string text4 = "&bonus[i:&ico]";
						text4 = text4.Replace("&ico", TextureManager.GetTexture(keyValuePair2.Key, ESkillsGroupIconSize.middle));
						string text5 = string.Empty;
						if (keyValuePair2.Value > 0 && keyValuePair2.Key != SkillID.level)
						{
							text5 = "+";
						}
						text4 = text4.Replace("&bonus", text5 + keyValuePair2.Value + "% ");
						list.Add(text4);
					}
				}
				if (this.damageBlockText != string.Empty)
				{
					string text6 = "&bonus[i:&ico]";
					text6 = text6.Replace("&ico", "i_damage_block");
					text6 = text6.Replace("&bonus", this.damageBlockText + " ");
					list.Add(text6);
				}
				// Boosts, magic potions and discounts get the "active till" line only when
				// activeTillTime is nonzero; magic potions also get their description first.
				if (this.placeHolder == EPlaceHolder.boost || (this.placeHolder == EPlaceHolder.potions && this.IsMagic()) || this.placeHolder == EPlaceHolder.discounts)
				{
					if (this.placeHolder == EPlaceHolder.potions && this.IsMagic())
					{
						list.Add(this.BuildDescription());
					}
					if (this.activeTillTime != 0)
					{
						DateTime dateTimeFromUnixTime = Utility.GetDateTimeFromUnixTime((uint)this.activeTillTime);
						string text7 = string.Format("{0:dd.MM.yyyy HH:mm}", dateTimeFromUnixTime);
						string item = Locale.GetText(1497).Replace("&time", ColorManager.GetColorHTML(EColor.level) + text7);
						list.Add(item);
					}
				}
				if (this.placeHolder == EPlaceHolder.amulet)
				{
					list.Add(this.BuildDescription());
					if (this.activeTillTime != 0)
					{
						DateTime dateTimeFromUnixTime2 = Utility.GetDateTimeFromUnixTime((uint)this.activeTillTime);
						string text8 = string.Format("{0:dd.MM.yyyy HH:mm}", dateTimeFromUnixTime2);
						string item2 = Locale.GetText(1497).Replace("&time", ColorManager.GetColorHTML(EColor.level) + text8);
						list.Add(item2);
					}
				}
				// Entries fill the slots in order, and any beyond the sixth are dropped. With four
				// entries the result is "e1e2e3\ne4" and slots five and six become empty.
				string text9 = "&param1&param2&param3\n&param4&param5&param6";
				for (int i = 0; i < 6; i++)
				{
					string text10 = (i + 1).ToString();
					if (i < list.Count)
					{
						text9 = text9.Replace("&param" + text10, list[i]);
					}
					else
					{
						text9 = text9.Replace("&param" + text10, string.Empty);
					}
				}
				qe.Columns.Add(text9);
			}
			else if (this.effectId != 0)
			{
				qe.Columns.Add(this.get_description(this.effectId, this.effectParams));
			}
			else
			{
				qe.Columns.Add(Locale.GetText(ResourceIdLookup.ResolveResourceId(this.key)));
			}
			return qe;
		}

		/// <summary>
		/// Builds the request body by hand. An amount of 0 leaves the amount field out. Position is
		/// sent as a quoted string and amount as a number. For example, key p_005 at position 3
		/// with amount 2 gives {"key":"p_005","amount":2,"position":"3"}.
		/// </summary>
		internal string ToJson(int amount)
		{
			string text = string.Empty;
			if (amount == 0)
			{
				text = "{\"key\":" + Item._qm(this.key) + ",\"position\":" + Item._qm(this.shopPosition.ToString()) + "}";
			}
			else
			{
				text = string.Concat(new object[]
				{
					"{\"key\":",
					Item._qm(this.key),
					",\"amount\":",
					amount,
					",\"position\":",
					Item._qm(this.shopPosition.ToString()),
					"}"
				});
			}
			return text;
		}

		/// <summary>
		/// Looks up the localized text and replaces each "&amp;name" with its value, in the map's
		/// enumeration order. A null map returns the plain text.
		/// </summary>
		private string get_description(int locale_desc, Dictionary<string, string> prm)
		{
			string text = Locale.GetText(locale_desc);
			if (prm != null)
			{
				foreach (KeyValuePair<string, string> keyValuePair in prm)
				{
					text = text.Replace("&" + keyValuePair.Key, keyValuePair.Value.ToString());
				}
			}
			return text;
		}

		/// <summary>
		/// Reads the locale id from the sub-object's "description" key (0 if missing) and hands
		/// over to the overload that fills prm.
		/// </summary>
		private static int get_participants_locale_desc(Dictionary<string, string> prm, Dictionary<string, object> json)
		{
			int locale_desc = 0;
			if (json.ContainsKey("description"))
			{
				locale_desc = (int)json["description"];
			}
			return Item.get_participants_locale_desc(prm, json, locale_desc);
		}

		/// <summary>
		/// Adds each json key whose "&amp;key" occurs in the text to prm, trimmed. Dictionary.Add
		/// throws if two keys trim to the same name. The id is returned unchanged, so 0 means no
		/// text and no params.
		/// </summary>
		private static int get_participants_locale_desc(Dictionary<string, string> prm, Dictionary<string, object> json, int locale_desc)
		{
			if (locale_desc != 0)
			{
				string text = Locale.GetText(locale_desc);
				// Text without any '&' has no placeholders, so the json is not scanned.
				if (text.Contains("&"))
				{
					foreach (KeyValuePair<string, object> keyValuePair in json)
					{
						if (text.Contains("&" + keyValuePair.Key.Trim()))
						{
							string key = keyValuePair.Key.Trim();
							string value = keyValuePair.Value.ToString().Trim();
							prm.Add(key, value);
						}
					}
				}
			}
			return locale_desc;
		}

		/// <summary>
		/// Applies a fresh server copy to an existing item. Only market, block and extension fields
		/// are updated; titles, skills and the key stay as they were.
		/// </summary>
		internal static void Update(Item dest, Item from)
		{
			// The old prices are saved before being overwritten, so ResetSlotBlock can restore
			// them later.
			dest.previousPrices[0] = dest.prices[0];
			dest.previousPrices[1] = dest.prices[1];
			dest.prices[0] = from.prices[0];
			dest.prices[1] = from.prices[1];
			dest.blockEndTime = from.blockEndTime;
			dest.unblockTime = from.unblockTime;
			dest.startBlockTime = from.startBlockTime;
			dest.isBlocked = from.isBlocked;
			dest.level_item = from.level_item;
			dest.extending_time = from.extending_time;
			// These assign references, so dest shares the price array and the effect map with from
			// from now on.
			dest.skip_extend_time_price = from.skip_extend_time_price;
			dest.extending_end_time = from.extending_end_time;
			dest.effectParams = from.effectParams;
		}

		/// <summary>
		/// Chooses the inventory tab from the key. The checks use Contains, not a prefix test, and
		/// run in this order, so earlier tests win.
		/// </summary>
		internal static InventoryCategory GetCategory(Item itm)
		{
			if (itm.key.Contains("b_"))
			{
				// Among boosts, only b_016 and b_017 go to the special tab.
				if (itm.key == "b_016" || itm.key == "b_017")
				{
					return InventoryCategory.special;
				}
				return InventoryCategory.boost;
			}
			if (itm.key == "p_008" || itm.key == "p_009")
			{
				return InventoryCategory.special;
			}
			// The "x" variants already contain the plain prefix (for example "xa_" contains "a_");
			// the separate checks don't change the result.
			if (itm.key.Contains("a_") || itm.key.Contains("xa_") || itm.key.Contains("s_") || itm.key.Contains("xs_") || itm.key.Contains("h_") || itm.key.Contains("xh_"))
			{
				return InventoryCategory.outfit;
			}
			if (itm.key.Contains("p_"))
			{
				return InventoryCategory.potions;
			}
			if (itm.key.Contains("w_") || itm.key.Contains("xw_"))
			{
				return InventoryCategory.weapon;
			}
			if (itm.key.Contains("m_"))
			{
				return InventoryCategory.special;
			}
			if (itm.key.Contains("r_"))
			{
				return InventoryCategory.special;
			}
			if (itm.key.Contains("i_") || itm.key.Contains("e_"))
			{
				return InventoryCategory.special;
			}
			if (itm.key.Contains("d_"))
			{
				return InventoryCategory.potions;
			}
			if (itm.key.Contains("g_"))
			{
				return InventoryCategory.gifts;
			}
			return InventoryCategory.hidden;
		}

		/// <summary>
		/// Produces an empty item flagged as a template, not a copy of any existing item.
		/// </summary>
		/// <summary>
		/// A second item with the same data; the lists and tables are shared with this one.
		/// </summary>
		internal Item Clone()
		{
			// The key, the flags and the number fields are copied. The price arrays and the action
			// set are shared as well, so changing prices[0] on the copy also changes it on the
			// source.
			return (Item)this.MemberwiseClone();
		}

		internal static Item CreateCopy()
		{
			// isTemplate is the only field set, which makes CanBeGrabbed false. Init is not
			// called, so the action set stays unset until it runs.
			Item item = Item.Create();
			item.isTemplate = true;
			return item;
		}

		/// <summary>
		/// Unlike BuildTitle, each part that parses as a number is added with a trailing space, and
		/// anything else is skipped. For example, "12;x;34" gives text(12) + " " + text(34) + " ".
		/// </summary>
		internal static string LocalizeTitles(string title)
		{
			string text = string.Empty;
			string[] array = title.Split(new char[]
			{
				';'
			});
			for (int i = 0; i < array.Length; i++)
			{
				int num = 0;
				if (int.TryParse(array[i], out num))
				{
					text = text + Locale.GetText(num) + " ";
				}
			}
			return text;
		}

		private static string _qm(string str)
		{
			return "\"" + str + "\"";
		}

		/// <summary>
		/// Builds an item from one server record. It mutates tmp: "level" is removed and the puzzle
		/// chance is rewritten. Init runs last, once the key and type data are in place.
		/// </summary>
		internal static Item FromJson(Dictionary<string, object> tmp)
		{
			Item item = Item.Create();
			item.key = JsonUtils.Parse<string>(tmp, "key", string.Empty);
			if (item.key.Contains("g_"))
			{
				item.isGift = true;
			}
			// Removed from tmp after reading, so the placeholder scan for the description below no
			// longer sees a "level" key.
			if (tmp.ContainsKey("level"))
			{
				item.level = (int)tmp["level"];
				tmp.Remove("level");
			}
			if (tmp.ContainsKey("type"))
			{
				item.itemType = (QualityRating)Enum.Parse(typeof(QualityRating), (string)tmp["type"]);
			}
			// Also stored as the level entry in skillLevels, which the bonus lists show without a
			// "+".
			if (tmp.ContainsKey("required_level"))
			{
				item.requiredLevel = (int)tmp["required_level"];
				item.skillLevels[SkillID.level] = item.requiredLevel;
			}
			item.createdAt = JsonUtils.Parse<int>(tmp, "created_at", 0);
			// Reads SkillID values 1 to 6 from keys named after the enum members. Add throws if
			// that id is already in skillLevels.
			for (int i = 1; i < 7; i++)
			{
				string text = ((SkillID)i).ToString();
				if (tmp.ContainsKey(text))
				{
					int value = (int)tmp[text];
					item.skillLevels.Add((SkillID)i, value);
				}
			}
			item.message = JsonUtils.Parse<string>(tmp, "message", string.Empty);
			// Keys price_money1 to price_money3, when present, override the values from
			// ParsePrices.
			item.prices = JsonUtils.ParsePrices(tmp);
			if (tmp.ContainsKey("price_money1"))
			{
				item.prices[0] = (int)tmp["price_money1"];
			}
			if (tmp.ContainsKey("price_money2"))
			{
				item.prices[1] = (int)tmp["price_money2"];
			}
			if (tmp.ContainsKey("price_money3"))
			{
				item.prices[2] = (int)tmp["price_money3"];
			}
			if (tmp.ContainsKey("damage_block_percent"))
			{
				// An int value of 15 becomes "15%". A string is read as an IntRange instead: Start
				// 5 and end 10 give "+5,+10%", and an end of 0 or less gets no "+" before it.
				object blockValue = tmp["damage_block_percent"];
				if (blockValue.GetType() == typeof(int))
				{
					item.damageBlockText = ((int)blockValue).ToString() + "%";
				}
				else
				{
					string text2 = (string)blockValue;
					IntRange range = new IntRange(text2);
					string text3 = string.Empty;
					if (range.end > 0)
					{
						text3 = "+";
					}
					item.damageBlockText = string.Concat(new object[]
					{
						"+",
						range.Start,
						",",
						text3,
						range.end,
						"%"
					});
				}
			}
			item.sellCosts[0] = JsonUtils.Parse<int>(tmp, "sell_cost_money1", 0);
			item.sellCosts[1] = JsonUtils.Parse<int>(tmp, "sell_cost_money2", 0);
			item.sellCosts[2] = JsonUtils.Parse<int>(tmp, "sell_cost_money3", 0);
			item.displayName = World.GetIconResourceName(item.key, false);
			item.inUse = JsonUtils.Parse<bool>(tmp, "in_use", false);
			// The placeholder number from the server comes first; only when it equals invalid is
			// it worked out from the key.
			item.placeHolder = (EPlaceHolder)JsonUtils.Parse<int>(tmp, "placeholder", 0);
			if (item.placeHolder == EPlaceHolder.invalid)
			{
				item.placeHolder = Item.GetPlaceHolder(item.key);
			}
			if (tmp.ContainsKey("title") && tmp["title"] != null)
			{
				// A string title is a ';' list: "12;34;" gives ids 12 and 34, and the empty last
				// part is skipped. int.Parse throws on a part that is not a number. Any other
				// title value is cast to int as a single id.
				if (tmp["title"] is string)
				{
					string text4 = (string)tmp["title"];
					string[] array = text4.Split(new char[]
					{
						';'
					});
					for (int j = 0; j < array.Length; j++)
					{
						if (array[j] != string.Empty)
						{
							item.titleIds.Add(int.Parse(array[j]));
						}
					}
				}
				else
				{
					item.titleIds.Add((int)tmp["title"]);
				}
			}
			item.shopPosition = JsonUtils.Parse<int>(tmp, "shop_position", 0);
			// A missing id becomes "0", which HasNoId treats as "no id".
			item.id = JsonUtils.Parse<int>(tmp, "id", 0).ToString();
			item.actCondition = JsonUtils.Parse<string>(tmp, "act_condition", string.Empty);
			item.canAct = JsonUtils.Parse<bool>(tmp, "can_act", false);
			item.reduceHealth = JsonUtils.Parse<int>(tmp, "reduce_health", 0);
			item.reducePercentHealth = JsonUtils.Parse<int>(tmp, "reduce_percent_health", 0);
			// Each nonzero percent becomes an entry in skillBonusPercents; zero values are left
			// out.
			int num = JsonUtils.Parse<int>(tmp, "attack_percent", 0);
			int num2 = JsonUtils.Parse<int>(tmp, "agility_percent", 0);
			int num3 = JsonUtils.Parse<int>(tmp, "luck_percent", 0);
			int num4 = JsonUtils.Parse<int>(tmp, "defence_percent", 0);
			int num5 = JsonUtils.Parse<int>(tmp, "health_percent", 0);
			if (num != 0)
			{
				item.skillBonusPercents.Add(SkillID.attack, num);
			}
			if (num2 != 0)
			{
				item.skillBonusPercents.Add(SkillID.agility, num2);
			}
			if (num3 != 0)
			{
				item.skillBonusPercents.Add(SkillID.luck, num3);
			}
			if (num4 != 0)
			{
				item.skillBonusPercents.Add(SkillID.defence, num4);
			}
			if (num5 != 0)
			{
				item.skillBonusPercents.Add(SkillID.health, num5);
			}
			item.activeHours = JsonUtils.Parse<int>(tmp, "active_hours", 0);
			item.activeTillTime = JsonUtils.Parse<int>(tmp, "active_till", 0);
			// Items in use start in supply and all others in bag, with the same holder as primary
			// and secondary.
			item.PrimaryHolders((!item.inUse) ? ItemHolders.bag : ItemHolders.supply);
			item.SecondaryHolders(item.PrimaryHolders());
			item.isBlocked = JsonUtils.Parse<bool>(tmp, "blocked", false);
			item.fromUser = JsonUtils.Parse<string>(tmp, "from_user", string.Empty);
			item.unblockTime = JsonUtils.Parse<int>(tmp, "unblock_time", 0);
			item.blockEndTime = JsonUtils.Parse<int>(tmp, "block_end_time", 0);
			item.startBlockTime = JsonUtils.Parse<int>(tmp, "start_block_time", 0);
			if (tmp.ContainsKey("market_avg_price"))
			{
				Dictionary<string, object> tmp2 = (Dictionary<string, object>)tmp["market_avg_price"];
				item.marketAvgPrices = JsonUtils.ParseMoneyArr(tmp2);
			}
			item.market_can_be_sold_for_money1 = JsonUtils.Parse<bool>(tmp, "market_can_be_sold_for_money1", true);
			item.market_can_be_sold_for_money2 = JsonUtils.Parse<bool>(tmp, "market_can_be_sold_for_money2", true);
			item.market_min_sell_price_money1 = JsonUtils.Parse<int>(tmp, "market_min_sell_price_money1", 0);
			item.market_min_sell_price_money2 = JsonUtils.Parse<int>(tmp, "market_min_sell_price_money2", 0);
			// When present, this key's value replaces the flag read just above, taken as is;
			// otherwise the earlier value stays.
			item.market_can_be_sold_for_money2 = JsonUtils.Parse<bool>(tmp, "market_cant_be_sold_for_money2", item.market_can_be_sold_for_money2);
			item.live_time = JsonUtils.Parse<int>(tmp, "live_time", 0);
			item.isRare = JsonUtils.Parse<bool>(tmp, "is_rare", false);
			item.expireAt = JsonUtils.Parse<int>(tmp, "expire_at", 0);
			item.tavern_minigame_chance_to_get_ho = JsonUtils.Parse<int>(tmp, "tavern_minigame_chance_to_get_ho", 0);
			// A numeric text is truncated to an integer, for example "12.7" becomes "12". The
			// result is also written back into tmp. Text that doesn't parse is kept unchanged.
			if (tmp.ContainsKey("tavern_minigame_chance_to_get_puzzle"))
			{
				item.tavern_minigame_chance_to_get_puzzle = (string)tmp["tavern_minigame_chance_to_get_puzzle"];
				float value2 = 0f;
				if (float.TryParse(item.tavern_minigame_chance_to_get_puzzle, out value2))
				{
					item.tavern_minigame_chance_to_get_puzzle = ((int)value2).ToString();
					tmp["tavern_minigame_chance_to_get_puzzle"] = item.tavern_minigame_chance_to_get_puzzle;
				}
			}
			item.canBuy = JsonUtils.Parse<bool>(tmp, "can_buy", true);
			if (tmp.ContainsKey("skip_extend_time_price"))
			{
				Dictionary<string, object> tmp3 = (Dictionary<string, object>)tmp["skip_extend_time_price"];
				item.skip_extend_time_price = JsonUtils.ParsePrices(tmp3);
			}
			item.extending_time = JsonUtils.Parse<int>(tmp, "extending_time", 0);
			item.extending_end_time = JsonUtils.Parse<int>(tmp, "extending_end_time", 0);
			// Starts a forge timer only when both values are positive. The remaining time is the
			// end time minus the current unix time, for example 1000 − 400 = 600, and it is passed
			// together with extending_time.
			if (item.extending_time > 0 && item.extending_end_time > 0)
			{
				World.Instance.TimerService.addTimer(ETimer.extending_forge_timer, (float)(item.extending_end_time - (int)World.getUnixTime()), (float)item.extending_time, (EventHandler)null);
			}
			// Builds descriptionParams from every top-level key whose "&key" occurs in the
			// description text. The test is a substring match, so "&lvl" in the text also matches
			// a key named "lv".
			if (tmp.ContainsKey("description"))
			{
				item.descriptionId = (int)tmp["description"];
				string text5 = Locale.GetText(item.descriptionId);
				if (text5.Contains("&"))
				{
					item.descriptionParams = new Dictionary<string, string>();
					foreach (KeyValuePair<string, object> keyValuePair in tmp)
					{
						if (text5.Contains("&" + keyValuePair.Key.Trim()))
						{
							string key = keyValuePair.Key.Trim();
							string value3 = keyValuePair.Value.ToString().Trim();
							item.descriptionParams.Add(key, value3);
						}
					}
				}
			}
			if (tmp.ContainsKey("effects"))
			{
				Dictionary<string, object> dictionary = (Dictionary<string, object>)tmp["effects"];
				// The effect id comes from the "description" inside "effects", and its params come
				// from the same sub-object.
				item.effectId = Item.get_participants_locale_desc(item.effectParams, dictionary);
				if (tmp.ContainsKey("next_level_effect"))
				{
					Dictionary<string, object> dictionary2 = (Dictionary<string, object>)tmp["next_level_effect"];
					// The next-level values are matched against the current effect text; any
					// description id inside next_level_effect is ignored.
					Item.get_participants_locale_desc(item.nextLevelEffectParams, dictionary2, item.effectId);
				}
			}
			if (tmp.ContainsKey("requirements"))
			{
				Dictionary<string, object> dictionary3 = (Dictionary<string, object>)tmp["requirements"];
				item.requirementId = Item.get_participants_locale_desc(item.requirementParams, dictionary3);
			}
			if (tmp.ContainsKey("discount_percent"))
			{
				item.discount_percent = (int)tmp["discount_percent"];
			}
			item.level_item = JsonUtils.Parse<int>(tmp, "level_item", 0);
			item.Init();
			return item;
		}

		/// <summary>
		/// Maps a key prefix to its equipment slot using Contains, first match wins. Keys with "m_"
		/// or "g_" and no earlier match, like anything unmatched, get invalid.
		/// </summary>
		internal static EPlaceHolder GetPlaceHolder(string key)
		{
			if (key.Contains("xa_"))
			{
				return EPlaceHolder.armor;
			}
			if (key.Contains("a_"))
			{
				return EPlaceHolder.armor;
			}
			if (key.Contains("xh_"))
			{
				return EPlaceHolder.helmet;
			}
			if (key.Contains("h_"))
			{
				return EPlaceHolder.helmet;
			}
			if (key.Contains("xs_"))
			{
				return EPlaceHolder.shield;
			}
			if (key.Contains("s_"))
			{
				return EPlaceHolder.shield;
			}
			if (key.Contains("xw_"))
			{
				return EPlaceHolder.weapon;
			}
			if (key.Contains("w_"))
			{
				return EPlaceHolder.weapon;
			}
			if (key.Contains("b_"))
			{
				return EPlaceHolder.boost;
			}
			// Any key with "p_" ends here. Only p_008 and p_009 are boss potions; all others are
			// plain potions.
			if (key.Contains("p_"))
			{
				if (key == "p_008" || key == "p_009")
				{
					return EPlaceHolder.potion_against_bosses;
				}
				return EPlaceHolder.potions;
			}
			else
			{
				if (key.Contains("r_"))
				{
					return EPlaceHolder.ring;
				}
				if (key.Contains("d_"))
				{
					return EPlaceHolder.discounts;
				}
				if (key.Contains("i_"))
				{
					return EPlaceHolder.ingredient;
				}
				if (key.Contains("e_"))
				{
					return EPlaceHolder.essence;
				}
				return EPlaceHolder.invalid;
			}
		}

		internal bool IsDiscount()
		{
			return this.m_ItemType == EItemType.discount;
		}

		internal bool IsPotions()
		{
			return this.m_ItemType == EItemType.potions;
		}

		internal bool IsBoost()
		{
			return this.m_ItemType == EItemType.boost;
		}

		internal bool IsSpecialBoost()
		{
			return this.m_ItemType == EItemType.special_boost;
		}

		internal bool IsMagic()
		{
			return this.m_ItemType == EItemType.magic;
		}

		internal bool IsShield()
		{
			return this.m_ItemType == EItemType.shield;
		}

		internal bool IsGift()
		{
			return this.m_ItemType == EItemType.gift;
		}

		/// <summary>
		/// Blocked items (market lots) and templates stay in their slot.
		/// </summary>
		internal bool CanBeGrabbed()
		{
			return !this.isBlocked && !this.isTemplate;
		}

		/// <summary>
		/// Mining tools are the keys with the "m_" prefix.
		/// </summary>
		internal bool IsShovel()
		{
			return this.key.StartsWith("m_");
		}

		/// <summary>
		/// An item belongs to the player once the server has given it an id; shop stock carries "0".
		/// </summary>
		internal bool m_IsOwner
		{
			get
			{
				return !this.HasNoId();
			}
		}

		/// <summary>
		/// Costs nothing in any of the three currencies.
		/// </summary>
		internal bool is_free
		{
			get
			{
				return this.prices[0] == 0 && this.prices[1] == 0 && this.prices[2] == 0;
			}
		}

		/// <summary>
		/// The place the item takes in the shop order.
		/// </summary>
		internal int GetWeight()
		{
			return this.shopPosition;
		}

		/// <summary>
		/// What is lost in the first currency when the item is bought and sold again.
		/// </summary>
		internal int GetPriceSub()
		{
			// For example, price 100 and sell cost 40 give 60; the other two currencies are not
			// counted.
			return this.prices[0] - this.sellCosts[0];
		}

		/// <summary>
		/// These forwarding methods read the action set that Init creates, so they need Init to
		/// have run first.
		/// </summary>
		internal PurchaseResult Buy(ItemHandler itemhandler, ref SlotHandler slot)
		{
			return this.actions.Buy(itemhandler, ref slot);
		}

		internal PurchaseResult ProcessBuyAndUse(ItemHandler itemhandler, ref SlotHandler slot)
		{
			return this.actions.BuyAndUse(itemhandler, ref slot);
		}

		internal PurchaseResult ProcessSell(ItemHandler itemhandler, ref SlotHandler slot)
		{
			return this.actions.Sell(itemhandler, ref slot);
		}

		internal PurchaseResult ProcessTakeOff(ItemHandler itemhandler, ref SlotHandler slot)
		{
			return this.actions.Use(itemhandler, ref slot);
		}

		internal PurchaseResult ProcessUse(ItemHandler itemhandler, ref SlotHandler slot)
		{
			return this.actions.Activate(itemhandler, ref slot);
		}

		/// <summary>
		/// Use and buy-and-use get ItemStashAction for potions, boosts, special boosts, shields and
		/// magic items. Otherwise use gets NoOpItemAction and buy-and-use gets ItemRejectAction.
		/// Sell, take-off and any other action get a plain ItemActionBase.
		/// </summary>
		private ItemActionBase _create_action(ItemAction action)
		{
			switch (action)
			{
			case ItemAction.use:
				if (this.IsPotions() || this.IsBoost() || this.IsSpecialBoost() || this.IsShield() || this.IsMagic())
				{
					return new ItemStashAction();
				}
				return new NoOpItemAction();
			case ItemAction.buy:
				return new ItemBagAction();
			case ItemAction.buy_b_015:
				return new BoostItemCheckAction();
			case ItemAction.buy_and_use:
				if (this.IsPotions() || this.IsBoost() || this.IsSpecialBoost() || this.IsShield() || this.IsMagic())
				{
					return new ItemStashAction();
				}
				return new ItemRejectAction();
			case ItemAction.buy_and_use_b_015:
				return new BoostItemAction();
			case ItemAction.sell:
				return new ItemActionBase();
			case ItemAction.take_off:
				return new ItemActionBase();
			case ItemAction.take_on:
				return new ItemActionBase();
			default:
				return new ItemActionBase();
			}
		}

	#endregion
}
