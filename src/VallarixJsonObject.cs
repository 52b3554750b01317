/*
 * Keeps a JSON object as a list of keys in order next to a key-to-value map, and turns JSON text
 * into that form and back. Parse hands the text to the nested JsonReader, whose one cursor, _pos,
 * only moves forward. ReadValue looks at the next character to choose among ReadObject, ReadArray,
 * ReadString, ReadNumber and ReadWord, and objects and arrays call ReadValue again for each
 * member. Each error becomes a FormatException that carries the cursor position. ToString walks
 * _keys, so keys come out in the order they were read or set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// A JSON object: its keys in the order read or set, each with a VallarixJsonValue. Parse reads a
/// whole text; ToString writes it back as JSON.
/// </summary>
public class VallarixJsonObject
{
	/// <summary>
	/// _keys and _values always hold the same keys, because only the indexer setter changes them
	/// and it adds to _keys only when the key is new.
	/// </summary>
	private readonly List<string> _keys = new List<string>();
	private readonly Dictionary<string, VallarixJsonValue> _values = new Dictionary<string, VallarixJsonValue>();

	/// <summary>
	/// Setting a key that is there replaces its value in place; a new key goes last.
	/// </summary>
	public VallarixJsonValue this[string key]
	{
		get
		{
			VallarixJsonValue value;
			// A missing key and a key set to null both give null here.
			return _values.TryGetValue(key, out value) ? value : null;
		}
		set
		{
			// A duplicate key, as in {"a":1,"a":2}, keeps its first position and ends up holding
			// 2.
			if (!_values.ContainsKey(key))
			{
				_keys.Add(key);
			}

			_values[key] = value;
		}
	}

	/// <summary>
	/// The text of the value under key (a string, a number as written, "true" or "false"); null when
	/// the key is missing or holds an object, an array or null.
	/// </summary>
	public string GetString(string key)
	{
		VallarixJsonValue value = this[key];
		return value == null ? null : value.Str;
	}

	/// <summary>
	/// The array under key; null when the key is missing or holds something else.
	/// </summary>
	public VallarixJsonArray GetArray(string key)
	{
		VallarixJsonValue value = this[key];
		return value == null ? null : value.Array;
	}

	/// <summary>
	/// Reads a JSON text whose top value is an object; anything else, or malformed JSON, throws
	/// FormatException.
	/// </summary>
	public static VallarixJsonObject Parse(string json)
	{
		if (json == null)
		{
			throw new FormatException("No JSON text to parse.");
		}

		JsonReader reader = new JsonReader(json);
		VallarixJsonValue value = reader.ReadDocument();

		// ReadDocument has already rejected any text after the value, so "{} x" fails before this
		// check, while "[1]" reaches it.
		if (value.Type != VallarixJsonValueType.Object)
		{
			throw new FormatException("The JSON text is not an object.");
		}

		return value.Obj;
	}

	public override string ToString()
	{
		StringBuilder builder = new StringBuilder("{");

		for (int i = 0; i < _keys.Count; i++)
		{
			if (i > 0)
			{
				builder.Append(',');
			}

			VallarixJsonValue value = _values[_keys[i]];
			// A null value stored through the indexer is written as null.
			builder.Append(VallarixJsonValue.Quote(_keys[i])).Append(':').Append(value == null ? "null" : value.ToString());
		}

		return builder.Append('}').ToString();
	}

	/// <summary>
	/// Reads one JSON text character by character.
	/// </summary>
	private class JsonReader
	{
		private readonly string _text;
		private int _pos;

		public JsonReader(string text)
		{
			_text = text;
		}

		public VallarixJsonValue ReadDocument()
		{
			VallarixJsonValue value = ReadValue();
			SkipWhiteSpace();

			// Only whitespace may follow the top value; "{}}" throws here at position 2.
			if (_pos < _text.Length)
			{
				throw Error("Unexpected text after the JSON value");
			}

			return value;
		}

		private VallarixJsonValue ReadValue()
		{
			SkipWhiteSpace();

			if (_pos >= _text.Length)
			{
				throw Error("Unexpected end of the JSON text");
			}

			char c = _text[_pos];

			switch (c)
			{
				// These cases do not consume the opening character; each reader steps past it with
				// _pos++.
				case '{':
					return new VallarixJsonValue(ReadObject());
				case '[':
					return new VallarixJsonValue(ReadArray());
				case '"':
					return new VallarixJsonValue(ReadString());
				case 't':
					ReadWord("true");
					return new VallarixJsonValue(VallarixJsonValueType.Boolean, "true");
				case 'f':
					ReadWord("false");
					return new VallarixJsonValue(VallarixJsonValueType.Boolean, "false");
				case 'n':
					ReadWord("null");
					return new VallarixJsonValue(VallarixJsonValueType.Null, null);
				default:
					// A leading '+' or '.' does not pass this test and ends in the error below.
					if (c == '-' || char.IsDigit(c))
					{
						return new VallarixJsonValue(VallarixJsonValueType.Number, ReadNumber());
					}

					throw Error("Unexpected character '" + c + "'");
			}
		}

		private VallarixJsonObject ReadObject()
		{
			VallarixJsonObject obj = new VallarixJsonObject();
			_pos++;
			SkipWhiteSpace();

			// Peek gives '\0' at the end of the text, so a lone "{" goes on to the key check and
			// fails there.
			if (Peek() == '}')
			{
				_pos++;
				return obj;
			}

			while (true)
			{
				SkipWhiteSpace();

				// This also catches a trailing comma: after {"a":1, the loop comes back here, sees
				// '}', and throws.
				if (Peek() != '"')
				{
					throw Error("A key was expected");
				}

				string key = ReadString();
				SkipWhiteSpace();
				Expect(':');
				obj[key] = ReadValue();
				SkipWhiteSpace();

				if (Peek() == ',')
				{
					_pos++;
					continue;
				}

				Expect('}');
				return obj;
			}
		}

		private VallarixJsonArray ReadArray()
		{
			VallarixJsonArray array = new VallarixJsonArray();
			_pos++;
			SkipWhiteSpace();

			if (Peek() == ']')
			{
				_pos++;
				return array;
			}

			while (true)
			{
				// A trailing comma makes ReadValue meet ']', which throws "Unexpected character".
				array.Add(ReadValue());
				SkipWhiteSpace();

				if (Peek() == ',')
				{
					_pos++;
					continue;
				}

				Expect(']');
				return array;
			}
		}

		private string ReadString()
		{
			StringBuilder builder = new StringBuilder();
			_pos++;

			while (_pos < _text.Length)
			{
				char c = _text[_pos++];

				if (c == '"')
				{
					return builder.ToString();
				}

				if (c != '\\')
				{
					builder.Append(c);
					continue;
				}

				if (_pos >= _text.Length)
				{
					// A backslash as the last character leaves the loop and is reported as an
					// unterminated string.
					break;
				}

				char escaped = _text[_pos++];

				switch (escaped)
				{
					case '"':
					case '\\':
					case '/':
						builder.Append(escaped);
						break;
					case 'b':
						builder.Append('\b');
						break;
					case 'f':
						builder.Append('\f');
						break;
					case 'n':
						builder.Append('\n');
						break;
					case 'r':
						builder.Append('\r');
						break;
					case 't':
						builder.Append('\t');
						break;
					case 'u':
						int code;
						if (_pos + 4 > _text.Length || !int.TryParse(_text.Substring(_pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
						{
							throw Error("Bad \\u escape");
						}

						builder.Append((char)code);
						_pos += 4;
						break;
					default:
						throw Error("Bad escape \\" + escaped);
				}
			}

			throw Error("Unterminated string");
		}

		private string ReadNumber()
		{
			int start = _pos;

			// Collects the run of number characters and lets double.TryParse judge it; the text is
			// kept as written, so "1.50" stays "1.50".
			while (_pos < _text.Length && "+-0123456789.eE".IndexOf(_text[_pos]) >= 0)
			{
				_pos++;
			}

			string number = _text.Substring(start, _pos - start);
			double parsed;

			if (!double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
			{
				throw Error("Bad number " + number);
			}

			return number;
		}

		private void ReadWord(string word)
		{
			// Compares at most word.Length characters, so text that ends early, such as "tru",
			// counts as a mismatch.
			if (string.CompareOrdinal(_text, _pos, word, 0, word.Length) != 0)
			{
				throw Error("Unexpected word");
			}

			_pos += word.Length;
		}

		private void Expect(char c)
		{
			if (Peek() != c)
			{
				throw Error("'" + c + "' was expected");
			}

			_pos++;
		}

		private char Peek()
		{
			return _pos < _text.Length ? _text[_pos] : '\0';
		}

		private void SkipWhiteSpace()
		{
			while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos]))
			{
				_pos++;
			}
		}

		private FormatException Error(string message)
		{
			// _pos is the zero-based character index where the problem was found.
			return new FormatException(message + " at " + _pos + " in the JSON text.");
		}
	}
}
