using System;
using System.Globalization;

/// <summary>
/// Date helpers for saved times: DateTimeStringify writes a time in one fixed, culture-free form,
/// ParseDateTime reads it back, and CalculateRemainingTime tells how long a wait from a saved time
/// still has to run.
/// </summary>
public static class VallarixUtility
{
	private const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";

	public static string DateTimeStringify(DateTime dateTime)
	{
		return dateTime.ToString(DateTimeFormat, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// An empty or unreadable text (nothing saved yet) gives DateTime.MinValue, a time long past.
	/// </summary>
	public static DateTime ParseDateTime(string dateTime)
	{
		DateTime parsed;

		if (!string.IsNullOrEmpty(dateTime) &&
			DateTime.TryParseExact(dateTime, DateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
		{
			return parsed;
		}

		return DateTime.MinValue;
	}

	/// <summary>
	/// The time left until seconds have passed since startTime; TimeSpan.Zero once they have.
	/// </summary>
	public static TimeSpan CalculateRemainingTime(DateTime startTime, int seconds)
	{
		TimeSpan elapsed = DateTime.Now - startTime;
		TimeSpan wait = TimeSpan.FromSeconds(seconds);

		if (elapsed >= wait)
		{
			return TimeSpan.Zero;
		}

		return wait - elapsed;
	}
}
