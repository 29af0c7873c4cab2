// Replacement of the UnityWebSocket library, written over .NET's ClientWebSocket. Its events are
// raised on the engine's frame loop, never on the socket's thread.
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityWebSocket
{
    public class OpenEventArgs : EventArgs { }

    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(string data) { Data = data; }
        public string Data { get; }
    }

    /// <summary>
    /// Close and error arguments carry no code, reason or message here, unlike UnityWebSocket's.
    /// </summary>
    public class CloseEventArgs : EventArgs { }

    public class ErrorEventArgs : EventArgs { }

    public class WebSocket
    {
        readonly ClientWebSocket socket = new ClientWebSocket();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Action<Action> post = Engine.Poster();
        Task running = Task.CompletedTask, sending = Task.CompletedTask;
        bool opened, closed;

        readonly string address;

        public WebSocket(string address) { this.address = address; }

        public event EventHandler<OpenEventArgs> OnOpen;
        public event EventHandler<MessageEventArgs> OnMessage;
        public event EventHandler<CloseEventArgs> OnClose;
        public event EventHandler<ErrorEventArgs> OnError;

        public void ConnectAsync() => running = Run();

        public void SendAsync(string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            sending = sending.ContinueWith(_ => socket.SendAsync(data, WebSocketMessageType.Text, true, CancellationToken.None)).Unwrap();
        }

        /// <summary>Closing a closed or failed socket does nothing; one still connecting gives up.</summary>
        public void CloseAsync()
        {
            if (closed) return;
            closed = true;
            if (!opened)
            {
                cancel.Cancel();
                return;
            }
            sending = sending.ContinueWith(_ => socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None)).Unwrap();
            Engine.AwaitOnQuit(running);
        }

        async Task Run()
        {
            try
            {
                await socket.ConnectAsync(new Uri(address), cancel.Token);
            }
            catch (Exception)
            {
                if (!closed) post(() => OnError?.Invoke(this, new ErrorEventArgs()));
                closed = true;
                return;
            }
            opened = true;
            post(() => OnOpen?.Invoke(this, new OpenEventArgs()));
            try
            {
                byte[] buffer = new byte[8192];
                MemoryStream message = new MemoryStream();
                while (true)
                {
                    WebSocketReceiveResult result = await socket.ReceiveAsync(buffer, CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close) break;
                    message.Write(buffer, 0, result.Count);
                    if (!result.EndOfMessage) continue;
                    string text = Encoding.UTF8.GetString(message.ToArray());
                    message.SetLength(0);
                    post(() => OnMessage?.Invoke(this, new MessageEventArgs(text)));
                }
                if (socket.State == WebSocketState.CloseReceived)
                    await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
            }
            catch (Exception)
            {
                // The connection broke: it ends as a close, as a server's close does.
            }
            closed = true;
            post(() => OnClose?.Invoke(this, new CloseEventArgs()));
        }
    }
}
