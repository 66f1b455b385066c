// Stand-in for SimpleJSON (the JSON library): a JSON object, keys kept in the order added.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	public class JSONObject : JSONNode
	{
		private readonly List<KeyValuePair<string, JSONNode>> fields = new List<KeyValuePair<string, JSONNode>>();

		public JSONObject() : base(JSONNodeType.Object, null)
		{
		}

		public override JSONNode this[string key]
		{
			get
			{
				int i = IndexOf(key);
				return i < 0 ? JSONNode.Missing : fields[i].Value;
			}
		}

		public override int Count
		{
			get { return fields.Count; }
		}

		// Adding a key that is already there replaces its value (a repeated key in parsed text: the
		// last one wins).
		public void Add(string key, JSONNode value)
		{
			var pair = new KeyValuePair<string, JSONNode>(key, value);
			int i = IndexOf(key);
			if (i < 0)
			{
				fields.Add(pair);
			}
			else
			{
				fields[i] = pair;
			}
		}

		private int IndexOf(string key)
		{
			return fields.FindIndex(f => f.Key == key);
		}

		internal override void WriteTo(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < fields.Count; i++)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				WriteString(sb, fields[i].Key);
				sb.Append(':');
				fields[i].Value.WriteTo(sb);
			}
			sb.Append('}');
		}
	}
}
