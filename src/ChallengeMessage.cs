/*
 * Message subtype holding a server name; getString returns its type name and Show is empty.
 */
using ExitGames.Client.Photon;

public class ChallengeMessage : MessageClass
{
    public string ServerName;
	public ChallengeMessage()
	{
	}
	
    public override string getString()
    {
        return "ChallengeMessage";
    }
    public override void Show()
    {
    }
}
