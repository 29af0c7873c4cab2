// Plain stand-in of the game's server, which is not part of this project. It listens for WebSocket
// connections on port 12345 of this machine and speaks the client's JSON Request, but plays no game
// rules: whoever runs it types the server's commands on its console ("red|blue|all COMMAND").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

public sealed class GameServer : IDisposable
{
    readonly TcpListener listener;
    readonly TextWriter output;
    readonly List<Player> players = new List<Player>();
    readonly List<string> chat = new List<string>();

    sealed class Player
    {
        public WebSocket socket;
        public string side, name;
        public readonly SemaphoreSlim sending = new SemaphoreSlim(1);
    }

    public GameServer(TextWriter output, int port = 12345)
    {
        this.output = output;
        listener = new TcpListener(IPAddress.Loopback, port);
    }

    public void Start()
    {
        listener.Start();
        _ = Accept();
    }

    /// <summary>A console line: "red", "blue" or "all", then the Command to send them.</summary>
    public void Command(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string target = words.Length == 2 ? words[0].ToLowerInvariant() : "";
        if (target != "red" && target != "blue" && target != "all")
        {
            output.WriteLine("usage: red|blue|all COMMAND, e.g. all SendRPSResult:RedWin");
            return;
        }
        foreach (Player p in Players().Where(p => target == "all" || p.side.ToLowerInvariant() == target))
            Send(p, "Command", words[1]);
    }

    public void Dispose()
    {
        listener.Stop();
        foreach (Player p in Players()) p.socket.Abort();
    }

    Player[] Players() { lock (players) return players.ToArray(); }

    async Task Accept()
    {
        while (true)
        {
            TcpClient tcp;
            try { tcp = await listener.AcceptTcpClientAsync(); }
            catch (Exception) { return; }
            _ = Serve(tcp);
        }
    }

    async Task Serve(TcpClient tcp)
    {
        Player player = new Player();
        try
        {
            player.socket = await Handshake(tcp.GetStream());
            lock (players)
            {
                player.side = new[] { "Red", "Blue" }.FirstOrDefault(s => players.All(p => p.side != s)) ?? "Watcher";
                players.Add(player);
            }
            output.WriteLine(player.side + " connected");
            byte[] buffer = new byte[8192];
            MemoryStream message = new MemoryStream();
            while (true)
            {
                WebSocketReceiveResult result = await player.socket.ReceiveAsync(buffer, CancellationToken.None);
                if (result.MessageType == WebSocketMessageType.Close) break;
                message.Write(buffer, 0, result.Count);
                if (!result.EndOfMessage) continue;
                Receive(player, Encoding.UTF8.GetString(message.ToArray()));
                message.SetLength(0);
            }
            await player.socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
        }
        catch (Exception)
        {
            // A broken connection counts as leaving.
        }
        tcp.Dispose();
        bool left;
        lock (players) left = players.Remove(player);
        if (!left) return;
        output.WriteLine(player.side + " left");
        foreach (Player other in Players()) Send(other, "Command", "PlayerDisconnect");
    }

    void Receive(Player player, string json)
    {
        JsonElement request = JsonDocument.Parse(json).RootElement;
        string type = request.GetProperty("requestType").GetString(), text = request.GetProperty("message").GetString();
        output.WriteLine(player.side + ": " + type + " " + text);
        if (type == "User")
        {
            player.name = text;
            if (player.side != "Watcher") Send(player, "Command", "SetPlayer:" + player.side);
        }
        else if (type == "Message")
        {
            string line = player.name + ": " + text;
            lock (chat) chat.Add(line);
            foreach (Player p in Players()) Send(p, "Message", line);
        }
        else if (type == "Command" && text == "Ping") Send(player, "Command", "Recieved");
        else if (type == "Command" && text == "RequestChatLog")
        {
            string[] kept;
            lock (chat) kept = chat.ToArray();
            foreach (string line in kept) Send(player, "Message", line);
        }
    }

    void Send(Player player, string type, string message)
    {
        byte[] data = JsonSerializer.SerializeToUtf8Bytes(new { requestType = type, message });
        player.sending.Wait();
        try { player.socket.SendAsync(data, WebSocketMessageType.Text, true, CancellationToken.None).Wait(); }
        catch (Exception) { }
        finally { player.sending.Release(); }
    }

    /// <summary>The WebSocket opening handshake (RFC 6455), then the framing that .NET provides.</summary>
    static async Task<WebSocket> Handshake(NetworkStream stream)
    {
        StringBuilder head = new StringBuilder();
        byte[] one = new byte[1];
        while (!head.ToString().EndsWith("\r\n\r\n"))
        {
            if (await stream.ReadAsync(one) == 0) throw new IOException("closed during handshake");
            head.Append((char)one[0]);
        }
        string key = Regex.Match(head.ToString(), @"Sec-WebSocket-Key:\s*(\S+)", RegexOptions.IgnoreCase).Groups[1].Value;
        string accept = Convert.ToBase64String(SHA1.HashData(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
        byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\n"
            + "Sec-WebSocket-Accept: " + accept + "\r\n\r\n");
        await stream.WriteAsync(answer);
        return WebSocket.CreateFromStream(stream, new WebSocketCreationOptions { IsServer = true });
    }
}
