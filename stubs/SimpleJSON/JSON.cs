// Stand-in for SimpleJSON: a small JSON reader and writer. A key or index a node lacks gives a blank node that
// equals null (as a JSON null does), reads as null text and zero numbers, has no children, and as an array is empty.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			int pos = 0;
			JSONNode node = JSONNode.Read(text, ref pos);
			JSONNode.SkipSpace(text, ref pos);
			if (pos < text.Length)
			{
				throw new FormatException("JSON: unexpected '" + text[pos] + "' at " + pos);
			}
			return node;
		}
	}

	public class JSONNode
	{
		internal static readonly JSONNode Missing = new JSONNode();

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

		public virtual string Value
		{
			get { return null; }
		}

		public int AsInt
		{
			get { return (int)AsDouble; }
		}

		public double AsDouble
		{
			get { return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : 0.0; }
		}

		public JSONArray AsArray
		{
			get { return this as JSONArray ?? (ReferenceEquals(this, Missing) ? new JSONArray() : null); }
		}

		public static implicit operator string(JSONNode node)
		{
			return ReferenceEquals(node, null) ? null : node.Value;
		}

		public static bool operator ==(JSONNode a, object b)
		{
			bool aNull = ReferenceEquals(a, null) || ReferenceEquals(a, Missing) || a is JSONNull;
			bool bNull = b == null || ReferenceEquals(b, Missing) || b is JSONNull;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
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

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		internal virtual void Write(StringBuilder sb)
		{
			sb.Append("null");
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

		internal static void SkipSpace(string s, ref int pos)
		{
			while (pos < s.Length && char.IsWhiteSpace(s[pos]))
			{
				pos++;
			}
		}

		internal static JSONNode Read(string s, ref int pos)
		{
			SkipSpace(s, ref pos);
			if (pos >= s.Length)
			{
				throw new FormatException("JSON: unexpected end");
			}
			char c = s[pos];
			if (c == '{')
			{
				JSONClass obj = new JSONClass();
				pos++;
				SkipSpace(s, ref pos);
				if (s[pos] == '}')
				{
					pos++;
					return obj;
				}
				while (true)
				{
					SkipSpace(s, ref pos);
					string key = ReadString(s, ref pos);
					SkipSpace(s, ref pos);
					Expect(s, ref pos, ':');
					obj.Add(key, Read(s, ref pos));
					SkipSpace(s, ref pos);
					if (s[pos] == '}')
					{
						pos++;
						return obj;
					}
					Expect(s, ref pos, ',');
				}
			}
			if (c == '[')
			{
				JSONArray array = new JSONArray();
				pos++;
				SkipSpace(s, ref pos);
				if (s[pos] == ']')
				{
					pos++;
					return array;
				}
				while (true)
				{
					array.Add(Read(s, ref pos));
					SkipSpace(s, ref pos);
					if (s[pos] == ']')
					{
						pos++;
						return array;
					}
					Expect(s, ref pos, ',');
				}
			}
			if (c == '"')
			{
				return new JSONData(ReadString(s, ref pos), true);
			}
			int start = pos;
			while (pos < s.Length && (char.IsLetterOrDigit(s[pos]) || s[pos] == '-' || s[pos] == '+' || s[pos] == '.'))
			{
				pos++;
			}
			string word = s.Substring(start, pos - start);
			if (word == "null")
			{
				return new JSONNull();
			}
			if (word == "true" || word == "false" || double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
			{
				return new JSONData(word, false);
			}
			// An unquoted word that is not null, true, false or a number throws here; SimpleJSON
			// keeps such a word as a string value.
			throw new FormatException("JSON: unexpected '" + (word.Length > 0 ? word : c.ToString()) + "' at " + start);
		}

		static void Expect(string s, ref int pos, char c)
		{
			if (pos >= s.Length || s[pos] != c)
			{
				throw new FormatException("JSON: expected '" + c + "' at " + pos);
			}
			pos++;
		}

		static string ReadString(string s, ref int pos)
		{
			Expect(s, ref pos, '"');
			StringBuilder sb = new StringBuilder();
			while (pos < s.Length && s[pos] != '"')
			{
				char c = s[pos++];
				if (c == '\\' && pos < s.Length)
				{
					char e = s[pos++];
					switch (e)
					{
						case 'n': sb.Append('\n'); break;
						case 'r': sb.Append('\r'); break;
						case 't': sb.Append('\t'); break;
						case 'b': sb.Append('\b'); break;
						case 'f': sb.Append('\f'); break;
						case 'u':
							sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber));
							pos += 4;
							break;
						default: sb.Append(e); break;
					}
				}
				else
				{
					sb.Append(c);
				}
			}
			Expect(s, ref pos, '"');
			return sb.ToString();
		}
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> _items = new List<JSONNode>();

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < _items.Count ? _items[index] : Missing; }
		}

		public override int Count
		{
			get { return _items.Count; }
		}

		public override string Value
		{
			get { return ""; }
		}

		internal void Add(JSONNode item)
		{
			_items.Add(item);
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < _items.Count; i++)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				_items[i].Write(sb);
			}
			sb.Append(']');
		}
	}

	public class JSONClass : JSONNode
	{
		readonly List<KeyValuePair<string, JSONNode>> _items = new List<KeyValuePair<string, JSONNode>>();

		public override JSONNode this[string key]
		{
			get
			{
				int i = _items.FindIndex(p => p.Key == key);
				return i < 0 ? Missing : _items[i].Value;
			}
		}

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < _items.Count ? _items[index].Value : Missing; }
		}

		public override int Count
		{
			get { return _items.Count; }
		}

		public override string Value
		{
			get { return ""; }
		}

		internal void Add(string key, JSONNode value)
		{
			int i = _items.FindIndex(p => p.Key == key);
			if (i >= 0)
			{
				_items[i] = new KeyValuePair<string, JSONNode>(key, value);
			}
			else
			{
				_items.Add(new KeyValuePair<string, JSONNode>(key, value));
			}
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < _items.Count; i++)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				WriteString(sb, _items[i].Key);
				sb.Append(':');
				_items[i].Value.Write(sb);
			}
			sb.Append('}');
		}
	}

	// A string, number or true/false.
	public class JSONData : JSONNode
	{
		readonly string _value;
		readonly bool _quoted;

		internal JSONData(string value, bool quoted)
		{
			_value = value;
			_quoted = quoted;
		}

		public override string Value
		{
			get { return _value; }
		}

		internal override void Write(StringBuilder sb)
		{
			if (_quoted)
			{
				WriteString(sb, _value);
			}
			else
			{
				sb.Append(_value);
			}
		}
	}

	class JSONNull : JSONNode
	{
		public override string Value
		{
			get { return "null"; }
		}
	}
}
