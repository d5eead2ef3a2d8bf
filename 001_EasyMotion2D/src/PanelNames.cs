internal partial class PanelNames
{
	/// <summary>
	/// ShortPanel and AuthSelect are compile-time constants. Every other name is reached through a
	/// static method.
	/// </summary>
	internal const string ShortPanel = "short_panel";
	internal const string AuthSelect = "auth_select";
	/// <summary>
	/// Instances carry no state; all names are read statically.
	/// </summary>
	public PanelNames() {}
	// Names that several accessors give to the same object.
	// The HUD: CreateHud names it with bnx(), GetHudHandler finds it with HudObjectName()
	private const string HudName = "HudObjectName";
	// The GUIHelp window, opened from the HUD and from the settings menu
	private const string HelpName = "GetHelpPanelName";
	// The GUIMenu settings window: the HUD opens it, MainMenuHandler closes it
	private const string MenuName = "GetMenuPanelName";
	// The "tutorial" object with the TutorialHandler (World.StartTutorialStep loads it)
	private const string TutorialName = "GetTutorialPanel";
	// The GUIMerchant screen with its MerchantHandler
	private const string ShopName = "GetShopScreenName";
	// The hero screen, the other inventory screen that goes on to the tower
	private const string TowerName = "GetTowerScreenName";
	// The GUIVillage scene: the home scene of the long Back
	private const string HomeName = "GetHomeSceneName";
	// The GUIMansion_new scene whose buildings the building window hides and offsets
	private const string MansionName = "GetMansion";
	// An item slot's own label, kept when the other labels of the slot are removed
	private const string SlotLabelName = "GetSlotLabelName";
	// The GUIQuestGameSelector in the pop-up holder
	private const string PopUpHolderName = "GetPopUpHolder";

	/// <summary>
	/// Most accessors return a string equal to their own method name, so ActivityPanel() gives
	/// "ActivityPanel". The ones that return a shared private constant instead are marked where
	/// they occur.
	/// </summary>
	internal static string ActivityPanel() { return "ActivityPanel"; }
	internal static string AddFriends() { return "AddFriends"; }
	internal static string ArenaBattle() { return "ArenaBattle"; }
	internal static string BombPanel() { return "BombPanel"; }
	internal static string ChatMessage() { return "ChatMessage"; }
	internal static string ConfirmDialog() { return "ConfirmDialog"; }
	internal static string CraftResultPanel() { return "CraftResultPanel"; }
	/// <summary>
	/// DialogBoard returns ShopName, the same string as GetMainHandlerName, GetShopScreenName and
	/// bno, so all four resolve to one object.
	/// </summary>
	internal static string DialogBoard() { return ShopName; }
	internal static string DragonIntroName() { return "DragonIntroName"; }
	internal static string DragonOptPanel() { return "DragonOptPanel"; }
	internal static string DragonRatingInfo() { return "DragonRatingInfo"; }
	internal static string DragonRewardName() { return "DragonRewardName"; }
	/// <summary>
	/// DragonTutorialPanel returns TutorialName, shared with GetTutorHandlerName,
	/// GetTutorialDialogName, GetTutorialPanel, TutorialPanel and bln. Changing that constant
	/// renames the object for every one of them.
	/// </summary>
	internal static string DragonTutorialPanel() { return TutorialName; }
	internal static string Forge3x3Panel() { return "Forge3x3Panel"; }
	internal static string Forge4x4Panel() { return "Forge4x4Panel"; }
	internal static string ForgeRentPanel() { return "ForgeRentPanel"; }
	internal static string ForgerPanel() { return "ForgerPanel"; }
	internal static string FortunePanel() { return "FortunePanel"; }
	internal static string GetAlchemyParent() { return "GetAlchemyParent"; }
	internal static string GetAlchemyRoom() { return "GetAlchemyRoom"; }
	internal static string GetAnotherObjectContainer() { return "GetAnotherObjectContainer"; }
	internal static string GetAnyPath() { return "GetAnyPath"; }
	internal static string GetArena() { return "GetArena"; }
	internal static string GetArenaBattlePanel() { return "GetArenaBattlePanel"; }
	internal static string GetBanDialogPanel() { return "GetBanDialogPanel"; }
	/// <summary>
	/// TutorialHighlightAction finds the object with this name and sends it SetEnable with a
	/// StringListInfo to lock or free the scene's buttons.
	/// </summary>
	internal static string GetCamHandlerName() { return "GetCamHandlerName"; }
	internal static string GetCauldronParent() { return "GetCauldronParent"; }
	internal static string GetChatMessagePanel() { return "GetChatMessagePanel"; }
	internal static string GetChatOnlinePanel() { return "GetChatOnlinePanel"; }
	internal static string GetChatPanel() { return "GetChatPanel"; }
	internal static string GetCurrentScreen() { return "GetCurrentScreen"; }
	internal static string GetCurrentScreenDlg() { return "GetCurrentScreenDlg"; }
	internal static string GetDebriefingPanel() { return "GetDebriefingPanel"; }
	internal static string GetDialogPanel() { return "GetDialogPanel"; }
	internal static string GetDialogPanelName() { return "GetDialogPanelName"; }
	internal static string GetFirstTargetPanel() { return "GetFirstTargetPanel"; }
	internal static string GetFreePanel() { return "GetFreePanel"; }
	internal static string GetGameBattlePanel() { return "GetGameBattlePanel"; }
	internal static string GetGameBow() { return "GetGameBow"; }
	/// <summary>
	/// GetHelpPanelName and GetHelpPath return the same HelpName, so a panel lookup and a path
	/// lookup find one object.
	/// </summary>
	internal static string GetHelpPanelName() { return HelpName; }
	/// <summary>
	/// Returns HelpName, not a path of its own.
	/// </summary>
	internal static string GetHelpPath() { return HelpName; }
	internal static string GetHiddenObjects() { return "GetHiddenObjects"; }
	/// <summary>
	/// Same string as bnw, so both accessors name one scene.
	/// </summary>
	internal static string GetHomeSceneName() { return HomeName; }
	internal static string GetIgnoreListPanel() { return "GetIgnoreListPanel"; }
	internal static string GetInventoryBundle() { return "GetInventoryBundle"; }
	/// <summary>
	/// Another accessor that returns ShopName, so it finds the same object MerchantScreen loads.
	/// </summary>
	internal static string GetMainHandlerName() { return ShopName; }
	internal static string GetMainPanel() { return "GetMainPanel"; }
	internal static string GetMainPanelName() { return "GetMainPanelName"; }
	/// <summary>
	/// GetMansion and bnz both return MansionName.
	/// </summary>
	internal static string GetMansion() { return MansionName; }
	internal static string GetMarketPath() { return "GetMarketPath"; }
	/// <summary>
	/// GetMenuPanelName and GetSettingsPath both return MenuName, so the settings path and the menu
	/// panel are one object.
	/// </summary>
	internal static string GetMenuPanelName() { return MenuName; }
	internal static string GetMultyScene() { return "GetMultyScene"; }
	/// <summary>
	/// Returns PopUpHolderName, the same string as box.
	/// </summary>
	internal static string GetPopUpHolder() { return PopUpHolderName; }
	internal static string GetPopupPanel() { return "GetPopupPanel"; }
	internal static string GetPopupsPanel() { return "GetPopupsPanel"; }
	internal static string GetPuzzle() { return "GetPuzzle"; }
	internal static string GetPuzzle15() { return "GetPuzzle15"; }
	internal static string GetRootPanel() { return "GetRootPanel"; }
	internal static string GetSecondTargetPanel() { return "GetSecondTargetPanel"; }
	internal static string GetSelectDestinationPanel() { return "GetSelectDestinationPanel"; }
	/// <summary>
	/// Returns MenuName, the same string as GetMenuPanelName.
	/// </summary>
	internal static string GetSettingsPath() { return MenuName; }
	internal static string GetShell() { return "GetShell"; }
	/// <summary>
	/// Returns ShopName; MerchantScreen loads GUIMerchant under this same string through bno.
	/// </summary>
	internal static string GetShopScreenName() { return ShopName; }
	/// <summary>
	/// Returns SlotLabelName, the same string as bkk.
	/// </summary>
	internal static string GetSlotLabelName() { return SlotLabelName; }
	internal static string GetTimer150() { return "GetTimer150"; }
	internal static string GetTopPanel() { return "GetTopPanel"; }
	internal static string GetTournamentPanel() { return "GetTournamentPanel"; }
	/// <summary>
	/// Returns TowerName, shared with GuiWorkshop.
	/// </summary>
	internal static string GetTowerScreenName() { return TowerName; }
	internal static string GetTutorGuiName() { return "GetTutorGuiName"; }
	/// <summary>
	/// Returns TutorialName like the other tutorial accessors.
	/// </summary>
	internal static string GetTutorHandlerName() { return TutorialName; }
	/// <summary>
	/// Returns TutorialName as well, so the dialog and the handler are looked up under one name.
	/// </summary>
	internal static string GetTutorialDialogName() { return TutorialName; }
	/// <summary>
	/// Returns TutorialName, the same value as TutorialPanel and bln.
	/// </summary>
	internal static string GetTutorialPanel() { return TutorialName; }
	internal static string GiftShopPanel() { return "GiftShopPanel"; }
	internal static string GiftsPanel() { return "GiftsPanel"; }
	/// <summary>
	/// GuiWorkshop returns TowerName, not a string of its own, so it finds the same object as
	/// GetTowerScreenName.
	/// </summary>
	internal static string GuiWorkshop() { return TowerName; }
	/// <summary>
	/// Returns HudName; it has to stay equal to what bnx returns for the HUD to be found again.
	/// </summary>
	internal static string HudObjectName() { return HudName; }
	internal static string Login() { return "Login"; }
	internal static string PlayerProfile() { return "PlayerProfile"; }
	internal static string PlayerProfilePanel() { return "PlayerProfilePanel"; }
	internal static string QuestBattle() { return "QuestBattle"; }
	internal static string StithyPanel() { return "StithyPanel"; }
	internal static string TournamentResult() { return "TournamentResult"; }
	internal static string TournamentResultPanel() { return "TournamentResultPanel"; }
	/// <summary>
	/// Returns TutorialName, like GetTutorialPanel.
	/// </summary>
	internal static string TutorialPanel() { return TutorialName; }
	/// <summary>
	/// The short accessors from here on return their own name. The exceptions are bkk, bln, bno,
	/// bnw, bnx, bnz and box, which return shared constants.
	/// </summary>
	internal static string bka() { return "bka"; }
	internal static string bkb() { return "bkb"; }
	internal static string bke() { return "bke"; }
	internal static string bkj() { return "bkj"; }
	/// <summary>
	/// Returns SlotLabelName, the same string as GetSlotLabelName.
	/// </summary>
	internal static string bkk() { return SlotLabelName; }
	internal static string bkl() { return "bkl"; }
	internal static string bko() { return "bko"; }
	internal static string bkw() { return "bkw"; }
	internal static string blb() { return "blb"; }
	internal static string blf() { return "blf"; }
	internal static string bli() { return "bli"; }
	/// <summary>
	/// Returns TutorialName.
	/// </summary>
	internal static string bln() { return TutorialName; }
	internal static string blp() { return "blp"; }
	internal static string blq() { return "blq"; }
	internal static string blr() { return "blr"; }
	internal static string bls() { return "bls"; }
	internal static string blt() { return "blt"; }
	internal static string blu() { return "blu"; }
	internal static string blv() { return "blv"; }
	internal static string blw() { return "blw"; }
	internal static string blx() { return "blx"; }
	internal static string bly() { return "bly"; }
	internal static string bmc() { return "bmc"; }
	internal static string bmd() { return "bmd"; }
	internal static string bme() { return "bme"; }
	internal static string bmf() { return "bmf"; }
	internal static string bmg() { return "bmg"; }
	internal static string bmh() { return "bmh"; }
	internal static string bmi() { return "bmi"; }
	internal static string bmj() { return "bmj"; }
	internal static string bmk() { return "bmk"; }
	internal static string bml() { return "bml"; }
	internal static string bmm() { return "bmm"; }
	internal static string bmn() { return "bmn"; }
	internal static string bmo() { return "bmo"; }
	internal static string bmp() { return "bmp"; }
	internal static string bmq() { return "bmq"; }
	internal static string bmr() { return "bmr"; }
	internal static string bmw() { return "bmw"; }
	internal static string bmy() { return "bmy"; }
	internal static string bmz() { return "bmz"; }
	internal static string bna() { return "bna"; }
	internal static string bni() { return "bni"; }
	internal static string bnm() { return "bnm"; }
	internal static string bnn() { return "bnn"; }
	/// <summary>
	/// Returns ShopName; MerchantScreen.Init loads GUIMerchant under it.
	/// </summary>
	internal static string bno() { return ShopName; }
	internal static string bnp() { return "bnp"; }
	internal static string bnq() { return "bnq"; }
	internal static string bnr() { return "bnr"; }
	/// <summary>
	/// Returns HomeName, the same string as GetHomeSceneName.
	/// </summary>
	internal static string bnw() { return HomeName; }
	/// <summary>
	/// Returns HudName, the same string as HudObjectName.
	/// </summary>
	internal static string bnx() { return HudName; }
	internal static string bny() { return "bny"; }
	/// <summary>
	/// Returns MansionName, the same string as GetMansion.
	/// </summary>
	internal static string bnz() { return MansionName; }
	internal static string bon() { return "bon"; }
	internal static string bop() { return "bop"; }
	internal static string bou() { return "bou"; }
	/// <summary>
	/// Returns PopUpHolderName, the same string as GetPopUpHolder.
	/// </summary>
	internal static string box() { return PopUpHolderName; }
}
