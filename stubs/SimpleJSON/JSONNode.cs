// Stand-in for SimpleJSON (the JSON library): the node type that the game's parsers read.
// Written from the callers in src/, not from the library's source.
//
// Rule for missing values: indexing a key that an object lacks, an index outside an array, or
// anything on a node that is not an object or array gives a missing node (Tag None). A missing
// node, and a JSON null, compares equal to null with == and !=, yet reads safely as empty: Value is
// "", the implicit string is null, AsInt is 0, IsNumber is false, Count is 0, indexing it gives
// another missing node, and AsArray gives an empty array that also equals null. So
// `if (levels != null)` (ChapterInfo, NewModeChapterInfo) sees a missing "levels" as null, while
// callers that read Count, AsInt or Value straight away (LevelInfo, NewModeLevelInfo, AuthorInfo,
// ShopItem, UserStrategy) get 0 or "" instead of a NullReferenceException.
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public class JSONNode
	{
		internal static readonly JSONNode Missing = new JSONNode(JSONNodeType.None, null);

		// The text of a string, number ("12", "-1.5e3" as written) or boolean ("true"/"false").
		private readonly string value;

		public JSONNodeType Tag { get; private set; }

		internal JSONNode(JSONNodeType tag, string value)
		{
			Tag = tag;
			this.value = value;
		}

		public virtual JSONNode this[string key]
		{
			get { return Missing; }
		}

		public virtual JSONNode this[int index]
		{
			get { return Missing; }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		public string Value
		{
			get { return value ?? ""; }
		}

		public bool IsNumber
		{
			get { return Tag == JSONNodeType.Number; }
		}

		// Numbers, and strings holding a number, read as that number truncated; anything else is 0.
		public int AsInt
		{
			get
			{
				double d;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
			}
		}

		public JSONArray AsArray
		{
			get { return this as JSONArray ?? JSONArray.MissingArray; }
		}

		private static bool IsNull(JSONNode node)
		{
			return (object)node == null || node.Tag == JSONNodeType.None || node.Tag == JSONNodeType.NullValue;
		}

		public static bool operator ==(JSONNode a, object b)
		{
			bool aNull = IsNull(a);
			bool bNull = b == null || (b is JSONNode && IsNull((JSONNode)b));
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static implicit operator string(JSONNode node)
		{
			return node == null ? null : node.Value;
		}

		public static implicit operator JSONNode(string s)
		{
			return s == null ? new JSONNode(JSONNodeType.NullValue, null) : new JSONNode(JSONNodeType.String, s);
		}

		public static implicit operator JSONNode(int n)
		{
			return new JSONNode(JSONNodeType.Number, n.ToString(CultureInfo.InvariantCulture));
		}

		// Compact JSON.
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			WriteTo(sb);
			return sb.ToString();
		}

		internal virtual void WriteTo(StringBuilder sb)
		{
			switch (Tag)
			{
				case JSONNodeType.String:
					WriteString(sb, value);
					break;
				case JSONNodeType.Number:
				case JSONNodeType.Boolean:
					sb.Append(value);
					break;
				default:
					sb.Append("null");
					break;
			}
		}

		internal static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ')
						{
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}
			sb.Append('"');
		}
	}
}
