/*
 * Carries one chat row between the network and the UI. The Hashtable constructor reads Photon
 * message keys, passes the text through ChatFilter.Instance and fills in sender, car and badge
 * details. ToHash writes the same keys back. The parameterless constructor makes a CHAT row, while
 * the (type, message) one sets Type itself.
 */
using System;
using ExitGames.Client.Photon; // needed for Hashtable

using UnityEngine;

[Serializable]
public partial class ChatMessage
{
    /// <summary>
    /// Values for Type; ChatIcon treats INVITE rows as room-join invites.
    /// Properties, not constants: LitJson writes constant fields and cannot set them back.
    /// </summary>
    public static int INVITE { get { return 1; } }
    public static int CHAT { get { return 2; } }
    public static int ALERT { get { return 3; } }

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

    public ChatMessage() { Type = CHAT; }
	
	/// <summary>
	/// ChatFilter.Instance must exist. Required string keys are cast directly; missing number or
	/// flag keys become 0 or false through Convert, and isClubCar and badge are read only when
	/// present.
	/// </summary>
	public ChatMessage(object msgHash, bool isRoom = false) : this()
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

        // Room messages read "expire", or null when it is absent; other messages get an empty
        // string.
        ExpireInSeconds = isRoom ? (((Hashtable)msgHash).ContainsKey("expire") ? (string)((Hashtable)msgHash)["expire"] : null) : string.Empty;
        TimeInSeconds = ((Hashtable)msgHash).ContainsKey("msgInSeconds") ? (string)((Hashtable)msgHash)["msgInSeconds"] : null;
        TimeInString = ((Hashtable)msgHash).ContainsKey("msgInTime") ? (string)((Hashtable)msgHash)["msgInTime"] : null;
    }

    /// <summary>
    /// Uses the keys the constructor reads, so a row can be rebuilt from its hash. Type is not
    /// included, and the stored text is the already filtered Message.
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
	/// Skips the parameterless constructor and the filter; Type and Message are taken as given.
	/// </summary>
	public ChatMessage(int type, string message)
	{
		Type = type;
		Message = message;
	}
}
/// <summary>
/// Online state of a member; ChatIcon.UpdateRoom treats status 6 as carrying a room name string in
/// message.
/// </summary>
public class MemberStatus {
    public int status;
    public object message;
    public MemberStatus() {
    }
}
