// Stand-in for Silverlight 5's local messaging (System.Windows.Messaging, System.Windows.dll): a listening receiver
// holds its name machine-wide (an abstract Unix socket) until it is disposed or its app exits.
using System;
using System.Collections.Generic;
using System.Net.Sockets;

namespace System.Windows.Messaging
{
    public class ListenFailedException : Exception
    {
        public ListenFailedException(string message) : base(message)
        {
        }
    }

    public sealed class LocalMessageReceiver : IDisposable
    {
        private static readonly List<LocalMessageReceiver> listening = new List<LocalMessageReceiver>();
        private Socket socket;

        public LocalMessageReceiver(string receiverName)
        {
            ReceiverName = receiverName;
        }

        public string ReceiverName { get; private set; }

        /// <summary>
        /// This only reserves the name: no connection is accepted and nothing is received, whereas
        /// Silverlight's receiver raises MessageReceived for each message sent to it.
        /// </summary>
        public void Listen()
        {
            if (socket != null)
                throw new InvalidOperationException("The receiver is already listening.");
            var s = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
            try
            {
                s.Bind(new UnixDomainSocketEndPoint("\0silverlight-localmessaging/" + ReceiverName));
                s.Listen(1);
            }
            catch (SocketException)
            {
                s.Dispose();
                throw new ListenFailedException("The receiver name '" + ReceiverName + "' is already in use.");
            }
            socket = s;
            lock (listening)
                listening.Add(this);
        }

        public void Dispose()
        {
            if (socket != null)
                socket.Dispose();
            socket = null;
            lock (listening)
                listening.Remove(this);
        }

        // The app has exited: its receivers stop listening.
        internal static void ReleaseAll()
        {
            LocalMessageReceiver[] all;
            lock (listening)
                all = listening.ToArray();
            foreach (LocalMessageReceiver r in all)
                r.Dispose();
        }
    }
}
