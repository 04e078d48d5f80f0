using System.IO;

/// <summary>
/// A player taking part in a recorded session (kept by AddPlayersAction): the id the cars are
/// created under, the name and country shown for them.
/// </summary>
public class GameSessionPlayer
{
    public int PlayerId;
    public string Name = string.Empty;
    public string Country = string.Empty;

    internal void Write(BinaryWriter w)
    {
        w.Write(PlayerId);
        GameSessionUtil.WriteString(w, Name);
        GameSessionUtil.WriteString(w, Country);
    }

    internal static GameSessionPlayer Read(BinaryReader r)
    {
        return new GameSessionPlayer()
        {
            PlayerId = r.ReadInt32(),
            Name = r.ReadString(),
            Country = r.ReadString(),
        };
    }

    internal int GetMemSize()
    {
        return 4 + GameSessionUtil.GetMemSize(Name) + GameSessionUtil.GetMemSize(Country);
    }
}
