/*
 * A dialog for writing a chat message to one recipient by id: Init sets the recipient and
 * optionally a page and a callback, Start shows the name, and Send sanitizes the text, queues a
 * GuildChatPostPacket and closes the dialog. Side buttons request the recipient's profile and open
 * it, or open the gift shop for that id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIChatGuildMessageHandler : MonoBehaviour
{
  public UIInput inputName;
  public UIInput inputMessage;

  public UISprite userInfo;
  public UILabel labelName;
  public UILabel labelMessage;
  public UIButtonsGroup buttonsGroup;
  public UIButtonColored giftButton;
  private int toID = -1;
  private string toName = string.Empty;
  private string message = string.Empty;
  private static int _lettersInMessage1 = 256;
  private int guildPage = -1;
  private bool _GuildMessage = false;
  internal static bool MessageSent = false;
  private EventHandler onBan;
  public bool lockPlayerInfo = false;
  private EventHandler onDestroy;

  private void Start()
  {
    this.inputName.SetDefaultText(Locale.GetText(this.inputName.GetComponentInChildren<UILabel>().LocaleID));
    this.inputMessage.SetDefaultText(Locale.GetText(this.inputMessage.GetComponentInChildren<UILabel>().LocaleID));
    // Start reapplies the name that Init stored, so Init is expected to be called before the first
    // frame.
    this.SetName(this.toName);
    // The user-info button is shown only when a name is set and lockPlayerInfo is off.
    if (!(this.toName == string.Empty) && !this.lockPlayerInfo)
      return;
    TransformTools.SetActiveRecursively(this.userInfo.gameObject, false);
  }

  internal void RemoveGiftButton()
  {
    if ((UnityEngine.Object) this.giftButton != (UnityEngine.Object) null)
      UnityEngine.Object.Destroy((UnityEngine.Object) this.giftButton.gameObject);
    // The button group is repositioned to close the gap left by the removed gift button.
    this.buttonsGroup.repositionNow = true;
  }

  internal void Init(int id, string name)
  {
    this._GuildMessage = true;
    this.toID = id;
    this.SetName(name);
  }

  /// <summary>
  /// This overload keeps _GuildMessage false and stores a callback that SendMessage passes along
  /// with the packet.
  /// </summary>
  internal void Init(int id, string name, int page, EventHandler _eh)
  {
    this.toID = id;
    this.SetName(name);
    this.guildPage = page;
    this.onBan = _eh;
  }

  private void SetName(string name)
  {
    this.toName = name;
    if (string.IsNullOrEmpty(this.toName))
    {
      this.labelName.LocaleID = 0;
      ((Collider) this.inputName.GetComponent<BoxCollider>()).isTrigger = true;
    }
    else
    {
      this.labelName.LocaleID = 0;
      this.inputName.text = this.toName;
      ((Collider) this.inputName.GetComponent<BoxCollider>()).isTrigger = true;
    }
  }

  private void OnUserinfoClick()
  {
    Packet packet = (Packet) new PlayerInfoPacket((object) this.toID.ToString());
    ServerHandler.QueuePacket(packet, new EventHandler(this.OnPlayerInfoReceived));
  }

  private void OnGiftClick()
  {
    GameObject gameObject = World.LoadGuiObjectWithSnap("GUIGiftShop", PanelNames.bni(), true, true);
    GiftsShopHandler component = gameObject.GetComponent<GiftsShopHandler>();
    if (!((UnityEngine.Object) component != (UnityEngine.Object) null))
      return;
    component.Init(this.toID, Merchant.ItemsById, (ButtonResultHandler) null, (object) null, this.transform);
  }

  private void OnPlayerInfoReceived(System.Object sender, EventArgs e)
  {
    // The response is expected as a dictionary; a null sender or a destroyed dialog ends the
    // handler.
    if (sender == null || (UnityEngine.Object) this == (UnityEngine.Object) null)
      return;
    CharacterInfo info = new CharacterInfo(EPoliticalSide.opponent);
    info.CreateBag();
    Dictionary<string, object> dictionary1 = (Dictionary<string, object>) sender;
    Dictionary<string, object> userInfo = new Dictionary<string, object>();
    if (dictionary1.ContainsKey("user"))
    {
      userInfo = (Dictionary<string, object>) dictionary1["user"];
      info.ApplyTable(userInfo, false);
    }
    // ApplyItemsFromServer receives the whole response, not only the user_items entry.
    if (dictionary1.ContainsKey("user_items"))
      info.ApplyItemsFromServer(dictionary1);
    GameObject gameObject = World.LoadGuiObjectWithSnap("GUIInterface/GUIPlayerProfile", PanelNames.bna(), true, true);
    if ((UnityEngine.Object) gameObject == (UnityEngine.Object) null)
      return;
    UserProfileHandler component = gameObject.GetComponent<UserProfileHandler>();
    if ((UnityEngine.Object) component == (UnityEngine.Object) null)
      return;
    component.SetPlayer(info);
    component.LockSendMessage = true;
  }

  private void OnSendClick()
  {
    this.toName = this.inputName.text;
    // The text is read from labelMessage, then rejected if it is blank after sanitizing or equal
    // to localized text 1076.
    this.message = this.labelMessage.text;
    this.message = GUIChatGuildMessageHandler.SanitizeMessage(this.message);
    if (this.message.Trim() == string.Empty || this.message == Locale.GetText(1076))
      return;
    this.SendMessage();
  }

  private void OnDestroy()
  {
    if (this.onDestroy == null)
      return;
    this.onDestroy((object) null, (EventArgs) null);
  }

  private void OnBackClick()
  {
    UnityEngine.Object.Destroy((UnityEngine.Object) this.gameObject);
  }

  private void OnReciveSmile(string spriteName)
  {
    string str = ChatHandler.GetSmileyText(spriteName);
    // While the input still shows its default text, the smiley replaces that text instead of being
    // appended to it.
    if (this.inputMessage.text == this.inputMessage.GetDefaultText())
      this.inputMessage.text = str;
    else
      this.inputMessage.text = this.inputMessage.text + str;
  }

  private void SendMessage()
  {
    if (!World.CheckCanProceed())
      return;
    Packet packet = (Packet) new GuildChatPostPacket(this.toID, this.message);
    // Without a callback from the four-argument Init, the packet is queued with no response
    // handler.
    if (this.onBan == null)
      ServerHandler.QueuePacket(packet);
    else
      ServerHandler.QueuePacket(packet, this.onBan);
    GUIChatGuildMessageHandler.MessageSent = false;
    this.OnBackClick();
  }


  internal static string SanitizeMessage(string inputStr)
  {
    return GUIChatGuildMessageHandler.SanitizeText(inputStr, GUIChatGuildMessageHandler._lettersInMessage1);
  }

  internal static string SanitizeText(
    string inputStr,
    int _lettersInMessage1)
  {
    string str1 = inputStr;
    // Square brackets become parentheses so user text cannot form NGUI markup tags, and line
    // breaks and tabs become spaces. Example: "a[b]\nc" becomes "a(b) c"; anything past the limit,
    // 256 characters for SanitizeMessage, is cut off.
    string str2 = str1.Replace("[", "(").Replace("]", ")").Replace('\n', ' ').Replace('\t', ' ').Replace('\r', ' ');
    if (str2.Length > _lettersInMessage1)
      str2 = str2.Substring(0, _lettersInMessage1);
    return str2;
  }

  private void OnGlobalKeyClick(KeyCode key)
  {
    // Only Backspace closes the dialog.
    if (key != KeyCode.Backspace)
      return;
    this.OnBackClick();
  }
}
