/*
 * Runs a TCP server that accepts many clients on one port, passes each client's incoming bytes to
 * DataReceived subscribers, and sends strings or bytes to one client or to all of them. Start or
 * InitServer launches a dedicated thread running Listen. Listen accepts connections and gives each
 * accepted client its own thread running OnClientConnect. That thread keeps the client in
 * m_tcpClients until its read loop ends and RemoveClient drops and closes it. The send methods and
 * StopListening work on snapshots of that list taken by ConnectedClients, and every send is
 * serialized by SEND_LOCK. Settings may come from an XML file that is read once, in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Xml;
using System.Threading.Tasks;
using RentaZa.Comman;
using System.Threading.Tasks.Dataflow;

namespace RentaZa.Comman
{
    public class TcpServerWrapper : ISocketClient
    {
        /// <summary>
        /// Connected clients. Every read or change of this list is done under a lock on the list
        /// itself, because each client thread adds and removes its own entry while senders take
        /// snapshots. StartListening replaces the list with a fresh one.
        /// </summary>
        private List<TcpClient> m_tcpClients = new List<TcpClient>();
        private TcpListener m_tcpListener;
        private Thread m_listenThread;
        private bool m_initialized;
        /// <summary>
        /// Shared by every SendData overload, so only one send runs at a time across all clients. A
        /// blocking write to one client therefore delays every other send.
        /// </summary>
        private object SEND_LOCK;

        private int m_port;
        /// <summary>
        /// Passed as the backlog to TcpListener.Start in Listen.
        /// </summary>
        private int m_queueSize;
        /// <summary>
        /// Used both for the listening socket's send and receive buffer sizes and for the length of
        /// each client thread's read buffer.
        /// </summary>
        private int m_bufferSize;
        private const int DEFAULT_QUEUE_SIZE = 10000000;
        private const int DEFAULT_BUFFER_SIZE = 524288;
        private const int DEFAULT_PORT = 8889;
        /// <summary>
        /// Subscribers receive a fresh copy of each chunk read from a client. Adding the same
        /// handler twice subscribes it twice, unlike the two status events below.
        /// </summary>
        public event EventHandler<DataReceivedEventArgs> DataReceived
        {
            add
            {
                m_dataReceived += value;
            }
            remove
            {
                if (m_dataReceived != null)
                {
                    m_dataReceived -= value;
                }
            }
        }
        public void RegisterClientIps(List<string> clientIps)
        {
            // Locks the client list because OnClientConnect reads RegisteredClientsIP under that
            // same lock. The list exists from construction, so this may be called before Start.
            lock (m_tcpClients)
            {
                RegisteredClientsIP.Clear();
                RegisteredClientsIP.AddRange(clientIps);
            }
        }
        /// <summary>
        /// A handler already in the invocation list is not added again, because delegates compare
        /// equal when target and method match. Subscribing the same method twice therefore gives
        /// one call per status change.
        /// </summary>
        public event ConnectionStatusDelegate ConnectionStatusChanged
        {
            add
            {
                if (m_connectionStatus == null || !m_connectionStatus.GetInvocationList().Contains(value))
                {
                    m_connectionStatus += value;
                }
            }
            remove
            {
                m_connectionStatus -= value;
            }
        }

        /// <summary>
        /// Raised with true and the client address right after a connection is accepted, and with
        /// false when RemoveClient drops the client.
        /// </summary>
        public event ClientConnectionStatusDelegate ClientConnectionStatusChanged
        {
            add
            {
                if (m_clientConnectionStatus == null || !m_clientConnectionStatus.GetInvocationList().Contains(value))
                {
                    m_clientConnectionStatus += value;
                }
            }
            remove
            {
                m_clientConnectionStatus -= value;
            }
        }
        /// <summary>
        /// Uses the default queue and buffer sizes, because an empty config path skips
        /// ReadConfigFile.
        /// </summary>
        public TcpServerWrapper(int port)
            : this(string.Empty, port)
        {
        }

        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// When true, OnClientConnect drops any client whose address string is not in
        /// RegisteredClientsIP, right after accepting it.
        /// </summary>
        public bool ListenOnlyForRegisteredClientIp = false;
        List<string> RegisteredClientsIP = new List<string>();
        List<Task> TaskList = new List<Task>();
        
       
        public static List<TcpClientReceived> List_ClientReceived = new List<TcpClientReceived>();
        TcpClientReceived tCP_Client = null;
        /// <summary>
        /// Nothing is opened here; the socket is bound only when Start or InitServer runs.
        /// </summary>
        public TcpServerWrapper(string configFilePath, int port)
        {
            m_initialized = false;
            
            SEND_LOCK = new object();        
            m_queueSize = DEFAULT_QUEUE_SIZE;
            m_bufferSize = DEFAULT_BUFFER_SIZE;
            m_port = port;
            // Values read from the file replace the port given to this constructor. On any read
            // failure, ReadConfigFile resets the port to DEFAULT_PORT, so the argument is lost
            // either way.
            if (!string.IsNullOrEmpty(configFilePath))
            {
                ReadConfigFile(configFilePath);
            }
        }

        /// <summary>
        /// After Listen has started, this holds the port the listener actually bound, which matters
        /// when 0 was requested.
        /// </summary>
        public int Port { get { return m_port; } }

        /// <summary>
        /// This method assigns the tcp server's port and starts listening to the assigned port
        /// </summary>
        public int  InitServer(int port)
        {
            // This exception is thrown before the try block, so callers get it as is rather than
            // wrapped. Port 0 passes this check and lets the system pick a port.
            if (port < 0)
            {
                Exception ex = new Exception("TCP Server failed to initialize: invalid port " + port);
                ExceptionHandler.handleException(ex);
                throw ex;
            }

            try
            {
                // m_initialized becomes true only on the listen thread once the listener has
                // started. A call with the same port while running does nothing. A different port
                // restarts the listener; any call made while not initialized starts a new one.
                if (m_initialized)
                {
                    if (m_port != port)
                    {
                        m_initialized = false;

                        StopListening();

                        m_port = port;

                        StartListening();
                    }
                }
                else
                {
                    m_port = port;

                    StartListening();
                }
            }
            catch (Exception ex)
            {
                // Only the inner message is carried over into the new exception.
                throw new Exception("TCP Server failed to initialize on port " + port + ": " + ex.Message);
            }

            // Listen runs on its own thread and rewrites m_port after binding. With port 0, the
            // value returned here may still be 0.
            return m_port;
        }
        private event ConnectionStatusDelegate m_connectionStatus;
        private event ClientConnectionStatusDelegate m_clientConnectionStatus;
        private event EventHandler<DataReceivedEventArgs> m_dataReceived;

        public void Start()
        {
            InitServer(m_port);
        }
        /// <summary>
        /// Builds the listener and starts the thread. The socket is bound and starts listening only
        /// inside Listen, so bind errors surface there, not to the caller.
        /// </summary>
        private void StartListening()
        {
            m_tcpClients = new List<TcpClient>();
            m_tcpListener = new TcpListener(IPAddress.Any, m_port);
            m_tcpListener.Server.ReceiveBufferSize = m_bufferSize;
            m_tcpListener.Server.SendBufferSize = m_bufferSize;
            // Set before the socket is bound, so no other socket can bind the same port while this
            // one holds it.
            m_tcpListener.Server.ExclusiveAddressUse = true;
            m_listenThread = new Thread(Listen);
            m_listenThread.Start();
        }

        /// <summary>
        /// Raises the down status first, then closes every client and the listener. Closing a
        /// client's stream ends its blocking Read, so that client's thread runs its own cleanup.
        /// </summary>
        private void StopListening()
        {
            if (m_connectionStatus != null)
            {
                m_connectionStatus(false);
            }

            // A copy is walked: each closed client's own thread removes it from the list.
            foreach (TcpClient tcpClient in ConnectedClients())
            {
                if (tcpClient != null)
                {
                    NetworkStream stream = tcpClient.GetStream();
                    stream.Close();
                    tcpClient.Close();
                }
            }
            // Emptied here as well, so the list holds no closed clients even before their threads
            // remove them.
            m_tcpClients.Clear();

            if (m_tcpListener != null)
            {
                // Stopping the listener makes the blocking AcceptTcpClient in Listen throw, which
                // ends its loop through the catch block.
                m_tcpListener.Stop();
                m_tcpListener = null;
                Thread listenThread = m_listenThread;
                m_listenThread = null;
                // Waits up to 1000 ms for the listen thread to leave; only if it has not left by
                // then is it aborted.
                if (!listenThread.Join(1000))
                    listenThread.Abort();
            }
        }

        /// <summary>
        /// Any error while stopping is passed to ExceptionHandler instead of being thrown.
        /// </summary>
        public void Dispose()
        {
            try
            {
                StopListening();
            }
            catch (Exception ee)
            {
                ExceptionHandler.handleException(ee);
            }
        }
        public void Disconnect()
        {
            Dispose();
        }
        /// <summary>
        /// Runs on m_listenThread. The accept loop only ends when AcceptTcpClient or Start throws,
        /// usually because StopListening stopped the listener.
        /// </summary>
        private void Listen()
        {
            try
            {
                m_tcpListener.Start(m_queueSize);
                // Reads back the bound port. Example: InitServer(0) makes the system pick a free
                // port, and Port reports that chosen port from here on.
                m_port = ((IPEndPoint)m_tcpListener.LocalEndpoint).Port;
                ExceptionHandler.handleException(string.Format("### TCP Server initialized. Waiting for client connections on Port [{0}]... ###", m_port));
                m_initialized = true;

                if (m_connectionStatus != null)
                {
                    // initialized
                    m_connectionStatus(true);
                }
                while (m_initialized)
                {
                    // Blocks until a client connects. Each client then gets a dedicated thread, so
                    // a slow client never holds up accepting others.
                    var tcpClient = m_tcpListener.AcceptTcpClient();
                    var tcpClientThread = new Thread(OnClientConnect);
                    tcpClientThread.Start(tcpClient);
                }
            }
            catch (Exception ex)
            {
                // Besides a stopped listener, this also catches a failed Start, such as a port
                // already in use.
                m_initialized = false;
                ExceptionHandler.handleException(ex);
                if (m_connectionStatus != null)
                {
                    // StopListening clears m_listenThread after stopping the listener and has
                    // raised the false status itself. A false status is raised here only while
                    // that field is still set.
                    if (m_listenThread != null)
                    {
                        // not initialized / initialization failed
                        m_connectionStatus(false);
                    }
                }
            }
        }
        private async void Listen_()
        {
            try
            {

                m_tcpListener.Start(m_queueSize);

                
                cancellationTokenSource = new CancellationTokenSource();
                m_initialized = true;
                while (m_initialized)
                {
                    
                    if (!m_tcpListener.Pending())
                    {
                        Thread.Sleep(100);  
                            continue;
                    }

                    var client = await m_tcpListener.AcceptTcpClientAsync();
                   
                     TcpClientReceived tCP_Client = new TcpClientReceived(client);
                     tCP_Client.task = OnClientConnect(tCP_Client, cancellationTokenSource.Token);
                     TaskList.Add(tCP_Client.task);
                    if (!List_ClientReceived.Contains(tCP_Client))
                    {
                        List_ClientReceived.Remove(tCP_Client);
                        List_ClientReceived.Add(tCP_Client);
                    }else
                    {
                        List_ClientReceived.Add(tCP_Client);
                    }
                    
                }
                await Task.WhenAll(TaskList);
                cancellationTokenSource.CancelAfter(10);
                cancellationTokenSource.Dispose();
               
            }
            catch (Exception ex)
            {
                m_initialized = false;
                ExceptionHandler.handleException(ex);
            }
        }
        private async Task OnClientConnect(TcpClientReceived receivedClient, CancellationToken token)
        {
                    TcpClient tcpClient = receivedClient.Client;
                    NetworkStream clientStream=null;
                try
                {

                    using (clientStream = tcpClient.GetStream())
                    {
                        var clientIP = ((IPEndPoint)tcpClient.Client.RemoteEndPoint).Address;
                        int port = ((IPEndPoint)tcpClient.Client.RemoteEndPoint).Port;

                        int bytesRead = 1;
                        var buffer = new byte[tcpClient.ReceiveBufferSize];

                        while (bytesRead > 0)
                        {
                            try
                            {
                                bytesRead = await clientStream.ReadAsync(buffer, 0, buffer.Length, token);
                            }
                            catch
                            {
                                // connection error
                                bytesRead = 0;
                                break;
                            }

                            if (bytesRead == 0)
                            {
                                // connection error
                                bytesRead = 0;
                                break;
                            }

                            ThreadPool.QueueUserWorkItem(new WaitCallback(obj => { receivedClient.ReceivingClientData_FromClient(buffer.Take(bytesRead).ToArray(), tcpClient, port); }));

                        }

                    }
                    
                }
                catch (Exception ex)
                {
                    ExceptionHandler.handleException(ex);
                    receivedClient.Client.Close();
                    List_ClientReceived.Remove(tCP_Client);
                     RemoveClient(receivedClient.Client);
                    TaskList.Remove(receivedClient.task);
                    receivedClient = null;
                }
                finally
                {
                    if (receivedClient != null) receivedClient.Client.Close();
                    if (!List_ClientReceived.Contains(tCP_Client)) List_ClientReceived.Remove(tCP_Client);
                    if (receivedClient != null)
                    {
                        RemoveClient(receivedClient.Client);

                        TaskList.Remove(receivedClient.task);
                        receivedClient = null;
                    }
                  
                    
                }
        }
        /// <summary>
        /// Per-client thread body. It reports the connection, registers the client, applies the
        /// address filter, then reads until the peer closes or the read fails. The finally block
        /// always tries to drop the client.
        /// </summary>
        private void OnClientConnect(object client)
        {
                    TcpClient tcpClient = (TcpClient)client;
                    NetworkStream clientStream = null;
                    try
                    {


                        clientStream = tcpClient.GetStream();

                        var clientIP = ((IPEndPoint)tcpClient.Client.RemoteEndPoint).Address;
                        // Raised before the registered-address check, so a client that is then
                        // refused still produces a connected report followed by a disconnected one
                        // from RemoveClient.
                        if (m_clientConnectionStatus != null) m_clientConnectionStatus(true, clientIP.ToString());

                        lock (m_tcpClients)
                        {
                            if (!m_tcpClients.Contains(tcpClient))
                            {
                                m_tcpClients.Add(tcpClient);
                            }

                            // Done under the same lock as RegisterClientIps, so the check sees
                            // either the old or the new address list, never a partly filled one.
                            // RemoveClient takes this lock again, which Monitor allows on the same
                            // thread.
                            if (ListenOnlyForRegisteredClientIp && !RegisteredClientsIP.Contains(clientIP.ToString()))
                            {
                                RemoveClient(tcpClient);
                                return;
                            }
                        }

                        int port = ((IPEndPoint)tcpClient.Client.RemoteEndPoint).Port;

                        ExceptionHandler.handleException("TCP Server: client " + clientIP + " connected on port " + port);

                        // One buffer per client, reused for every read; that is why each chunk is
                        // copied before it is handed on.
                        byte[] buffer = new byte[m_bufferSize];

                        while (true)
                        {
                            int bytesRead = 0;
                            try
                            {
                                // TCP keeps no message boundaries. Two 10-byte writes from a
                                // sender may arrive here as one 20-byte chunk, or as 15 then 5.
                                bytesRead = clientStream.Read(buffer, 0, m_bufferSize);
                            }
                            catch
                            {
                                // connection error
                                ExceptionHandler.handleException("TCP Server: client connection error occurred. Socket will close.");
                                break;
                            }
                        

                            // A zero-byte read means the peer closed the connection in an orderly
                            // way.
                            if (bytesRead == 0)
                            {
                                // connection error
                                break;
                            }

                            if (m_dataReceived != null)
                            {

                                // Copied only when someone is subscribed. The new array holds
                                // exactly bytesRead bytes, so later reads into buffer cannot
                                // change what handlers see.
                                var data = new byte[bytesRead];
                                Buffer.BlockCopy(buffer, 0, data, 0, bytesRead);

                                if (m_dataReceived != null)
                                {
                                    // Invoked on a pool thread so the read loop continues at once.
                                    // Handlers for successive chunks may therefore run at the same
                                    // time or finish out of order.
                                    new EventHandler<DataReceivedEventArgs>(m_dataReceived.Invoke).BeginInvoke(this, new DataReceivedEventArgs(data, tcpClient, port), null, null);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.handleException(ex);
                    }
                    finally
                    {
                        // Reached after a refusal, a closed connection or an error, so every path
                        // through this thread ends by dropping the client.
                        if (tcpClient != null && tcpClient.Client != null)
                        {
                            RemoveClient(tcpClient);
                        }
                    }
        }

        /// <summary>
        /// A copy of the client list, taken under its lock, for the loops that send or close.
        /// </summary>
        private TcpClient[] ConnectedClients()
        {
            lock (m_tcpClients)
                return m_tcpClients.ToArray();
        }

        /// <summary>
        /// Removing a client that is no longer in the list is harmless. The disconnect event and
        /// close still run, and any error, such as a socket already disposed, is only logged.
        /// </summary>
        private void RemoveClient(TcpClient tcpClient)
        {
            try
            {
                lock (m_tcpClients)
                {
                    if (m_tcpClients.Contains(tcpClient))
                    {
                        m_tcpClients.Remove(tcpClient);
                    }
                }

                // Read after the list update. If this throws, the catch skips the disconnect event
                // and the close calls below.
                var clientIP = ((IPEndPoint)tcpClient.Client.RemoteEndPoint).Address.ToString();
                if (m_clientConnectionStatus != null) m_clientConnectionStatus(false, clientIP);
                var stream = tcpClient.GetStream();
                if (stream != null)
                {
                    stream.Close();
                }
                tcpClient.Close();
                ExceptionHandler.handleException("TCP Server: client[" + clientIP + "] disconnected.");
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        /// <summary>
        /// Each setting falls back to its default on its own if its node is missing or does not
        /// parse. Any other failure resets all three settings to their defaults.
        /// </summary>
        private void ReadConfigFile(string path)
        {
            Console.WriteLine("TCP Server: Reading Config File.");
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, no external resources referenced by the document are fetched
                // during Load.
                doc.XmlResolver = null;
                doc.Load(path);

                XmlElement rootElement = doc.DocumentElement;
                XmlNodeList childNodes = rootElement.ChildNodes;

                if (childNodes != null)
                {
                    // Settings are taken by position among the root's child nodes: 0, 2 and 4.
                    // Other children are ignored. A missing position yields null, and the
                    // resulting exception selects that setting's default.
                    XmlNode portNode = childNodes[0];
                    XmlNode queueSizeNode = childNodes[2];
                    XmlNode bufferSizeNode = childNodes[4];

                    // Port
                    try
                    {
                        m_port = int.Parse(portNode.InnerText);
                        // Only the port is range-checked. Example: 70000 parses, fails this check,
                        // and becomes 8889. Queue and buffer sizes are taken as parsed.
                        if (m_port < 1 || m_port > 65535)
                        {
                            Console.WriteLine("TCP Server: Port number is not in the allowed range (1-65535). Default value (" + DEFAULT_PORT + ") will be used.");
                            m_port = DEFAULT_PORT;
                        }
                    }
                    catch
                    {
                        Console.WriteLine("TCP Server: Invalid port number. Default value (" + DEFAULT_PORT + ") will be used.");
                        m_port = DEFAULT_PORT;
                    }

                    // queue size
                    try
                    {
                        // A non-number here falls back to the default, but a zero or negative
                        // number is kept.
                        m_queueSize = int.Parse(queueSizeNode.InnerText);
                    }
                    catch
                    {
                        Console.WriteLine("TCP Server: Invalid queue size value. Default value (" + DEFAULT_QUEUE_SIZE + ") will be used.");
                        m_queueSize = DEFAULT_QUEUE_SIZE;
                    }

                    // buffer size
                    try
                    {
                        m_bufferSize = int.Parse(bufferSizeNode.InnerText);
                    }
                    catch
                    {
                        Console.WriteLine("TCP Server: Invalid buffer size value. Default value (" + DEFAULT_BUFFER_SIZE + ") will be used.");
                        m_bufferSize = DEFAULT_BUFFER_SIZE;
                    }
                }
                else
                {
                    throw new Exception("Invalid configuration file.");
                }
            }
            catch (Exception ex)
            {
                // Example: a missing file makes Load throw and lands here, so the port becomes
                // 8889 even if the constructor was given another.
                ExceptionHandler.handleException(ex);

                Console.WriteLine("TCP Server: ReadConfigFile() Exception: " + ex.Message + ". Default values will be used.");

                m_port = DEFAULT_PORT;
                m_queueSize = DEFAULT_QUEUE_SIZE;
                m_bufferSize = DEFAULT_BUFFER_SIZE;
            }

            Console.WriteLine("=====");
            Console.WriteLine("Port:        " + m_port);
            Console.WriteLine("Queue Size:  " + m_queueSize);
            Console.WriteLine("Buffer Size: " + m_bufferSize);
            Console.WriteLine("=====");
        }


        /// <summary>
        /// Sends to the first listed client whose remote address equals clientIP, then stops.
        /// Another client from the same address gets the data only if the write to the earlier one
        /// failed.
        /// </summary>
        public void SendData(string data, IPAddress clientIP)
        {
            lock (SEND_LOCK)
            {
                if (!string.IsNullOrEmpty(data))
                {
                    // A copy of the list is walked, so a connect or disconnect at the same moment
                    // does not invalidate this loop.
                    foreach (TcpClient tcpClient in ConnectedClients())
                    {
                        var tcpClientIP = ((IPEndPoint)tcpClient.Client.RemoteEndPoint).Address;
                        if (tcpClientIP.Equals(clientIP))
                        {
                            try
                            {
                                NetworkStream clientStream = tcpClient.GetStream();
                                // Characters outside ASCII are encoded as '?'.
                                ASCIIEncoding encoder = new ASCIIEncoding();
                                byte[] buffer = encoder.GetBytes(data);
                                clientStream.Write(buffer, 0, buffer.Length);
                                clientStream.Flush();

                                break;
                            }
                            catch (Exception ex)
                            {
                                ExceptionHandler.handleException(ex);
                                Console.WriteLine("TCP Server: failed to send data to " + tcpClientIP + ": " + ex.Message);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends to every connected client. A failed write is logged and the loop goes on to the
        /// next client.
        /// </summary>
        public void SendData(string data)
        {
            lock (SEND_LOCK)
            {
                if (!string.IsNullOrEmpty(data))
                {
                    foreach (TcpClient tcpClient in ConnectedClients())
                    {
                        // The address is read before the write: a client whose write failed, or
                        // that left meanwhile, may have none to give.
                        IPAddress tcpClientIP = null;
                        try
                        {
                            tcpClientIP = ((IPEndPoint)tcpClient.Client.RemoteEndPoint).Address;
                            NetworkStream clientStream = tcpClient.GetStream();
                            ASCIIEncoding encoder = new ASCIIEncoding();
                            byte[] buffer = encoder.GetBytes(data);
                            clientStream.Write(buffer, 0, buffer.Length);
                            clientStream.Flush();
                        }
                        catch (Exception ex)
                        {
                            ExceptionHandler.handleException(ex);
                            Console.WriteLine("TCP Server: failed to send data to " + tcpClientIP + ": " + ex.Message);
                        }
                    }
                }
                else
                {
                    // Reached when data is null or empty; nothing is sent.
                    ExceptionHandler.handleException("No client is connected to tcp server");
                }
            }
        }

        /// <summary>
        /// data must not be null, because its Length is read before anything else. Unlike the
        /// string overload, failures here are only written to the console.
        /// </summary>
        public void SendData(byte[] data, IPAddress clientIP)
        {
            lock (SEND_LOCK)
            {
                if (data.Length > 0)
                {
                    foreach (TcpClient tcpClient in ConnectedClients())
                    {
                        var tcpClientIP = ((IPEndPoint)tcpClient.Client.RemoteEndPoint).Address;
                        if (tcpClientIP.Equals(clientIP))
                        {
                            try
                            {
                                NetworkStream clientStream = tcpClient.GetStream();
                                clientStream.Write(data, 0, data.Length);
                                clientStream.Flush();

                                break;
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("TCP Server: failed to send data to " + tcpClientIP + ": " + ex.Message);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Uses ASCII, so characters outside it are sent as '?'.
        /// </summary>
        public void SendData(string message, TcpClient tcpClient)
        {
            SendData(message, tcpClient, System.Text.Encoding.ASCII);
        }

        public void SendData(string message, TcpClient tcpClient, Encoding encoding)
        {
            lock (SEND_LOCK)
            {
                if (!string.IsNullOrEmpty(message) && tcpClient != null)
                {
                    // Connected reflects the outcome of the socket's last operation, so a peer
                    // that has already gone may still pass this check and fail in the write.
                    if (!tcpClient.Connected)
                    {
                        Console.WriteLine("TCP Server: Cannot send information to client as the client is disconnected.");
                        return;
                    }
                    try
                    {
                        byte[] buffer = encoding.GetBytes(message);
                        NetworkStream clientStream = tcpClient.GetStream();
                        clientStream.Write(buffer, 0, buffer.Length);
                        clientStream.Flush();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(" TCP Server: failed to send data to : " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the same bytes to every connected client; data must not be null.
        /// </summary>
        public void SendData(byte[] data)
        {
            lock (SEND_LOCK)
            {
                if (data.Length > 0)
                {
                    foreach (TcpClient tcpClient in ConnectedClients())
                    {
                        IPAddress tcpClientIP = null;
                        try
                        {
                            tcpClientIP = ((IPEndPoint)tcpClient.Client.RemoteEndPoint).Address;
                            NetworkStream clientStream = tcpClient.GetStream();
                            clientStream.Write(data, 0, data.Length);
                            clientStream.Flush();
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(" TCP Server: failed to send data to " + tcpClientIP + ": " + ex.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true in every case, because SendData catches and logs each per-client failure.
        /// </summary>
        public bool SendDataSync(byte[] buffer)
        {
            SendData(buffer);
            return true;
        }

        /// <summary>
        /// Runs SendData on a pool thread and returns at once. The send still waits for SEND_LOCK,
        /// so its order relative to other sends is not fixed.
        /// </summary>
        public void SendDataAsync(byte[] buffer)
        {
            new Action<byte[]>(SendData).BeginInvoke(buffer, null, null);
        }

        public void SendDataAsync(string data)
        {
            new Action<string>(SendData).BeginInvoke(data, null, null);
        }

        public void SendDataSync(string data)
        {
            SendData(data);
        }
    }
}
