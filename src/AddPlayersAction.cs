/*
 * Records players joining a session as one replayable action. Write and Read store a count and
 * then each player, GetMemSize sizes that same layout, and Start adds the players to the session's
 * list or takes them out, depending on direction. Apply runs it forward at once and finishes in
 * one step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

/// <summary>
/// Players joining the session. Applying it adds them to the session's player list (going
/// backwards removes them); GameSessionData.GetPlayer asks these actions who a player was.
/// </summary>
public class AddPlayersAction : GameAction
{
    internal List<GameSessionPlayer> Players = new List<GameSessionPlayer>();

    public AddPlayersAction()
    {
        this.TypeId = (ushort)GameActionsId.ADD_PLAYERS;
    }

    public GameSessionPlayer GetPlayer(int playerId)
    {
        return Players.Find(x => x.PlayerId == playerId);
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        w.Write(Players.Count);
        for (int i = 0; i < Players.Count; i++)
        {
            Players[i].Write(w);
        }
    }

    /// <summary>
    /// Reads fields in the order Write writes them: base fields, an Int32 count, then that many
    /// players.
    /// </summary>
    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);
        int count = r.ReadInt32();
        Players = new List<GameSessionPlayer>(count);
        for (int i = 0; i < count; i++)
        {
            Players.Add(GameSessionPlayer.Read(r));
        }
    }

    public override int GetMemSize()
    {
        // The extra 4 bytes are the Int32 player count that Write stores.
        int size = base.GetMemSize() + 4;
        for (int i = 0; i < Players.Count; i++)
        {
            size += Players[i].GetMemSize();
        }
        return size;
    }

    public override string WriteDebug()
    {
        return base.WriteDebug() + "Players : " + Players.Count + Environment.NewLine;
    }

    public override GameAction Copy()
    {
        // The new list holds the same GameSessionPlayer references, so changing a player affects
        // both copies.
        return new AddPlayersAction()
        {
            TimeStart = TimeStart,
            TimeEnd = TimeEnd,
            Players = new List<GameSessionPlayer>(Players),
        };
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = true)
    {
        Start(session, true);
        yield break;
    }

    public override void Start(GameSession session, bool forward)
    {
        for (int i = 0; i < Players.Count; i++)
        {
            GameSessionPlayer p = Players[i];
            // Removing by id first means a forward replay never leaves duplicates, since two
            // forward runs still leave one entry. Going backward, only this removal happens.
            session.playerList.RemoveAll(x => x.PlayerId == p.PlayerId);
            if (forward)
            {
                session.playerList.Add(p);
            }
        }
    }
}
