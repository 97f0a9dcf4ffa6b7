/*
 * Keeps one recorder's alarm connection alive. NvrProvider wraps the alarm handler chosen for the
 * recorder's device type, connects and registers for alerts, and reports each change of connection
 * state to OnConnectionStateChanged subscribers with the recorder as sender. A System.Timers.Timer
 * ticking every reconnect interval checks the handler's status, marks the provider disconnected
 * when the handler reports the link lost, and calls Connect again once the state is Disconnected.
 * m_syncObj serialises Connect, the timer callback and the timer changes in Disconnect and
 * Dispose, and Dispose ends the cycle by stopping and dropping the timer.
 */
using RentaZa;

using RentaZa.Comman;

using RentaZa.DataBase;
using RentaZa.ExternalRecorder;

using System;
using System.Timers;

namespace AlarmListner.Worker.Nvr
{
    /// <summary>
    /// Connecting is the start state and the state during each connect attempt;
    /// DispatchConnectionEvent moves it to Connected or Disconnected.
    /// </summary>
    public enum ConnectionState
    {
        Connected,
        Connecting,
        Disconnected
    }

    public class NvrProvider
    {
        private int m_reconnectInterval;
        private int m_statusFetchInterval;
        public int m_timeOut = 0;
        public bool m_previouslyDisconnected = false;

        /// <summary>
        /// Disabled at the start of each tick and re-enabled at its end or by Connect, so ticks do
        /// not overlap even though the timer repeats.
        /// </summary>
        private Timer m_testCommTimer;

        private object m_syncObj = new object();
        /// <summary>
        /// Checked before taking the lock, so a Connect that finds a connect already in progress
        /// returns instead of waiting.
        /// </summary>
        private bool m_insideConnect = false;
        private bool m_isFetchingStatus = false;

        public event EventHandler<bool> OnConnectionStateChanged;

        public readonly IRecorderAlarmHandler AlarmHandler;

        public readonly RentaZa.Nvr Recorder;

        public ConnectionState ConnectionState { get; private set; }

        /// <summary>
        /// The timer starts here, before any Connect call, so the first check comes one interval
        /// after construction even if Connect is never called.
        /// </summary>
        public NvrProvider(RentaZa.Nvr recorder, int reconnectInterval)
        {

            ExceptionHandler.handleException(">> NvrProvider C'TOR  for NVr Ip " +  recorder.IPAddress);
            Recorder = recorder;

            AlarmHandler = Factory_Devices.Get_IRecorderAlarmHandler_Object(recorder.DeviceType);
            // Connection changes reported by the alarm handler go straight to this provider's
            // subscribers, as this provider's own reports do: with the recorder as sender.
            AlarmHandler.OnConnectionStateChanged += (sender, isConnected) => OnConnectionStateChanged?.Invoke(Recorder, isConnected);
            ConnectionState = ConnectionState.Connecting;


            m_reconnectInterval = reconnectInterval;
            // Four intervals; with the 3000 ms the worker passes, this is 12000 ms.
            m_statusFetchInterval = reconnectInterval * 4;

            m_testCommTimer = new Timer(m_reconnectInterval);
            m_testCommTimer.Elapsed += OnConnectivityCheck;
            m_testCommTimer.Start();
        }

        public void Connect(int reconnectInterval)
        {
            if (m_insideConnect)
                return;
            lock (m_syncObj)
            {
                try
                {
                    m_insideConnect = true;

                    ExceptionHandler.handleException("NvrProvider [" + Recorder.IPAddress + "] - Initializing...");

                    // Drops any earlier handler connection without raising a disconnect event, so
                    // a reconnect does not report a false state before the new attempt.
                    Disconnect(false);

                    // Set after Disconnect so that a failure below still passes the Connecting
                    // check in OnDisconnectedFromServer and moves the state to Disconnected, which
                    // the timer then retries.
                    ConnectionState = ConnectionState.Connecting;

                    AlarmHandler.ConnectForAlarm(Recorder);
                    if (!AlarmHandler.ConnectionStatus)
                    {
                        OnDisconnectedFromServer();
                    }
                    else
                    {
                        // Blocks until registration finishes; a false result counts as a failed
                        // connection.
                        var result = AlarmHandler.RegisterForAlerts().Result;
                        if (!result)
                        {
                            ExceptionHandler.handleException("NvrProvider - Initialize Alarmcallback for recorder " + Recorder.IPAddress + " is failed");
                            OnDisconnectedFromServer();
                        }
                        else
                        {
                            ExceptionHandler.handleException("NvrProvider [" + Recorder.IPAddress + "] - Initialize Alarm callback : successfull");
                            OnConnectedToServer();
                            var cameraInfo = DataBase.GetChannelDetailsByNvrId(Recorder.ID);
                            // Loads this recorder's channels from the database and passes them to
                            // the handler once the alarm callback is registered.
                            AlarmHandler.FillChannelsInfoAndRaiseAlarmIfChanged(cameraInfo);
                        }

                    }

                }
                catch (Exception ex)
                {
                    ExceptionHandler.handleException(string.Format("NvrProvider [{0}] - Connect failed to start at ip: [{1}]  {2}", Recorder.IPAddress, Recorder.IPAddress, ex));

                }
                // Runs whether the attempt succeeded, failed or threw, so the timer keeps checking
                // and retrying.
                m_testCommTimer.Enabled = true;
                m_insideConnect = false;
                ExceptionHandler.handleException("NvrProvider [" + Recorder.IPAddress + "] Connect() - Timer Started");
            }


        }

        private void OnConnectedToServer()
        {

            ExceptionHandler.handleException("NvrProvider [" + Recorder.IPAddress + "] - OnConnectedToServer");
            DispatchConnectionEvent(true);

        }


        public void OnDisconnectedFromServer()
        {
            // Raises a disconnect only from Connected or Connecting, so repeated failures while
            // already Disconnected raise nothing.
            if (ConnectionState == ConnectionState.Connected || ConnectionState == ConnectionState.Connecting)
            {
                ExceptionHandler.handleException("NvrProvider[" + Recorder.IPAddress + "] - OnDisconnectedFromServer");
                DispatchConnectionEvent(false);
            }
        }

        /// <summary>
        /// With dispatchConnectionEvent true, subscribers are told of the disconnect; Connect
        /// passes false to reset the handler without raising one.
        /// </summary>
        public void Disconnect(bool dispatchConnectionEvent = true)
        {
            try
            {
                AlarmHandler.Disconnect();
                if (dispatchConnectionEvent)
                    DispatchConnectionEvent(false);

                lock (m_syncObj)
                {
                    m_testCommTimer.Enabled = false;
                }
            }
            catch (Exception)
            {
                ExceptionHandler.handleException("NvrProvider [" + Recorder.IPAddress + "] - Disconnect() Error");
            }

        }
        private void OnGetStatusCheck(object sender, ElapsedEventArgs e)
        {
            ExceptionHandler.handleException("NvrProvider [" + Recorder.IPAddress + "] OnGetStatusCheck()- fetching devices status ");

            m_statusFetchInterval = m_reconnectInterval * 4;

            ExceptionHandler.handleException(" NvrProvider [" + Recorder.IPAddress + "] OnGetStatusCheck() ");
        }
        private void OnConnectivityCheck(object sender, ElapsedEventArgs e)
        {
            try
            {
                ExceptionHandler.handleException("NvrProvider [" + Recorder.IPAddress + "]- Inside Timer ");

                lock (m_syncObj)
                {
                    m_testCommTimer.Enabled = false;

                    // While not Disconnected, a tick only checks the link; once Disconnected, the
                    // tick reconnects instead.
                    if (ConnectionState != ConnectionState.Disconnected)
                    {
                        ExceptionHandler.handleException(string.Format("NvrProvider [{0}]- Connection State {1} ", Recorder.IPAddress, !AlarmHandler.ConnectionStatus));
                        if (!AlarmHandler.ConnectionStatus)
                        {
                            OnDisconnectedFromServer();
                        }

                        if (!m_isFetchingStatus)
                        {
                            m_isFetchingStatus = true;
                            // Counts down toward the next status fetch and starts again once it
                            // runs out, so the fetch comes every fourth tick.
                            m_statusFetchInterval -= m_reconnectInterval;
                            if (m_statusFetchInterval <= 0)
                            {
                                ExceptionHandler.handleException("NvrProvider [" + Recorder.IPAddress + "]- fetching devices status ");
                                m_statusFetchInterval = m_reconnectInterval * 4;
                            }
                            m_isFetchingStatus = false;
                        }

                        m_testCommTimer.Enabled = true;
                    }
                    else
                    {
                        ExceptionHandler.handleException("NvrProvider [" + Recorder.IPAddress + "]- OnConnectivityCheck Try to Reconnecting...");
                        // Connect re-enables the timer when it finishes. The lock is already held
                        // here, and the same thread can take it again inside Connect.
                        Connect(m_reconnectInterval);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException("NvrProvider [" + Recorder.IPAddress + "] - OnConnectivityCheck Error: " + ex.Message);

            }
        }


        /// <summary>
        /// Changes state and raises the event only on a real change or out of Connecting. From
        /// Connecting, true or false is passed on; from Connected, only false; from Disconnected,
        /// only true. A repeated true while Connected, or false while Disconnected, is ignored.
        /// </summary>
        public void DispatchConnectionEvent(bool isConnected)
        {
            try
            {
                if (!(ConnectionState != ConnectionState.Connecting && (ConnectionState != ConnectionState.Connected || isConnected)) ||
                    (ConnectionState == ConnectionState.Disconnected && isConnected))
                {
                    ConnectionState = isConnected ? ConnectionState.Connected : ConnectionState.Disconnected;
                    OnConnectionStateChanged?.Invoke(Recorder, isConnected);
                }

            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException("NvrProvider  [" + Recorder.IPAddress + "] - DispatchConnectionEvent Error: " + ex.Message);
            }
        }

        /// <summary>
        /// A provider that is not yet Disconnected is disconnected with an event first, so
        /// subscribers still attached see the final false.
        /// </summary>
        public void Dispose()
        {
            try
            {
                ExceptionHandler.handleException("NvrProvider  [" + Recorder.IPAddress + "]  - Disposing...");
                if (ConnectionState != ConnectionState.Disconnected)
                {
                    Disconnect(true);
                }

                lock (m_syncObj)
                {

                    // The timer is set to null once it is stopped, so a second Dispose leaves it
                    // alone.
                    if (m_testCommTimer != null)
                    {
                        m_testCommTimer.Enabled = false;
                        m_testCommTimer.Elapsed -= OnConnectivityCheck;
                        m_testCommTimer.Stop();
                        m_testCommTimer = null;
                    }
                }


            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException($"NvrProvider  [{Recorder.IPAddress}] - Dispose Error" + ex);
            }
        }


    }

}
