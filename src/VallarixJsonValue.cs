using System.Globalization;
using System.Text;

/// <summary>
/// One JSON value: a string, number, object, array, boolean or null, as VallarixJsonObject.Parse
/// reads it. Str gives the text of a string, number or boolean; ToString gives the value as JSON.
/// </summary>
public class VallarixJsonValue
{
	private readonly VallarixJsonValueType _type;
	private readonly string _text;
	private readonly VallarixJsonObject _object;
	private readonly VallarixJsonArray _array;

	public VallarixJsonValue(string str)
	{
		_type = str == null ? VallarixJsonValueType.Null : VallarixJsonValueType.String;
		_text = str;
	}

	internal VallarixJsonValue(VallarixJsonValueType type, string text)
	{
		_type = type;
		_text = text;
	}

	internal VallarixJsonValue(VallarixJsonObject obj)
	{
		_type = VallarixJsonValueType.Object;
		_object = obj;
	}

	internal VallarixJsonValue(VallarixJsonArray array)
	{
		_type = VallarixJsonValueType.Array;
		_array = array;
	}

	internal VallarixJsonValueType Type
	{
		get { return _type; }
	}

	internal VallarixJsonObject Obj
	{
		get { return _object; }
	}

	internal VallarixJsonArray Array
	{
		get { return _array; }
	}

	/// <summary>
	/// The text of a string, a number as written, "true" or "false"; null for null, an object or an
	/// array.
	/// </summary>
	public string Str
	{
		get
		{
			switch (_type)
			{
				case VallarixJsonValueType.String:
				case VallarixJsonValueType.Number:
				case VallarixJsonValueType.Boolean:
					return _text;
				default:
					return null;
			}
		}
	}

	public override string ToString()
	{
		switch (_type)
		{
			case VallarixJsonValueType.String:
				return Quote(_text);
			case VallarixJsonValueType.Number:
			case VallarixJsonValueType.Boolean:
				return _text;
			case VallarixJsonValueType.Object:
				return _object.ToString();
			case VallarixJsonValueType.Array:
				return _array.ToString();
			default:
				return "null";
		}
	}

	internal static string Quote(string text)
	{
		StringBuilder builder = new StringBuilder("\"");

		foreach (char c in text)
		{
			switch (c)
			{
				case '"':
					builder.Append("\\\"");
					break;
				case '\\':
					builder.Append("\\\\");
					break;
				case '\n':
					builder.Append("\\n");
					break;
				case '\r':
					builder.Append("\\r");
					break;
				case '\t':
					builder.Append("\\t");
					break;
				case '\b':
					builder.Append("\\b");
					break;
				case '\f':
					builder.Append("\\f");
					break;
				default:
					if (c < ' ')
					{
						builder.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
					}
					else
					{
						builder.Append(c);
					}
					break;
			}
		}

		return builder.Append('"').ToString();
	}
}
