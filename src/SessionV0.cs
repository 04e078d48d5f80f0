using System.Collections.Generic;

/// <summary>
/// One play session as GameData records it (version 0 of the history the game uploads): the car,
/// mode, difficulty and area, when it started and ended, and what happened, in order.
/// </summary>
public class SessionV0
{
	public enum GameMode
	{
		Free,
		DriftAttack,
		DriftWare
	}

	public enum GameDifficulty
	{
		None,
		Easy,
		Medium,
		Hard
	}

	/// <summary>
	/// One thing that happened: its type, seconds since the session started, a value (a time, an
	/// item id, a count...) and optional numbers (positions and velocities, x y z after each other).
	/// </summary>
	public class Event
	{
		public string type;
		public double time;
		public double value;
		public string text;
		public double[] data;
	}

	public int version = 0;
	public string car = string.Empty;
	public int mode;
	public int difficulty;
	public string area = string.Empty;
	public long startTime;
	public long endTime;
	public List<Event> events = new List<Event>();
}
