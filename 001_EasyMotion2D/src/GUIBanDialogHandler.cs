/*
 * A confirmation dialog for banning a chat user over one message: Start fills the labels, the ban
 * button sends a request keyed by messageId, and the response closes the dialog and raises
 * BanCompleted.
 */
using System;
using UnityEngine;

public class GUIBanDialogHandler : MonoBehaviour
{
  public UILabel labelInfo;
  public UILabel labelMessage;
  public UILabel labelBanPeriod;
  public int messageId = 0;
  public string NameFrom = string.Empty;
  public string messageText = string.Empty;
  private int banPeriod = 0;

  internal EventHandler BanCompleted;

  private void Start()
  {
    this.labelMessage.text = this.messageText;
    // The sender's name is wrapped in an NGUI color tag, and "[-]" closes that tag again.
    this.labelInfo.text = Locale.GetText(2215).Replace("&name", ColorManager.GetColorNGUI(EColor.playerName) + this.NameFrom + "[-]");
    this.labelBanPeriod.text = Locale.GetText(2214).Replace("&value", ColorManager.GetColorNGUI(EColor.playerName) + "1[-]");
  }

  private void OnBanClick()
  {
    Packet packet = (Packet) new BanChatUserPacket(this.messageId);
    ServerHandler.QueuePacket(packet, new EventHandler(this.OnBanResponse));
  }

  private void OnBanResponse(System.Object sender, EventArgs e)
  {
    // The response can arrive after the dialog was destroyed, and Unity's overloaded comparison
    // then reports this object as null.
    if ((UnityEngine.Object) this == (UnityEngine.Object) null)
      return;

    ChatHandler.needsRefresh = true;
    Debug.LogWarning((object) "################################################");

    this.OnCancelClick();
    if (this.BanCompleted == null)
      return;
    this.BanCompleted((object) null, (EventArgs) null);
  }

  private void OnCancelClick()
  {
    UnityEngine.Object.Destroy((UnityEngine.Object) this.gameObject);
  }
}
