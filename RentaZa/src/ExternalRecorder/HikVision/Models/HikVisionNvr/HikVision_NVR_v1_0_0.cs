using RentaZa.Comman;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RentaZa.ExternalRecorder.HikVision.Models.HikVisionNvr
{
    /// <summary>
    /// Receives a recorder's alarms through CHCNetSDK. The SDK init flag is static and shared by
    /// every instance; the callbacks are registered per login, so each instance raises the alarms
    /// of its own recorder.
    /// </summary>
    [Serializable]
    public class HikVision_NVR_v1_0_0 : Common_ExternalRecorder, IRecorderAlarmHandler
    {
        /// <summary>
        /// Login handle from NET_DVR_Login. Zero means not logged in.
        /// </summary>
        private IntPtr LoginId = IntPtr.Zero;
        private static bool sdkInitialized = false;

        /// <summary>
        /// Kept in fields so the garbage collector does not collect them while the SDK still holds
        /// the callbacks.
        /// </summary>
        [NonSerialized]
        private CHCNetSDK.ALARMCALLBACK m_AlarmCallBack;
        [NonSerialized]
        private CHCNetSDK.DISCONNECTCALLBACK m_DisconnectCallBack;

        public HikVision_NVR_v1_0_0()
        {
        }

        public event EventHandler<RecorderAlarmEventArgs> OnAlarmOccurred;

        public event EventHandler<bool> OnConnectionStateChanged;

        public bool ConnectionStatus { get { return LoginId != IntPtr.Zero; } }

        /// <summary>
        /// Runs Init the first time, then logs in. IPAddress must have the form "host:port".
        /// Subscribers to OnConnectionStateChanged get the result on another thread.
        /// </summary>
        public Task<bool> Connect()
        {
            if (!sdkInitialized)
                sdkInitialized = CHCNetSDK.NET_DVR_Init();
            if (!sdkInitialized)
            {
                ExceptionHandler.handleException("Failed to init NVR sdk");
                OnConnectionStateChanged?.BeginInvoke(this, false, null, null);
                return Task.FromResult(false);
            }

            LoginId = CHCNetSDK.NET_DVR_Login(IPAddress.Split(':')[0], (ushort)Convert.ToInt32(IPAddress.Split(':')[1]), Username, Password);
            OnConnectionStateChanged?.BeginInvoke(this, LoginId != IntPtr.Zero, null, null);
            if (LoginId == IntPtr.Zero)
            {
                ExceptionHandler.handleException(string.Format("Failed to connect with Recorder Ip: {0} because {1}", IPAddress, CHCNetSDK.NET_DVR_GetLastError()));
            }
            return Task.FromResult(LoginId != IntPtr.Zero);
        }

        public Task<bool> ConnectForAlarm(Nvr nvr)
        {
            ID = nvr.ID;
            IPAddress = nvr.IPAddress;
            Username = nvr.Username;
            Password = nvr.Password;
            return Connect();
        }

        /// <summary>
        /// Registers this instance's callbacks for the current login.
        /// </summary>
        public Task<bool> RegisterForAlerts()
        {
            if (m_AlarmCallBack == null)
            {
                m_AlarmCallBack = new CHCNetSDK.ALARMCALLBACK(AlarmCallBack);
                m_DisconnectCallBack = new CHCNetSDK.DISCONNECTCALLBACK(DisconnectCallBack);
            }
            return Task.FromResult(CHCNetSDK.NET_DVR_SetAlarmCallBack(LoginId, m_AlarmCallBack, IntPtr.Zero) && CHCNetSDK.NET_DVR_SetDisconnectCallBack(LoginId, m_DisconnectCallBack, IntPtr.Zero));
        }

        /// <summary>
        /// Logs out and clears LoginId. With no login it returns true without calling the SDK.
        /// </summary>
        public Task<bool> Disconnect()
        {
            if (LoginId == IntPtr.Zero)
                return Task.FromResult(true);
            var result = Task.FromResult(CHCNetSDK.NET_DVR_Logout(LoginId));
            LoginId = IntPtr.Zero;
            return result;
        }

        public Task<bool> FillChannelsInfoAndRaiseAlarmIfChanged(List<Nvr> channels)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Cleans up the process-wide SDK once; the next Connect initialises it again.
        /// </summary>
        public Task<bool> Cleanup()
        {
            if (sdkInitialized)
            {
                sdkInitialized = false;
                return Task.FromResult(CHCNetSDK.NET_DVR_Cleanup());
            }
            return Task.FromResult(true);
        }

        /// <summary>
        /// SDK alarm callback, which runs on an SDK thread.
        /// </summary>
        private void AlarmCallBack(IntPtr lUserID, ref CHCNetSDK.NET_DVR_ALARMINFO pAlarmInfo, IntPtr pUser)
        {
            try
            {
                ExceptionHandler.handleException(string.Format("Alarm Rec alarm type {0} channel no {1}", pAlarmInfo.dwAlarmType, pAlarmInfo.dwChannel));
                OnAlarmOccurred?.Invoke(this, new RecorderAlarmEventArgs()
                {
                    RecorderId = ID,
                    RecorderIp = IPAddress,
                    ChannelNo = pAlarmInfo.dwChannel,
                    EventType = pAlarmInfo.dwAlarmType
                });
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        /// <summary>
        /// The login is gone with the link, so ConnectionStatus turns false and the next Connect
        /// logs in again.
        /// </summary>
        private void DisconnectCallBack(IntPtr lUserID, IntPtr pUser)
        {
            ExceptionHandler.handleException("Recorder connection lost at Ip: " + IPAddress);
            LoginId = IntPtr.Zero;
            OnConnectionStateChanged?.BeginInvoke(this, false, null, null);
        }
    }
}
