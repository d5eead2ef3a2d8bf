/*
 * Turns a list of server event entries into calls of the EventsEx coroutine on World. Each entry's
 * event dictionary is sorted by its kind. Kinds 29, 31–34, 22, 60 and 61 each start their own
 * EventsEx run with a matching EKind. Every other kind is merged into one summary KindedData,
 * which is dispatched after the loop. Nothing runs when the plugin result's first part is 7 or 8
 * or when the list is empty. Otherwise the callback is called last, with no arguments.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class EventsDispatchAction : Action
{
	private Dictionary<string,object> m_data;

	internal EventsDispatchAction(ArrayList ht_table, System.EventHandler evnt )
	{
		if(World.rezultfromplugin != string.Empty)
		{
			string[] parts = World.rezultfromplugin.Split('^');
			if(parts[0] == "7" || parts[0] == "8"){return;}
		}

		// An empty list returns before anything is dispatched, so neither EventsEx nor the
		// callback runs.
		if(ht_table.Count == 0){return;}
		
		KindedData _sE = new KindedData();
		_sE.Kind = EKind.SUMMARY_EVENT;
		for(int i=0; i < ht_table.Count; i++)
		{
			// Each entry must be a dictionary holding an "event" dictionary, or these casts throw.
			var _event = (Dictionary<string,object>)(((Dictionary<string,object>)ht_table[i])["event"]);

			if(_event.ContainsKey("kind"))
			{
				if(_event["kind"].ToString()== "29")
				{
					// Without time_left the date passed on stays empty.
					var date = string.Empty;
					if(_event.ContainsKey("time_left"))
					{
						// time_left is a count of seconds from now. For example, 86400 gives
						// tomorrow's local date in the form dd.MM.yyy, which still prints a
						// four-digit year in full.
						int secs = (int)_event["time_left"];	
						var span = new System.TimeSpan(0,0,secs);
						System.DateTime current = System.DateTime.Now + span;
						date = current.ToString("dd.MM.yyy");
					}
					var ec = new KindedData();
					ec.Params.Add("time_left", date);
					ec.Kind = EKind.MAIL_REQUIRED_CONFIRM; 
					World.Instance.StartCoroutine("EventsEx", ec);
				}
				else if(_event["kind"].ToString()== "31")
				{
					var ec = new KindedData();
					ec.Params = _event;
					ec.Kind = EKind.YOU_INVITE; 
					World.Instance.StartCoroutine("EventsEx", ec);
				}
				else if(_event["kind"].ToString()== "32")
				{
					var ec = new KindedData();
					ec.Params = _event;
					ec.Kind = EKind.YOU_HAVE_BEEN_INVITED; 
					World.Instance.StartCoroutine("EventsEx", ec);
				}
				else if(_event["kind"].ToString()== "33")
				{
					var ec = new KindedData();
					ec.Params = _event;
					ec.Kind = EKind.REFERRAL_GAIN_MIN_LEVEL_BONUS; 
					World.Instance.StartCoroutine("EventsEx", ec);
				} 
				else if(_event["kind"].ToString()== "34")
				{
					var ec = new KindedData();
					ec.Params = _event;
					ec.Kind = EKind.BONUS_FOR_REFERRAL_REGISTRATION; 
					World.Instance.StartCoroutine("EventsEx", ec);
				}
				else if(_event["kind"].ToString()== "22")
				{
					var ec = new KindedData();
					ec.Params = _event;
					ec.Kind = EKind.SHROOMS_BOUGHT; 
					World.Instance.StartCoroutine("EventsEx", ec);						
				}
				//GUILD
				else if(_event["kind"].ToString()== "60")
				{
					var ec = new KindedData();
					ec.Params = _event;
					ec.Kind = EKind.GUILD_KICKED; 
					World.Instance.StartCoroutine("EventsEx", ec);						
				}
				else if(_event["kind"].ToString()== "61")
				{
					var ec = new KindedData();
					ec.Params = _event;
					ec.Kind = EKind.GUILD_REQUEST_ACCEPTED; 
					World.Instance.StartCoroutine("EventsEx", ec);						
				}
				else
				{
					// Kinds 3, 4, 11 and 15 are counted together under 3, and kinds 47 and 48
					// under 47. The commas around each list stop, for example, "1" from matching
					// inside "11".
					string ent = _event["kind"].ToString().Trim();

					if(",3,4,11,15,".Contains("," + ent + ","))
					{
						ent = "3";
					}

					if(",47,48,".Contains("," + ent + ","))
					{
						ent = "47";
					}

					// The first event of a kind is stored as its dictionary. A second replaces it
					// with the count 2, and each later one adds 1. A value is therefore either one
					// event or the number of events that arrived.
					if(_sE.Params.ContainsKey(ent))
					{								
						if(_sE.Params[ent].GetType() == typeof(int))
						{
							_sE.Params[ent] = (int)_sE.Params[ent] + 1;
						}
						else
						{
							_sE.Params[ent] = 2;
						}
					}
					else
					{
						_sE.Params.Add(ent, _event);
					}
				}
			}
		}
		// The summary is dispatched even when every entry had its own kind and Params is empty.
		World.Instance.StartCoroutine("EventsEx", _sE); 

		if(evnt != null)
		{
			evnt(null,null);
		}												
	}
}
