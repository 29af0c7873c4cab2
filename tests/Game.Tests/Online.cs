// The client scene talking to the game server's stand-in over a real WebSocket on this machine;
// a second player, where one is needed, is a plain socket that speaks the same JSON.
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using Xunit;
using static Play;

[CollectionDefinition("sockets")]
public class Sockets { }

[Collection("sockets")]
public abstract class Online : IDisposable
{
    readonly StringWriter printed = new StringWriter();
    readonly TextWriter output;
    protected readonly GameServer server;

    protected Online()
    {
        output = TextWriter.Synchronized(printed);
        server = new GameServer(output);
        server.Start();
        Scenes.Client();
        Engine.Load();
    }

    public void Dispose()
    {
        Engine.Clear();
        server.Dispose();
    }

    /// <summary>What the server has printed so far.</summary>
    protected string Printed { get { lock (output) return printed.ToString(); } }

    protected static void Join(string name, string address = "127.0.0.1")
    {
        Click("Menu/Main/Join");
        Type("Menu/Join/Username", name);
        Type("Menu/Join/ServerIP", address);
        Click("Menu/Join/Connect");
    }

    /// <summary>Joins and waits until the server has given this client its side.</summary>
    protected static void Enter(string name)
    {
        Join(name);
        Until(() => Shown("Game/Canvas/GamePanel"));
    }

    protected void Server(string line, Func<bool> then)
    {
        server.Command(line);
        Until(then);
    }

    protected sealed class Peer : IDisposable
    {
        readonly ClientWebSocket socket = new ClientWebSocket();

        public Peer(string name)
        {
            socket.ConnectAsync(new Uri("ws://127.0.0.1:12345"), CancellationToken.None).Wait();
            Send("User", name);
        }

        public void Send(string type, string message) => socket.SendAsync(
            JsonSerializer.SerializeToUtf8Bytes(new { requestType = type, message }), WebSocketMessageType.Text, true, CancellationToken.None).Wait();

        /// <summary>The next request's message, waiting at most five seconds.</summary>
        public string Next()
        {
            byte[] buffer = new byte[8192];
            WebSocketReceiveResult result = socket.ReceiveAsync(buffer, new CancellationTokenSource(5000).Token).Result;
            return JsonDocument.Parse(Encoding.UTF8.GetString(buffer, 0, result.Count)).RootElement.GetProperty("message").GetString();
        }

        public void Dispose() => socket.Dispose();
    }
}
