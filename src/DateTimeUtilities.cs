using System;

public static class DateTimeUtilities
{
	public static long get_milliseconds_since_epoch()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}

	public static long get_epoch_utc_timestamp()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}
}
