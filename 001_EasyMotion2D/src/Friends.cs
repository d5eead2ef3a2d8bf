/*
 * Keeps the friend list and merges server pages of game friends with locally added social contacts
 * into pages of 20. totalFriends holds contacts added by AddFriend, and frienden collects in-game
 * contacts by social id in SyncInGameFriends. Every server reply passes through
 * CallbackFriendsList. It copies social details onto matching game friends, recomputes paging,
 * tops up a short page from totalFriends and calls the stored callback once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Friends
{
	private Dictionary<string, Friend> frienden;
	private List<Friend> totalFriends;
	private List<Friend> currentFriends;

	private EventHandler callBack;

	public int total_game_friends;
	public int current_page_friends;
	public int total_page_friends;

	public Friends()
	{
		frienden = new Dictionary<string, Friend>();
		totalFriends = new List<Friend>();
		currentFriends = new List<Friend>();

		current_page_friends = 1;
		total_page_friends = 1;
	}

	internal List<Friend> GetFriends()
	{
      return totalFriends;
	}

	internal void GetFriendsList(int page, EventHandler callback)
	{
		this.callBack = callback;
		this.current_page_friends = page;
		// When the requested page lies past all game friends, the reply is built here with an
		// empty list, and the callback fills it from totalFriends. For example, with 25 game
		// friends, page 3 gives 60 − 25 = 35 > 20, so no packet is sent and the page starts at
		// totalFriends[15].
		if(total_game_friends > 0 && totalFriends.Count > 0)
		{
			int socialCount = current_page_friends * 20 - total_game_friends ;
			if(socialCount > 20)
			{
				FriendsList figt = new FriendsList(this.total_game_friends, new List<Friend>());
				figt.total_pages = this.total_page_friends;
				figt.current_page = this.current_page_friends;
				this.CallbackFriendsList(figt, null);
				return;
			}
		}

		Packet packet = new FriendsListPacket(page);
		ServerHandler.QueuePacket(packet, CallbackFriendsList);
	}

	public void UpdateFriends(EventHandler callback)
	{
		this.callBack = callback;
		Packet packet = new FriendsListPacket();
		ServerHandler.QueuePacket(packet, CallbackFriendsList);
	}
	
	private void CallbackFriendsList(object sender, EventArgs e)
	{
        if(this == null || sender == null)
            return;

		FriendsList fl = (FriendsList)sender;
		
		foreach(Friend f in fl.list)
		{			
			if(frienden.ContainsKey(f.socialId))
			{
				var ff = frienden[f.socialId];
               f.isMyFriend = true;
                f.socialName = ff.socialName;
                f.socialAvatar = ff.socialAvatar;
                f.socialAvatarUrl = ff.socialAvatarUrl;
            } 
		}

		total_game_friends = fl.total_entries;
		// The page count covers game friends plus local contacts. For example, 25 + 12 = 37 gives
		// 2 pages.
		total_page_friends = Mathf.CeilToInt((total_game_friends + totalFriends.Count) / 20.0f);

		currentFriends = fl.list;

		if(currentFriends.Count < 20)
		{
			 int pos = 0;
			// Page 2 with 25 game friends gives 40 − 25 = 15, so filling starts at
			// totalFriends[0]. A value of 20 or less also leaves pos at 0.
			int socialCount = current_page_friends * 20 - total_game_friends ;
			if(socialCount > 0 && socialCount < 20)
				pos = 0;
			else if(socialCount > 20)
			{
				pos = socialCount - 20;
			}
			
			while(currentFriends.Count < 20 && pos < totalFriends.Count)
			{
				this.currentFriends.Add(totalFriends[pos++]);
			}
		}

		fl.list = this.currentFriends;
		fl.total_pages = this.total_page_friends;
		fl.current_page = this.current_page_friends;

		if(callBack != null)
			callBack(fl, null);

		// The callback is cleared, so a later reply without a new request does not fire it again.
		callBack = null;
	}	
	
	internal void SyncInGameFriends()
	{
		string ids = string.Empty;
		foreach(Friend fr in totalFriends)
		{
			if(fr.inGame)
			{
				ids += fr.socialId + ",";
				// A repeated social id replaces the earlier entry, whether two in-game contacts
				// share it or this runs twice for one id.
				frienden[fr.socialId] = fr;
			}
		}
        // Contacts moved into frienden are taken out of totalFriends, so they are no longer used
        // to fill pages.
        foreach (var item in frienden)
        {
            if(totalFriends.Contains(item.Value))
                totalFriends.Remove(item.Value);
        }

		// A request is sent only if at least one in-game id was collected. Its reply triggers a
		// fresh full list request.
		ids = ids.TrimEnd(',');
        if(ids != string.Empty)
        {
            Packet packet = new MakeTangoFriendshipPacket(ids);
            ServerHandler.QueuePacket(packet, CallbackSocialFriendList);
        }    
	}

	/// <summary>
	/// The reply content is ignored. This callback only requests the whole list again.
	/// </summary>
	void CallbackSocialFriendList(object sender, EventArgs e)
	{
		Packet packet = new FriendsListPacket();
		ServerHandler.QueuePacket(packet, CallbackFriendsList);
	}

	internal void AddFriend(Friend friend)
	{
		if(friend == null)
		return;
		
		totalFriends.Add(friend);
	}
}
