using System;
using ExitGames.Client.Photon; // needed for Hashtable

using UnityEngine;

[Serializable]
public class ChatMessage
{
    /// <summary>
    /// Values for Type; ChatIcon treats INVITE rows as room-join invites.
    /// </summary>
    public const int INVITE = 1;
    public const int CHAT = 2;
    public const int ALERT = 3;

	public int Type = 2;
	
	public string Message;
	public string SenderId;
	public string SenderName;
	public bool IsRequest =false;
	
	public int CarId;
	public string CarColor;
	public bool VIP;
	public bool SandKing;
	public bool Beast;
	public bool ClubCar;
    public bool IsOffered;

    public string ExpireInSeconds;//Only for invite message

    public string TimeInSeconds;
    public string TimeInString;

    public string badge;

    public ChatMessage() { }
	
	/// <summary>
	/// Needs ChatFilter.Instance to be set already, because the text is filtered on receipt.
	/// isClubCar, badge, msgInSeconds and msgInTime are optional keys.
	/// </summary>
	public ChatMessage(object msgHash, bool isRoom = false)
	{
		Message = (string)((Hashtable)msgHash)["msg"];
		Message = ChatFilter.Instance.ProcessText(Message);
		
		SenderId = (string)((Hashtable)msgHash)["senderId"];
		SenderName = (string)((Hashtable)msgHash)["senderName"];
		
		CarId = Convert.ToInt32(((Hashtable)msgHash)["CarID"]);
		CarColor = (string)((Hashtable)msgHash)["CarColor"];
		VIP = Convert.ToBoolean(((Hashtable)msgHash)["VIP"]);
		SandKing = Convert.ToBoolean(((Hashtable)msgHash)["sandKing"]);
		Beast = Convert.ToBoolean(((Hashtable)msgHash)["beast"]);
		ClubCar = ((Hashtable)msgHash).ContainsKey("isClubCar") && Convert.ToBoolean(((Hashtable)msgHash)["isClubCar"]);

        badge = ((Hashtable)msgHash).ContainsKey("badge") ? (string)((Hashtable)msgHash)["badge"] : null;

        // Outside rooms ExpireInSeconds is string.Empty; in rooms it is the "expire" value, or
        // null when absent.
        ExpireInSeconds = isRoom ? (((Hashtable)msgHash).ContainsKey("expire") ? (string)((Hashtable)msgHash)["expire"] : null) : string.Empty;
        TimeInSeconds = ((Hashtable)msgHash).ContainsKey("msgInSeconds") ? (string)((Hashtable)msgHash)["msgInSeconds"] : null;
        TimeInString = ((Hashtable)msgHash).ContainsKey("msgInTime") ? (string)((Hashtable)msgHash)["msgInTime"] : null;
    }

    /// <summary>
    /// Keys must match the ones read by the Hashtable constructor so a message survives the round
    /// trip.
    /// </summary>
    public object ToHash()
    {
        Hashtable msgHash = new Hashtable();
        msgHash["msg"] = this.Message;
        msgHash["senderId"] = this.SenderId;
        msgHash["senderName"] = this.SenderName;
        msgHash["CarID"] = this.CarId;
        msgHash["CarColor"] = this.CarColor;

        msgHash["VIP"] = this.VIP;
        msgHash["sandKing"] = this.SandKing;
        msgHash["beast"] = this.Beast;
        msgHash["isClubCar"] = this.ClubCar;
        msgHash["badge"] = badge;

        msgHash["expire"] = this.ExpireInSeconds;
        msgHash["msgInSeconds"] = this.TimeInSeconds;
        msgHash["msgInTime"] = this.TimeInString;

        return msgHash;
    }

    /// <summary>
    /// Overwrites Message. Not playing gives "Room Is Not Available", playing and full gives "Room
    /// Is Full", and playing but not full gives an empty string.
    /// </summary>
    public object RefreshJoinMessage(bool isFull, bool isPlaying)
    {
        this.Message = isPlaying ? (isFull ? LocalizeTable.instance.Text("Room Is Full") : string.Empty) : LocalizeTable.instance.Text("Room Is Not Available");
        return this.ToHash();
    }
	public ChatMessage(int type, string message)
	{
		Type = type;
		Message = message;
	}
}
public class MemberStatus {
    public int status;
    public object message;
    public MemberStatus() {
    }
}
