/*
 * Keeps the chat ignore list in two forms: a static set of ignored user ids and names that other
 * code can check through IsUserIgnored, and an on-screen paged list. RequestIgnoreList refills the
 * static set from the whole list. Start hides the template row and calls LoadList. LoadList
 * destroys the current rows, resets the panel scroll and requests page skip. ListHandler then
 * builds one row per entry and adds each entry to the static set. A delete click sends a remove
 * request; its callback drops the id and reloads the page. OnBackClick destroys the screen and
 * then calls the callback that Init stored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChatIgnoreListHandler : MonoBehaviour
{
    /// <summary>
    /// Called with null sender and null args once the screen closes; it stays null if Init was
    /// never called.
    /// </summary>
    private System.EventHandler handler;
    public Transform lineBlank;
    public UITableChat table;
    public UISlider slider;
    /// <summary>
    /// Page offset sent with each list request: 0 on the first load, then slider step + 1, so step
    /// 0 gives 1.
    /// </summary>
    private int skip = 0;
    private float alphaBar;
    /// <summary>
    /// Panel position captured in Start; LoadList puts it back so each new page starts unscrolled.
    /// </summary>
    private Vector3 startPosTable = Vector3.zero;
    public UIScrollBar scroll;

    internal void Init(System.EventHandler ev)
    {
        handler = ev;
    }
    /// <summary>
    /// Keyed by user id, so a user appears at most once; the whole list's reply replaces the set,
    /// a page's reply only adds to it.
    /// </summary>
    internal static Dictionary<int, string> ignoredUsers = new Dictionary<int, string>();

    /// <summary>
    /// Static, so it works with no open screen, but only reflects replies received so far.
    /// </summary>
    internal static bool IsUserIgnored(int id)
    {
        return ignoredUsers.ContainsKey(id);
    }

    internal static void RequestIgnoreList()
    {
        // Cleared before the request goes out, so until the reply arrives every user counts as not
        // ignored.
        ignoredUsers.Clear();

        Packet pw = new IgnoreListPacket();
        ServerHandler.QueuePacket(pw, newListHandler);
    }
    private static void newListHandler(object sender, System.EventArgs e)
    {
        // Any reply that is not a dictionary with a "list" entry leaves the set empty.
        if (sender == null || !(sender is Dictionary<string, object>)) return;

        Dictionary<string, object> OPERATION_RESULT = (Dictionary<string, object>)sender;

        if (!OPERATION_RESULT.ContainsKey("list")) return;

        System.Collections.ArrayList list = (System.Collections.ArrayList)OPERATION_RESULT["list"];
        if (list == null) return;

        //очищаем список игнорируемых пользователей
        ignoredUsers.Clear();
        //перебираем игнорируемых
        foreach (Dictionary<string, object> item in list)
        {
            string name = string.Empty;
            // An entry without "ignored_id" keeps id 0, so all such entries share key 0 and only
            // the first is kept.
            int id = 0;

            if (item.ContainsKey("chatignoreduser"))
            {
                Dictionary<string, object> user1 = (Dictionary<string, object>)item["chatignoreduser"];

                if (user1.ContainsKey("ignored_name"))
                    name = (string)user1["ignored_name"];

                if (user1.ContainsKey("ignored_id"))
                    id = (int)user1["ignored_id"];

                if (!ignoredUsers.ContainsKey(id))
                    ignoredUsers.Add(id, name);
            }
        }
    }

    void Start()
    {
        // Hides the template and moves it under this object, outside the table whose rows LoadList
        // destroys.
        TransformTools.SetActiveRecursively(lineBlank.gameObject, false);
        lineBlank.parent = transform;
        startPosTable = table.transform.parent.GetComponent<UIPanel>().transform.localPosition;
        alphaBar = 0f;
        LoadList();
    }
    //загрузка элементов
    private void LoadList()
    {
        // Unity destroys objects at the end of the frame, so old rows can still be present until
        // then.
        ChatIgnoreElement[] elements = table.GetComponentsInChildren<ChatIgnoreElement>();
        for (int i = 0; i < elements.Length; i++)
        {
            Destroy(elements[i].gameObject);
        }
        table.transform.parent.GetComponent<UIPanel>().transform.localPosition = startPosTable;
        Vector4 range = table.transform.parent.GetComponent<UIPanel>().clipRange;
        range.y = alphaBar;
        table.transform.parent.GetComponent<UIPanel>().clipRange = range;


        Packet pw = new IgnoreListPacket(skip);
        ServerHandler.QueuePacket(pw, ListHandler);
    }

    private void ListHandler(object sender, System.EventArgs e)
    {
        // Unity's == reports a destroyed component as null, so a reply that arrives after the
        // screen closed is dropped.
        if (this == null) return;
        Dictionary<string, object> OPERATION_RESULT = (Dictionary<string, object>)sender;

        if (!OPERATION_RESULT.ContainsKey("list"))
        {
            // With no "list", the slider gets zero steps and the rows just cleared stay empty.
            slider.NumberOfSteps = 0;
            return;
        }
        if (OPERATION_RESULT.ContainsKey("total_pages"))
        {
            slider.NumberOfSteps = (int)OPERATION_RESULT["total_pages"];
        }
        System.Collections.ArrayList list = (System.Collections.ArrayList)OPERATION_RESULT["list"];
        if (list == null) return;

        //страница дополняет список игнорируемых пользователей
        //перебираем игнорируемых
        foreach (Dictionary<string, object> item in list)
        {
            string name = string.Empty;
            int id = 0;

            if (item.ContainsKey("chatignoreduser"))
            {
                Dictionary<string, object> user1 = (Dictionary<string, object>)item["chatignoreduser"];

                if (user1.ContainsKey("ignored_name"))
                    name = (string)user1["ignored_name"];

                if (user1.ContainsKey("ignored_id"))
                    id = (int)user1["ignored_id"];

                // A page only adds ids and never removes any, so ids from earlier pages remain.
                if (!ignoredUsers.ContainsKey(id))
                    ignoredUsers.Add(id, name);
            }

            // A row is made for every list item, even one without "chatignoreduser", which then
            // shows an empty name with id 0.
            GameObject go = Instantiate(lineBlank.gameObject) as GameObject;
            if (go == null)
                continue;

            go.transform.parent = table.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(0, 0, -1);

            ChatIgnoreElement cie3 = go.GetComponent<ChatIgnoreElement>();
            if (cie3 == null) continue;

            cie3.chatIgnoreListHandler = this;
            cie3.UserId = id;
            cie3.labelName.text = name;
        }
        // The table lays out the new rows, which were all placed at the same spot, and the scroll
        // bar is made visible.
        table.repositionNow = true;
        scroll.alpha = 1f;
    }

    public void OnOnlineElementClick(ChatIgnoreElement element)
    {
        // Copied to a local so the callback does not read from the row, which the reload destroys.
        int removedId = element.UserId;
        Packet pw = new RemoveFromIgnorePacket(removedId);
        // The id leaves the static set only when the server's reply callback runs, and then the
        // current page is requested again.
        ServerHandler.QueuePacket(pw, (s, ev) => { ignoredUsers.Remove(removedId); refreshList(s, ev); });
    }

    private void refreshList(object sender, System.EventArgs e)
    {
        LoadList();
    }

    private void OnSliderChangeEnd(UISlider sender)
    {
        skip = sender.currentStep+1;
        LoadList();
    }

    void OnBackClick()
    {
        // Destroy takes effect at the end of the frame, so the callback below still runs.
        Destroy(gameObject);
        if (handler != null) handler(null, null);
    }
}
