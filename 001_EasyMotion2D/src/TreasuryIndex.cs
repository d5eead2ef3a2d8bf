/// <summary>
/// Holds the previous and current month prize amounts in two currencies. Each method formats one
/// pair as a localized heading, then a second line with two color-tagged amounts and their currency
/// icons in markup.
/// </summary>
public class TreasuryIndex {
	public int lastMoney1;
	public int lastMoney2;
	public int monthMoney1;
	public int monthMoney2;

	public string GetLastContent()
	{
		string res = Locale.GetText(Tid.prev_month_prize) + "\n" +
			" [ebb31b]" + World.GetText(lastMoney1) + "[-]" +
				" [i:i_gold]" +
				" [bb44bb]" + World.GetText(lastMoney2) + "[-]" +
				" [i:i_shroo]";
		return res;
	}

	public string GetMonthContent()
	{
		string res = Locale.GetText(Tid.cur_month_prize) + "\n" +
			" [ebb31b]" + World.GetText(monthMoney1) + "[-]" +
				" [i:i_gold]" +
				" [bb44bb]" + World.GetText(monthMoney2) + "[-]" +
				" [i:i_shroo]";
		return res;
	}
}
