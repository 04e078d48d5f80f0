/*
 * Plain record pairing a message text with its DateTime.
 */
using ExitGames.Client.Photon;
using System;

public class ChatHistory
{
    public string Message;
    public DateTime Time;

	public ChatHistory()
	{
	}
}
