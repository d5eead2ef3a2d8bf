/*
 * Drives a two-level upgrade dialog for one treasury building. Setup stores the building and two
 * click callbacks, and must run before Start. Start calls UpdateBtns, which reads the character's
 * current level of that building. UpdateBtns loads the level rows and money2 prices, enables or
 * locks the buttons and fills the labels from BuildDescription. BuildDescription fills
 * placeholders in localized strings with config values, balances and active-till dates, wrapped in
 * colour markup. Start then writes the cost labels from the prices UpdateBtns just parsed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class UpdateTreDlgHandler : MonoBehaviour
{	
	[SerializeField] private UILabel m_Header;	
	[SerializeField] private UILabel m_Level1;
	[SerializeField] private UILabel m_Level2;
	[SerializeField] private UILabel m_Desc1;
	[SerializeField] private UILabel m_Desc2;
	
	[SerializeField] private UILabel m_Cost1;
	[SerializeField] private UILabel m_Cost2;
	
	[SerializeField] private UIButtonColored m_Button1;
	[SerializeField] private UIButtonColored m_Button2;

	/// <summary>
	/// Selects which building's level rows and prices every lookup uses. Only Setup assigns it.
	/// </summary>
	private EBuildings building;

	private EventHandler onButton1;
	private EventHandler onButton2;	
	
	/// <summary>
	/// Parsed from the money2 column of level rows 0 and 1 by UpdateBtns. Start reads it only after
	/// calling UpdateBtns.
	/// </summary>
	private int level1Cost;
	private int level2Cost;
	
	private Dictionary<string,string> level2Row;
	private Dictionary<string,string> level1Row;

	protected void Start() {
		UpdateBtns();
		
		m_Cost1.text = Locale.GetText(610)+" [dc66c2]"+level1Cost+"[-]"+ " [i:i_shroo]";
		m_Cost2.text = Locale.GetText(610)+" [dc66c2]"+level2Cost+"[-]"+ " [i:i_shroo]";
	}

	/// <summary>
	/// Only stores the callbacks and building and does not refresh the view. The view is filled
	/// when Start calls UpdateBtns.
	/// </summary>
	internal void Setup(EBuildings bld, EventHandler dlg1, EventHandler dlg2) {
		onButton1=dlg1;
		onButton2=dlg2;
		building=bld;
	}
	
	void OnBackClick() {
		UnityEngine.Object.Destroy(base.gameObject);
	}
	
	/// <summary>
	/// Builds the header and two parameter texts for the given current level by replacing
	/// &amp;-placeholders in localized strings. Only shrooms_treasury and gold_treasury produce
	/// text; any other building returns the CostDescription as constructed.
	/// </summary>
	private CostDescription BuildDescription(int lvl){
		var tree = new CostDescription();
		TableManager.TableData data_money =  TableManager.GetCostData(building);
    	var row_1 = BuildingConfig.GetLevelData(building,0);
    	var row_2 = BuildingConfig.GetLevelData(building,1);
		
    	// Level rows 0 and 1 hold the prices of the two purchasable levels. int.Parse throws if a
    	// column is missing or not numeric.
    	var cost_1 = int.Parse (row_1["money1"]);
    	var cost_2 = int.Parse (row_1["money2"]);
		
		var cost_3 = int.Parse (row_2["money1"]);
		var cost_4 = int.Parse (row_2["money2"]);
		
		// A price of zero or less is left out, so only the closing tags remain for that part.
		string text_c1 =  cost_1>0?" [e9b93d]"+cost_1.ToString()+"":string.Empty;
		string text_c2 =  cost_2>0?" [dc66c2]"+cost_2.ToString()+"":string.Empty;
		tree.Cost1 = "[loc:610]"+text_c1+"[-]"+text_c2+"[-]";
		
		text_c1 =  cost_3>0?" [e9b93d]"+cost_3.ToString()+"":string.Empty;
		text_c2 =  cost_4>0?" [dc66c2]"+cost_4.ToString()+"":string.Empty;
		tree.Cost2 = "[loc:610]"+text_c1+"[-]"+text_c2+"[-]";
		
		var curr_row = BuildingConfig.GetLevelData(building,lvl);
		switch(building)
		{
			case EBuildings.shrooms_treasury:
				switch(lvl){
				    case 0: tree.header = Locale.GetText (842); break;
					case 1: 
						tree.header = Locale.GetText (843);
						var shrooms = World.Instance.Character.GetMoneyTwoBase(); 
						var cost_saves = int.Parse(curr_row["saves_money2"]);
						var str = string.Empty;
						// Shows the smaller of balance and saved amount: with 300 in hand and
						// saves_money2 = 500, the header shows 300.
						if(shrooms>=cost_saves) {
							str = cost_saves.ToString();	
						} else str = shrooms.ToString();
						tree.header =  tree.header.Replace("&count_1", "[dc66c2]"+str+"[-]");
						uint duration_two =  uint.Parse(curr_row["duration"]);
						// duration is in seconds, and TimeSpan.Days keeps only whole days: 604800
						// gives 7, while 86399 gives 0.
						TimeSpan tspanduration_two = new TimeSpan(0,0, (int)duration_two);
						tree.header =  tree.header.Replace("&count_days", "[feb7b5]"+tspanduration_two.Days+"[-]");
						tree.header =  tree.header.Replace("&date", "[feb7b5]"+World.Instance.Character.shroomsTreasuryActiveTill+"[-]");
						tree.header =  tree.header.Replace("&lvl", "[feb7b5]"+lvl.ToString()+"[-]");
					break;
					
					case 2:
						tree.header = Locale.GetText (839);
						var prev_row = BuildingConfig.GetLevelData(EBuildings.shrooms_treasury,1);
						var cost_prev = int.Parse(prev_row["saves_money2"]);
						var shrooms_t = World.Instance.Character.GetMoneyTwoBase();
						// Computed in long so subtracting a larger threshold cannot wrap. A
						// negative result is clamped to 0.
						var shrood_delta = (long)shrooms_t - (long)cost_prev;
						if(shrood_delta<=0) shrood_delta = 0;
						// Percent of the excess over level 1's saved amount: balance 1500,
						// saves_money2 1000 and 10 percent give delta 500 and curr_percent 50,
						// shown as 1000 + 50.
						var curr_percent = (shrood_delta*long.Parse(curr_row["saves_money2_percent"]))/100;
						var str1 = string.Empty;
						// At or below the threshold the balance itself is shown. With a balance of
						// 0, curr_percent is also 0.
						if(shrood_delta==0) {
							if(shrooms_t>0)
								str1 = "[dc66c2]"+shrooms_t.ToString()+"[-]";
							else str1 = "[dc66c2]"+curr_percent.ToString()+"[-]";
						} else {
							str1 = "[dc66c2]"+cost_prev+" + "+curr_percent.ToString()+"[-]";
						}
						tree.header =  tree.header.Replace("&count_1", str1+"[-]");
						uint duration =  uint.Parse(curr_row["duration"]);
						TimeSpan tspanduration = new TimeSpan(0,0, (int)duration);
						tree.header =  tree.header.Replace("&count_days", "[feb7b5]"+tspanduration.Days+"[-]");
						tree.header =  tree.header.Replace("&date", "[feb7b5]"+World.Instance.Character.shroomsTreasuryActiveTill+"[-]");
						tree.header =  tree.header.Replace("&lvl", "[feb7b5]"+lvl.ToString()+"[-]");
					break;
				}
			// Param1 and Param2 always describe levels 1 and 2 from rows 1 and 2, whatever lvl is.
			tree.Param1 = Locale.GetText (844);
			var row_tree_1= BuildingConfig.GetLevelData(building,1);
			uint duration_tree1 =  uint.Parse(row_tree_1["duration"]);
			TimeSpan tspanduration_tree1 = new TimeSpan(0,0, (int)duration_tree1);
			tree.Param1 =  tree.Param1.Replace("&count_days", "[feb7b5]"+tspanduration_tree1.Days+"[-]");
			tree.Param1 =  tree.Param1.Replace("&count_s", "[dc66c2]"+row_tree_1["saves_money2"]+"[-]");
				
			tree.Param2 = Locale.GetText (845);	
			var row_tree= BuildingConfig.GetLevelData(building,2);
			uint duration_tree =  uint.Parse(row_tree["duration"]);
			TimeSpan tspanduration_tree = new TimeSpan(0,0, (int)duration_tree);
			tree.Param2 =  tree.Param2.Replace("&count_days", "[feb7b5]"+tspanduration_tree.Days+"[-]");
			tree.Param2 =  tree.Param2.Replace("&count_s", "[dc66c2]"+row_tree["saves_money2"]+"[-]");
			tree.Param2 =  tree.Param2.Replace("&count_prcnt", "[feb7b5]"+row_tree["saves_money2_percent"]+"[-]");
			break;
			
			case EBuildings.gold_treasury:
				var buf_registry = (GuardRewardPrice)(object)PriceRegistry.GetPrice(GameConfigKey.guard_reward_per_unit);
				// Eight times the per-unit guard reward, e.g. cost 25 gives 200.
				int count_gold = buf_registry.cost*8;
				switch(lvl){
				    case 0: tree.header = Locale.GetText (848); break;
				   case 1: 
						tree.header = Locale.GetText (849);
						tree.header =  tree.header.Replace("&count_g", "[e9b93d]"+count_gold.ToString()+"[-]");
						uint duration_two = uint.Parse(curr_row["duration"]);
						TimeSpan tspanduration_two = new TimeSpan(0,0, (int)duration_two);
						tree.header =  tree.header.Replace("&count_days", "[feb7b5]"+tspanduration_two.Days+"[-]");
						tree.header =  tree.header.Replace("&date_till", "[feb7b5]"+World.Instance.Character.goldTreasuryActiveTill+"[-]");
						tree.header =  tree.header.Replace("&lvl", "[feb7b5]"+lvl.ToString()+"[-]");
					break;
					
					case 2:
						tree.header = Locale.GetText (850);
						// The level 2 amount text comes from CharacterInfo.GetTowerSavingsText,
						// given the unit reward and the row's money1 percent.
						var val_cost = CharacterInfo.GetTowerSavingsText(buf_registry.cost,long.Parse(curr_row["saves_money1_percent"]));
						tree.header =  tree.header.Replace("&count_g", val_cost);
						uint duration =  uint.Parse(curr_row["duration"]);
						TimeSpan tspanduration = new TimeSpan(0,0, (int)duration);
						tree.header =  tree.header.Replace("&count_days", "[feb7b5]"+tspanduration.Days+"[-]");
						tree.header =  tree.header.Replace("&date_till", "[feb7b5]"+World.Instance.Character.goldTreasuryActiveTill+"[-]");
						tree.header =  tree.header.Replace("&lvl", "[feb7b5]"+lvl.ToString()+"[-]");
					break;
				}
				var row_tree_1_1= BuildingConfig.GetLevelData(building,1);
				uint duration_tree1_1 = uint.Parse(row_tree_1_1["duration"]);
				TimeSpan tspanduration_tree1_1 = new TimeSpan(0,0, (int)duration_tree1_1);
				tree.Param1 = Locale.GetText(846);
				tree.Param1 = tree.Param1.Replace("&lvl", "[feb7b5]"+lvl.ToString()+"[-]");
				tree.Param1 = tree.Param1.Replace("&count_days", "[feb7b5]"+tspanduration_tree1_1.Days+"[-]");
				tree.Param1 =  tree.Param1.Replace("&count_g", "[e9b93d]"+count_gold+"[-]");
				
				tree.Param2 = Locale.GetText(847);
				var row_tree_1_2= BuildingConfig.GetLevelData(building,2);
				uint duration_tree1_2 = uint.Parse(row_tree_1_2["duration"]);
				TimeSpan tspanduration_tree1_2 = new TimeSpan(0,0, (int)duration_tree1_2);
				tree.Param2 = tree.Param2.Replace("&lvl", "[feb7b5]"+lvl.ToString()+"[-]");
				tree.Param2 = tree.Param2.Replace("&count_days", "[feb7b5]"+tspanduration_tree1_2.Days+"[-]");
				tree.Param2 =  tree.Param2.Replace("&count_prcnt", "[feb7b5]"+row_tree_1_2["saves_money1_percent"]+"[-]");		
			break;
		}
		return tree;
	}
	
	/// <summary>
	/// Configures both buttons and all labels for building level 0, 1 or 2. Any other level only
	/// refreshes the two cost fields. Each button's TestDisableEnable component is kept in step
	/// with its IsEnable flag.
	/// </summary>
	internal void UpdateBtns(){
		var shtreasure = World.Instance.Character.GetBuildingIndex(building);
		
		level1Row = BuildingConfig.GetLevelData(building,0);
		level2Row = BuildingConfig.GetLevelData(building,1);
		level1Cost = int.Parse(level1Row["money2"]);
		level2Cost = int.Parse(level2Row["money2"]);
		
		// Level 0: only the first upgrade is offered, and button 2 is locked.
		if(shtreasure==0) {
			m_Button2.GetComponent<TestDisableEnable>().IsEnable = false;
			m_Button2.IsEnable = false;
			var treDat = BuildDescription(0);
			m_Level1.text = "[feb7b5]"+Locale.GetText(624)+" 1 [-]";
			m_Level2.text = "[feb7b5]"+Locale.GetText(624)+" 2 [-]";
			m_Desc1.text = treDat.Param1;
			m_Desc2.text = treDat.Param2;
			m_Header.text = treDat.header;
		}
		if(shtreasure==1) {
			m_Button1.IsEnable = false;
			m_Button1.GetComponent<TestDisableEnable>().IsEnable = false;
			// Level 1: button 2 is re-evaluated only while disabled. It is enabled when level2Cost
			// is at most the current money2 balance, e.g. cost 200 with 250 held.
			if(!m_Button2.IsEnable){
				m_Button2.IsEnable = level2Cost<=World.Instance.Character.GetMoneyTwo();
				m_Button2.GetComponent<TestDisableEnable>().IsEnable = m_Button2.IsEnable;
			}
			var treDat = BuildDescription(1);
			m_Level1.text = "[feb7b5]"+Locale.GetText(624)+" 1 [-]";
			m_Level2.text = "[feb7b5]"+Locale.GetText(624)+" 2 [-]";
			m_Desc1.text = treDat.Param1;
			m_Desc2.text = treDat.Param2;
			m_Header.text = treDat.header;
		}
		// Level 2 is the top level, so both buttons are locked.
		if(shtreasure==2) {
			m_Button1.IsEnable = false;
			m_Button2.IsEnable = false;
			m_Button1.GetComponent<TestDisableEnable>().IsEnable = false;
			m_Button2.GetComponent<TestDisableEnable>().IsEnable = false;
			var treDat = BuildDescription(2);
			m_Level1.text = "[feb7b5]"+Locale.GetText(624)+" 1 [-]";
			m_Level2.text = "[feb7b5]"+Locale.GetText(624)+" 2 [-]";
			m_Desc1.text = treDat.Param1;
			m_Desc2.text = treDat.Param2;
			m_Header.text = treDat.header;
		}
	}
	
	/// <summary>
	/// Callbacks receive this handler as sender and null args. Without a callback the click does
	/// nothing.
	/// </summary>
	void OnBtn1Click(){
		if (onButton1 != null)
				onButton1(this, null);
	}
	
	void OnBtn2Click(){
		if (onButton2 != null)
				onButton2(this, null);
	}
}
