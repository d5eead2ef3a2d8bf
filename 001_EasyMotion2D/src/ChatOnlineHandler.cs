/*
 * Shows the users in the current location. Start requests the list and hides the prototype row.
 * The reply callback fills one row per user: the first user reuses the hidden prototype, and every
 * later user gets a clone under the same parent. Each name is coloured by race and gets a prefix
 * if the user is a moderator, and a sprite is set from the gender. Finally the table is told to
 * lay the rows out again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ChatOnlineHandler : MonoBehaviour
{
	public Transform prototipeElement;
	public UITableChat table;
    void Start()
    {
        Packet pw = new UsersInLocationPacket();
        ServerHandler.QueuePacket(pw, newListHandler);

        TransformTools.SetActiveRecursively(prototipeElement.gameObject, false);
    }
    //обработчик списка пользователей в локации
    private void newListHandler(object sender, System.EventArgs e)
    {
        // Unity's == treats a destroyed handler as null, so a late reply after the screen closed
        // does nothing.
        if (this == null || sender == null) return;

        // Here the reply itself is the list of users, not a dictionary that holds one.
        System.Collections.ArrayList list = (System.Collections.ArrayList)sender;
        if (list == null) return;

        foreach (Dictionary<string, object> item in list)
        {
            string name = string.Empty;
            // Races other than 1, 2 and 3, and users with no "race", keep the white name.
            int race = 1;
            Color colorName = Color.white;
            string gender = string.Empty;
            bool moder = false;

            if (item.ContainsKey("user"))
            {
                Dictionary<string, object> user = (Dictionary<string, object>)item["user"];
                if (user.ContainsKey("name"))
                    name = (string)user["name"];

                if (user.ContainsKey("moder"))
                    moder = (bool)user["moder"];

                if (user.ContainsKey("race"))
                {
                    race = (int)user["race"];
                    switch (race)
                    {
                        case 1:
                            colorName = ColorManager.GetColor(EColor.human);
                            break;
                        case 2:
                            colorName = ColorManager.GetColor(EColor.orc);
                            break;
                        case 3:
                            colorName = ColorManager.GetColor(EColor.elf);
                            break;
                    }
                }

                if (user.ContainsKey("gender"))
                {
                    string s = (string)user["gender"];
                    // Any value other than "f" gives the male sprite; a missing "gender" leaves
                    // the sprite name empty.
                    if (s == "f")
                        gender = "female_point";
                    else
                        gender = "male_point";
                }
            }

            

            if (prototipeElement != null)
            {
                ChatOnlineElement element = null;
                // The first user reactivates the hidden prototype; later users find it active and
                // get a clone.
                if (!prototipeElement.gameObject.active)
                {
                    TransformTools.SetActiveRecursively(prototipeElement.gameObject, true);
                    element = prototipeElement.GetComponent<ChatOnlineElement>();
                }
                else
                {
                    GameObject go = Instantiate(prototipeElement.gameObject) as GameObject;
                    go.transform.parent = prototipeElement.transform.parent;
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = new Vector3(0, 0, -1);

                    element = go.GetComponent<ChatOnlineElement>();
                }

                if (element == null)
                    continue;

                // Moderators get a fixed tag before their name.
                element.labelName.text = (moder?"[i:i_s_mod] ":string.Empty)+name;
                element.labelName.color = colorName;
                element.genderSprite.spriteName = gender;
            }
        }

        table.repositionNow = true;
    }

    private void OnOnlineElementClick(ChatOnlineElement element)
    {
       
    }

    /// <summary>
    /// Closes the screen; unlike the ignore list, it notifies no one.
    /// </summary>
    void OnBackClick()
    {
        Destroy(gameObject);
    }
}
