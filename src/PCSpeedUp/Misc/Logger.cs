/*
 * Writes tagged diagnostic entries to the application log file, passes some exceptions to an
 * error-report routine on a background thread, and runs commands against a service on the loopback
 * address over TCP. Logger is a lazily created singleton whose lock serialises every write to
 * App.AppLogPath, and LogAndReportException always writes to the log before deciding whether to
 * report. PCSpeedUpSvcProxy keeps one socket and all reply state in static fields. Execute holds
 * the instance lock, connects when needed, sends a length-prefixed UTF-16 request and blocks on a
 * ManualResetEvent while the send and receive handlers rebuild the reply from one or more chunks.
 * The handlers catch their own failures, report them and set that event, so the waiting call
 * returns.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Text;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using PCSpeedUpFree;

namespace PCSpeedUp.Misc
{
    public class Logger
    {
        /// <summary>
        /// The log tag is the first letter of the name, so Error entries share the E tag with
        /// LogException blocks.
        /// </summary>
        public enum MessageType { Info, Warning, Error, Boottimer, UserLog };
        
        /// <summary>
        /// Private, so the only instance is the one created through Instance.
        /// </summary>
        private Logger()
        {
            instance = null;
        }
        
        public static Logger Instance
        {
            get
            {
                // Double-checked creation. The lock object is the same one that serialises log
                // writes.
                if (instance == null)
                {
                    lock (loggerLock)
                    {
                        if (instance == null)
                        {
                            instance = new Logger();
                        }
                    }
                }
                return instance;
            }
        }

        public void LogException(Exception e)
        {
            try
            {
                lock (loggerLock)
                {
                    // A block is an empty line, "<E>", a header with the local time to
                    // milliseconds, version, unique ID and OS version, then the message, type name
                    // and stack trace.
                    StringBuilder logMsg = new StringBuilder(1024);
                    logMsg.AppendLine();
                    logMsg.AppendLine("<E>");
                    logMsg.AppendLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "; Version: " + App.Version + "; Unique ID: " + App.UniqueID + "; OS version: " + App.OSVersion);
                    logMsg.AppendLine(e.Message);
                    logMsg.AppendLine(e.GetType().ToString());
                    logMsg.AppendLine(e.StackTrace);

                    // walk thru inner exceptions
                    for (Exception inner = e.InnerException; inner != null; inner = inner.InnerException)
                    {
                        // Inner exceptions record only their message and stack trace, not their
                        // type.
                        logMsg.AppendLine();
                        logMsg.AppendLine("InnerException data:");
                        logMsg.AppendLine(inner.Message);
                        logMsg.AppendLine(inner.StackTrace);
                        logMsg.AppendLine();
                    }
                    logMsg.AppendLine("</E>");
                    logMsg.AppendLine();

                    // Holding the lock keeps blocks from interleaving when several threads log at
                    // once. Any failure, including the file write, is swallowed, so this method
                    // never throws and never triggers reporting.
                    COMHelper.SysUtils.FileAppendLine(App.AppLogPath, logMsg.ToString());

                }
            }
            catch (Exception)
            {
            }
        }

        public void LogMessage(string message, MessageType msgType)
        {
            try
            {
                lock (loggerLock)
                {
                    StringBuilder logMsg = new StringBuilder(1024);
                    // For example, Warning gives "W", so the entry is wrapped in <W> and </W>.
                    string msgTypeStr = msgType.ToString().Substring(0, 1);

                    // Info and UserLog entries fit on one line; every other type gets a header
                    // line with version details and the message on its own line.
                    if (msgType == MessageType.UserLog || msgType == MessageType.Info)
                    {
                        logMsg.Append("<" + msgTypeStr + ">" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "; " + message);
                        // Only start-up messages carry the version details in the one-line form.
                        if (message.StartsWith("applicationStart"))
                        {
                            logMsg.Append("; Version: " + App.Version + "; Unique ID: " + App.UniqueID + "; OS version: " + App.OSVersion);
                        }
                        logMsg.AppendLine("</" + msgTypeStr + ">");
                    }
                    else
                    {
                        logMsg.AppendLine("<" + msgTypeStr + ">" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "; Version: " + App.Version + "; Unique ID: " + App.UniqueID + "; OS version: " + App.OSVersion);
                        logMsg.AppendLine(message);
                        logMsg.AppendLine("</" + msgTypeStr + ">");
                    }

                    COMHelper.SysUtils.FileAppendLine(App.AppLogPath, logMsg.ToString());

                }
            }
            catch (Exception e)
            {
                // A null message fails at StartsWith for Info and UserLog and ends up here. This
                // call runs after the lock is released, because the try surrounds the lock block.
                LogAndReportException(e);
            }
        }

        [Obsolete("Use LogAndReportException(string message, Exception e) with message conatining contect about what was happening when exception was thrown")]
        public void LogAndReportException(Exception e)
        {
            // Reports with an empty context message.
            LogAndReportException(string.Empty, e);
        }

        public void LogAndReportException(string message, Exception e)
        {
            // The local log is always written first, even when the checks below skip the report.
            LogException(e);

            // TimeSpan.Days counts whole days, so 30 days and 20 hours gives 30 and is still
            // reported. Reports stop from day 31 after App.FirstRun.
            if ((DateTime.UtcNow - App.FirstRun).Days > 30)
            {
                return;
            }

            // These markers are matched as substrings of the message. Matching exceptions are
            // logged but not reported.
            if (e.Message.Contains("0x1709") || e.Message.Contains("[Async_ExceptionOccurred]") || e.Message.Contains("[ComAutomation_CreateInstance]") || e.Message.Contains("[ComAutomation_ProgIDNotRegistered]") || e.Message.Contains("[HttpRequestTimedOutWithoutDetail]") || e.Message.Contains("[HttpWebRequest_WebException_RemoteServer]"))
            {
                return;
            }

            try
            {
                // Reporting runs on its own thread, so the caller never waits for it.
                Thread updateErrorLogThread = new Thread(new ParameterizedThreadStart(Utils.CallErrorLog));
                updateErrorLogThread.Start(new Utils.ErrorData() { msg = message, ex = e, OSVersion = App.OSVersion });
            }
            catch (Exception ex)
            {
                // A failure to start the thread is only logged, not reported, so it cannot loop
                // back into reporting.
                LogException(ex);
            }
        }

        private static Logger instance = null;
        /// <summary>
        /// This lock guards both singleton creation and every log write.
        /// </summary>
        private static Object loggerLock = new Object();
    }

    public class PCSpeedUpSvcProxy
    {
        private PCSpeedUpSvcProxy()
        {
        }

        public static PCSpeedUpSvcProxy Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (instanceLock)
                    {
                        if (instance == null)
                        {
                            instance = new PCSpeedUpSvcProxy();
                        }
                    }
                }
                return instance;
            }
        }

        public bool Connect()
        {
            try
            {
                // IPv4 loopback on port 4522.
                IPEndPoint remoteEP = new IPEndPoint(IPAddress.Loopback, 4522);

                Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                SocketAsyncEventArgs sockArg = new SocketAsyncEventArgs();
                // The new socket travels in UserToken, and the handler moves it into the shared
                // field only on success.
                sockArg.UserToken = sock;
                sockArg.RemoteEndPoint = remoteEP;
                sockArg.Completed += new EventHandler<SocketAsyncEventArgs>(OnSocketConnectCompleted);

                // Clearing the old socket first means a failed attempt leaves the field null, so
                // the method returns false instead of a stale connection.
                Disconnect();

                connectDone.Reset();
                // A false return means the connect finished synchronously and Completed will not
                // fire, so the handler is called directly. The event it sets is not waited on in
                // that case.
                if(sock.ConnectAsync(sockArg))
                {
                    connectDone.WaitOne();
                }
                else
                {
                    OnSocketConnectCompleted(null, sockArg);
                }

                return socket != null && socket.Connected;
            }
            catch (Exception e)
            {
                Logger.Instance.LogAndReportException(e);
            }

            return false;
        }

        private void OnSocketConnectCompleted(object sender, SocketAsyncEventArgs e)
        {
            try
            {
                if (e.SocketError == SocketError.Success)
                {
                    socket = (Socket)e.UserToken;
                }
                else
                {
                    ((Socket)e.UserToken).Close();
                    // The error name becomes the exception message, for example
                    // "ConnectionRefused" when nothing listens on the port.
                    Logger.Instance.LogAndReportException(new Exception(e.SocketError.ToString()));
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
            finally
            {
                connectDone.Set();
            }
        }

        public void Disconnect()
        {
            try
            {
                if (socket != null)
                {
                    try
                    {
                        // Shutdown can throw on a socket that is already broken. That error is
                        // only logged, so Close still runs.
                        socket.Shutdown(SocketShutdown.Both);
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.LogException(e);
                    }

                    socket.Close();
                }
            }
            catch (Exception e)
            {
                Logger.Instance.LogAndReportException(e);
            }
            finally
            {
                // The field is cleared even when Close throws.
                socket = null;
            }
        }


        public bool Execute(string command, out byte[] retVal, params object[] args)
        {
            // The lock lets only one request at a time use the shared socket, buffer, reply and
            // events. The handlers take no lock and run while this thread waits.
            lock (instanceLock)
            {
                try
                {
                    if (socket == null || !socket.Connected)
                    {
                        if (!Connect())
                        {
                            throw new Exception("ERROR: Execute: could not connect to PCSUService: socket is " + (socket == null ? "null" : "not Connected"));
                        }
                    }

                    // Arguments are joined verbatim with "^^^", and a separator inside an argument
                    // is not escaped. A null argument throws here, and the call returns false.
                    string sep = "^^^";
                    StringBuilder message = new StringBuilder(command);
                    foreach (var arg in args)
                    {
                        message.Append(string.Format("{0}{1}", sep, arg.ToString()));
                    }

                    // For example, command "Ping" with argument 5 gives "Ping^^^5": 8 characters,
                    // so 16 bytes, and a 20-byte buffer starting 0x10, 0, 0, 0.
                    int size = Encoding.Unicode.GetByteCount(message.ToString());
                    int totalBytesToBeSent = 4 + size;

                    byte[] buff = new byte[totalBytesToBeSent];
                    // Little-endian length prefix, which counts only the payload, not these 4
                    // bytes.
                    buff[0] = (byte)(size & 0xFF);
                    buff[1] = (byte)((size & 0xFF00) >> 8);
                    buff[2] = (byte)((size & 0xFF0000) >> 16);
                    buff[3] = (byte)((size & 0xFF000000) >> 24);

                    Encoding.Unicode.GetBytes(message.ToString(), 0, message.Length, buff, 4);

                    SocketAsyncEventArgs sockSend = new SocketAsyncEventArgs();
                    sockSend.SetBuffer(buff, 0, buff.Length);
                    sockSend.Completed += new EventHandler<SocketAsyncEventArgs>(OnSendExecuteComplete);

                    // Cleared before sending, so only a reply assembled for this request can be
                    // returned.
                    returnedValue = null;
                    executeDone.Reset();

                    // When SendAsync returns false the operation finished synchronously and
                    // Completed is not raised, so the handler is called directly; the reply
                    // may still come asynchronously, so it is waited for in every case.
                    if (socket.SendAsync(sockSend))
                    {
                        // WaitOne has no timeout, so it returns only when a handler sets
                        // executeDone.
                        executeDone.WaitOne();
                    }
                    else if(sockSend.SocketError == SocketError.ConnectionReset)
                    {
                        // connection could be reset for any number of reasons, i.e. low network, timeout, anything
                        
                        Logger.Instance.LogMessage("ConnectionReset: SendAsync: " + message.ToString(), Logger.MessageType.Warning);
                        
                        // Reconnecting replaces the shared socket, and the same send arguments are
                        // sent again on it.
                        if (!Connect())
                        {
                            throw new Exception("ERROR: Execute: could not connect to PCSUService: socket is " + (socket == null ? "null" : "not Connected"));
                        }
                        
                        if (socket.SendAsync(sockSend))
                        {
                            executeDone.WaitOne();
                        }
                        else
                        {
                            OnSendExecuteComplete(null, sockSend);
                            executeDone.WaitOne();
                        }
                    }
                    else
                    {
                        OnSendExecuteComplete(null, sockSend);
                        executeDone.WaitOne();
                    }

                    // The result is handed over and the shared field cleared, so the next call
                    // starts empty.
                    retVal = returnedValue;

                    returnedValue = null;
                }
                catch (Exception e)
                {
                    Logger.Instance.LogAndReportException(e);
                    retVal = null;
                    returnedValue = null;
                }

                // A reply whose length field is 4 gives an empty array and still returns true.
                // Only a failure gives false.
                return retVal != null;
            }
        }

        private void OnSendExecuteComplete(object sender, SocketAsyncEventArgs e)
        {
            try
            {
                // A send that moves no bytes fails the call through the catch below.
                if (e.BytesTransferred <= 0)
                {
                    throw new Exception("ERROR: Send: BytesTransferred <= 0: " + e.BytesTransferred + ": SocketError = " + e.SocketError + ": LastOperation = " + e.LastOperation);
                }

                // The 512K receive buffer is allocated on first use and reused by every call.
                if(buffer == null)
                {
                    buffer = new byte[bufferSize];
                }
                Array.Clear(buffer, 0, buffer.Length);
                totalSize = 0;
                // Resets the reply state, so each request's reply is read from its first byte.
                bufferOffset = 0;

                SocketAsyncEventArgs sockRecv = new SocketAsyncEventArgs();
                sockRecv.SetBuffer(buffer, 0, buffer.Length);
                sockRecv.Completed += new EventHandler<SocketAsyncEventArgs>(OnWaitForExecuteComplete);
                // A synchronous completion does not raise Completed, so the handler is called
                // directly.
                if (!socket.ReceiveAsync(sockRecv))
                {
                    OnWaitForExecuteComplete(null, sockRecv);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
                executeDone.Set();
            }
        }

        private void OnWaitForExecuteComplete(object sender, SocketAsyncEventArgs e)
        {
            try
            {
                if (e.BytesTransferred > 0 && e.BytesTransferred <= bufferSize)
                {
                    // currentSize counts every reply byte received so far, including the 4 header
                    // bytes.
                    int currentSize = bufferOffset + e.BytesTransferred;

                    if (bufferOffset < 4)
                    {
                        if (currentSize >= 4)
                        {
                            // BitConverter uses the machine's byte order. Unlike the request
                            // prefix, this length includes the header, so 104 means a 100-byte
                            // payload.
                            totalSize = BitConverter.ToInt32(e.Buffer, 0);
                            // The length must cover at least its own header, and no more than that
                            // many bytes may have arrived.
                            if (totalSize < 4 || currentSize > totalSize)
                            {
                                throw new Exception("ERROR: Receive: invalid TotalSize (" + totalSize + "), received " + currentSize);
                            }

                            // the reply buffer grows with the data actually received, up to TotalSize - 4
                            returnedValue = new byte[currentSize - 4];
                            Array.Clear(returnedValue, 0, currentSize - 4);
                            // Bytes that came with the header are the start of the payload.
                            Buffer.BlockCopy(e.Buffer, 4, returnedValue, 0, currentSize-4);
                        }
                        else
                        {
                            // With fewer than 4 bytes, the next receive continues right after them
                            // in the same buffer, so the header builds up contiguously at offset
                            // 0.
                            bufferOffset += e.BytesTransferred;
                            e.SetBuffer(currentSize, bufferSize - currentSize);
                            Logger.Instance.LogMessage("size (" + currentSize + ") < 4", Logger.MessageType.Info);
                            if (!socket.ReceiveAsync(e))
                            {
                                OnWaitForExecuteComplete(sender, e);
                            }
                            return;
                        }
                    }
                    else
                    {
                        // More data than the length field announced fails the reply.
                        if (currentSize > totalSize)
                        {
                            throw new Exception("ERROR: Receive: TotalSize (" + totalSize + ") < BytesTransferred (" + e.BytesTransferred + ")");
                        }

                        int needed = currentSize - 4;
                        if (returnedValue.Length < needed)
                        {
                            // Growth doubles but never passes the payload size. For example, with
                            // length 1004, a 96-byte payload so far and a 20-byte chunk: needed is
                            // 116, doubling gives 192, and min(1000, 192) is 192.
                            int newLength = (int)Math.Min((long)(totalSize - 4), Math.Max((long)needed, (long)returnedValue.Length * 2));
                            Array.Resize(ref returnedValue, newLength);
                        }
                        // The chunk starts at e.Offset and goes right after the payload bytes
                        // already copied, which is at bufferOffset minus the header.
                        Buffer.BlockCopy(e.Buffer, e.Offset, returnedValue, bufferOffset - 4, e.BytesTransferred);
                    }

                    if(currentSize == totalSize)
                    {
                        if (returnedValue.Length != totalSize - 4)
                        {
                            // Makes the array length exactly the payload length the header
                            // announced.
                            Array.Resize(ref returnedValue, totalSize - 4);
                        }
                        // Releases Execute only once the whole reply has arrived.
                        executeDone.Set();
                    }
                    else if (currentSize < totalSize)
                    {
                        bufferOffset += e.BytesTransferred;
                        // The receive buffer is reused from its current offset. This bounds each
                        // receive to 512K, not the whole reply.
                        Array.Clear(buffer, 0, bufferSize);
                        Logger.Instance.LogMessage("size (" + currentSize + ") < totalsize (" + totalSize + ")", Logger.MessageType.Info);
                        if (!socket.ReceiveAsync(e))
                        {
                            OnWaitForExecuteComplete(sender, e);
                        }
                        return;
                    }
                    else
                    {
                        throw new Exception("ERROR: Receive: TotalSize (" + totalSize + ") < BytesTransferred (" + e.BytesTransferred + ")");
                    }
                }
                else if (e.BytesTransferred > bufferSize)
                {
                    throw new Exception("ERROR: Receive: BytesTransferred >= buffer size: " + e.BytesTransferred + " >= " + bufferSize + ": SocketError = " + e.SocketError + ": LastOperation = " + e.LastOperation);
                }
                else if (e.BytesTransferred <= 0)
                {
                    // A receive of zero bytes means the service closed the connection.
                    throw new Exception("ERROR: Receive: BytesTransferred <= 0: " + e.BytesTransferred + ": SocketError = " + e.SocketError + ": LastOperation = " + e.LastOperation);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
                // Releasing the event on failure keeps Execute from waiting forever. returnedValue
                // is cleared so that a partial reply is not taken for a result.
                returnedValue = null;
                executeDone.Set();
            }
        }

        private static PCSpeedUpSvcProxy instance = null;
        private static Object instanceLock = new Object();
        /// <summary>
        /// The connection shared by all calls. It is null until Connect succeeds and after
        /// Disconnect.
        /// </summary>
        private static Socket socket = null;
        /// <summary>
        /// The payload being assembled, without the 4-byte header.
        /// </summary>
        private static byte[] returnedValue = null;

        private const int bufferSize = 524288; // 512K
        private static byte[] buffer = null;
        /// <summary>
        /// The reply length read from the header, including the header itself.
        /// </summary>
        private static int totalSize = 0;
        /// <summary>
        /// How many reply bytes arrived before the chunk currently being handled.
        /// </summary>
        private static int bufferOffset = 0;

        /// <summary>
        /// Reset before each connect and set by the connect handler.
        /// </summary>
        private static ManualResetEvent connectDone = new ManualResetEvent(false);
        /// <summary>
        /// Reset before each send and set once the reply is complete or a handler fails.
        /// </summary>
        private static ManualResetEvent executeDone = new ManualResetEvent(false);
    }

}
