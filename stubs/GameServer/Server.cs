// Stand-in for the game's servers (not rebuilt): plain and in memory, on 127.0.0.1 only. One HTTP port serves
// /config.json, the avatar images, php/support.php and the SmartFox zone's WebSocket (/websocket), which speaks
// the JSON messages of Sfs2X.Protocol.Codec.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Sfs2X.Entities.Data;
using Sfs2X.Protocol;

namespace GameServer
{
    // A report sent to php/support.php: the screenshot, then the form.
    public class SupportReport
    {
        public byte[] Screenshot;
        public Dictionary<string, string> Form = new Dictionary<string, string>();
    }

    public class Server
    {
        private HttpListener _listener;
        private readonly List<Session> _sessions = new List<Session>();

        public int Port { get; private set; }
        public Zone Zone { get; private set; }
        public List<SupportReport> Reports { get; } = new List<SupportReport>();

        // Port 0 picks a free port. root and operatorName name the users who log in as root (privilege 3) and
        // operator (privilege 8). Returns the port.
        public int Start(int port = 8888, string root = null, string operatorName = null)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            Zone = new Zone(root, operatorName);
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            Task.Run(Accept);
            return port;
        }

        // Stops listening and closes every socket (clients see CONNECTION_LOST).
        public void Stop()
        {
            Zone.Stopped = true;
            _listener.Close();
            lock (_sessions)
                foreach (var session in _sessions)
                    session.Socket.Abort();
        }

        private async Task Accept()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        private async Task Serve(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            var path = request.Url.AbsolutePath;
            try
            {
                if (path == "/websocket" && request.IsWebSocketRequest)
                {
                    var socket = (await context.AcceptWebSocketAsync(null)).WebSocket;
                    await RunSession(new Session(socket) { Ip = request.RemoteEndPoint.Address.ToString() });
                    return;
                }
                if (path == "/config.json")
                    Reply(response, "application/json", Encoding.UTF8.GetBytes(Config()));
                else if (path.StartsWith("/users/") && path.Contains("/images/avatar/") && path.EndsWith(".jpg"))
                    Reply(response, "image/jpeg", BlankJpeg);
                else if (path == "/php/support.php" && request.HttpMethod == "POST")
                    Support(request, response);
                else
                {
                    response.StatusCode = 404;
                    response.Close();
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("GameServer: " + path + ": " + ex.Message);
                try { response.Abort(); } catch (Exception) { }
            }
        }

        private static void Reply(HttpListenerResponse response, string type, byte[] body)
        {
            response.ContentType = type;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        // The fields of ConfigVO (src/Game/Scripts/ConfigLoaderService), pointing back at this server.
        private string Config()
        {
            var root = "http://127.0.0.1:" + Port + "/";
            return "{\"isWeb\":false,\"IP\":\"127.0.0.1\",\"host\":\"127.0.0.1\",\"port\":" + Port + ",\"webSocketPort\":" + Port +
                   ",\"zone\":\"" + Zone.Name + "\",\"galberel_login_param\":\"pisti\",\"root_path\":\"" + root +
                   "\",\"facebook_login_url\":\"" + root + "php/login.php\",\"galberel_login_url\":\"" + root +
                   "php/galberel_user.php\",\"guest_login_url\":\"" + root + "php/guest_user.php\"}";
        }

        // php/support.php (SERVER.md §6): a JPEG body opens a report and answers its cookie; a form posted with that
        // cookie (application/x-www-form-urlencoded) completes it.
        private void Support(HttpListenerRequest request, HttpListenerResponse response)
        {
            var body = new MemoryStream();
            request.InputStream.CopyTo(body);
            lock (Reports)
            {
                if (request.ContentType == "image/jpeg")
                {
                    Reports.Add(new SupportReport { Screenshot = body.ToArray() });
                    response.Headers.Add("Set-Cookie", "report=" + (Reports.Count - 1));
                }
                else
                {
                    var cookie = request.Headers["Cookie"] ?? string.Empty;
                    SupportReport report;
                    if (cookie.StartsWith("report=") && int.TryParse(cookie.Substring(7), out var index) && index < Reports.Count)
                        report = Reports[index];
                    else
                        Reports.Add(report = new SupportReport());
                    foreach (var field in Encoding.UTF8.GetString(body.ToArray()).Split('&', StringSplitOptions.RemoveEmptyEntries))
                    {
                        var pair = field.Split('=', 2);
                        report.Form[WebUtility.UrlDecode(pair[0])] = pair.Length > 1 ? WebUtility.UrlDecode(pair[1]) : string.Empty;
                    }
                }
            }
            Reply(response, "text/plain", Encoding.UTF8.GetBytes("OK"));
        }

        // A 1x1 grey baseline JPEG: every avatar is this blank picture.
        private static readonly byte[] BlankJpeg = MakeBlankJpeg();

        private static byte[] MakeBlankJpeg()
        {
            var jpeg = new List<byte> { 0xFF, 0xD8 };                                  // start of image
            jpeg.AddRange(new byte[] { 0xFF, 0xDB, 0x00, 0x43, 0x00 });                // quantization table 0: all 1
            for (var i = 0; i < 64; i++) jpeg.Add(1);
            jpeg.AddRange(new byte[] { 0xFF, 0xC0, 0x00, 0x0B, 8, 0, 1, 0, 1, 1, 1, 0x11, 0 }); // 1x1, one component
            foreach (var table in new byte[] { 0x00, 0x10 })                          // DC and AC tables: one 1-bit code for 0
            {
                jpeg.AddRange(new byte[] { 0xFF, 0xC4, 0x00, 0x14, table, 1 });
                jpeg.AddRange(new byte[15]);
                jpeg.Add(0);
            }
            jpeg.AddRange(new byte[] { 0xFF, 0xDA, 0x00, 0x08, 1, 1, 0x00, 0, 63, 0 }); // start of scan
            jpeg.AddRange(new byte[] { 0x3F, 0xFF, 0xD9 });                           // DC 0, end of block; end of image
            return jpeg.ToArray();
        }

        private async Task RunSession(Session session)
        {
            lock (_sessions) _sessions.Add(session);
            var sending = Task.Run(session.SendLoop);
            var buffer = new byte[8192];
            var text = new StringBuilder();
            try
            {
                while (true)
                {
                    var result = await session.Socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close) break;
                    text.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
                    if (!result.EndOfMessage) continue;
                    var message = Codec.Decode(text.ToString());
                    text.Clear();
                    Zone.Handle(session, message);
                }
            }
            catch (Exception)
            {
                // The connection is gone.
            }
            session.Outgoing.Writer.TryComplete();
            Zone.Disconnected(session);
            await sending;
            lock (_sessions) _sessions.Remove(session);
            try
            {
                if (session.Socket.State == WebSocketState.CloseReceived)
                    await session.Socket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
            }
            catch (Exception)
            {
                // Already closed.
            }
            session.Socket.Dispose();
        }
    }

    // One WebSocket connection; messages to it go out in order through its queue.
    internal class Session
    {
        internal readonly WebSocket Socket;
        internal readonly Channel<string> Outgoing = Channel.CreateUnbounded<string>();
        internal string Ip;

        internal Session(WebSocket socket)
        {
            Socket = socket;
        }

        public ZoneUser User { get; internal set; }

        internal void Send(ISFSObject message)
        {
            Outgoing.Writer.TryWrite(Codec.Encode(message));
        }

        internal async Task SendLoop()
        {
            try
            {
                await foreach (var text in Outgoing.Reader.ReadAllAsync())
                    await Socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch (Exception)
            {
                // The connection is gone.
            }
        }
    }
}
