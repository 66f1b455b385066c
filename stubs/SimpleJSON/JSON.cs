// Stand-in for SimpleJSON (the JSON library): JSON.Parse, a small recursive-descent parser of
// JSON text (objects, arrays, strings with escapes, numbers, true, false, null).
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public static class JSON
	{
		// Empty or blank text (as when no remote config is set) gives a missing node, == null.
		// Text that is not JSON throws FormatException.
		public static JSONNode Parse(string text)
		{
			if (string.IsNullOrWhiteSpace(text))
			{
				return JSONNode.Missing;
			}
			int pos = 0;
			JSONNode node = ParseValue(text, ref pos);
			SkipSpace(text, ref pos);
			if (pos < text.Length)
			{
				throw Error(pos, "end of text");
			}
			return node;
		}

		private static JSONNode ParseValue(string s, ref int pos)
		{
			SkipSpace(s, ref pos);
			if (pos >= s.Length)
			{
				throw Error(pos, "a value");
			}
			char c = s[pos];
			if (c == '{')
			{
				pos++;
				JSONObject obj = new JSONObject();
				if (Next(s, ref pos, '}'))
				{
					return obj;
				}
				do
				{
					SkipSpace(s, ref pos);
					if (pos >= s.Length || s[pos] != '"')
					{
						throw Error(pos, "a key");
					}
					string key = ParseString(s, ref pos);
					Expect(s, ref pos, ':');
					obj.Add(key, ParseValue(s, ref pos));
				}
				while (Next(s, ref pos, ','));
				Expect(s, ref pos, '}');
				return obj;
			}
			if (c == '[')
			{
				pos++;
				JSONArray array = new JSONArray(JSONNodeType.Array);
				if (Next(s, ref pos, ']'))
				{
					return array;
				}
				do
				{
					array.Items.Add(ParseValue(s, ref pos));
				}
				while (Next(s, ref pos, ','));
				Expect(s, ref pos, ']');
				return array;
			}
			if (c == '"')
			{
				return new JSONNode(JSONNodeType.String, ParseString(s, ref pos));
			}
			if (Word(s, ref pos, "true") || Word(s, ref pos, "false"))
			{
				return new JSONNode(JSONNodeType.Boolean, c == 't' ? "true" : "false");
			}
			if (Word(s, ref pos, "null"))
			{
				return new JSONNode(JSONNodeType.NullValue, null);
			}
			// Any other start is read as a number, so a bare word such as abc throws
			// FormatException here, whereas SimpleJSON's own parser turns an unquoted token that
			// is not a number, boolean or null into a string node.
			return new JSONNode(JSONNodeType.Number, ParseNumber(s, ref pos));
		}

		// pos is at the opening quote; returns the unescaped text and leaves pos after the closing one.
		private static string ParseString(string s, ref int pos)
		{
			StringBuilder sb = new StringBuilder();
			pos++;
			while (true)
			{
				if (pos >= s.Length)
				{
					throw Error(pos, "a closing quote");
				}
				char c = s[pos++];
				if (c == '"')
				{
					return sb.ToString();
				}
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				if (pos >= s.Length)
				{
					throw Error(pos, "an escape");
				}
				char e = s[pos++];
				switch (e)
				{
					case '"': sb.Append('"'); break;
					case '\\': sb.Append('\\'); break;
					case '/': sb.Append('/'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'u':
						int code;
						if (pos + 4 > s.Length || !int.TryParse(s.Substring(pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
						{
							throw Error(pos, "four hex digits");
						}
						sb.Append((char)code);
						pos += 4;
						break;
					default:
						throw Error(pos - 1, "an escape");
				}
			}
		}

		// -?digits(.digits)?([eE][+-]?digits)?, kept as written.
		private static string ParseNumber(string s, ref int pos)
		{
			int start = pos;
			if (pos < s.Length && s[pos] == '-')
			{
				pos++;
			}
			if (!Digits(s, ref pos))
			{
				throw Error(start, "a value");
			}
			if (pos < s.Length && s[pos] == '.')
			{
				pos++;
				if (!Digits(s, ref pos))
				{
					throw Error(pos, "a digit");
				}
			}
			if (pos < s.Length && (s[pos] == 'e' || s[pos] == 'E'))
			{
				pos++;
				if (pos < s.Length && (s[pos] == '+' || s[pos] == '-'))
				{
					pos++;
				}
				if (!Digits(s, ref pos))
				{
					throw Error(pos, "a digit");
				}
			}
			return s.Substring(start, pos - start);
		}

		private static bool Digits(string s, ref int pos)
		{
			int start = pos;
			while (pos < s.Length && s[pos] >= '0' && s[pos] <= '9')
			{
				pos++;
			}
			return pos > start;
		}

		private static bool Word(string s, ref int pos, string word)
		{
			if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0)
			{
				return false;
			}
			pos += word.Length;
			return true;
		}

		// Skips space; if the next character is c, consumes it and returns true.
		private static bool Next(string s, ref int pos, char c)
		{
			SkipSpace(s, ref pos);
			if (pos < s.Length && s[pos] == c)
			{
				pos++;
				return true;
			}
			return false;
		}

		private static void Expect(string s, ref int pos, char c)
		{
			if (!Next(s, ref pos, c))
			{
				throw Error(pos, "'" + c + "'");
			}
		}

		private static void SkipSpace(string s, ref int pos)
		{
			while (pos < s.Length && (s[pos] == ' ' || s[pos] == '\t' || s[pos] == '\n' || s[pos] == '\r'))
			{
				pos++;
			}
		}

		private static FormatException Error(int pos, string expected)
		{
			return new FormatException("JSON: expected " + expected + " at position " + pos);
		}
	}
}
