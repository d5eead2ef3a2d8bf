/*
 * Holds one chat message's data: ids and names of sender and recipient, its labels and gift
 * texture.
 */
using UnityEngine;
using System;

public class ChatMessage : MonoBehaviour
{
    public int messageId;
    public int idFrom;
    public int idTo;
    public String nameFrom = String.Empty;
    public String nameTo = String.Empty;
    public UILabel dateLabel;
    public UILabel textLabel;
    public UITexture giftTexture;
    public string m_NameInCache = String.Empty;

}
