using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The friends_list block: {"list":[friend records], "total_entries", "total_pages",
/// "current_page"}. The handler gets the page as a FriendsList.
/// </summary>
internal class FriendsListResponse : Action
{
	internal FriendsListResponse(Dictionary<string, object> tbl, EventHandler e)
	{
		List<Friend> friends = new List<Friend>();
		if (tbl.ContainsKey("list"))
		{
			foreach (object item in (ArrayList)tbl["list"])
			{
				friends.Add(new Friend((Dictionary<string, object>)item));
			}
		}
		int total = tbl.ContainsKey("total_entries") ? (int)tbl["total_entries"] : friends.Count;
		FriendsList page = new FriendsList(total, friends);
		if (tbl.ContainsKey("total_pages"))
		{
			page.total_pages = (int)tbl["total_pages"];
		}
		if (tbl.ContainsKey("current_page"))
		{
			page.current_page = (int)tbl["current_page"];
		}
		if (e != null)
		{
			e(page, null);
		}
	}
}
