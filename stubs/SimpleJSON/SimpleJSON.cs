// Stand-in for SimpleJSON, the small outside JSON library that Tango.cs reads the Tango SDK's answers with
// (JSON.Parse, JSONNode, JSONArray). Not that library: only the members Tango.cs calls, the parsing handed
// on to System.Text.Json. A missing key or index gives an empty node: it casts to a null string, counts 0,
// is false as a bool and an empty array.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			return JSONNode.Wrap(JsonNode.Parse(text));
		}
	}

	public class JSONNode
	{
		protected readonly JsonNode m_Node;

		internal JSONNode(JsonNode node)
		{
			m_Node = node;
		}

		internal static JSONNode Wrap(JsonNode node)
		{
			return node is System.Text.Json.Nodes.JsonArray ? new JSONArray(node) : new JSONNode(node);
		}

		public JSONNode this[string key]
		{
			get
			{
				JsonObject table = m_Node as JsonObject;
				JsonNode value;
				if (table != null && table.TryGetPropertyValue(key, out value))
				{
					return Wrap(value);
				}
				return new JSONNode(null);
			}
		}

		public JSONNode this[int index]
		{
			get
			{
				System.Text.Json.Nodes.JsonArray list = m_Node as System.Text.Json.Nodes.JsonArray;
				if (list != null && index >= 0 && index < list.Count)
				{
					return Wrap(list[index]);
				}
				return new JSONNode(null);
			}
		}

		/// <summary>
		/// Items of an array, keys of an object, 0 for anything else.
		/// </summary>
		public int Count
		{
			get
			{
				if (m_Node is System.Text.Json.Nodes.JsonArray)
				{
					return ((System.Text.Json.Nodes.JsonArray)m_Node).Count;
				}
				if (m_Node is JsonObject)
				{
					return ((JsonObject)m_Node).Count;
				}
				return 0;
			}
		}

		/// <summary>
		/// true/false as given; a string "true"/"false" read as such; a number is true when not 0.
		/// </summary>
		public bool AsBool
		{
			get
			{
				JsonValue value = m_Node as JsonValue;
				if (value == null)
				{
					return false;
				}
				switch (value.GetValueKind())
				{
					case JsonValueKind.True:
						return true;
					case JsonValueKind.String:
						bool parsed;
						return bool.TryParse(value.GetValue<string>(), out parsed) && parsed;
					case JsonValueKind.Number:
						return value.GetValue<double>() != 0;
					default:
						return false;
				}
			}
		}

		public JSONArray AsArray
		{
			get
			{
				return this as JSONArray ?? new JSONArray(null);
			}
		}

		/// <summary>
		/// A string gives its text, null or a missing node gives null, anything else its JSON text.
		/// </summary>
		public static explicit operator string(JSONNode node)
		{
			if (node == null || node.m_Node == null)
			{
				return null;
			}
			JsonValue value = node.m_Node as JsonValue;
			if (value != null && value.GetValueKind() == JsonValueKind.String)
			{
				return value.GetValue<string>();
			}
			return node.m_Node.ToJsonString();
		}

		public override string ToString()
		{
			return m_Node == null ? "null" : m_Node.ToJsonString();
		}
	}

	public class JSONArray : JSONNode, IEnumerable<JSONNode>
	{
		internal JSONArray(JsonNode node) : base(node)
		{
		}

		public IEnumerator<JSONNode> GetEnumerator()
		{
			for (int i = 0; i < Count; i++)
			{
				yield return this[i];
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
