/*
 * Collects request fields in two stores: a Unity WWWForm, and a string dictionary that feeds the
 * query string and the NameValueCollection copy. AddField and AddIntField fill both stores and
 * ignore a null key.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using UnityEngine;

internal class FormParams
{
	private WWWForm wwwForm;

	private Dictionary<string, string> fields;

	public FormParams()
	{
		wwwForm = new WWWForm();
		fields = new Dictionary<string, string>();
	}

	internal bool HasField(string str)
	{
		return fields.ContainsKey(str);
	}

	/// <summary>
	/// A repeated key keeps its first value in fields but is still appended to the WWWForm, so the
	/// two stores can differ.
	/// </summary>
	internal void AddField(string Key, string Val)
	{
		if (Key != null)
		{
			if (!fields.ContainsKey(Key))
			{
				fields.Add(Key, Val);
			}
			wwwForm.AddField(Key, Val);
		}
	}

	/// <summary>
	/// Joins entries in dictionary order with &amp; and no trailing separator. For example, a=1 and
	/// b=2 give "?a=1&amp;b=2", and an empty form gives "?".
	/// </summary>
	internal string BuildQueryString()
	{
		string text = "?";
		int num = 0;
		Dictionary<string, string>.Enumerator enumerator = fields.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, string> current = enumerator.Current;
				text = text + current.Key + "=" + current.Value;
				if (num != fields.Count - 1)
				{
					text += "&";
				}
				num++;
			}
			return text;
		}
		finally
		{
			((IDisposable)enumerator).Dispose();
		}
	}

	/// <summary>
	/// Returns the live dictionary, not a copy, so changes through it alter the fields.
	/// </summary>
	internal Dictionary<string, string> GetDataParamsWeb()
	{
		return fields;
	}

	internal NameValueCollection GetDataParams()
	{
		NameValueCollection nameValueCollection = new NameValueCollection();
		Dictionary<string, string>.Enumerator enumerator = fields.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, string> current = enumerator.Current;
				nameValueCollection.Add(current.Key, current.Value);
			}
			return nameValueCollection;
		}
		finally
		{
			((IDisposable)enumerator).Dispose();
		}
	}

	/// <summary>
	/// Unlike AddField, this drops a repeated key from both stores.
	/// </summary>
	internal void AddIntField(string Key, int Val)
	{
		if (Key != null && !fields.ContainsKey(Key))
		{
			fields.Add(Key, Val.ToString());
			wwwForm.AddField(Key, Val);
		}
	}

	internal WWWForm GetWwwForm()
	{
		return wwwForm;
	}
}
