    /// <summary>
    /// Base of the price entries read from game config. Create picks the subclass by config key
    /// name and hands it the raw table, and each subclass reports its config key through Source.
    /// Create returns null for a null table, a null or empty name, or any name outside the listed
    /// keys.
    /// </summary>
    internal abstract class PriceBase
    {
        internal abstract GameConfigKey Source { get; }
        /// <summary>
        /// Reads a config value as int: null gives 0 and a boxed int is unboxed, while any other
        /// boxed type, such as a long or double, throws InvalidCastException.
        /// </summary>
        internal static int GetValue(object o)
        {
            if (o == null)
                return 0;

            return (int)o;
        }

        internal static PriceBase Create(string name, object tbl)
        {
            if (tbl == null || string.IsNullOrEmpty(name))
                return null;

            // Matching is exact and case-sensitive; "money2_bonus_packs" and
            // "money2_bonus_packs_first_pay" are separate keys with separate classes.
            switch (name)
            {
                case "cancel_fight_timer":
                    return new MoneyPrice(tbl);

                case "skip_quest_timer":
                    return new SkipTimerPrice(tbl);

                case "shrooms_cave_instances":
                    return new ShroomCaveInstancesPrice(tbl);

                case "change_skin_price":
                    return new ChangeSkinPrice(tbl);

                case "guild_create_price":
                    return new GuildCreatePrice(tbl);

                case "guard_reward_per_unit":
                    return new GuardRewardPrice(tbl);

                case "shop_new_items_price":
                    return new NewItemsPrice(tbl);

                case "guard_resume_price":
                    return new GuardResumePrice(tbl);

                case "money2_bonus_packs":
                    return new BonusPackPrice(tbl);

                case "rate_for_one_dollar":
                    return new DollarRatePrice(tbl);

                case "dealer_dollar_to_arm":
                    return new ArmDollarPrice(tbl);

                case "dealer_dollar_to_ok":
                    return new DealerOkPrice(tbl);

                case "search_opponent_prices":
                    return new ZombiePriceData(tbl);

                case "money2_bonus_packs_first_pay":
                    return new CostMapPrice(tbl);

                case "magic_books":
                    return new MagicBooksPrice(tbl);

                case "forecast_price":
                    return new PredicationPriceInfo(tbl);

                case "restore_fights_price":
                    return new RestoreFightsPrice(tbl);

                default:
                    return null;

            }
        }
    }
