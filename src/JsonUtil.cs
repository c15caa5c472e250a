/*
 * Lets the table loaders walk a LitJson reader by hand. A loop reads tokens and tests them here,
 * and on a property name it calls a GetValue* to take that property's value. All conversions use
 * the invariant culture, so results do not depend on the device's locale.
 */
using System;
using System.Globalization;
using LitJson;

/// <summary>
/// Token tests look at the current token and never read. Each GetValue* reads exactly one token
/// and converts its value; null, an object or an array gives the default.
/// </summary>
public static class JsonUtil
{
	public static bool IsPropertyName(JsonReader reader, string name)
	{
		// Ordinal, case-sensitive comparison: "ID" does not match "id".
		return reader.Token == JsonToken.PropertyName && string.Equals((string)reader.Value, name, StringComparison.Ordinal);
	}

	public static bool IsPropertyToken(JsonReader reader)
	{
		return reader.Token == JsonToken.PropertyName;
	}

	public static bool IsObjectStartToken(JsonReader reader)
	{
		return reader.Token == JsonToken.ObjectStart;
	}

	public static bool IsObjectEndToken(JsonReader reader)
	{
		return reader.Token == JsonToken.ObjectEnd;
	}

	public static bool IsArrayStartToken(JsonReader reader)
	{
		return reader.Token == JsonToken.ArrayStart;
	}

	public static bool IsArrayEndToken(JsonReader reader)
	{
		return reader.Token == JsonToken.ArrayEnd;
	}

	public static bool IsValueNull(JsonReader reader)
	{
		return reader.Token == JsonToken.Null;
	}

	public static string GetValue(JsonReader reader)
	{
		object value = ReadValue(reader);
		if (value == null)
			return string.Empty;
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	public static int GetValueInt(JsonReader reader)
	{
		object value = ReadValue(reader);
		if (value is string)
			return (int)ParseNumber((string)value);
		// Convert.ToInt32 throws OverflowException for a numeric value outside the int range.
		return value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
	}

	public static long GetValueLong(JsonReader reader)
	{
		object value = ReadValue(reader);
		if (value is string)
			return (long)ParseNumber((string)value);
		return value == null ? 0L : Convert.ToInt64(value, CultureInfo.InvariantCulture);
	}

	public static float GetValueFloat(JsonReader reader)
	{
		object value = ReadValue(reader);
		if (value is string)
			return (float)ParseNumber((string)value);
		return value == null ? 0f : Convert.ToSingle(value, CultureInfo.InvariantCulture);
	}

	public static bool GetValueBoolean(JsonReader reader)
	{
		object value = ReadValue(reader);
		if (value == null)
			return false;
		if (value is bool)
			return (bool)value;
		if (value is string)
		{
			string s = ((string)value).Trim().ToLowerInvariant();
			// After trimming and lowercasing, "Y", " TRUE " and "1" are true, while "yes" and "0"
			// are false.
			return s == "true" || s == "y" || s == "1";
		}
		return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0.0;
	}

	// One Read; the value of a scalar token, else null (null, object, array or end of input).
	private static object ReadValue(JsonReader reader)
	{
		if (!reader.Read())
			return null;
		// Returning null here leaves the reader inside the object or array, so the caller's loop
		// meets the inner tokens next.
		if (reader.Token == JsonToken.ObjectStart || reader.Token == JsonToken.ArrayStart)
			return null;
		return reader.Value;
	}

	private static double ParseNumber(string s)
	{
		double d;
		if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			return d;
		// Text that does not parse gives 0 instead of an exception.
		return 0.0;
	}
}
