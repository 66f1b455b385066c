// Stand-in for SimpleJSON (the JSON library): a JSON array, as read through JSONNode.AsArray.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	public class JSONArray : JSONNode
	{
		// What AsArray gives for anything that is not an array: empty, and == null (see JSONNode).
		internal static readonly JSONArray MissingArray = new JSONArray(JSONNodeType.None);

		internal readonly List<JSONNode> Items = new List<JSONNode>();

		internal JSONArray(JSONNodeType tag) : base(tag, null)
		{
		}

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < Items.Count ? Items[index] : Missing; }
		}

		public override int Count
		{
			get { return Items.Count; }
		}

		internal override void WriteTo(StringBuilder sb)
		{
			if (Tag == JSONNodeType.None)
			{
				sb.Append("null");
				return;
			}
			sb.Append('[');
			for (int i = 0; i < Items.Count; i++)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				Items[i].WriteTo(sb);
			}
			sb.Append(']');
		}
	}
}
