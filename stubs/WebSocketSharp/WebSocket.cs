// Stand-in for the websocket-sharp fork (SetUrl, IsConnected, OnHandShakeError), handing on to ClientWebSocket.
using System;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace WebSocketSharp
{
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(string data) { Data = data; }
        public string Data { get; private set; }
    }

    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(string message) { Message = message; }
        /// <summary>
        /// Only a message is carried; websocket-sharp's ErrorEventArgs also exposes the Exception.
        /// </summary>
        public string Message { get; private set; }
    }

    /// <summary>
    /// Carries no Code, Reason or WasClean, which websocket-sharp's CloseEventArgs has.
    /// </summary>
    public class CloseEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Connect blocks until the socket is open or has failed. A refused upgrade (an HTTP status
    /// other than 101) raises OnHandShakeError with the status code as its message; any other
    /// failure raises OnError. Messages arrive on a background thread.
    /// </summary>
    public class WebSocket
    {
        private string url;
        private ClientWebSocket socket;
        private readonly object sendLock = new object();

        public event EventHandler OnOpen;
        public event EventHandler<CloseEventArgs> OnClose;
        public event EventHandler<ErrorEventArgs> OnError;
        public event EventHandler<ErrorEventArgs> OnHandShakeError;
        public event EventHandler<MessageEventArgs> OnMessage;

        public WebSocket(string url)
        {
            this.url = url;
        }

        public bool IsConnected
        {
            get { var s = socket; return s != null && s.State == WebSocketState.Open; }
        }

        public bool IsAlive
        {
            // Only the socket state is read, whereas websocket-sharp's IsAlive sends a ping and
            // waits for the reply.
            get { return IsConnected; }
        }

        public void SetUrl(string url)
        {
            this.url = url;
        }

        public void Connect()
        {
            if (IsConnected)
                return;
            var s = new ClientWebSocket();
            s.Options.CollectHttpResponseDetails = true;
            try
            {
                using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
                    s.ConnectAsync(new Uri(url), timeout.Token).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                if (s.HttpStatusCode != 0 && s.HttpStatusCode != HttpStatusCode.SwitchingProtocols)
                    Raise(OnHandShakeError, new ErrorEventArgs(((int)s.HttpStatusCode).ToString()));
                else
                    Raise(OnError, new ErrorEventArgs(e.GetBaseException().Message));
                s.Dispose();
                return;
            }
            socket = s;
            OnOpen?.Invoke(this, EventArgs.Empty);
            Task.Run(() => Receive(s));
        }

        public void Send(string data)
        {
            var s = socket;
            if (s == null)
                throw new InvalidOperationException("The websocket is not open");
            lock (sendLock)
                s.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(data)), WebSocketMessageType.Text, true, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void Close()
        {
            var s = socket;
            if (s == null)
                return;
            try
            {
                using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(1)))
                    s.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", timeout.Token).GetAwaiter().GetResult();
            }
            catch (Exception)
            {
            }
            s.Abort();
            Closed(s);
        }

        private async Task Receive(ClientWebSocket s)
        {
            var buffer = new byte[8192];
            var text = new MemoryStream();
            try
            {
                while (s.State == WebSocketState.Open)
                {
                    var result = await s.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close)
                        break;
                    text.Write(buffer, 0, result.Count);
                    if (!result.EndOfMessage)
                        continue;
                    // Binary messages are decoded as UTF-8 text too; websocket-sharp would hand
                    // them on as raw data with IsBinary set.
                    var data = Encoding.UTF8.GetString(text.ToArray());
                    text.SetLength(0);
                    OnMessage?.Invoke(this, new MessageEventArgs(data));
                }
            }
            catch (Exception e)
            {
                if (socket == s)
                    Raise(OnError, new ErrorEventArgs(e.GetBaseException().Message));
            }
            s.Abort();
            Closed(s);
        }

        /// <summary>
        /// OnClose is raised once per opened socket, whoever closes it.
        /// </summary>
        private void Closed(ClientWebSocket s)
        {
            if (Interlocked.CompareExchange(ref socket, null, s) == s)
                OnClose?.Invoke(this, new CloseEventArgs());
        }

        private void Raise(EventHandler<ErrorEventArgs> handler, ErrorEventArgs e)
        {
            if (handler != null)
                handler(this, e);
        }
    }
}
