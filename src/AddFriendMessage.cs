/*
 * Message subtype carrying a sender and accept/reject flags; getString returns its type name and
 * Show does nothing.
 */
using ExitGames.Client.Photon;

public class AddFriendMessage : MessageClass
{
    public string Sender;
    public bool Accept;
    public bool Reject;
    public override string getString()
    {
        return "AddFriendMessage";
    }

    public override void Show()
    {
    }

}
