// Stand-in for Unity's legacy networking types (Network, NetworkPlayer, NetworkConnectionError, ConnectionTesterStatus,
// HostData) and Ping: plain; no legacy server runs and no packet is sent (a Ping answers at once, with a time only
// for this machine's own address).
using System.Net;

namespace UnityEngine
{
    public enum NetworkConnectionError
    {
        NoError = 0, RSAPublicKeyMismatch = 21, InvalidPassword = 23, ConnectionFailed = 15, TooManyConnectedPlayers = 18,
        ConnectionBanned = 22, AlreadyConnectedToServer = 16, AlreadyConnectedToAnotherServer = -1, CreateSocketOrThreadFailure = -2,
        IncorrectParameters = -3, EmptyConnectTarget = -4, InternalDirectConnectFailed = -5, NATTargetNotConnected = 69,
        NATTargetConnectionLost = 71, NATPunchthroughFailed = 73
    }

    public enum ConnectionTesterStatus
    {
        Error = -2, Undetermined = -1, PublicIPIsConnectable = 0, PublicIPPortBlocked = 1, PublicIPNoServerStarted = 2,
        LimitedNATPunchthroughPortRestricted = 3, LimitedNATPunchthroughSymmetric = 4, NATpunchthroughFullCone = 5,
        NATpunchthroughAddressRestrictedCone = 6
    }

    public sealed partial class Network
    {
        public static bool isClient { get { return false; } }
        public static float sendRate { get; set; } = 15f;
        // No connection tester can be reached here, so the test ends in Error at once.
        public static ConnectionTesterStatus TestConnection() { return ConnectionTesterStatus.Error; }
    }

    public partial struct NetworkPlayer
    {
        public override string ToString() { return "0"; }
    }

    public sealed partial class HostData
    {
        public string gameName { get; set; } = "";
        public string comment { get; set; } = "";
        public string[] ip { get; set; } = new string[0];
        public int port { get; set; }
        public int connectedPlayers { get; set; }
        public int playerLimit { get; set; }
    }

    public sealed partial class Ping
    {
        public Ping(string address)
        {
            ip = address;
            IPAddress a;
            time = IPAddress.TryParse(address, out a) && IPAddress.IsLoopback(a) ? 0 : -1;
        }
        public string ip { get; private set; }
        public bool isDone { get { return true; } }
        public int time { get; private set; }
        public void DestroyPing() { }
    }
}
