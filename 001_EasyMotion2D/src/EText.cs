/// <summary>
/// Locale text ids of the arena and oracle texts; an id shown as a dialog is also its window id
/// (DialogManager.ShowDialogWindowNGUI). The values are free of the numeric ids the code uses
/// elsewhere, but for the arena's dialogs, which are the dialogs the oracle and ErrorResponseAction
/// show for the same cases; the locale data carries their texts.
/// </summary>
internal static class EText
{
	internal const int Alert_No_Shrooms_Where_To_Buy = 22;
	internal const int Alert_NotEnoughGold = 17;
	internal const int Alert_NotEnoughShrooms = 50103;
	internal const int Arena_Attack_Lose_Protection = 271;
	internal const int Arena_Fight_Timer_Active = 64;
	internal const int Arena_Fights_AvaliableTime = 50106;
	internal const int Arena_Low_Health = 89;
	internal const int Arena_No_Fights = 238;
	internal const int Arena_No_Fights_Restore = 237;
	internal const int Arena_Opponent_Low_Health = 92;
	internal const int Arena_Opponent_Too_Strong = 120;
	internal const int Arena_Opponent_Too_Weak = 119;
	internal const int Arena_Opponent_Unavailable = 128;
	internal const int Arena_SearchOpponent_EnterName = 50114;
	internal const int Arena_Search_By_Skill = 50115;
	internal const int Arena_Search_Chance_Drop = 50116;
	internal const int Arena_Search_Cost = 50117;
	internal const int Arena_Search_Item_Drop = 50118;
	internal const int Arena_Zombie_No_Bag_Items = 50119;
	internal const int Button_Level = 50120;
	internal const int Controls_Repair = 50121;
	internal const int Dialog_Oracle_Dead_Shroom_Alert = 50122;
	internal const int Dialog_Oracle_Wrong_Answer_Button = 50123;
	internal const int Dialog_Oracle_Wrong_Answer_Text_1 = 50124;
	internal const int Dialog_Oracle_Wrong_Answer_Text_2 = 50125;
	internal const int Need_more_roubles_Raid = 50126;
	internal const int Not_cost_for_repair_arena_fights = 50127;
	internal const int Server_Arena_Predication_Not_Enough_Shroom = 50128;
}
