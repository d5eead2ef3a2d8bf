/*
 * Asks the server for one tournament's results and shows them as a ranked table. Init hides the
 * template row and queues a TournamentResultPacket, and DataBaseRequestHandler receives the reply
 * as a dictionary in sender. Its "type" part fills the bet and prize labels. Each "list" entry
 * with a user history becomes a cloned row, numbered from 1 in list order. After the rows are
 * added the table repositions, and OnReposition springs the scroll panel once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUITournamentsResultsHandler : MonoBehaviour
{
    public Transform itemBlank;
    public UITable table;

    public UILabel labelBet;
    public UILabel labelReward;

    internal void Init(int tournament_id)
    {
        TransformTools.SetActiveRecursively(itemBlank.gameObject, false);
        Packet pack = new TournamentResultPacket(tournament_id);
        ServerHandler.QueuePacket(pack, DataBaseRequestHandler);
    }

    private void DataBaseRequestHandler(object sender, EventArgs e)
    {
        // The reply can arrive after this window was destroyed; Unity then reports this as null.
        if (this == null || sender == null)
            return;

        if (!(sender is Dictionary<string, object>))
            return;

        Dictionary<string, object> data = (Dictionary<string, object>)sender;

        string Val = string.Empty;

        if (data.ContainsKey("type"))
        {
            Dictionary<string, object> typedata = (Dictionary<string, object>)data["type"];
            string color = "[000000]";
            if (typedata.ContainsKey("type"))
            {
                int reward_Val = 0;

                if (typedata.ContainsKey("money1"))
                {
                    Val = " [i:i_gold]";
                    color = ColorManager.GetColorNGUI(EColor.gold);
                    reward_Val = (int)typedata["money1"];
                }
                // Checked after money1, so when both keys exist the shrooms icon, color and amount
                // win.
                if (typedata.ContainsKey("money2"))
                {
                    Val = " [i:i_shroo]";
                    color = ColorManager.GetColorNGUI(EColor.shrooms);
                    reward_Val = (int)typedata["money2"];
                }

                // Prize amounts for places 1 to 3; a missing key shows as 0.
                int reward_1 = typedata.ContainsKey("fee") ? (int)typedata["fee"] : 0;
                int reward_2 = typedata.ContainsKey("fee2") ? (int)typedata["fee2"] : 0;
                int reward_3 = typedata.ContainsKey("fee3") ? (int)typedata["fee3"] : 0;

                labelReward.text = Locale.GetText(1086) + ": " + color +
                    "[t:i_medal_1] " + World.GetText(reward_1) + Val + " " +
                    "[t:i_medal_2] " + World.GetText(reward_2) + Val + " " +
                    "[t:i_medal_3] " + World.GetText(reward_3) + "[-]" + Val+"                  ";

                labelBet.text = Locale.GetText(1272) + " " + color + reward_Val + "[-]" + Val;
            }
        }

        if (data.ContainsKey("list"))
        {
            ArrayList TournamentList = (ArrayList)data["list"];
            

            // Place counter: it grows only for entries that yield a row, so skipped entries leave
            // no gap. It also names users without "name" as "user N".
            int count = 1;
            foreach (Dictionary<string, object> item in TournamentList)
            {
                if (!item.ContainsKey("tournamentuserhistory"))
                {
                    continue;
                }

                Dictionary<string, object> tournamentUserHistory = (Dictionary<string, object>)item["tournamentuserhistory"];
                string tournamentUser = tournamentUserHistory.ContainsKey("name") ? tournamentUserHistory["name"].ToString() : "user " + count;
                int userID = tournamentUserHistory.ContainsKey("user_id") ? (int)tournamentUserHistory["user_id"] : 0;
                int tournamentuserScore = tournamentUserHistory.ContainsKey("score") ? (int)tournamentUserHistory["score"] : 0;

                UI_AddItem(count, tournamentUser, userID, tournamentuserScore);

                count++;
            }

            table.onReposition = OnReposition;
            table.Reposition(true);
        }
    }

    void OnReposition()
    {
        // Cleared first so later repositions don't start the spring again.
        table.onReposition = null;
        SpringPanel.Begin(table.transform.parent.gameObject, new Vector3(0, -2, -2), 12);
    }

    private void UI_AddItem(int id, string name, int user_Id, int score)
    {
        GameObject newinstance = Instantiate(itemBlank.gameObject) as GameObject;
        newinstance.transform.parent = table.transform;
        newinstance.transform.localScale = Vector3.one;
        newinstance.transform.localPosition = Vector3.zero;
        // Zero-padding, e.g. place 7 as "007", keeps name order equal to place order for up to 999
        // rows.
        newinstance.name = id.ToString().PadLeft(3, '0');
        TournamentResultsLineInfo line = newinstance.GetComponent<TournamentResultsLineInfo>();
        // Flags the row that belongs to the current player.
        line.IsOwnLine = user_Id == World.GetCharacter().m_UserID_int;
        line.CanShowInfo = true;
        line.UserId = user_Id;
        line.labelplace.text = id.ToString();
        line.labelname.text = name;
        line.labelscore.text = score.ToString();

        // Only places 1 to 3 get a medal icon tag.
        line.labelmedal.text = id <= 3 ? "[t:i_medal_" + id + "]" : string.Empty;

        // After recalculation the score label calls OnFillTitleLabel on this window, which does
        // nothing.
        line.labelscore.eventReciever = transform;
        line.labelscore.functionNameOnRecalc = "OnFillTitleLabel";

        line.Init();
    }

    void OnFillTitleLabel() { }

    private void OnBackClick()
    {
        Destroy(gameObject);
    }
}
