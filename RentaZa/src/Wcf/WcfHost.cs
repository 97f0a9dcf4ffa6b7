/*
 * Exposes the media player to outside processes through a net.tcp WCF service and carries calls in
 * both directions. WcfHostProvider is the service: Start opens a ServiceHost, moving to the next
 * port while the address is in use, and each operation forwards to the WcfHost singleton. WcfHost
 * keeps the static table of subscribed sessions and acts only on calls from a registered session
 * whose process id matches the message, driving the MPlayer with that id. Players call back
 * through the delegate that Start installs, and it pushes panel geometry and playback state to
 * matching clients.
 */
using RentaZa.Comman;
using RentaZa.Interface;
using RentaZa.PlayBack;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.ServiceModel;

namespace RentaZa.Wcf
{
    /// <summary>
    /// Keeps its own per-instance session table. It is separate from WcfHost's static table, so
    /// sessions added here are not seen by WcfHostProvider's forwarding or by
    /// ChangeMediaPlayerPanelSize.
    /// </summary>
    public class WcfHost1
    { 
        /// <summary>
        /// Maps a WCF session id to its WcfClient and holds at most one entry per session.
        /// </summary>
        public Dictionary<string, WcfClient> m_clients;
        private readonly object padlock = new object();

        public WcfHost1()
        {
            m_clients = new Dictionary<string, WcfClient>();
        }

        public bool AliveMessage_(ThirdPartyDataTransfer thirdPartyData)
        {
            IWCFClientCallBack callback = OperationContext.Current.GetCallbackChannel<IWCFClientCallBack>();
            // The session id comes from the current operation context, so this works only while a
            // service call is being handled.
            var sessionId = OperationContext.Current.SessionId;
            var valueExists = false;
            if (m_clients.ContainsKey(sessionId))
            {
                valueExists = true;
                WcfClient wcfClient = m_clients[sessionId];
                // Gives true only when the caller's session is registered with the same process id
                // that the message carries. For example, a session registered with 4120 gets true
                // for a message carrying 4120 and false for one carrying 5000.
                if (wcfClient.ProcessID == thirdPartyData.processID) { valueExists = true; } else valueExists = false;
            }
            return valueExists;
        }

        public ThirdPartyDataTransfer AliveMessage(ThirdPartyDataTransfer thirdPartyData)
        {
            IWCFClientCallBack callback = OperationContext.Current.GetCallbackChannel<IWCFClientCallBack>();
            var sessionId = OperationContext.Current.SessionId;
            ThirdPartyDataTransfer thirdPartyDataTransfer = new ThirdPartyDataTransfer();

            // A registered session gets back a new, empty transfer object, and an unknown session
            // gets null.
            if (m_clients.ContainsKey(sessionId))
            {
                return thirdPartyDataTransfer;
            }
            return null;
        }

        public bool Subscribe(ThirdPartyDataTransfer dataTransfer)
        {
        
            try
            {
                // use the callback functionalities
                IWCFClientCallBack callback = OperationContext.Current.GetCallbackChannel<IWCFClientCallBack>();
                var sessionId = OperationContext.Current.SessionId;


                // A second Subscribe from the same session keeps the first entry, including the
                // process id it was registered with, and still returns true.
                if (m_clients.ContainsKey(sessionId) == false)
                {
                    ExceptionHandler.handleException("LiveView Middleware Provider CallBack Subscribe");
                    m_clients.Add(sessionId, new WcfClient(sessionId, callback,dataTransfer.processID));
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.handleException(e);
                // Returns false only when something inside the try threw, for example while
                // reading the operation context.
                return false;
            }
            return true;
        
        }
        public void OnPlayBackTimeLine(ThirdPartyDataTransfer dataTransfer)
        {}
        public bool IsSessionAvailable(string sessionId)
        {
            return m_clients.ContainsKey(sessionId);
        }

        private object mLock = new object();
        /// <summary>
        /// Returns true even when the session was never registered. Only an exception gives false.
        /// </summary>
        public bool Unsubscribe()
        {
            lock(mLock)
            {
                try
                {
                    // use the callback functionalities
                    IWCFClientCallBack callback = OperationContext.Current.GetCallbackChannel<IWCFClientCallBack>();
                    var sessionId = OperationContext.Current.SessionId;
                    if (m_clients.ContainsKey(sessionId))
                    {
                        // The client is disposed, which cancels its token, before it is taken out
                        // of the table.
                        m_clients[sessionId].Dispose();
                        m_clients.Remove(sessionId);
                    }
                    return true;
                }
                catch (Exception e)
                {
                    ExceptionHandler.handleException(e);
                }
                return false;
            }
        }

        public void TriggerMessage(object message)
        {
            // The values are copied under the lock so the Enqueue calls run without holding mLock,
            // letting Unsubscribe go ahead during the fan-out.
            var clients = new List<WcfClient>();
            lock (mLock)
            {
                clients = m_clients.Values.ToList();
            }

            // Each client is handed the message in parallel, so the order of delivery across
            // clients is not fixed.
            clients.AsParallel().ForAll(x => x.Enqueue(message));
        }
    }

    /// <summary>
    /// The WCF service object for IWCFServer. Lifecycle calls (Start and Dispose) act on this
    /// instance's ServiceHost. Client calls are forwarded to WcfHost.Instance, which owns the
    /// shared session table, so all of them see the same registrations.
    /// </summary>
    public class WcfHostProvider : IWCFServer
    {
        #region Singleton

        private static readonly object padlock = new object(); 
        // Lock Exception Handling during Instance Creation
        // so that more than one thread don't entered in Instance creation area.

        private static WcfHostProvider m_instance;
        /// <summary>
        /// Set by Start and handed to MPlayer's static hook, so that players can reach
        /// ChangeMediaPlayerPanelSize.
        /// </summary>
        public Dlg_Change__ArchivePanel_Size dlg_change_Archivepanel_size;
        public static WcfHostProvider Instance
        {
            get
            {
                // The outer check avoids taking the lock once the instance exists. The inner check
                // stops two threads that both saw null from each creating an instance.
                if (m_instance == null)
                {
                    lock (padlock)
                    {
                        if (m_instance == null)
                        {
                            m_instance = new WcfHostProvider();
                        }
                    }
                }
                return m_instance;
            }
        }
        #endregion

        /// <summary>
        /// Null until Start opens a host on a positive port, and set back to null by a successful
        /// Dispose.
        /// </summary>
        private ServiceHost m_host = null;
        /// <summary>
        /// Serializes Start and Dispose, so a host is never being opened and closed at the same
        /// time.
        /// </summary>
        private object mLock = new object();

        private WcfHostProvider()
        {
        }

        /// <summary>
        /// Pushes a player event to every subscribed session registered with that player's process
        /// id. The menu action chooses the content type and payload that VideoPanelCallBack sends.
        /// </summary>
        private void ChangeMediaPlayerPanelSize(MPlayer mPlayer, Enum_AppliedMenu enum_AppliedMenu)
        {
            try
            {
                // WcfHost's static table is created only by WcfHost's constructor, so it stays
                // null until WcfHost.Instance is first read.
                if(WcfHost.m_clients!=null)
                {
                    // The entries are copied with ToList before looping, so the STOP_VIDEO case
                    // can remove entries from the dictionary without breaking the enumeration.
                    WcfHost.m_clients.ToList().ForEach(Client =>
                    {
                        // Only sessions registered with the same process id as this player get the
                        // event.
                        if (Client.Value.ProcessID == mPlayer._Process_ID)
                        {
                            switch (enum_AppliedMenu)
                            {
                                case Enum_AppliedMenu.PANEL_RESIZE:
                                    ThirdPartyDataTransfer thirdPartyDataTransfer = new ThirdPartyDataTransfer();
                                    thirdPartyDataTransfer.ContentType = enumContentType.RegularData;
                                    // Geometry is sent as "X Y Width Height" separated by spaces.
                                    // For example, a panel at (10,20) that is 640 by 480 is sent
                                    // as "10 20 640 480".
                                    string panelAttributes = mPlayer.viewPanel.Location.X.ToString() + " " + mPlayer.viewPanel.Location.Y.ToString() +" "+mPlayer.viewPanel.Width.ToString() +" "+mPlayer.viewPanel.Height.ToString();
                                    thirdPartyDataTransfer.Data = panelAttributes;
                                    Client.Value.Client.VideoPanelCallBack(thirdPartyDataTransfer);
                                    break;
                                case Enum_AppliedMenu.PlayBackTimeSeek:
                                    ThirdPartyDataTransfer thirdPartyDataTransfer1 = new ThirdPartyDataTransfer();
                                    thirdPartyDataTransfer1.ContentType = enumContentType.TimeLineCallBack;
                                    thirdPartyDataTransfer1.Data = "";
                                    // Seek, switch to playback and switch to live all carry the
                                    // player's m_OsdTime as the playback time. Pause, resume, slow
                                    // and fast carry no time.
                                    thirdPartyDataTransfer1.PlayBackTime = mPlayer.m_OsdTime;
                                    Client.Value.Client.VideoPanelCallBack(thirdPartyDataTransfer1);
                                    break;
                                case Enum_AppliedMenu.SwitchToPlayBack:
                                    ThirdPartyDataTransfer thirdPartyDataTransfer2 = new ThirdPartyDataTransfer();
                                    thirdPartyDataTransfer2.ContentType = enumContentType.SwitchToPlayBack;
                                    thirdPartyDataTransfer2.Data = "";
                                    thirdPartyDataTransfer2.PlayBackTime = mPlayer.m_OsdTime;
                                    Client.Value.Client.VideoPanelCallBack(thirdPartyDataTransfer2);
                                    break;
                                case Enum_AppliedMenu.SwitchToLive:
                                    ThirdPartyDataTransfer thirdPartyDataTransfer3 = new ThirdPartyDataTransfer();
                                    thirdPartyDataTransfer3.ContentType = enumContentType.SwitchToLive;
                                    thirdPartyDataTransfer3.Data = "";
                                    thirdPartyDataTransfer3.PlayBackTime = mPlayer.m_OsdTime;
                                    Client.Value.Client.VideoPanelCallBack(thirdPartyDataTransfer3);
                                    break;
                                case Enum_AppliedMenu.Pause:
                                    ThirdPartyDataTransfer thirdPartyDataTransfer4 = new ThirdPartyDataTransfer();
                                    thirdPartyDataTransfer4.ContentType = enumContentType.Pause;
                                    thirdPartyDataTransfer4.Data = "";
                                    Client.Value.Client.VideoPanelCallBack(thirdPartyDataTransfer4);
                                    break;
                                case Enum_AppliedMenu.Resume:
                                    ThirdPartyDataTransfer thirdPartyDataTransfer5 = new ThirdPartyDataTransfer();
                                    thirdPartyDataTransfer5.ContentType = enumContentType.Resume;
                                    thirdPartyDataTransfer5.Data = "";
                                    Client.Value.Client.VideoPanelCallBack(thirdPartyDataTransfer5);
                                    break;
                                case Enum_AppliedMenu.Slow_Forward:
                                    ThirdPartyDataTransfer thirdPartyDataTransfer6 = new ThirdPartyDataTransfer();
                                    thirdPartyDataTransfer6.ContentType = enumContentType.Slow;
                                    thirdPartyDataTransfer6.Data = "";
                                    Client.Value.Client.VideoPanelCallBack(thirdPartyDataTransfer6);
                                    break;
                                case Enum_AppliedMenu.Fast_Forward:
                                    ThirdPartyDataTransfer thirdPartyDataTransfer7 = new ThirdPartyDataTransfer();
                                    thirdPartyDataTransfer7.ContentType = enumContentType.Fast;
                                    thirdPartyDataTransfer7.Data = "";
                                    Client.Value.Client.VideoPanelCallBack(thirdPartyDataTransfer7);
                                    break;
                                case Enum_AppliedMenu.SNAPSHOT:
                                    ThirdPartyDataTransfer thirdPartyDataTransfer8 = new ThirdPartyDataTransfer();
                                    thirdPartyDataTransfer8.ContentType = enumContentType.Snapshot;
                                    // The snapshot case sends the player's m_snapshotPath as its
                                    // data.
                                    thirdPartyDataTransfer8.Data = mPlayer.m_snapshotPath;
                                    Client.Value.Client.VideoPanelCallBack(thirdPartyDataTransfer8);
                                    break;
                                case Enum_AppliedMenu.DO_PTZ:
                                    ThirdPartyDataTransfer thirdPartyDataTransfer9 = new ThirdPartyDataTransfer();
                                    thirdPartyDataTransfer9.ContentType = enumContentType.DO_PTZ;
                                    // The PTZ case sends the name of the player's enum_PTZ_Button
                                    // value as text.
                                    thirdPartyDataTransfer9.Data = mPlayer.enum_PTZ_Button.ToString();
                                    Client.Value.Client.VideoPanelCallBack(thirdPartyDataTransfer9);
                                    break;
                                // The session is told to stop first and is then taken out of the
                                // table, so it gets no further events from this player.
                                case Enum_AppliedMenu.STOP_VIDEO:
                                    try
                                    {
                                        ThirdPartyDataTransfer thirdPartyDataTransfer10 = new ThirdPartyDataTransfer();
                                        thirdPartyDataTransfer10.ContentType = enumContentType.Stop;
                                        thirdPartyDataTransfer10.Data = "";
                                        Client.Value.Client.VideoPanelCallBack(thirdPartyDataTransfer10);
                                        var session = "";
                                        // Finds the session registered with this player's process
                                        // id. If several match, the last one in the scan is kept.
                                        WcfHost.m_clients.ToList().ForEach(x => { if (x.Value.ProcessID == mPlayer._Process_ID) { session = x.Key; } });
                                        if (WcfHost.m_clients.ContainsKey(session))
                                        {
                                            // Dispose comes before Remove so the client's token is
                                            // cancelled while it is still reachable.
                                            WcfHost.m_clients[session].Dispose();
                                            WcfHost.m_clients.Remove(session);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // This inner catch logs a stop failure and lets the loop
                                        // go on to the remaining sessions.
                                        ExceptionHandler.handleException(ex);
                                    }
                                    break;

                            }

                        }
                    });
                }
            }
            catch (Exception e)
            {
                // A throw from any other case, such as a failed callback, ends the loop here, so
                // sessions later in the list get no event.
                ExceptionHandler.handleException(e);
            }
        }


        /// <summary>
        /// Raised with true once the host opens, and with false when Start is given a non-positive
        /// port or fails with an error other than a port in use. BeginInvoke runs the handlers
        /// asynchronously.
        /// </summary>
        public event EventHandler<bool> Started;

        /// <summary>
        /// The default of -1 opens nothing and only reports false.
        /// </summary>
        public void Start(int port = -1)
        {
            lock (mLock)
            {
                try
                {
                    if (port > 0)
                    {
                        m_host = new ServiceHost(typeof(WcfHostProvider),
                            new Uri[] { new Uri(string.Format("net.tcp://localhost:{0}", port)) });

                        m_host.AddServiceEndpoint(typeof(IWCFServer), new
                            System.ServiceModel.NetTcpBinding(), "IMediaPlayer");

                        // Open is where a port that is already taken fails with a socket error,
                        // which the catch below handles.
                        m_host.Open();


                        Started?.BeginInvoke(this, true, null, null);
                        // The delegate is handed to MPlayer only after the host has opened, so
                        // players can reach clients only through a listening host.
                        dlg_change_Archivepanel_size = new Dlg_Change__ArchivePanel_Size(ChangeMediaPlayerPanelSize);
                        MPlayer.Dlg_change_Archivepanel_size = dlg_change_Archivepanel_size;
                        // The port that actually opened is recorded, which after retries can be
                        // higher than the one first asked for.
                        ServerConnection.VideoPort = port;
                    }
                    else
                    {
                        Started?.BeginInvoke(this, false, null, null);
                    }
                    // Returning here skips the false report at the end of the method, so Started
                    // fires only once for this path.
                    return;


                }
                catch (Exception e)
                {
                    ExceptionHandler.handleException(string.Format("WcfHostProvider WCF hosting failed at port: {0} because {1}", port, e.Message));
                    // A port in use is told by the socket's error code, whatever the language of its
                    // message (.NET wraps the socket error, Mono throws it).
                    if(((e as SocketException) ?? (e.InnerException as SocketException))?.SocketErrorCode == SocketError.AddressAlreadyInUse)
                    {
                        // The failed host is aborted to release it before a new one is built on
                        // the next port.
                        m_host.Abort();
                        // Each in-use port moves up by one, for example 9000 to 9001 to 9002,
                        // until a port opens or a different error occurs. The recursive call runs
                        // on the same thread, so it can enter mLock again.
                        port++;
                        ExceptionHandler.handleException(string.Format("WcfHostProvider WCF hosting failed try   With new port: {0} because {1}", port, e.Message));
                        // The try on the next port reports Started itself.
                        this.Start(port);
                        return;
                    }
                    
                }
            }
            // Reached only when a failure was not about a port in use.
            Started?.BeginInvoke(this, false, null, null);
        }

        /// <summary>
        /// Closes the host under the same lock as Start. If Close throws, the error is logged and
        /// m_host is left set.
        /// </summary>
        public void Dispose()
        {

            lock (mLock)
            {
                try
                {
                    if (m_host != null)
                        m_host.Close();


                    m_host = null;
                }
                catch (Exception e)
                {
                    ExceptionHandler.handleException(e);
                }
            }

        }

        /// <summary>
        /// Subscribe and Unsubscribe act on WcfHost's static table, which is the same table that
        /// ChangeMediaPlayerPanelSize reads.
        /// </summary>
        public bool Subscribe(ThirdPartyDataTransfer dataTransfer)
        {
            return WcfHost.Instance.Subscribe(dataTransfer);
        }
        public bool Unsubscribe()
        {
            return WcfHost.Instance.Unsubscribe();
        }

        public ThirdPartyDataTransfer AliveMessage(ThirdPartyDataTransfer dataTransfer)
        {
            return WcfHost.Instance.AliveMessage(dataTransfer);
        }
        /// <summary>
        /// Answers true to every call without looking at the session table.
        /// </summary>
        public bool OnConnection(ThirdPartyDataTransfer dataTransfer)
        {
           
           return true;
        }
        public void OnPlayBackTimeLine(ThirdPartyDataTransfer dataTransfer)
        {
            WcfHost.Instance.OnPlayBackTimeLine(dataTransfer);
        }
        public void OnPlayerDragDrop(ThirdPartyDataTransfer dataTransfer)
        {
            // On Player Drag Drop Video and  Video Player on video Panel   Transfer  Archive Player 
            ExceptionHandler.handleException("Received Drop Call From Video Player Side");
            WcfHost.Instance.OnPlayerDragDrop(dataTransfer);
        }
        public void OnSelectedPanel(ThirdPartyDataTransfer dataTransfer)
        {
            WcfHost.Instance.OnSelectedPanel(dataTransfer);
        }
        public void OnDoubleClickPanel(ThirdPartyDataTransfer dataTransfer)
        {
            WcfHost.Instance.OnDoubleClickPanel(dataTransfer);
        }

        public void OnExportDataCallBack(ExportVideoData ExportdataTransfer)
        {
        }

        public void OnChannelDiscoveryCallBack(DiscoveredRecorderChannel discoveredChannel)
        {
        }

        public void OnMouseHover(ThirdPartyDataTransfer dataTransfer)
        {
            WcfHost.Instance.OnMouseHover(dataTransfer);
        }

        public void OnMouseLeave(ThirdPartyDataTransfer dataTransfer)
        {
            WcfHost.Instance.OnMouseLeave(dataTransfer);
        }
    }




    /// <summary>
    /// Singleton that holds the static table of subscribed sessions. Each incoming player command
    /// is checked against this table before it reaches an MPlayer. Most handlers take mLock, look
    /// up the caller's session, require the registered process id to match the one in the message,
    /// and then act on the MPlayer found for that id.
    /// </summary>
    public class WcfHost
    {
        #region Singleton

        private static readonly object padlock = new object();
        // Lock Exception Handling during Instance Creation
        // so that more than one thread don't entered in Instance creation area.

        private static WcfHost m_instance;
        /// <summary>
        /// Static, and created by the private constructor. Code that reads it directly before
        /// Instance has been read sees null.
        /// </summary>
        public static Dictionary<string, WcfClient> m_clients;

        public static WcfHost Instance
        {
            get
            {
                if (m_instance == null)
                {
                    lock (padlock)
                    {
                        if (m_instance == null)
                        {
                            m_instance = new WcfHost();
                        }
                    }
                }
                return m_instance;
            }
        }
        #endregion

        private object mLock = new object();
        /// <summary>
        /// The constructor runs once, inside the locked block of Instance, so the table is created
        /// only once.
        /// </summary>
        private WcfHost()
        {
            m_clients = new Dictionary<string, WcfClient>();
        }
        public bool AliveMessage_(ThirdPartyDataTransfer thirdPartyData)
        {
            IWCFClientCallBack callback = OperationContext.Current.GetCallbackChannel<IWCFClientCallBack>();
            var sessionId = OperationContext.Current.SessionId;
            var valueExists = false;
            if (m_clients.ContainsKey(sessionId))
            {
                valueExists = true;
                WcfClient wcfClient = m_clients[sessionId];
                if (wcfClient.ProcessID == thirdPartyData.processID) { valueExists = true; } else valueExists = false;
            }
            return valueExists;
        }

        /// <summary>
        /// Returns the current panel geometry for a registered session, or null when the session is
        /// not registered or no player has the given process id.
        /// </summary>
        public ThirdPartyDataTransfer AliveMessage(ThirdPartyDataTransfer thirdPartyData)
        {
            IWCFClientCallBack callback = OperationContext.Current.GetCallbackChannel<IWCFClientCallBack>();
            var sessionId = OperationContext.Current.SessionId;
            ThirdPartyDataTransfer thirdPartyDataTransfer = new ThirdPartyDataTransfer();

            if (m_clients.ContainsKey(sessionId))
            {
                // The player is looked up by the process id in the message. Unlike the event
                // handlers, this is not compared with the id the session registered with.
                MPlayer mPlayer = MPlayer.GetPlayerbyProcessId(thirdPartyData.processID);
                if (mPlayer!=null)
                {
                    thirdPartyDataTransfer.ContentType = enumContentType.RegularData;
                    // Geometry uses the same "X Y Width Height" text that
                    // ChangeMediaPlayerPanelSize sends. For example, a panel at (0,0) that is 800
                    // by 600 gives "0 0 800 600".
                    string panelAttributes = mPlayer.viewPanel.Location.X.ToString() + " " + mPlayer.viewPanel.Location.Y.ToString() + " " + mPlayer.viewPanel.Width.ToString() + " " + mPlayer.viewPanel.Height.ToString();
                    thirdPartyDataTransfer.Data = panelAttributes;
                    return thirdPartyDataTransfer;

                }else
                    return null;
                
            }
            else
                return null;

    
        }

        public bool Subscribe(ThirdPartyDataTransfer dataTransfer)
        {
        
            try
            {
                // use the callback functionalities
                IWCFClientCallBack callback = OperationContext.Current.GetCallbackChannel<IWCFClientCallBack>();
                var sessionId = OperationContext.Current.SessionId;


                // A repeated Subscribe from the same session keeps the entry and process id from
                // the first call.
                if (m_clients.ContainsKey(sessionId) == false)
                {
                    ExceptionHandler.handleException("LiveView Middleware Provider CallBack Subscribe");
                    m_clients.Add(sessionId, new WcfClient(sessionId, callback,dataTransfer.processID));
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.handleException(e);
                return false;
            }
            return true;
        
        }
        /// <summary>
        /// Moves the matching player's timeline to the playback time the client sent.
        /// </summary>
        public void OnPlayBackTimeLine(ThirdPartyDataTransfer dataTransfer) 
        {

            lock (mLock)
            {
                try
                {
                    IWCFClientCallBack callback = OperationContext.Current.GetCallbackChannel<IWCFClientCallBack>();

                    var sessionId = OperationContext.Current.SessionId;
                    if (m_clients.ContainsKey(sessionId)==true)
                    {
                        WcfClient wcfClient = m_clients[sessionId];
                        // This process id check means a session can drive only the player it
                        // registered for. A mismatched or unknown caller is ignored without an
                        // error.
                        if (wcfClient.ProcessID == dataTransfer.processID)
                        {


                            MPlayer mPlayer = MPlayer.GetPlayerbyProcessId(dataTransfer.processID);
                            if (mPlayer != null)
                            {
                                mPlayer.SetNVRTimeLine(dataTransfer.PlayBackTime);


                            }

                        }

                    }




                }
                catch (Exception e)
                {
                    ExceptionHandler.handleException(e);
                }
            }

        }
        /// <summary>
        /// Selects the matching player's panel, passing false to Select_Player_Panel.
        /// </summary>
        public void OnSelectedPanel(ThirdPartyDataTransfer dataTransfer)
        {

            lock (mLock)
            {
                try
                {
                    IWCFClientCallBack callback = OperationContext.Current.GetCallbackChannel<IWCFClientCallBack>();

                    var sessionId = OperationContext.Current.SessionId;
                    if (m_clients.ContainsKey(sessionId) == true)
                    {
                        WcfClient wcfClient = m_clients[sessionId];
                        if (wcfClient.ProcessID == dataTransfer.processID)
                        {


                            MPlayer mPlayer = MPlayer.GetPlayerbyProcessId(dataTransfer.processID);
                            if (mPlayer != null)
                            {
                                mPlayer.Select_Player_Panel(false);


                            }

                        }

                    }




                }
                catch (Exception e)
                {
                    ExceptionHandler.handleException(e);
                }
            }

        }
        /// <summary>
        /// Forwards a drop from the client to the matching player's drag-drop handler.
        /// </summary>
        public void OnPlayerDragDrop(ThirdPartyDataTransfer dataTransfer)
        {

            lock (mLock)
            {
                try
                {
                    IWCFClientCallBack callback = OperationContext.Current.GetCallbackChannel<IWCFClientCallBack>();

                    var sessionId = OperationContext.Current.SessionId;
                    if (m_clients.ContainsKey(sessionId) == true)
                    {
                        WcfClient wcfClient = m_clients[sessionId];
                        if (wcfClient.ProcessID == dataTransfer.processID)
                        {

                            ExceptionHandler.handleException(" After Received Drop Call Find Archive Player");
                            MPlayer mPlayer = MPlayer.GetPlayerbyProcessId(dataTransfer.processID);
                            if (mPlayer != null)
                            {
                                // The message's Data is passed as the sender, with null event
                                // args.
                                mPlayer.viewPanel_DragDrop(dataTransfer.Data, null);
                            }

                        }

                    }




                }
                catch (Exception e)
                {
                    ExceptionHandler.handleException(e);
                }
            }

        }
        /// <summary>
        /// Unlike the other handlers, this one runs without taking mLock.
        /// </summary>
        public void OnDoubleClickPanel(ThirdPartyDataTransfer dataTransfer)
        {

               try
                {
                    IWCFClientCallBack callback = OperationContext.Current.GetCallbackChannel<IWCFClientCallBack>();

                    var sessionId = OperationContext.Current.SessionId;
                    if (m_clients.ContainsKey(sessionId) == true)
                    {
                        WcfClient wcfClient = m_clients[sessionId];
                        if (wcfClient.ProcessID == dataTransfer.processID)
                        {



                        ExceptionHandler.handleException(" After Received Drop Call Find Archive Player");
                        MPlayer mPlayer = MPlayer.GetPlayerbyProcessId(dataTransfer.processID);
                            if (mPlayer != null)
                            {
                                // After switching to full screen, the new panel geometry is sent
                                // back only to the session that made the call, through its own
                                // callback channel.
                                mPlayer.FullScreen();
                                ThirdPartyDataTransfer thirdPartyDataTransfer = new ThirdPartyDataTransfer();
                                thirdPartyDataTransfer.ContentType = enumContentType.RegularData;
                                string panelAttributes = mPlayer.viewPanel.Location.X.ToString() + " " + mPlayer.viewPanel.Location.Y.ToString() + " " + mPlayer.viewPanel.Width.ToString() + " " + mPlayer.viewPanel.Height.ToString();
                                thirdPartyDataTransfer.Data = panelAttributes;
                                wcfClient.Client.VideoPanelCallBack(thirdPartyDataTransfer);



                        }

                        }

                    }




                }
                catch (Exception e)
                {
                    ExceptionHandler.handleException(e);
                }
            

        }

        /// <summary>
        /// Reports whether a session id is in the static table.
        /// </summary>
        public bool IsSessionAvailable(string sessionId)
        {
            return m_clients.ContainsKey(sessionId);
        }

        
        /// <summary>
        /// Returns true even when the caller's session was never registered. Only an exception
        /// gives false.
        /// </summary>
        public bool Unsubscribe()
        {
            lock(mLock)
            {
                try
                {
                    // use the callback functionalities
                    IWCFClientCallBack callback = OperationContext.Current.GetCallbackChannel<IWCFClientCallBack>();
                    var sessionId = OperationContext.Current.SessionId;
                    if (m_clients.ContainsKey(sessionId))
                    {
                        // The client is disposed, which cancels its token, before its entry is
                        // removed.
                        m_clients[sessionId].Dispose();
                        m_clients.Remove(sessionId);
                    }
                    return true;
                }
                catch (Exception e)
                {
                    ExceptionHandler.handleException(e);
                }
                return false;
            }
        }

        /// <summary>
        /// The clients are copied under mLock, and each is then handed the message in parallel
        /// outside the lock.
        /// </summary>
        public void TriggerMessage(object message)
        {
            var clients = new List<WcfClient>();
            lock (mLock)
            {
                clients = m_clients.Values.ToList();
            }

            clients.AsParallel().ForAll(x => x.Enqueue(message));
        }

        /// <summary>
        /// Called by WcfHostProvider. Passes a mouse-leave event to the matching player after the
        /// same session and process id checks as the other handlers.
        /// </summary>
        internal void OnMouseLeave(ThirdPartyDataTransfer dataTransfer)
        {
            lock (mLock)
            {
                try
                {
                    IWCFClientCallBack callback = OperationContext.Current.GetCallbackChannel<IWCFClientCallBack>();

                    var sessionId = OperationContext.Current.SessionId;
                    if (m_clients.ContainsKey(sessionId) == true)
                    {
                        WcfClient wcfClient = m_clients[sessionId];
                        if (wcfClient.ProcessID == dataTransfer.processID)
                        {


                            MPlayer mPlayer = MPlayer.GetPlayerbyProcessId(dataTransfer.processID);
                            if (mPlayer != null)
                            {
                                mPlayer.OnMouseLeave();
                            }

                        }

                    }




                }
                catch (Exception e)
                {
                    ExceptionHandler.handleException(e);
                }
            }
        }

        /// <summary>
        /// Called by WcfHostProvider. Passes a mouse-hover event to the matching player after the
        /// same session and process id checks as the other handlers.
        /// </summary>
        internal void OnMouseHover(ThirdPartyDataTransfer dataTransfer)
        {
            lock (mLock)
            {
                try
                {
                    IWCFClientCallBack callback = OperationContext.Current.GetCallbackChannel<IWCFClientCallBack>();

                    var sessionId = OperationContext.Current.SessionId;
                    if (m_clients.ContainsKey(sessionId) == true)
                    {
                        WcfClient wcfClient = m_clients[sessionId];
                        if (wcfClient.ProcessID == dataTransfer.processID)
                        {


                            MPlayer mPlayer = MPlayer.GetPlayerbyProcessId(dataTransfer.processID);
                            if (mPlayer != null)
                            {
                                mPlayer.OnMouseHover();
                            }

                        }

                    }




                }
                catch (Exception e)
                {
                    ExceptionHandler.handleException(e);
                }
            }
        }
    }
}
