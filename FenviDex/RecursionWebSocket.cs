/*
 * Wraps a WebSocket4Net client with connect, send, unsubscribe and close operations, plus retry
 * and state flags for subclasses to drive. OpenSocket keeps a socket that is already open and
 * replaces one in any other state. It routes the four socket events to virtual handlers that
 * subclasses override. Each new socket raises the retry counter, which RetryAllowed compares with
 * a global limit until ResetRetryState clears it. CloseConnection sends the unsubscribe message
 * through Unsubscribe before closing and dropping the socket.
 */
using System;

namespace FenviDex
{
    public class RecursionWebSocket
    {
        public int socketTimeOutSec { get; set; }
        protected WebSocket4Net.WebSocket m_webSocket;
        protected string m_webServer;
        protected int m_retries;
        public float timeToResetRetries = 10000;
        protected bool m_subscribed;
        protected bool m_isConnected;
        protected bool m_hadConnected;


        public double timeSinceSocketClosed;
        public string m_unsubscribeMessage;


        public  RecursionWebSocket()
        {
            socketTimeOutSec = 5000;
        }

        public virtual void CloseConnection()
        {
            Unsubscribe();
            if (m_webSocket != null)
            {
                System.Threading.Thread.Sleep(100);
                // Close is called only for Open or Connecting sockets, but the reference is
                // dropped in every case, so the next OpenSocket builds a fresh socket.
                if (m_webSocket.State == WebSocket4Net.WebSocketState.Open || m_webSocket.State == WebSocket4Net.WebSocketState.Connecting)
                {
                    m_webSocket.Close();
                }
            }
            m_webSocket = null;
        }


        public virtual void SetWebServer(string value)
        {
            m_webServer = value;
        }

        public virtual bool OpenSocket()
        {
            //We never want to close the websocket while sockets are expected to be running.
            if (m_webSocket != null)
            {
                if (m_webSocket.State == WebSocket4Net.WebSocketState.Open)
                {
                    return true;
                }
                else
                {
                    // A socket that is Connecting, Closing or Closed is torn down and replaced
                    // rather than reused.
                    CloseConnection();
                }
            }

            // The second argument is the subprotocol; an empty string requests none.
            m_webSocket = new WebSocket4Net.WebSocket(m_webServer, "");

            m_webSocket.Opened += new EventHandler(m_webSocket_Opened);
            m_webSocket.Closed += new EventHandler(m_webSocket_Closed);
            m_webSocket.Error += new EventHandler<SuperSocket.ClientEngine.ErrorEventArgs>(m_webSocket_Error);
            m_webSocket.MessageReceived += new EventHandler<WebSocket4Net.MessageReceivedEventArgs>(webSocket_MessageReceived);

            m_webSocket.Security.AllowUnstrustedCertificate = false;

            // Open starts the connection without waiting for it, so true here means only that an
            // attempt began; success shows later through the Opened handler or GetSocketState.
            m_webSocket.Open();

            // Only new sockets count, because an already open socket returns early. With a global
            // limit of 3, three builds make RetryAllowed false (3 < 3) until ResetRetryState.
            m_retries++;
            return true;
        }


        public virtual void SocketSend(string message)
        {
            // Messages are dropped silently unless the socket exists and is Open; nothing is
            // queued for later.
            if (m_webSocket != null)
            {
                if (m_webSocket.State == WebSocket4Net.WebSocketState.Open)
                {
                    m_webSocket.Send(message);
                }
            }
        }

        public virtual void Unsubscribe()
        {
            // Only an open socket can take the unsubscribe message; otherwise m_subscribed is left
            // unchanged.
            if (m_webSocket != null && m_webSocket.State == WebSocket4Net.WebSocketState.Open)
            {
                if (m_unsubscribeMessage != null)
                {
                    m_webSocket.Send(m_unsubscribeMessage);
                }
                System.Threading.Thread.Sleep(100);
                m_subscribed = false;
            }
        }

        protected virtual void webSocket_MessageReceived(object sender, WebSocket4Net.MessageReceivedEventArgs e)
        {
        }


        protected virtual void m_webSocket_Error(object sender, SuperSocket.ClientEngine.ErrorEventArgs e)
        {
            // Errors are only reported here; the socket is neither closed nor reopened by this
            // handler.
            ErrorHandling.HandleException(e.Exception, null, true);
        }

        protected virtual void m_webSocket_Closed(object sender, EventArgs e)
        {
        }

        protected virtual void m_webSocket_Opened(object sender, EventArgs e)
        {
        }

        public WebSocket4Net.WebSocketState GetSocketState()
        {
            if (m_webSocket != null)
            {
                return m_webSocket.State;
            }
            // None means no socket has been created yet, or CloseConnection has dropped it.
            return WebSocket4Net.WebSocketState.None;
        }

        public void ResetPastState()
        {
            m_hadConnected = false;
        }

        public void ResetRetryState()
        {
            m_retries = 0;
        }

        public bool RetryAllowed()
        {
            return m_retries < GlobalVariables.retryCount;
        }

        public bool SocketConnected()
        {
            return (m_webSocket != null && m_webSocket.State == WebSocket4Net.WebSocketState.Open);
        }

        public bool IsSubscribed()
        {
            return m_subscribed;
        }

        public bool IsConnected()
        {
            return m_isConnected;
        }

        public bool HadConnected()
        {
            return m_hadConnected;
        }
    }

}
