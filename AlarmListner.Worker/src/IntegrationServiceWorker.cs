/*
 * Runs the alarm integration service. Start launches Initialize in the background, which loads
 * devices, builds one NvrProvider per top-level recorder in Ctrl_PlayBack.dic_CameraIds, then
 * blocks on a shared event until Stop sets it, after which the process exits. Each provider
 * reports connection changes to OnRecorderConnectionStatusChanged, which stores the recorder's
 * connected flag, and raises alarms into OnEventReceived. Each alarm is recorded by SetEvents as
 * an incident, updating channel or recorder status for connect and recording events, and is then
 * sent as JSON to a local TCP listener. mLock keeps SetEvents on other threads from running while
 * ConnectToRecorders builds providers.
 */
using AlarmListner.Worker.Nvr;
using RentaZa;
using RentaZa.Comman;
using RentaZa.DataBase;
using RentaZa.ExternalRecorder;
using RentaZa.PlayBack;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace AlarmListner.Worker
{
    /// <summary>
    /// Reached through Instance, which the static constructor creates once.
    /// </summary>
    public class IntegrationServiceWorker
    {
        protected object Dictionary_LOCK = new object();
        /// <summary>
        /// Live providers keyed by recorder ID; AddRecorder skips an ID already present, so each
        /// recorder gets at most one provider per connect pass.
        /// </summary>
        private ConcurrentDictionary<int, NvrProvider> m_dicRecorderProviders = new ConcurrentDictionary<int, NvrProvider>();

        private static readonly IntegrationServiceWorker m_instance;
        static IntegrationServiceWorker()
        {
            m_instance = new IntegrationServiceWorker();
        }

        public static IntegrationServiceWorker Instance { get { return m_instance; } }

        /// <summary>
        /// Shared by ConnectToRecorders and SetEvents, so alarm handling waits while another thread
        /// is building and connecting providers.
        /// </summary>
        private object mLock = new object();

        public System.Data.ConnectionState ConnectionState { get; set; }

        /// <summary>
        /// Static and created by the constructor; Start resets it, Stop sets it, and Initialize
        /// waits on it to decide when the process exits.
        /// </summary>
        private static ManualResetEvent m_workerEvent;

        /// <summary>
        /// Makes a second ConnectToRecorders call return at once instead of running another connect
        /// pass.
        /// </summary>
        private bool isInsideConnectingRecorder = false;

        public IntegrationServiceWorker()
        {

            m_workerEvent = new ManualResetEvent(false);
        }

        /// <summary>
        /// Returns at once: the connect work and the long wait run on a thread-pool task, so the
        /// caller is not blocked until Stop.
        /// </summary>
        public void Start()
        {
            try
            {
                ExceptionHandler.handleException("Service  IntegrationServiceWorker BriraFen.AlarmListner Integration Service Starting...");
                m_workerEvent.Reset();
                _ = Task.Run(Initialize);
            }
            catch (Exception)
            {
                ExceptionHandler.handleException("IntegrationServiceWorker IntegrationServiceWorker Start Error:");
            }
        }

        private void Initialize()
        {
            try
            {
                ExceptionHandler.handleException("IntegrationServiceWorker about to connect to Recorder NVR IP interface...");
                // Runs before ConnectToRecorders reads Ctrl_PlayBack.dic_CameraIds.
                DataBase.GetDevices(new UserDetails() { username = "admin", password = "<password>", userType = UserType.Admin, UserId = 1 });
                ExceptionHandler.handleException("IntegrationServiceWorker Waiting for stop request");
                ConnectToRecorders();
                // Start reset the event, so a Stop that fired while connecting ends the wait.
                m_workerEvent.WaitOne();
                ExceptionHandler.handleException("IntegrationServiceWorker Worker has stopped");
                // Stop releasing the wait ends the whole process here, after the recorders were
                // disconnected by Stop.
                Environment.Exit(0);
            }
            catch (Exception)
            {
                ExceptionHandler.handleException("IntegrationServiceWorker Initialize Error:");
            }
        }

        public void Stop()
        {
            try
            {
                ExceptionHandler.handleException("IntegrationServiceWorker Stop.");
                DisconnectRecorders();
            }
            catch (Exception)
            {
                ExceptionHandler.handleException("IntegrationServiceWorker Stop Error:");
            }
            // Outside the try, so the waiting Initialize is released even when disconnecting
            // throws.
            m_workerEvent.Set();
        }

        private void DisconnectRecorders()
        {
            try
            {
                // Each provider gets its own try, so one failing Dispose or Cleanup does not keep
                // the others from being shut down.
                foreach (var recorderProvider in m_dicRecorderProviders.Values)
                {
                    try
                    {
                        // Unsubscribing before Dispose keeps the false connection event that
                        // Dispose can raise from reaching OnRecorderConnectionStatusChanged, so
                        // stopping writes no disconnected status to the database.
                        recorderProvider.OnConnectionStateChanged -= OnRecorderConnectionStatusChanged;
                        recorderProvider.Dispose();
                        recorderProvider.AlarmHandler.Cleanup();
                    }
                    catch (Exception)
                    {
                        ExceptionHandler.handleException("IntegrationServiceWorker DisconnectRecorders Error ");

                    }
                }

                m_dicRecorderProviders.Clear();
            }
            catch (Exception)
            {
                ExceptionHandler.handleException("IntegrationServiceWorker DisconnectRecorders Error ");

            }
        }

        public void ConnectToRecorders()
        {
            try
            {
                lock (mLock)
                { 
                    if (isInsideConnectingRecorder)
                    {
                        return;
                    }

                    isInsideConnectingRecorder = true;

                    m_dicRecorderProviders.Clear();



                    // Only entries with ParentId 0 are treated as recorders; the rest are channels
                    // under them. An entry that is not a RentaZa.Nvr becomes null through the
                    // cast, and AddRecorder ignores it.
                    foreach (var recorder in Ctrl_PlayBack.dic_CameraIds.Values)
                    {
                        if(recorder.ParentId == 0)
                        {
                            try
                            {
                                // AddRecorder logs and rethrows, so a failing recorder is logged
                                // here with its ID and the loop goes on to the next one.
                                AddRecorder(recorder as RentaZa.Nvr);
                            }
                            catch (Exception E)
                            {
                                ExceptionHandler.handleException(string.Format("IntegrationServiceWorker Failed to connect to Recorder NVR IP : {0} because {1}", recorder.ID, E.Message));
                            }
                        }
                    }
                }
                    

            }
            catch (Exception)
            {
                ExceptionHandler.handleException(string.Format("IntegrationServiceWorker Failed to connect to Recorder NVRs"));
            }
            finally
            {
                isInsideConnectingRecorder = false;
            }
        }

        /// <summary>
        /// Subscribes to the provider's events before calling Connect, so connection changes and
        /// alarms raised during the first connect already reach this worker. The provider is built
        /// with a 3000 ms interval, so its timer checks the link every three seconds.
        /// </summary>
        private void AddRecorder(RentaZa.Nvr device)
        {
            try
            {
                if (device == null)
                    return;

                if (!m_dicRecorderProviders.ContainsKey(device.ID))
                {

                    ExceptionHandler.handleException(string.Format("IntegrationServiceWorker Requesting to connect to Recorder IP :" + device.IPAddress));
                    var nvrProvider = new NvrProvider(device, 3000);
                    // Added before connecting, so the recorder is known even if the first connect
                    // attempt fails and the provider's timer retries later.
                    m_dicRecorderProviders.TryAdd(device.ID, nvrProvider);
                    nvrProvider.OnConnectionStateChanged += OnRecorderConnectionStatusChanged;
                    nvrProvider.AlarmHandler.OnAlarmOccurred += OnEventReceived;
                    nvrProvider.Connect(3000);


                }

            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(string.Format("IntegrationServiceWorker error Requesting to connect to Recorder IP :" + device.IPAddress + " " + ex.Message));
                throw;
            }
        }

        /// <summary>
        /// Writes one incident for each alarm whose recorder ID is in dic_CameraIds. Connected and
        /// Disconnected events also set the connection status to 1 or 0, and Recording_Started and
        /// Recording_Stopped events set the recording status to 1 or 0.
        /// </summary>
        private void SetEvents(RecorderAlarmEventArgs eventInfo)
        {
            try
            {
                lock (mLock)
                {
                    if (eventInfo == null)
                        return;

                    if (Ctrl_PlayBack.dic_CameraIds.ContainsKey(eventInfo.RecorderId))
                    {
                        // The same object that ConnectToRecorders handed to a provider, so the
                        // IsConnected and Recording_Status values set below are seen by
                        // OnRecorderConnectionStatusChanged too.
                        var nvr = Ctrl_PlayBack.dic_CameraIds[eventInfo.RecorderId] as RentaZa.Nvr;

                        if (eventInfo.ChannelNo > -1)
                        {
                            var camera = DataBase.GetChannelDetailsByNvrIdAndChannelNo(eventInfo.RecorderId, eventInfo.ChannelNo);


                            if (camera != null)
                            {
                                EventInfo incident = new EventInfo()
                                {
                                    Device_ID = camera.ID,
                                    Device_Name = camera.Name.ToString(),
                                    EventId = eventInfo.EventType,
                                    Incident_Category = ((Enum_EventType)eventInfo.EventType).ToString(),
                                    Message = eventInfo.AdditionalInfo,
                                    Device_Type = camera.DeviceType,
                                    Time = DateTime.Now,
                                    Event_Time = DateTime.Now,
                                    serverid = camera.ParentId,
                                    OWNER = eventInfo.ChannelNo.ToString()
                                };

                                if (eventInfo.EventType == (int)Enum_EventType.Connected || eventInfo.EventType == (int)Enum_EventType.Disconnected)
                                {
                                    if (eventInfo.EventType == (int)Enum_EventType.Connected)
                                        camera.IsConnected = 1;
                                    else
                                        camera.IsConnected = 0;

                                    ExceptionHandler.handleException(string.Format(" Send Events Channel Status :" + camera.IPAddress + " Channel NO : " + incident.OWNER + " Status : " + camera.IsConnected.ToString()));
                                    // The status updates log their own failures, so those do
                                    // not reach this catch.
                                    DataBase.UpdateDeviceConnectionStatus(camera.ID, camera.IsConnected);
                                }
                                else if ((eventInfo.EventType == (int)Enum_EventType.Recording_Started || eventInfo.EventType == (int)Enum_EventType.Recording_Stopped))
                                {
                                    if (eventInfo.EventType == (int)Enum_EventType.Recording_Started)
                                        camera.Recording_Status = 1;
                                    else
                                        camera.Recording_Status = 0;

                                    ExceptionHandler.handleException(string.Format(" Send Events Channel Rec Status:" + camera.IPAddress + " Channel NO : " + incident.OWNER + " Status : " + camera.Recording_Status.ToString()));
                                    DataBase.UpdateDeviceRecStatus(camera.ID, camera.Recording_Status);
                                }
                                // Runs for every event type, not just connect and recording
                                // events; its result is discarded.
                                _ = DataBase.InsertIncidentEvent(incident);

                            }
                        }
                        else
                        {
                            EventInfo incident = new EventInfo()
                            {
                                Device_ID = nvr.ID,
                                Device_Name = nvr.Name.ToString(),
                                EventId = eventInfo.EventType,
                                Incident_Category = ((Enum_EventType)eventInfo.EventType).ToString(),
                                Message = eventInfo.AdditionalInfo,
                                Device_Type = nvr.DeviceType,
                                Time = DateTime.Now,
                                Event_Time = DateTime.Now,
                                serverid = nvr.ParentId,
                                OWNER = eventInfo.ChannelNo.ToString()
                            };


                            if (eventInfo.EventType == (int)Enum_EventType.Connected || eventInfo.EventType == (int)Enum_EventType.Disconnected)
                            {

                                if (eventInfo.EventType == (int)Enum_EventType.Connected)
                                    nvr.IsConnected = 1;
                                else
                                    nvr.IsConnected = 0;

                                ExceptionHandler.handleException(string.Format(" Send Events Nvr Rec Status:" + nvr.IPAddress + " Channel NO : " + incident.OWNER + " Status : " + nvr.IsConnected.ToString()));
                                DataBase.UpdateDeviceConnectionStatus(nvr.ID, nvr.IsConnected);
                            }
                            else if ((eventInfo.EventType == (int)Enum_EventType.Recording_Started || eventInfo.EventType == (int)Enum_EventType.Recording_Stopped))
                            {
                                if (eventInfo.EventType == (int)Enum_EventType.Recording_Started)
                                    nvr.Recording_Status = 1;
                                else
                                    nvr.Recording_Status = 0;

                                ExceptionHandler.handleException(string.Format(" Send Events Nvr Rec Status:" + nvr.IPAddress + " Channel NO : " + incident.OWNER + " Status : " + nvr.Recording_Status.ToString()));
                                DataBase.UpdateDeviceRecStatus(nvr.ID, nvr.Recording_Status);
                            }
                            _ = DataBase.InsertIncidentEvent(incident);
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }


        /// <summary>
        /// Stores the event first, then forwards it. SetEvents catches its own errors, so the JSON
        /// is sent even when storing fails. A failed send, such as nothing listening on the port,
        /// is logged here and does not undo the stored incident.
        /// </summary>
        private void OnEventReceived(object sender, RecorderAlarmEventArgs e)
        {
            try
            {
                SetEvents(e);

                string jsonstring = JsonConvert.SerializeObject(e);

                if (jsonstring != null)
                {
                    SendToTcpServer("127.0.0.1", 5555, jsonstring);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex.ToString());
            }


        }

        /// <summary>
        /// Opens a new connection for each message and writes the UTF-8 bytes with no length prefix
        /// or delimiter; disposing the client closes the connection, which marks where the message
        /// ends.
        /// </summary>
        public void SendToTcpServer(string ip, int port, string message)
        {
            using (var client = new TcpClient())
            {
                client.Connect(ip, port);
                var stream = client.GetStream();

                var data = Encoding.UTF8.GetBytes(message);
                stream.Write(data, 0, data.Length);
                stream.Flush();
            }
        }

        private void RemoveRecorder(NvrProvider nvrProvider)
        {
            var recorder = nvrProvider.Recorder;

            try
            {

                ExceptionHandler.handleException(string.Format("IntegrationServiceWorker Requesting to disconnect to Recorder IP :" + recorder.IPAddress));

                nvrProvider.OnConnectionStateChanged -= OnRecorderConnectionStatusChanged;
                // The out argument replaces nvrProvider with the instance taken from the
                // dictionary, so the instance disposed next is the one that was registered under
                // that ID.
                m_dicRecorderProviders.TryRemove(recorder.ID, out nvrProvider);
                nvrProvider.Dispose();
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(string.Format("IntegrationServiceWorker error while removing to connect to Recorder IP :" + recorder.IPAddress + " " + ex.Message));
            }
        }
        /// <summary>
        /// Only logs a banner-framed connected or connection-lost message for the recorder; any
        /// failure while building it is logged with the device ID.
        /// </summary>
        private void UpdateConnectionStatus(Devices device, bool connectionStatus)
        {
            try
            {
                var recorder = device as RentaZa.Nvr;
                StringBuilder strConnMessage = new StringBuilder();
                var status = connectionStatus ? "connected" : "disconnected";
                strConnMessage.Append(Environment.NewLine + "**************************************************************************");
                if (connectionStatus)
                    strConnMessage.Append(Environment.NewLine + $"Service connected successfully at Recorder IP: " + recorder.IPAddress);
                else
                    strConnMessage.Append(Environment.NewLine + string.Format("IntegrationServiceWorker: Recorder NVR connection lost at ID: {0} !!!", (recorder.IPAddress)));
                strConnMessage.Append(Environment.NewLine + "**************************************************************************");


                ExceptionHandler.handleException(strConnMessage.ToString());

            }
            catch (Exception)
            {
                ExceptionHandler.handleException(string.Format("IntegrationServiceWorker UpdateConnectionStatus Recorder NVR IP: {0} Error:", device.ID));
            }
        }

        /// <summary>
        /// The provider raises this with its recorder as sender. The flag is stored as 1 or 0 and
        /// written to the database and logged only when it differs: a recorder with IsConnected 1
        /// that reports true causes no write.
        /// </summary>
        private void OnRecorderConnectionStatusChanged(object sender, bool e)
        {
            var recorder = sender as RentaZa.Nvr;
            if (recorder != null)
            {
                if (recorder.IsConnected != Convert.ToInt32(e))
                {
                    recorder.IsConnected = Convert.ToInt32(e);

                    DataBase.UpdateDeviceConnectionStatus(recorder.ID, recorder.IsConnected);
                    UpdateConnectionStatus(recorder, e);
                }
            }
        }
        private void TriggerAlarmType(RecorderAlarmEventArgs alarm)
        {
        }
    }
}
