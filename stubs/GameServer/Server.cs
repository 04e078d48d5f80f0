// Stand-in for the game's servers (the .jsp endpoints and the IM WebSocket), on loopback only.
// Each request to ".../<name>.jsp" is answered with the file <name>.json from the data folder it is given; the IM socket
// answers a message "Type:{json}" with the lines of im/Type.txt, and relays an IMMessage (stamped with the sender's
// userID and the time) to the connected user it is addressed to ("to") and back to its sender. Everything received is logged.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
    public class Server : IDisposable
    {
        readonly string dataDir;
        readonly List<HttpListener> listeners = new List<HttpListener>();
        readonly ConcurrentDictionary<string, WebSocket> users = new ConcurrentDictionary<string, WebSocket>();
        public readonly ConcurrentQueue<string> Received = new ConcurrentQueue<string>();
        public Action<string> Log = Console.WriteLine;

        public Server(string dataDir) { this.dataDir = dataDir; }

        /// <summary>Listens for the .jsp endpoints on httpPort and for the IM socket on imPort (127.0.0.1).</summary>
        public void Start(int httpPort, int imPort)
        {
            Listen(httpPort);
            if (imPort != httpPort) Listen(imPort);
        }

        void Listen(int port)
        {
            var l = new HttpListener();
            l.Prefixes.Add("http://127.0.0.1:" + port + "/");
            l.Start();
            listeners.Add(l);
            Task.Run(() => Accept(l));
        }

        async Task Accept(HttpListener l)
        {
            while (l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await l.GetContextAsync(); } catch { return; }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        async Task Handle(HttpListenerContext ctx)
        {
            try
            {
                if (ctx.Request.IsWebSocketRequest) { await Socket(ctx); return; }
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string path = ctx.Request.Url.AbsolutePath;
                Record(ctx.Request.HttpMethod + " " + path + (ctx.Request.Url.Query ?? "") + (body.Length > 0 ? " " + body : ""));
                string name = Path.GetFileNameWithoutExtension(path.TrimEnd('/'));
                string file = Path.Combine(dataDir, name + ".json");
                byte[] reply = File.Exists(file) ? File.ReadAllBytes(file) : null;
                ctx.Response.StatusCode = reply == null ? 404 : 200;
                reply = reply ?? Encoding.UTF8.GetBytes("not found: " + name);
                ctx.Response.ContentLength64 = reply.Length;
                await ctx.Response.OutputStream.WriteAsync(reply, 0, reply.Length);
                ctx.Response.Close();
            }
            catch (Exception e) { Log("server error: " + e.Message); }
        }

        void Record(string line) { Received.Enqueue(line); Log(line); }

        async Task Socket(HttpListenerContext ctx)
        {
            WebSocket ws = (await ctx.AcceptWebSocketAsync(null)).WebSocket;
            string user = null;
            var buffer = new byte[65536];
            while (ws.State == WebSocketState.Open)
            {
                var text = new StringBuilder();
                WebSocketReceiveResult r;
                do
                {
                    try { r = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None); }
                    catch { r = null; }
                    if (r == null || r.MessageType == WebSocketMessageType.Close) { if (user != null) users.TryRemove(user, out _); return; }
                    text.Append(Encoding.UTF8.GetString(buffer, 0, r.Count));
                } while (!r.EndOfMessage);
                string message = text.ToString();
                Record("IM " + message);
                string[] parts = message.Split(new[] { ':' }, 2);
                string json = parts.Length > 1 ? parts[1] : "{}";
                if (parts[0] == "IMLogin" && (user = Field(json, "userID")) != null) users[user] = ws;
                if (parts[0] == "IMMessage")
                {
                    // As the IM server does: stamped with its sender and time (ms), echoed to the sender, then relayed to "to"
                    // (so the sender has it before any answer).
                    string to = Field(json, "to");
                    message = "IMMessage:" + Stamp(json, user);
                    await Send(ws, message);
                    if (to != null && users.TryGetValue(to, out var target) && target != ws) await Send(target, message);
                }
                string answers = Path.Combine(dataDir, "im", parts[0] + ".txt");
                if (File.Exists(answers))
                    foreach (string line in File.ReadAllLines(answers))
                        if (line.Trim().Length > 0) await Send(ws, line);
            }
        }

        static string Stamp(string json, string user)
        {
            JsonObject o;
            try { o = JsonNode.Parse(json) as JsonObject ?? new JsonObject(); } catch (JsonException) { o = new JsonObject(); }
            o["userID"] = user ?? "";
            o["time"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
            return o.ToJsonString();
        }

        static string Field(string json, string name)
        {
            try
            {
                using var doc = JsonDocument.Parse(json);
                return doc.RootElement.TryGetProperty(name, out var v) ? v.ToString() : null;
            }
            catch (JsonException) { return null; }
        }

        readonly ConcurrentDictionary<WebSocket, SemaphoreSlim> sending = new ConcurrentDictionary<WebSocket, SemaphoreSlim>();
        async Task Send(WebSocket ws, string text)
        {
            var gate = sending.GetOrAdd(ws, _ => new SemaphoreSlim(1));
            await gate.WaitAsync();
            try { await ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None); }
            catch (Exception e) { Log("IM send failed: " + e.Message); }
            finally { gate.Release(); }
        }

        public void Dispose() { foreach (var l in listeners) { try { l.Stop(); l.Close(); } catch { } } }

        /// <summary>dotnet run --project stubs/GameServer -- DATA_DIR [HTTP_PORT] [IM_PORT]</summary>
        public static void Main(string[] args)
        {
            string dir = args.Length > 0 ? args[0] : "server-data";
            int http = args.Length > 1 ? int.Parse(args[1]) : 8090, im = args.Length > 2 ? int.Parse(args[2]) : 12008;
            using var server = new Server(Path.GetFullPath(dir));
            server.Start(http, im);
            Console.WriteLine("game server stand-in on 127.0.0.1:" + http + " (IM on " + im + "), data from " + dir);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
