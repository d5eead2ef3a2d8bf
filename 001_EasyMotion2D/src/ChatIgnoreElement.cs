/*
 * A row of the ignore list; its delete click hands this row, with its UserId, to the list handler.
 */
using UnityEngine;

public class ChatIgnoreElement : MonoBehaviour
{
    public ChatIgnoreListHandler chatIgnoreListHandler;
    public UILabel labelName;
    public int UserId;

    private void OnDeleteClick()
    {
        chatIgnoreListHandler.OnOnlineElementClick(this);
    }
}
