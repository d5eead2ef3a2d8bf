/*
 * Carries one page of friends along with paging counters. The constructor sets only the entry
 * count and the list; callers set the page fields.
 */
using System.Collections.Generic;

public class FriendsList
{
	public int total_pages;
	public int current_page;
	public int total_entries;
	public List<Friend> list;

	public FriendsList(int total_entries, List<Friend> list)
	{
		this.total_entries = total_entries;
		this.list = list;
	}	
}
