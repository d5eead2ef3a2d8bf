/*
 * Builds the shop/buy_and_use/ request, whose "items" field is a JSON array of item entries, and
 * names current_user;user as its models. Potions are grouped by key into one entry that carries
 * their count, while each other item gets its own entry with count 0. BuildItemNames does the same
 * grouping but returns the entries as a list of strings.
 */
using System.Collections.Generic;

using UnityEngine;

class BuyAndUseItemPacket : Packet
{
	internal BuyAndUseItemPacket (Item it, bool confirm) 
	{
		// A single item is sent as a one-element array with count 0, and confirm is added only
		// when true.
		string buffer = "[" + it.ToJson(0) + "]" ;
		if(confirm)
			m_form.AddField ("confirm", confirm ? "true" : "false");
		if(World.UseDebugLog)
			Debug.LogError("PacketByAndUse PacketByAndUse ==========0: " + buffer);
		m_form.AddField ("items", buffer);
	}

	internal override string GetAddUrl() 
	{
		return "shop/buy_and_use/";
	}

	internal override string GetModelName ()
	{
		return "current_user;user";
	}

	/// <summary>
	/// One potion group per key: the first item seen with that key and how many items share it.
	/// </summary>
	class ItemStack
	{
		public Item it;
		public int count;

		public ItemStack()
		{
			count = 1;
		}
	}

	internal BuyAndUseItemPacket (List<Item> m_arr) 
	{
		Dictionary<string, ItemStack> sortItems = new Dictionary<string, ItemStack>();
		
		List<Item> specialItems = new List<Item>();
		
		// Example: potion A, a sword and potion A give [sword(0), A(2)]. Non-potions come first
		// and grouped potions follow.
		for(int i = 0; i < m_arr.Count; i++)
		{
			if(m_arr[i].IsPotions())
			{
				if(!sortItems.ContainsKey(m_arr[i].key))
				{
					ItemStack item = new ItemStack();
					item.it = m_arr[i];
					item.count = 1;
					
					sortItems.Add(m_arr[i].key, item);
				}
				else
					sortItems[m_arr[i].key].count++;
			}
			else
				specialItems.Add(m_arr[i]);
		}
		
		string buffer = "[";
		int total = specialItems.Count + sortItems.Count;
		
		// _j counts across both loops, so a comma follows every entry but the last; an empty list
		// gives "[]".
		int _j = 0;
		foreach(Item it in specialItems)
		{
			buffer += (it.ToJson (0));
			
			if(_j < total - 1)
				buffer += ",";
			_j++;
		}
		
		foreach(KeyValuePair<string, ItemStack> p in sortItems)
		{
			buffer += (p.Value.it.ToJson(p.Value.count));
			
			if(_j < total - 1)
				buffer += ",";
			_j++;
		}
		
		buffer += "]";
		
		if(World.UseDebugLog)
			Debug.LogError("PacketByAndUse PacketByAndUse ==========111:  " + buffer);
		
		m_form.AddField ("items", buffer);
	}

	/// <summary>
	/// These entries are already JSON, such as the strings from BuildItemNames, and are joined as
	/// given.
	/// </summary>
	internal BuyAndUseItemPacket (List<string> m_arr) 
	{
		string buffer = "[";
		
		int _i = 0;
		foreach(string it in m_arr)
		{
			buffer += (it);
			
			if(_i < m_arr.Count - 1)
				buffer += ",";
			_i++;
		}
		
		buffer += "]";
		
		if(World.UseDebugLog)
			Debug.LogError("PacketByAndUse PacketByAndUse ==========222: " + buffer);
		
		m_form.AddField ("items", buffer);
	}


	/// <summary>
	/// Uses the same grouping and order as the list constructor, with one string per entry.
	/// </summary>
	internal static List<string> BuildItemNames (List<Item> m_arr) 
	{
		List<string> query = new List<string>();
		
		
		Dictionary<string, ItemStack> sortItems = new Dictionary<string, ItemStack>();
		
		List<Item> specialItems = new List<Item>();
		
		for(int i = 0; i < m_arr.Count; i++)
		{
			if(m_arr[i].IsPotions())
			{
				if(!sortItems.ContainsKey(m_arr[i].key))
				{
					ItemStack item = new ItemStack();
					item.it = m_arr[i];
					item.count = 1;
					
					sortItems.Add(m_arr[i].key, item);
				}
				else
					sortItems[m_arr[i].key].count++;
			}
			else
				specialItems.Add(m_arr[i]);
		}
		
		foreach(Item it in specialItems)
		{
			query.Add(it.ToJson(0));
		}
		
		foreach(KeyValuePair<string, ItemStack> p in sortItems)
		{
			query.Add(p.Value.it.ToJson(p.Value.count));
		}
		
		
		return query;
	}
}
