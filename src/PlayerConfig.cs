using System;

/// <summary>
/// The player's standing on the IM server: bans and their remaining time, as the server last told.
/// </summary>
public static class PlayerConfig
{
	public static DateTime startTime = DateTime.Now;

	public static bool isBanned;
	public static bool reviewBan;
	public static bool avatarBan;
	public static bool giftBan;

	public static string message = string.Empty;
	public static int banType;

	private static long timeRemainingSeconds;
	private static DateTime timeRemainingSetAt = DateTime.Now;

	/// <summary>
	/// Seconds of ban left when the server sent it; the moment it is set is kept for timeLeft.
	/// </summary>
	public static long timeRemaining
	{
		get { return timeRemainingSeconds; }
		set
		{
			timeRemainingSeconds = value;
			timeRemainingSetAt = DateTime.Now;
		}
	}

	/// <summary>
	/// Seconds of ban left now, never below 0.
	/// </summary>
	public static long timeLeft
	{
		get
		{
			long left = timeRemainingSeconds - (long)(DateTime.Now - timeRemainingSetAt).TotalSeconds;
			return left > 0 ? left : 0;
		}
	}
}
