/*
 * Fills a post-battle debriefing panel from the static BattleLog. When a log is set, Start calls
 * Init, which records the winner and puts the local player on the hero side and the other fighter
 * on the opponent side. Init then fills the reward row, the saved-treasury row and the buttons.
 * Each of the two rows reuses a template sprite and label for its first entry and clones them for
 * later entries. The click handlers go back, open the village, close the arena object, start a
 * rematch search or open a chat message to the opponent.
 */
using UnityEngine;
public class ArenaDebriefingHandler : MonoBehaviour
{
 public UILabel lblHeader;
 public UILabel lblHeroName;
 public UILabel lblHeroLvlRace;
 public UISprite heroAvaBg;
 public UITexture heroAvaTexture;
 public UILabel lblOppName;
 public UILabel lblOppLvlRace;
 public UISprite oppAvaBg;
 public UITexture oppAvaTexture;
 public Transform trSave;
 public UILabel lblRevard;
 public UILabel labelResult;
 public UILabel labelTrSave;
 public UILabel labelDmgHero;
 public UILabel labelDmgOpp;
 public SkillHandlerDebriefing skillsHero;
 public SkillHandlerDebriefing skillsOpp;
 private EWinner win;
 /// <summary>
 /// User ID of whichever fighter is not the local player; OnMsgClick uses it to address the chat
 /// message.
 /// </summary>
 private int OppUserID = 0;
 /// <summary>
 /// Kept by SetOpp so that SetButtons can check the opponent's race.
 /// </summary>
 private CharacterInfo opp = null;
 public UIButtonColored buttonArena;
 public UIButtonColored buttonVillage;
 public UIButtonColored buttonBack;
 public UIButtonColored buttonMsg;
 /// <summary>
 /// Static flag read by SetButtons; it stays set across panel instances until some caller resets
 /// it.
 /// </summary>
 public static bool fromInfBoard = false;
 public Transform arenaObj;
 
 public Transform ResultGroup;
 public UISprite resultSprite;
 public UILabel resultLabel;
 /// <summary>
 /// Numbers the cloned reward objects; it is incremented before each use, so the first clone pair
 /// gets the prefixes 003 and 004.
 /// </summary>
 int resultCounter = 2;
 
 public Transform TrSaveGroup;
 public UISprite trSaveSprite;
 public UILabel trSaveLabel;
 int trSaveCounter = 2;
 
 void Start()
 {
  // Init needs the log to be assigned before this object starts; with no log, the panel keeps its
  // prefab contents.
  if(log!=null) Init();
  if(World.IsMultyMode)
  {
   // In multiplayer mode, sends DisableElements(true) to every child that has a receiver; children
   // without one are ignored.
   BroadcastMessage("DisableElements",true,SendMessageOptions.DontRequireReceiver);
  }
 }
 
 #region init
 /// <summary>
 /// Set by the caller before the panel is created, and read by both Init and the BattleLog
 /// overloads below.
 /// </summary>
 public static BattleLog log=null;
        internal void Init()
 {

  // The winner must be set first, because SetSaveTreasury and SetButtons read win.
  SetWinner(log.winner);
  // If the log's hero is the local player, the opponent side shows the wall defence; otherwise the
  // two sides swap. Each damage label shows the damage value from the other side of the log.
  if (log.Hero_info.m_UserID == World.Instance.Character.m_UserID)
  {
      SetHero(log.Hero_info,0);
      SetOpp(log.Opponent_info,log.wall_defence);
      labelDmgHero.text = log.OppoDamage.ToString();
      labelDmgOpp.text = log.HeroDamage.ToString();
      OppUserID = log.Opponent_info.m_UserID_int;
  }
  else
  {
      SetHero(log.Opponent_info,log.wall_defence);
      SetOpp(log.Hero_info,0);
      labelDmgHero.text = log.HeroDamage.ToString();
      labelDmgOpp.text = log.OppoDamage.ToString();
      OppUserID = log.Hero_info.m_UserID_int;
  }
  
  
  SetSaveTreasury(log);
  SetResult(log);
  SetButtons();
 }
 
 void SetWinner(EWinner userWin)
 {
  win=userWin;
  lblHeader.LocaleID = (int) userWin;
 }
 /// <summary>
 /// Fills skills, name, a level-and-race line and a race-coloured avatar; the line is locale text
 /// 624 followed by the level and the race name.
 /// </summary>
 void SetHero(CharacterInfo player,int wall_defence)
 {
     skillsHero.AddData(player, wall_defence);
  lblHeroName.text = player.GetLocale();
  lblHeroLvlRace.text = Locale.GetText(624) + " " + player.GetLevel() + " " + World.GetRaceName(player.CurrRace);
  heroAvaBg.color = ColorManager.GetRaceColor(player.CurrRace);
  heroAvaTexture.TextureName = player.GetAppearanceName();
 }
 void SetOpp(CharacterInfo player, int wall_defence)
 {
     // Stored before anything else so that SetButtons can check for a zombie opponent after Init.
     opp = player;
     skillsOpp.AddData(player, wall_defence);
  lblOppName.text = player.GetLocale();
  lblOppLvlRace.text = Locale.GetText(624) + " " + player.GetLevel() + " " + World.GetRaceName(player.CurrRace);
  oppAvaBg.color = ColorManager.GetRaceColor(player.CurrRace);
  oppAvaTexture.TextureName = player.GetAppearanceName();
 }
 void SetSaveTreasury()
 {
  // Shows saved gold, shrooms and tokens as inline markup only when the opponent won; in every
  // other case the whole save block is hidden.
  if (win==EWinner.opponent)
  {
       labelTrSave.text = "[t:i_gold] [e9b93d]"+log.save_money1+"[-] [t:i_shroo] [dc66c2]"+log.save_money2+"[-] [t:i_token] [e9b93d]"+log.save_money4+"[-]";
  }
  else
  {
      TransformTools.SetActiveRecursively(trSave.gameObject, false);
  }
 }
 /// <summary>
 /// Builds one markup string. Gold and shrooms are always shown, tokens and minions only when
 /// positive, and experience only when positive and the opponent did not win.
 /// </summary>
 void SetResult(FightResult res)
 {
  var str=string.Empty;
  // Negative amounts are flipped only for a user win. For any other outcome a negative token or
  // minion count stays negative and fails the > 0 checks below.
  if (win==EWinner.user)
  {
   if (res.gold<0) res.gold*=-1;
   if (res.shrooms<0) res.shrooms*=-1;
   if (res.minions<0) res.minions*=-1;
   if (res.money4<0) res.money4*=-1;
  }
  str +="[t:i_gold] "+ColorManager.GetColorNGUI(EColor.gold)+World.GetText(res.gold)+"[-] ";
  str +="[t:i_shroo] "+ColorManager.GetColorNGUI(EColor.shrooms)+World.GetText(res.shrooms)+"[-]";
  if(res.money4>0)
  {
   str +=" [t:i_token] "+ColorManager.GetColorNGUI(EColor.gold)+World.GetText(res.money4)+"[-]";
  }
  if(res.minions>0)
  {
   str +=" [t:i_minions] "+ColorManager.GetColorNGUI(EColor.minions)+World.GetText(res.minions)+"[-]";
  }
  if (res.exp>0 && win != EWinner.opponent) str +=" [t:i_exper] "+ColorManager.GetColorNGUI(EColor.white)+World.GetText(res.exp)+"[-]";
  
        labelResult.text = str;
 }
 void SetButtons()
 {
  // Multiplayer shows exactly one button: Back when opened from the info board, otherwise Village.
  if (World.IsMultyMode)
  {
   
   if (fromInfBoard)
   {
    TransformTools.SetActiveRecursively(buttonArena.gameObject, false);
    TransformTools.SetActiveRecursively(buttonVillage.gameObject, false);
    TransformTools.SetActiveRecursively(buttonBack.gameObject, true);
    TransformTools.SetActiveRecursively(buttonMsg.gameObject, false);
   }
   else
   {
    TransformTools.SetActiveRecursively(buttonArena.gameObject, false);
    TransformTools.SetActiveRecursively(buttonVillage.gameObject, true);
    TransformTools.SetActiveRecursively(buttonBack.gameObject, false);
    TransformTools.SetActiveRecursively(buttonMsg.gameObject, false);
   }
   buttonBack.transform.parent.GetComponent<UIButtonsGroup>().repositionNow=true;
            return;
  }
  if (fromInfBoard)
  {
   // On a win from the info board, Arena and Village are hidden and Back keeps whatever state the
   // prefab gave it.
   if (win==EWinner.user)
   {
    TransformTools.SetActiveRecursively(buttonArena.gameObject, false);
    TransformTools.SetActiveRecursively(buttonVillage.gameObject, false);    
   }
   else
   {
    // A lost fight against a zombie gives no revenge option, only Back. This path returns before
    // the reposition request at the end.
    if (opp!=null && opp.CurrRace==ERace.zombie)
    {
     TransformTools.SetActiveRecursively(buttonArena.gameObject, false);
     TransformTools.SetActiveRecursively(buttonVillage.gameObject, false);
     TransformTools.SetActiveRecursively(buttonBack.gameObject, true);
     return;
    }
    TransformTools.SetActiveRecursively(buttonBack.gameObject, false);
    // Turns the Arena button into a revenge button (locale 1025, OnRevengeClick) and the Village
    // button into one that calls OnBackClick.
    buttonArena.GetComponentInChildren<UILabel>().LocaleID=1025;
    buttonArena.GetComponentInChildren<UIButtonMessage>().functionName = "OnRevengeClick";
    buttonVillage.GetComponentInChildren<UILabel>().LocaleID=615;
    buttonVillage.GetComponentInChildren<UIButtonMessage>().functionName = "OnBackClick";
   }
  }
  else
  {
   TransformTools.SetActiveRecursively(buttonBack.gameObject, false);
  }
  buttonBack.transform.parent.GetComponent<UIButtonsGroup>().repositionNow=true;
 }
 #endregion init
 #region ON_CLICK
 void OnArenaClick(GameObject sender)
 {
  // Disables the pressed button before the panel is destroyed.
  sender.GetComponent<UIButtonColored>().IsEnable = false;
  World.GoBackScreen();
  GameObject.Destroy(gameObject);
 }
 void OnVillageClick(GameObject sender)
 {
  sender.GetComponent<UIButtonColored>().IsEnable = false;
        ScorePoint data=new ScorePoint();
        // The village screen is opened with a zero score.
        data.Point=0;
        World.ShowScreenWithTag(EScreenID.village, null, data);
  GameObject.Destroy(gameObject);
 }
 void OnBackClick(GameObject sender)
 {
  sender.GetComponent<UIButtonColored>().IsEnable = false;
  // Destroys the whole arena object, not just this panel.
  GameObject.Destroy(arenaObj.gameObject);
 }
 void OnRevengeClick()
 {
  // Static hand-off: the arena screen opened next searches automatically for the displayed
  // opponent name.
  ArenaHandler.AutoSearchByName = true;
        ArenaHandler.AutoSearchName = lblOppName.text;

        World.ShowScreenWithData(EScreenID.arena, new ScreenSaveData());
        if (arenaObj != null)
        {
            GameObject.Destroy(arenaObj.gameObject);
        }
 }
 void OnMsgClick()
 {
  GameObject go = World.LoadGuiObjectWithSnap("GUIChatMessage", PanelNames.GetMultyScene(), true, true);
  if (go == null) return;
  Vector3 localPosition = go.transform.localPosition;
  // Moves the chat window 10 units toward negative z relative to where the snap placed it.
  localPosition.z -= 10f;
  go.transform.localPosition = localPosition;
  GUIChatMessageHandler handler = go.GetComponent<GUIChatMessageHandler>();
  if (handler == null) return;
  handler.Init(OppUserID, lblOppName.text, true);
  // Opens the chat addressed to OppUserID under the shown name and locks its player info.
  handler.lockPlayerInfo = true;
 }
 #endregion ON_CLICK
 
 
 #region v3
 void SetResult(BattleLog log)
 {
     FightResult fResult = log.fResult;
  var str=string.Empty;
  // Unlike the FightResult overload, this one takes absolute values whatever the winner. money4 is
  // made positive but never displayed.
  if (fResult.gold<0) fResult.gold*=-1;
  if (fResult.shrooms<0) fResult.shrooms*=-1;
  if (fResult.minions<0) fResult.minions*=-1;
  if (fResult.money4<0) fResult.money4*=-1;
  // str works only as a flag: it becomes non-empty after the first shown entry, so later entries
  // clone the template. Example: gold -50, shrooms 0 and exp 10 on a user win give 50 in the
  // template and one cloned pair for exp.
  if (fResult.gold>0)
  {
   BuildResText("i_gold", World.GetText(fResult.gold), ColorManager.GetColor(EColor.gold),str!=string.Empty);
   str += "1";
  }
  if (fResult.shrooms>0)
  {
   BuildResText("i_shroo", World.GetText(fResult.shrooms), ColorManager.GetColor(EColor.shrooms),str!=string.Empty);
   str += "1";
  }
  if (fResult.minions>0) 
  {
   BuildResText("i_minions", World.GetText(fResult.minions), ColorManager.GetColor(EColor.minions),str!=string.Empty);
   str += "1";
  }
  // Karma is shown whenever it is non-zero, so a negative value appears as it is.
  if (fResult.karma!=0)
  {
    BuildResText("i_karma", World.GetText(fResult.karma), ColorManager.GetColor(EColor.karma),str!=string.Empty);
    str += "1";
  }
  if (fResult.exp > 0 && log.winner != EWinner.opponent) 
  {
      BuildResText("i_exper", World.GetText(fResult.exp), ColorManager.GetColor(EColor.white), str != string.Empty);
      str += "1";
  }
 }
 void BuildResText(string icon, string text, Color color, bool _create)
 {
  // Pads the text with a space on each side.
  text = " " + text + " ";
  if (!_create)
  {
   resultSprite.spriteName = icon;
   resultLabel.text = text;
   resultLabel.color = color;
   ResultGroup.GetComponent<UIButtonsGroup>().repositionNow=true;
   return;
  }
  // The clone copies the template as already modified, so the sprite name, text and colour are
  // then set on it explicitly.
  GameObject obj = GameObject.Instantiate(resultSprite.gameObject) as GameObject;
  // The counter gives each clone an increasing three-digit prefix, for example 005 and 006 for the
  // second cloned pair.
  obj.name = (++resultCounter).ToString().PadLeft(3, '0') + obj.name;
  obj.GetComponent<UISprite>().spriteName = icon;
  obj.transform.parent = ResultGroup.transform;
  // The clone is made without a parent and then reparented, so its scale and position are reset
  // here: 36 for icons, 20 for labels, and labels at z -1.
  obj.transform.localScale = new Vector3(36, 36, 0);
  obj.transform.localPosition = new Vector3(0, 0, 0);
  GameObject label = GameObject.Instantiate(resultLabel.gameObject) as GameObject;
  label.name = (++resultCounter).ToString().PadLeft(3, '0') + label.name;
  label.transform.parent = ResultGroup.transform;
  label.transform.localScale = new Vector3(20, 20, 0);
  label.transform.localPosition = new Vector3(0, 0, -1);
  label.GetComponent<UILabel>().text = text;
  label.GetComponent<UILabel>().color = color;
  ResultGroup.GetComponent<UIButtonsGroup>().repositionNow=true;

 }
 void SetSaveTreasury(BattleLog log)
 {
  if (win==EWinner.opponent)
  {
   // Only gold and shrooms are listed here. Gold goes into the template and shrooms into a clone.
   BuildTrSaveText("i_gold", World.GetText(log.save_money1), ColorManager.GetColor(EColor.gold), false);
   BuildTrSaveText("i_shroo", World.GetText(log.save_money2), ColorManager.GetColor(EColor.shrooms),true);
   
  }
  else
  {
   TransformTools.SetActiveRecursively(trSave.gameObject, false);
  }
 }
 void BuildTrSaveText(string icon, string text, Color color, bool _create)
 {
  text = " " + text + " ";
  if (!_create)
  {
   trSaveSprite.spriteName = icon;
   trSaveLabel.text = text;
   trSaveLabel.color = color;
   TrSaveGroup.GetComponent<UIButtonsGroup>().repositionNow=true;
   return;
  }
  GameObject obj = GameObject.Instantiate(trSaveSprite.gameObject) as GameObject;
  // trSaveCounter numbers these clones independently of resultCounter.
  obj.name = (++trSaveCounter).ToString().PadLeft(3, '0') + obj.name;
  obj.GetComponent<UISprite>().spriteName = icon;
  obj.transform.parent = TrSaveGroup.transform;
  obj.transform.localScale = new Vector3(36, 36, 0);
  obj.transform.localPosition = new Vector3(0, 0, 0);
  GameObject label = GameObject.Instantiate(trSaveLabel.gameObject) as GameObject;
  label.name = (++trSaveCounter).ToString().PadLeft(3, '0') + label.name;
  label.transform.parent = TrSaveGroup.transform;
  label.transform.localScale = new Vector3(20, 20, 0);
  label.transform.localPosition = new Vector3(0, 0, -1);
  label.GetComponent<UILabel>().text = text;
  label.GetComponent<UILabel>().color = color;
  TrSaveGroup.GetComponent<UIButtonsGroup>().repositionNow=true;
 }
 #endregion v3
}
