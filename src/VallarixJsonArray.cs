/*
 * Keeps a parsed JSON array's values in order, readable by index, and writes them back as a
 * bracketed, comma-separated list.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// A JSON array read by VallarixJsonObject.Parse: Length values, indexed from 0.
/// </summary>
public class VallarixJsonArray
{
	private readonly List<VallarixJsonValue> _values = new List<VallarixJsonValue>();

	public int Length
	{
		get { return _values.Count; }
	}

	public VallarixJsonValue this[int index]
	{
		get { return _values[index]; }
	}

	internal void Add(VallarixJsonValue value)
	{
		_values.Add(value);
	}

	public override string ToString()
	{
		StringBuilder builder = new StringBuilder("[");

		for (int i = 0; i < _values.Count; i++)
		{
			if (i > 0)
			{
				builder.Append(',');
			}

			// Each value writes itself through its own ToString, and an empty array gives [].
			builder.Append(_values[i].ToString());
		}

		return builder.Append(']').ToString();
	}
}
