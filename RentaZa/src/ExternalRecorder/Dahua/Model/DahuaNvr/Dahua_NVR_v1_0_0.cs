/*
 * Connects to a network video recorder through the NetSDKCS client and shows its live or recorded
 * video in one shared player control. It also sends playback and PTZ commands and turns the SDK's
 * alarm messages into OnAlarmOccurred events. A session starts in Connect, reached from
 * blnShowStream, Connect() or ConnectForAlarm: it runs the process-wide SDK setup in Init while
 * the static sdkInitialized flag is clear, logs in, and records the instance in the static
 * m_Logins table. StartLive or StartPlayback then opens a stream whose handle is kept in _handle,
 * with m_mode saying which kind it is, and StopPlay closes the old stream before a new one opens.
 * The SDK calls back into AlarmCallBackEx and DisConnectCallBack, which use m_Logins to find the
 * instance that owns each login.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using RentaZa.Comman;
using RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr;
using NetSDKCS;

namespace RentaZa.ExternalRecorder.Dahua.Model.DahuaNvr
{
    /// <summary>
    /// Serves both as a live viewer (ILiveViewer) and as an alarm source (IRecorderAlarmHandler).
    /// IPAddress, Username, Password and UserId are not declared in this class, so they come from
    /// Common_ExternalRecorder. The timer and the player control are kept out of serialization.
    /// </summary>
    [Serializable]
    public class Dahua_NVR_v1_0_0 : Common_ExternalRecorder,ILiveViewer, IRecorderAlarmHandler
    {

        /// <summary>
        /// Static, so one subscriber serves every instance and the last assignment wins.
        /// timer_Elapsed invokes it from the timer's thread.
        /// </summary>
        private static CpPlus.Model.IndigoNvr.Dlg_PlayerTimeChanged dlg_PlayerTimeChanged;
        [Newtonsoft.Json.JsonIgnore]
        public static CpPlus.Model.IndigoNvr.Dlg_PlayerTimeChanged DlgPlayerTimeChanged
        {
            get { return dlg_PlayerTimeChanged; }
            set { dlg_PlayerTimeChanged = value; }
        }

        /// <summary>
        /// Static status sink shared by all instances. The bool is true for success and false for
        /// failure, and the string carries the message. PlaybackShuttleCommand also sends its
        /// outcome here, always with false, and puts the result in the text.
        /// </summary>
        private static CpPlus.Model.IndigoNvr.Dlg_NvrConnectionFails m_dlg_NvrConnectionFails;
        [Newtonsoft.Json.JsonIgnore]
        public static CpPlus.Model.IndigoNvr.Dlg_NvrConnectionFails Dlg_NvrConnectionFails
        {
            get { return m_dlg_NvrConnectionFails; }
            set { m_dlg_NvrConnectionFails = value; }
        }


        #region variable declaration
        
        /// <summary>
        /// Zero means not logged in, and most SDK calls here return early on it. Connect sets it.
        /// Logout, the interface Disconnect and DisConnectCallBack clear it; DisConnectCallBack
        /// runs on an SDK thread.
        /// </summary>
        private IntPtr LoginId = IntPtr.Zero;
        /// <summary>
        /// Handle of the open stream, from RealPlay or PlayBackByTime, or zero when none is open.
        /// Snapshots and shuttle commands act on it, and StopPlay resets it to zero.
        /// </summary>
        private IntPtr _handle = IntPtr.Zero;
        /// <summary>
        /// Whether _handle is a live or a playback stream; each is stopped by its own call.
        /// </summary>
        private EMode m_mode = EMode.IDLE;

        /// <summary>
        /// Set only after a playback starts. VideoSeek reuses m_EndTime as the end of the restarted
        /// range.
        /// </summary>
        public DateTime m_StartTime;
        public DateTime m_EndTime;
        public DateTime m_CurrentTime;
        /// <summary>
        /// Copied into RecorderId on every alarm event; set by ConnectForAlarm.
        /// </summary>
        public int DeviceId = 0;
        public string _currentIP = "";
        /// <summary>
        /// Int16 holder for the port. In the default unchecked context a port such as 37777 is
        /// stored as -27759, and the (ushort) cast in Connect turns it back into 37777.
        /// </summary>
        public Int16 _currentPort = 0;
        public string _currentUsername = "";
        public string _currentPassword = "";
        public int _channelID = 0;
        /// <summary>
        /// Channel number as text, taken from StreamInfo.ChannelNO after a successful login in
        /// blnShowStream. VideoSwitchToPlayBack, VideoSwitchToLive, VideoSeek and Do_PTZ parse it
        /// with Convert.ToInt32.
        /// </summary>
        public string m_channel = string.Empty;
        /// <summary>
        /// Copy of the last bitmask-style alarm buffer, allocated afresh by every such callback.
        /// </summary>
        private byte[] data;
        #endregion
        /// <summary>
        /// Ticks every 1000 ms. With no SynchronizingObject set, System.Timers.Timer raises Elapsed
        /// on a thread-pool thread, not the UI thread.
        /// </summary>
        [NonSerialized]
        System.Timers.Timer m_timer = new System.Timers.Timer(1000);

        #region Alarm variables
        /// <summary>
        /// Values stored in AlarmInfo.Status for an alarm that began or ended.
        /// </summary>
        const int ALARM_START = 1, ALARM_STOP = 0;
        /// <summary>
        /// Open alarms, at most one per alarm type and channel. AlarmCallBackEx is its only reader
        /// and writer.
        /// </summary>
        List<AlarmInfo> m_ManageAlarmInfo = new List<AlarmInfo>();
        /// <summary>
        /// Held in static fields so the garbage collector does not reclaim a delegate while native
        /// code still holds its function pointer.
        /// </summary>
        public static fMessCallBackEx m_MessageCallback = null;
        public static fDisConnectCallBack m_DisConnectCallBack = null;
        public static fHaveReConnectCallBack m_ReConnectCallBack = null;
        /// <summary>
        /// Process-wide, like the SDK it guards. Init sets it from NETClient.Init's result and
        /// Cleanup clears it.
        /// </summary>
        private static bool sdkInitialized = false;
        private static readonly object m_initLock = new object();
        /// <summary>
        /// Every logged-in instance by its login handle. The SDK's message and disconnect
        /// callbacks are bound to the instance that made them, so they hand each report on to the
        /// instance whose login it came on.
        /// </summary>
        private static readonly ConcurrentDictionary<IntPtr, Dahua_NVR_v1_0_0> m_Logins = new ConcurrentDictionary<IntPtr, Dahua_NVR_v1_0_0>();
        /// <summary>
        /// One control shared by all instances, created when the type is first used. Its window
        /// handle is the render target for live and playback video.
        /// </summary>
        [NonSerialized]
        public static System.Windows.Forms.UserControl Ctrl_DahuaPlayer = new System.Windows.Forms.UserControl();
        /// <summary>
        /// Running counter, starting at 1, that goes up by one for each recorded alarm start or
        /// stop.
        /// </summary>
        private int m_ID = 1;

        /// <summary>
        /// IDLE is the initial value. StartLive sets LIVE and StartPlayback sets PLAYBACK, and
        /// StopPlay picks its stop call from it.
        /// </summary>
        enum EMode
        {
            IDLE,
            LIVE,
            PLAYBACK
        }
        #endregion

        #region constructor
        /// <summary>
        /// Does nothing. Connection details arrive later through blnShowStream or ConnectForAlarm.
        /// </summary>
        public Dahua_NVR_v1_0_0()
        {
            
        }
        #endregion

        public override StreamInfo GetStreamInfo() => base.GetStreamInfo();

        public object PlayerControl { get; set; }
        /// <summary>
        /// Runs once a second while the timer is on and hands m_CurrentTime to the static
        /// dlg_PlayerTimeChanged subscriber. Exceptions are logged so none escapes the timer
        /// thread.
        /// </summary>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                long longTime = 0;

                DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                m_CurrentTime = dtStart.AddSeconds(longTime);
                dlg_PlayerTimeChanged?.Invoke(m_CurrentTime);
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }

        }

        /// <summary>
        /// StopPlay calls this, so closing any stream also halts the position timer.
        /// </summary>
        private void StopTimer()
        {
            try
            {
                m_timer.Stop();
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        /// <summary>
        /// Called only after a playback handle has been obtained.
        /// </summary>
        private void StartTimer()
        {
            try
            {
                m_timer.Start();
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }


        /// <summary>
        /// Plays the current channel from dateTime up to the moment of the call. StartPlayback has
        /// already stopped any live stream and started the timer; only the Elapsed handler is
        /// attached here.
        /// </summary>
        public void VideoSwitchToPlayBack(DateTime dateTime)
        {
            try
            {
                // The end time is fixed at DateTime.Now when this runs, so video recorded after
                // the call is not in the range.
                if (!StartPlayback(dateTime, DateTime.Now, Convert.ToInt32(m_channel)))
                {
                    return ;
                }

                // Removed before it is added, so the handler is attached once.
                m_timer.Elapsed -= new ElapsedEventHandler(timer_Elapsed);
                m_timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        /// <summary>
        /// Returns to the main stream of the current channel. StartLive's own StopPlay closes an
        /// open playback with the playback call, because m_mode is still PLAYBACK.
        /// </summary>
        public void VideoSwitchToLive()
        {
            if (m_timer.Enabled)
                
                m_timer.Stop();

            try
            {
                // Stream 0 selects EM_A_RType_Realplay, the main stream.
                if (!StartLive(Convert.ToInt32(m_channel), 0))
                {
                    return;
                }


            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        /// <summary>
        /// Main viewer entry point. It copies the address and credentials into both the private
        /// fields and the base properties, logs in, maps the stream name to an index, and opens
        /// either live video or playback. Success and failure are both reported through
        /// m_dlg_NvrConnectionFails.
        /// </summary>
        public void blnShowStream(StreamInfo v_sinStreamInfo)
        {
            try
            {
                NetSDKCS.NET_DEVICEINFO_Ex lpDeviceInfo = new NetSDKCS.NET_DEVICEINFO_Ex();

                // Convert.ToInt32 throws for text that is not a number, and the outer catch then
                // reports a show-stream error.
                Int16 port = (Int16)Convert.ToInt32(v_sinStreamInfo.Port);
                _currentPort = port;
                string ip;
                _currentIP =ip= v_sinStreamInfo.IPAddress;
                IPAddress = ip;
                
                string userName;
                _currentUsername = userName= v_sinStreamInfo.userName;
                Username = userName;
                
                string password;
                _currentPassword = password= v_sinStreamInfo.Password;
                Password = password;

                // A repeated show logs the previous session out first.
                if (LoginId != IntPtr.Zero)
                    Logout();

                // Connect returns an already completed task, so Result does not block. Its bool is
                // discarded, and the LoginId check below decides success.
                _ = Connect(_currentIP, _currentPort, _currentUsername, _currentPassword, ref lpDeviceInfo).Result;

                // A failed login is reported with the recorder address and the SDK's last error,
                // and no stream is opened.
                if (LoginId == IntPtr.Zero)
                {
                    m_dlg_NvrConnectionFails?.Invoke(false,"Login error NVR IP "+v_sinStreamInfo.IPAddress);
                    ExceptionHandler.handleException("blnShowStream Login error  " + NETClient.GetLastError());


                    return;
                }
                ExceptionHandler.handleException("blnShowStream user id =  " + LoginId.ToString());

                // Stored only after a successful login, so a failed show keeps the previous
                // channel.
                m_channel = v_sinStreamInfo.ChannelNO;

                // The index is written back into the caller's StreamInfo. "Sub_Stream" becomes
                // "1". A value already mapped, such as "1", is not a listed name and so falls to
                // default and becomes "0". StartLive treats 0 as main and any other value as
                // EM_A_RType_Realplay_1, so "1" and "2" open the same stream type.
                switch (v_sinStreamInfo.StreamType)
                {
                    case "Main_Stream":
                        v_sinStreamInfo.StreamType = "0";
                        break;
                    case "Sub_Stream":
                        v_sinStreamInfo.StreamType = "1";
                        break;
                    case "Third_Stream":
                        v_sinStreamInfo.StreamType = "2";
                        break;
                    default:
                        v_sinStreamInfo.StreamType = "0";
                        break;
                }


                // IsLive equal to 1 selects playback; any other value, 0 included, selects live
                // video.
                if (v_sinStreamInfo.IsLive != 1)
                {
                    // StartLive reports its own failure, so this path just returns without the
                    // success report.
                    if (!StartLive(Convert.ToInt32(v_sinStreamInfo.ChannelNO), Convert.ToInt32(v_sinStreamInfo.StreamType)))
                        return;

                }
                else
                {
                    try
                    {
                        // The playback range comes from the StreamInfo; StartPlayback reports its
                        // own failures.
                        if (!StartPlayback(v_sinStreamInfo.PlayBackStartTime, v_sinStreamInfo.PlayBackEndTime,Convert.ToInt32(v_sinStreamInfo.ChannelNO)))
                            return;


                        m_timer.Elapsed -= new ElapsedEventHandler(timer_Elapsed);
                        m_timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.handleException(ex);
                    }


                }
                // Reached after a stream has been opened; the empty message signals success.
                m_dlg_NvrConnectionFails?.Invoke(true, "");
            }
            catch(Exception ex)
            {
                // Catches parse errors and SDK exceptions from the steps above and reports the
                // recorder address.
                ExceptionHandler.handleException("blnShowStream  error  "+ex);
                m_dlg_NvrConnectionFails?.Invoke(false, "Show Stream  error NVR ip " + v_sinStreamInfo.IPAddress);
            }
            
        }


        /// <summary>
        /// Parses text with the current culture, then counts whole seconds since 1970-01-01. The
        /// DateTime Kind is ignored in the subtraction, so "1970/01/02 00:00:00" gives 86400
        /// whatever the time zone.
        /// </summary>
        private Int64 getLongTime(string strTime)
        {
            DateTime dtStart = Convert.ToDateTime(strTime);
            DateTime origin = new DateTime(1970, 1, 1);
            Int64 time = (Int64)(dtStart - origin).TotalSeconds;
            return time;
        }

        /// <summary>
        /// Whole seconds from 1970-01-01, with fractions cut off by the cast. For example,
        /// 2001-09-09 01:46:40 gives 1000000000 and a time before 1970 gives a negative count.
        /// </summary>
        private Int64 getLongTime(DateTime strTime)
        {
            DateTime origin = new DateTime(1970, 1, 1);
            Int64 time = (Int64)(strTime - origin).TotalSeconds;
            return time;
        }

        /// <summary>
        /// Inverse of getLongTime. In the format "/" is the culture's date separator, so 86400
        /// becomes 1970/01/02 00:00:00 under a culture that uses a slash.
        /// </summary>
        private string getStrTime(Int64 time)
        {
            DateTime origin = new DateTime(1970, 1, 1);
            return origin.AddSeconds(time).ToString("yyyy/MM/dd HH:mm:ss");
        }

        /// <summary>
        /// Playback through the NetDevSDK interface. It converts the range to UTC seconds, closes
        /// the old stream, and runs a file search. It then fetches the player window handle on the
        /// UI thread and asks for playback by time over RTP/TCP into that window.
        /// </summary>
        public bool StartPlayback_(DateTime dtStart, DateTime dtEnd, int intChannel)
        {
            try
            {

                var playAction = true;
                if (LoginId == IntPtr.Zero)
                    return false;



                // ToUniversalTime treats Local and Unspecified values as local time, so a local
                // range becomes the UTC seconds sent to the device.
                var tBeginTime = dtStart.ToUniversalTime();
                var tEndTime = dtEnd.ToUniversalTime();

                var lStartTime = getLongTime(tBeginTime);
                var lEndTime = getLongTime(tEndTime);
                var nChannelId = intChannel;

                // Closes any open stream before the file search and the new playback handle.
                StopPlay();

                NETDEV_FILECOND_S fileCondition = new NETDEV_FILECOND_S
                {
                    tBeginTime = lStartTime,
                    tEndTime = lEndTime,
                    dwFileType = 0,
                    dwChannelID = nChannelId,
                };

                // A zero search handle means the search could not start. It is reported, together
                // with NETDEV_GetLastError, and no playback is tried.
                IntPtr findHandle = NetDevSDK.NETDEV_FindFile(LoginId, ref fileCondition);

                if (findHandle == IntPtr.Zero)
                {
                    m_dlg_NvrConnectionFails?.Invoke(false, "Failed to Start Palyback NVR IP " + _currentIP);
                    ExceptionHandler.handleException(String.Format("Failed to Start Palyback(NET_DVR_PlayBackByTime_V40) for NVR ip: {0} channel no: {1} because ", IPAddress, intChannel) + NetDevSDK.NETDEV_GetLastError().ToString());
                    return false;
                }

                NETDEV_FINDDATA_S findData = new NETDEV_FINDDATA_S();
                // Reads search results until the SDK stops returning 1. Each record overwrites
                // findData, and the loop keeps none of them.
                while (1 == NetDevSDK.NETDEV_FindNextFile(findHandle, ref findData))
                {
                }

                // A close that returns 0 is treated as a failure, and playback is not started.
                if (NetDevSDK.NETDEV_FindClose(findHandle) == 0)
                    return false;

                IntPtr playWindow = IntPtr.Zero;
                // The window handle is read inside the UI thread's queued delegate, and the loop
                // below polls the captured variable every 100 ms. The caller must not be on the UI
                // thread: a UI thread sleeping in that loop could never run the delegate.
                Ctrl_DahuaPlayer.BeginInvoke(new MethodInvoker(() =>
                {
                    try
                    {
                        playWindow = Ctrl_DahuaPlayer.Handle;
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.handleException(String.Format("Failed to Start Playback for NVR ip: {0} channel no: {1} because ", IPAddress, intChannel) + ex.Message);
                    }
                }));

                while (playAction)
                {
                    if (playWindow != IntPtr.Zero)
                    {
                        break;
                    }
                    Thread.Sleep(100);
                }

                NETDEV_PLAYBACKCOND_S condition = new NETDEV_PLAYBACKCOND_S
                {
                    tBeginTime = lStartTime,
                    tEndTime = lEndTime,
                    dwChannelID = nChannelId,
                    dwLinkMode = (int)NETDEV_PROTOCAL_E.NETDEV_TRANSPROTOCAL_RTPTCP,
                    hPlayWnd = playWindow,
                };

                // The new handle replaces _handle; zero means the device refused the playback.
                _handle = NetDevSDK.NETDEV_PlayBackByTime(LoginId, ref condition);

                if (_handle == IntPtr.Zero)
                {
                    String strErr = NETClient.GetLastError();

                    m_dlg_NvrConnectionFails?.Invoke(false, "Failed to Start Palyback NVR IP " + _currentIP);
                    
                    ExceptionHandler.handleException(String.Format("Failed to Start Playback(NET_DVR_PlayBackControl_V40) for NVR ip: {0} channel no: {1} because ",IPAddress,intChannel) + strErr);
                    return false;
                }

                m_StartTime = dtStart;
                m_EndTime = dtEnd;
                var result = true;

                if (result)
                {
                    StartTimer();
                }
                return result;
            }
            catch (Exception e)
            {
                m_dlg_NvrConnectionFails?.Invoke(false, "Failed to Start Palyback NVR IP " + _currentIP);
                ExceptionHandler.handleException(String.Format("Failed to Start Playback for NVR ip: {0} channel no: {1} because ", IPAddress, intChannel) + e.Message);
                return false;
            }

        }




        /// <summary>
        /// Needs a login; otherwise it returns false at once. It closes any open stream, sets the
        /// device's record stream type to main, and checks the record search succeeds. It then
        /// opens playback by time into the shared control. On success it stores the range, sets
        /// m_mode to PLAYBACK and starts the position timer.
        /// </summary>
        public bool StartPlayback(DateTime dtStart, DateTime dtEnd, int intChannel)
        {
            try
            {
                if (LoginId == IntPtr.Zero)
                    return false;


                StopPlay();

                 EM_STREAM_TYPE emStreamType = EM_STREAM_TYPE.MAIN;

                // The stream type is passed by pointer, so it is written into four bytes of
                // unmanaged memory. That memory is released as soon as SetDeviceMode returns.
                IntPtr unmanagedPointer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)));
                Marshal.StructureToPtr((int)emStreamType, unmanagedPointer, true);

                int filecount = 0;
                // Room for up to 5000 records. The same number 5000 is passed below as the wait
                // time.
                NET_RECORDFILE_INFO[] netFileinfo = new NET_RECORDFILE_INFO[5000];

               NETClient.SetDeviceMode(LoginId, EM_USEDEV_MODE.RECORD_STREAM_TYPE, unmanagedPointer);
                Marshal.FreeHGlobal(unmanagedPointer);

                // Only success is checked: a query that finds no files still goes on to PlayBack.
                bool isOk = QueryRecordFile(LoginId, intChannel, EM_QUERY_RECORD_TYPE.ALL, dtStart, dtEnd, null, ref netFileinfo, ref filecount, 5000, false);

                if(!isOk)
                {
                    String strErr = "find playBack record File fail " + NETClient.GetLastError();

                    m_dlg_NvrConnectionFails?.Invoke(false, "Failed to Start Palyback NVR IP " + _currentIP);

                    ExceptionHandler.handleException(String.Format("Failed to Start Playback(NET_DVR_PlayBackControl_V40) for NVR ip: {0} channel no: {1} because ", IPAddress, intChannel) + strErr);
                    return false;
                }
               


                // PlayBack does not report its own failure, so a refused playback just returns
                // false here without a message.
                var playResult = PlayBack( dtStart, dtEnd, intChannel);
                if (!playResult)
                {
                    return false;
                }

                m_StartTime = dtStart;
                m_EndTime = dtEnd;
                m_mode = EMode.PLAYBACK;
                StartTimer();
            }
            catch (Exception e)
            {
                m_dlg_NvrConnectionFails?.Invoke(false, "Failed to Start Palyback NVR IP " + _currentIP);
                ExceptionHandler.handleException(String.Format("Failed to Start Playback for NVR ip: {0} channel no: {1} because ", IPAddress, intChannel) + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Record search wrapper. It sets filecount to 0 first, asks NETClient.QueryRecordFile to
        /// fill the array and count, and returns the SDK's success flag. An unmanaged buffer sized
        /// for the whole array is allocated and freed on every call.
        /// </summary>
        public static bool QueryRecordFile(IntPtr lLoginID, int nChannelId, EM_QUERY_RECORD_TYPE nRecordFileType, DateTime tmStart, DateTime tmEnd, string pchCardid,
            ref NET_RECORDFILE_INFO[] nriFileinfo, ref int filecount, int waittime, bool bTime)
        {
            bool bRet = false;
            filecount = 0;

            IntPtr pBuffer = IntPtr.Zero;
            // For a 5000-element array this is 5000 times the size of one record.
            int nSize = Marshal.SizeOf(typeof(NET_RECORDFILE_INFO)) * nriFileinfo.Length;

            try
            {
                NET_TIME stTimeStart = NET_TIME.FromDateTime(tmStart);
                NET_TIME stTimeEnd = NET_TIME.FromDateTime(tmEnd);

                pBuffer = Marshal.AllocHGlobal(nSize);
                int nCount = 0;

                if (pBuffer != IntPtr.Zero)
                {
                    bRet = NETClient.QueryRecordFile(lLoginID, nChannelId, EM_QUERY_RECORD_TYPE.ALL, tmStart, tmEnd, pchCardid, ref nriFileinfo, ref filecount, waittime, bTime);
                    // Clamps the reported count to the array length, so a count of 6000 against
                    // 5000 slots gives 5000.
                    nCount = filecount <= nriFileinfo.Length ? filecount : nriFileinfo.Length;
                    

                    for (int i = 0; i < nCount; i++)
                    {
                        nriFileinfo[i] = (NET_RECORDFILE_INFO)Marshal.PtrToStructure(IntPtr.Add(pBuffer, Marshal.SizeOf(typeof(NET_RECORDFILE_INFO)) * i), typeof(NET_RECORDFILE_INFO));
                    }
                }
            }
            finally
            {
                // Runs even when an exception escapes. If AllocHGlobal threw, pBuffer is still
                // zero, and FreeHGlobal ignores a zero pointer.
                Marshal.FreeHGlobal(pBuffer);
                pBuffer = IntPtr.Zero;
            }

            return bRet;
        }


        /// <summary>
        /// Playback video
        /// </summary>
        /// <param name="startTime">video streaming start time</param>
        /// <param name="endTime">video streaming end time</param>
        /// <param name="channelId">video streaming channel id</param>
        /// <returns>is play back success or not</returns>
        private bool PlayBack( DateTime startTime, DateTime endTime, int channelId)
        {
            // A handle still open at this point is closed as a playback stream. StartPlayback's
            // StopPlay has normally cleared it already.
            if (IntPtr.Zero != _handle)
            {
                PlayBackControl(_handle, NetSDKCS.PlayBackType.Stop);
            }
            

            NET_IN_PLAY_BACK_BY_TIME_INFO inPlayBack = new NET_IN_PLAY_BACK_BY_TIME_INFO();
            NET_OUT_PLAY_BACK_BY_TIME_INFO outPlayBack = new NET_OUT_PLAY_BACK_BY_TIME_INFO();
            inPlayBack.stStartTime = NET_TIME.FromDateTime(startTime);
            inPlayBack.stStopTime = NET_TIME.FromDateTime(endTime);
            // Video is drawn into the shared static control, the same target live video uses.
            inPlayBack.hWnd = Ctrl_DahuaPlayer.Handle;
            inPlayBack.cbDownLoadPos = null;
            inPlayBack.dwPosUser = IntPtr.Zero;
            inPlayBack.fDownLoadDataCallBack = null;
            inPlayBack.dwDataUser = IntPtr.Zero;
            // Direction 0 and a wait of 5000 are passed to the SDK unchanged, with no download
            // callbacks.
            inPlayBack.nPlayDirection = 0;
            inPlayBack.nWaittime = 5000;

            // _handle is overwritten even on failure, so a refused request leaves it at zero.
            _handle = NETClient.PlayBackByTime( LoginId,channelId, inPlayBack, ref outPlayBack);

            if (IntPtr.Zero == _handle)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Play back operations
        /// </summary>
        /// <param name="lPlayHandle">Playback handle</param>
        /// <param name="type">Playback operation type</param>
        public static bool PlayBackControl(IntPtr lPlayHandle, NetSDKCS.PlayBackType type)
        {
            // Translates a playback command into the matching NETClient call. Play and Pause both
            // use PausePlayGroup, with false to resume and true to pause. A type not listed
            // returns false.
            bool result = false;
            switch (type)
            {
                case NetSDKCS.PlayBackType.Play:
                    result = NETClient.PausePlayGroup(lPlayHandle, false);
                    break;
                case NetSDKCS.PlayBackType.Pause:
                    result = NETClient.PausePlayGroup(lPlayHandle, true);
                    break;
                case NetSDKCS.PlayBackType.Stop:
                    // A playback handle is closed with StopPlayBack; StopRealPlay is for live
                    // video.
                    result = NETClient.StopPlayBack(lPlayHandle);
                    break;
                case NetSDKCS.PlayBackType.Fast:
                    result = NETClient.FastPlayGroup(lPlayHandle);
                    break;
                case NetSDKCS.PlayBackType.Slow:
                    result = NETClient.SlowPlayGroup(lPlayHandle);
                    break;
                case NetSDKCS.PlayBackType.Normal:
                    result = NETClient.NormalPlayGroup(lPlayHandle);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Shuttle control through NETClient. Resume, Forward and Backward all resume playing.
        /// Actions not listed, such as FrameForward, leave rel at 0 and are reported as failed,
        /// along with the SDK's last error.
        /// </summary>
        public void PlaybackShuttleCommand(EShuttleAction action)
        {
            int rel = 0;
            switch (action)
            {
                case EShuttleAction.Resume:
                    rel = Convert.ToInt32(PlayBackControl(_handle,NetSDKCS.PlayBackType.Play));
                    break;
                case EShuttleAction.Pause:
                    rel = Convert.ToInt32(PlayBackControl(_handle, NetSDKCS.PlayBackType.Pause));
                    break;
                case EShuttleAction.SpeedUp:
                    rel = Convert.ToInt32(PlayBackControl(_handle, NetSDKCS.PlayBackType.Fast));
                    break;
                case EShuttleAction.SpeedDown:
                    rel = Convert.ToInt32(PlayBackControl(_handle, NetSDKCS.PlayBackType.Slow));
                    break;
                case EShuttleAction.Forward:
                    rel = Convert.ToInt32(PlayBackControl(_handle, NetSDKCS.PlayBackType.Play));
                    break;
                case EShuttleAction.Backward:
                    rel = Convert.ToInt32(PlayBackControl(_handle,NetSDKCS.PlayBackType.Play));
                    break;
            }

            // A true result converts to 1, so rel > 0 means the SDK call succeeded.
            m_dlg_NvrConnectionFails?.Invoke(false, "Operation: " + action.ToString() + (rel > 0 ? " sucess" : " failed because " + NETClient.GetLastError()));
        }


        #region Drag Drop
        private void PlayerForm_DragEnter(object sender, DragEventArgs e)
        {

        }

        /// <summary>
        /// Offers a copy effect only when the dragged data holds a string; anything else is
        /// refused.
        /// </summary>
        private void PlayerForm_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                if (e.Data.GetDataPresent(typeof(String)))
                {
                    e.Effect = DragDropEffects.Copy;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }
        #endregion

        /// <summary>
        /// Closes the current stream handle, live or playback, and stops the position timer.
        /// _handle is cleared afterwards.
        /// </summary>
        public void StopPlay()
        {
            try
            {
                if (_handle != IntPtr.Zero)
                {
                    if (m_mode == EMode.PLAYBACK)
                        PlayBackControl(_handle, NetSDKCS.PlayBackType.Stop);
                    else
                        NetSDKCS.NETClient.StopRealPlay(_handle);
                    _handle = IntPtr.Zero;
                }


                // Runs even when no stream was open, so the timer is always off after StopPlay
                // returns without an exception.
                StopTimer();
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
           
        }

        /// <summary>
        /// Saves a JPEG of the open stream into the folder path. With no stream open it does
        /// nothing, and CreateDirectory does nothing if the folder exists. The file is named by the
        /// current Windows file time, a 100-ns tick count from 1601 in UTC, written as digits with
        /// no extension.
        /// </summary>
        public void GetSnapshot(string path)
        {
            try
            {

                if (_handle != IntPtr.Zero)
                {
                    Directory.CreateDirectory(path);
                    path = path + "\\" + DateTime.Now.ToFileTime().ToString();

                    bool isOk = NetSDKCS.NETClient.CapturePicture(_handle, path,
                        NetSDKCS.EM_NET_CAPTURE_FORMATS.JPEG);

                    if (!isOk)
                    {
                        ExceptionHandler.handleException("Snapshot Failed for NVR ip: " + IPAddress + " ");
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }



        }

        /// <summary>
        /// Makes a zero-filled buffer of bufferLen bytes with the UTF-8 bytes of the text at its
        /// start. "abc" with length 8 gives 61 62 63 followed by five zeros. Text that encodes to
        /// more than bufferLen bytes throws IndexOutOfRangeException, and a non-ASCII character
        /// such as "é" takes two bytes.
        /// </summary>
        public void GetUTF8Buffer(string inputString, int bufferLen, out byte[] utf8Buffer)
        {
            utf8Buffer = new byte[bufferLen];
            var strToBytes = System.Text.Encoding.UTF8.GetBytes(inputString);
            for (var i = 0; i < strToBytes.Length; ++i)
                utf8Buffer[i] = strToBytes[i];

        }

        /// <summary>
        /// Shuttle control through NetDevSDK, with the speed sent as an index in seek. The cases
        /// map Backwardx16 through Backward to 0–4 and Forward through Forwardx16 to 9–13. Frame
        /// steps send 23 and 24, and other actions return without a call.
        /// </summary>
        public void PlaybackShuttleCommand_(EShuttleAction action)
        {
            try
            {
                long seek = 0;
                int rel = 0;
                switch (action)
                {
                    case EShuttleAction.Resume:
                        seek = 0;
                        rel = NetDevSDK.NETDEV_PlayBackControl(_handle, (int) NETDEV_PLAY_CTRL_TYPE_E.NETDEV_PLAY_CTRL_RESUME,
                            ref seek);
                        break;
                    case EShuttleAction.Pause:
                        seek = 0;
                        rel = NetDevSDK.NETDEV_PlayBackControl(_handle, (int) NETDEV_PLAY_CTRL_TYPE_E.NETDEV_PLAY_CTRL_PAUSE,
                            ref seek);
                        break;
                    case EShuttleAction.FrameForward:
                        seek = 23;
                        rel = NetDevSDK.NETDEV_PlayBackControl(_handle, (int) NETDEV_PLAY_CTRL_TYPE_E.NETDEV_PLAY_CTRL_FRAME,
                            ref seek);
                        break;
                    case EShuttleAction.FrameBackward:
                        seek = 24;
                        rel = NetDevSDK.NETDEV_PlayBackControl(_handle, (int) NETDEV_PLAY_CTRL_TYPE_E.NETDEV_PLAY_CTRL_FRAME,
                            ref seek);
                        break;
                    case EShuttleAction.SpeedUp:

                        seek = 0;

                        // Reads the current speed index into seek; the return value is not
                        // checked. SpeedUp adds 1 and jumps from 5–8 to 9. For example, 4 becomes
                        // 5 and then 9, and 13 becomes 14 and is pulled back to 13.
                        NetDevSDK.NETDEV_PlayBackControl(_handle, (int) NETDEV_PLAY_CTRL_TYPE_E.NETDEV_PLAY_CTRL_GET_PB_SPEED,
                            ref seek);
                        seek = seek + 1;
                        if (seek < 9 && seek > 4)
                        {
                            seek = 9;
                        }
                        else if (seek > 13)
                            seek -= 1;


                        rel = NetDevSDK.NETDEV_PlayBackControl(_handle, (int) NETDEV_PLAY_CTRL_TYPE_E.NETDEV_PLAY_CTRL_SLOW,
                            ref seek);
                        break;
                    case EShuttleAction.SpeedDown:

                        seek = 0;
                        // SpeedDown subtracts 1 and drops from 5–8 to 4. For example, 9 becomes 8
                        // and then 4, and 0 becomes -1 and is raised back to 0.
                        NetDevSDK.NETDEV_PlayBackControl(_handle, (int) NETDEV_PLAY_CTRL_TYPE_E.NETDEV_PLAY_CTRL_GET_PB_SPEED,
                            ref seek);
                        seek = seek - 1;
                        if (seek < 9 && seek > 4)
                        {
                            seek = 4;
                        }
                        else if (seek < 0)
                            seek += 1;

                        rel = NetDevSDK.NETDEV_PlayBackControl(_handle, (int) NETDEV_PLAY_CTRL_TYPE_E.NETDEV_PLAY_CTRL_SLOW,
                            ref seek);
                        break;
                    case EShuttleAction.Forward:
                        seek = 9;
                        rel = NetDevSDK.NETDEV_PlayBackControl(_handle, (int) NETDEV_PLAY_CTRL_TYPE_E.NETDEV_PLAY_CTRL_SLOW,
                            ref seek);
                        break;
                    case EShuttleAction.Backward:
                        seek = 4;
                        rel = NetDevSDK.NETDEV_PlayBackControl(_handle, (int) NETDEV_PLAY_CTRL_TYPE_E.NETDEV_PLAY_CTRL_SLOW,
                            ref seek);
                        break;

                    case EShuttleAction.Forwardx2:
                        seek = 10;
                        rel = NetDevSDK.NETDEV_PlayBackControl(_handle, (int) NETDEV_PLAY_CTRL_TYPE_E.NETDEV_PLAY_CTRL_SLOW,
                            ref seek);
                        break;

                    case EShuttleAction.Backwardx2:
                        seek = 3;
                        rel = NetDevSDK.NETDEV_PlayBackControl(_handle, (int) NETDEV_PLAY_CTRL_TYPE_E.NETDEV_PLAY_CTRL_SLOW,
                            ref seek);
                        break;

                    case EShuttleAction.Forwardx4:
                        seek = 11;
                        rel = NetDevSDK.NETDEV_PlayBackControl(_handle, (int) NETDEV_PLAY_CTRL_TYPE_E.NETDEV_PLAY_CTRL_SLOW,
                            ref seek);
                        break;

                    case EShuttleAction.Backwardx4:
                        seek = 2;
                        rel = NetDevSDK.NETDEV_PlayBackControl(_handle, (int) NETDEV_PLAY_CTRL_TYPE_E.NETDEV_PLAY_CTRL_SLOW,
                            ref seek);
                        break;
                    case EShuttleAction.Forwardx8:
                        seek = 12;
                        rel = NetDevSDK.NETDEV_PlayBackControl(_handle, (int) NETDEV_PLAY_CTRL_TYPE_E.NETDEV_PLAY_CTRL_SLOW,
                            ref seek);
                        break;

                    case EShuttleAction.Backwardx8:
                        seek = 1;
                        rel = NetDevSDK.NETDEV_PlayBackControl(_handle, (int) NETDEV_PLAY_CTRL_TYPE_E.NETDEV_PLAY_CTRL_SLOW,
                            ref seek);
                        break;

                    case EShuttleAction.Forwardx16:
                        seek = 13;
                        rel = NetDevSDK.NETDEV_PlayBackControl(_handle, (int) NETDEV_PLAY_CTRL_TYPE_E.NETDEV_PLAY_CTRL_SLOW,
                            ref seek);
                        break;

                    case EShuttleAction.Backwardx16:
                        seek = 0;
                        rel = NetDevSDK.NETDEV_PlayBackControl(_handle, (int) NETDEV_PLAY_CTRL_TYPE_E.NETDEV_PLAY_CTRL_SLOW,
                            ref seek);
                        break;

                    default:
                        return;
                }

            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
           


        }

        /// <summary>
        /// Seeking reopens playback from the new time to the stored end time on m_channel,
        /// replacing the old handle. The bool result is discarded.
        /// </summary>
        public void VideoSeek(DateTime SeekdateTime)
        {
            StartPlayback( SeekdateTime, m_EndTime, Convert.ToInt32(m_channel));
        }

       

        /// <summary>
        /// Closes any open stream, then opens live video on the given channel into the shared
        /// control. Stream 0 is the main stream and any other value selects EM_A_RType_Realplay_1.
        /// On success m_mode becomes LIVE so a later StopPlay uses StopRealPlay.
        /// </summary>
        public bool StartLive(int intChannel, int stream)
        {
            StopPlay();
            EM_RealPlayType streamType;
            if (stream == 0)
            {
                streamType = EM_RealPlayType.EM_A_RType_Realplay;
            }
            else
            {
                streamType = EM_RealPlayType.EM_A_RType_Realplay_1;
            }


            ExceptionHandler.handleException("StartLive   previewInfo.hPlayWnd =  " + Ctrl_DahuaPlayer.Handle.ToString());
            while (true)
            {
                if (Ctrl_DahuaPlayer.Handle != IntPtr.Zero)
                {
                    break;
                }
            }

            
         
            try
            {
                // The live picture renders into the shared static Ctrl_DahuaPlayer, so every
                // instance draws into the same control.
                _handle= NetSDKCS.NETClient.RealPlay(LoginId,intChannel,Ctrl_DahuaPlayer.Handle, streamType);
                // A zero handle is reported with the channel number and the SDK's last error, and
                // m_mode is left unchanged.
                if (_handle == IntPtr.Zero)
                    {
                        m_dlg_NvrConnectionFails?.Invoke(false, "Failed to Start Live for Channel NO "+intChannel);
                        ExceptionHandler.handleException("StartLive   NETDEV_RealPlay=  " + NETClient.GetLastError());
                        return false;
                    }
                m_mode = EMode.LIVE;
            }
            catch (Exception ex)
            {
                m_dlg_NvrConnectionFails?.Invoke(false, "Failed to Start Live for Channel NO " + intChannel);
                ExceptionHandler.handleException("StartLive   NETDEV_RealPlay exception  " + ex);

                return false;
            }

            return true;
        }

        public void blnStartFineFocus(int v_intFocus)
        {
        }

        public void blnStartFocus(int v_intFocus)
        {
        }

        public void blnStartPTZ(int v_intLeft, int v_intUp, int v_intZoom)
        {
        }

        public void InitViewer(int v_intSurfaceIndex)
        {
        }

        public void ShowDebugInfo(bool v_blnShow)
        {
        }

        /// <summary>
        /// Closes only the stream. The login stays open for later calls.
        /// </summary>
        void ILiveViewer.blnCloseStream()
        {
            StopPlay();
        }

        void ILiveViewer.blnOpenAudio(bool v_blnOpen)
        {
        }

        /// <summary>
        /// Logout from recorder device
        /// </summary>
        public void Logout()
        {
            try
            {
                // Playback is stopped and the session logged out before Cleanup ends the SDK and
                // clears sdkInitialized, so a later Connect initialises it again. With no login,
                // nothing is done.
                if (LoginId != IntPtr.Zero)
                {
                    StopPlay();
                    NetSDKCS.NETClient.Logout(LoginId);
                    LoginId = IntPtr.Zero;
                    Cleanup();
                }
            }catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
            
        }

        /// <summary>
        /// Fixed process names; each setter discards the value given to it.
        /// </summary>
        public string ExportProcessName { get { return "BriraFen_ExportVideoX86"; } set { } }
        public string ChannelDiscoveryProcessName { get { return "BriraFen_RecoderDiscoveryX86"; } set { } }

        public string VideoProcessName { get { return "SolneVik"; } set { } }

        #region Alarm Operations


        /// <summary>
        /// Interface logout for alarm sessions. It logs out, removes the instance from m_Logins
        /// while LoginId still holds the key, and clears LoginId. It returns the SDK's result, or
        /// true when already logged out. Unlike Logout it leaves any stream open and the SDK
        /// initialised.
        /// </summary>
        Task<bool> IRecorderAlarmHandler.Disconnect()
        {
            if (LoginId != IntPtr.Zero)
            {
                var result = Task.FromResult(NETClient.Logout(LoginId));
                m_Logins.TryRemove(LoginId, out _);
                LoginId = IntPtr.Zero;
                return result;
            }
            else
            {
                return Task.FromResult(true);
            }
        }
        /// <summary>
        /// Ends the SDK process-wide when it is initialised and clears the shared flag, so every
        /// instance needs Init again. It returns a completed true task in both branches.
        /// </summary>
        public  Task<bool> Cleanup()
        {
            if (sdkInitialized)
            {
                sdkInitialized = false;
                NetSDKCS.NETClient.Cleanup();



                return Task.FromResult(true);
            }
            else
            {
                return Task.FromResult(true);
            }
        }
        



        /// <summary>
        /// Raised synchronously from AlarmCallBackEx, on whatever thread the SDK uses for its
        /// message callback.
        /// </summary>
        public event System.EventHandler<RecorderAlarmEventArgs> OnAlarmOccurred;
        /// <summary>
        /// Raised from Connect with true when the login succeeded and false otherwise, including
        /// when SDK setup fails.
        /// </summary>
        public event System.EventHandler<bool> OnConnectionStateChanged;
        private void _exporter_ExportProgress(object sender, int e)
        {
        }


        public void VideoResize(int h, int w)
        {
        }

        public void PTZ_Get_Preset(string presetName, string channelno)
        {
        }

        public void PTZ_Set_Preset(string presetName, string channelno)
        {
        }

        /// <summary>
        /// Moves the camera on m_channel, the channel set by blnShowStream. It does nothing without
        /// a login. Movement and zoom buttons send their command with 4 as the second parameter.
        /// HOME and the four diagonal buttons send nothing.
        /// </summary>
        public void Do_PTZ(Enum_PTZ_Button ptzDirection, string chno)
        {
            try
            {
                int chn = Convert.ToInt32(m_channel);
                if (LoginId == System.IntPtr.Zero)
                {
                    return;
                }

                switch (ptzDirection)
                {
                    case Enum_PTZ_Button.HOME:
                        break;
                    case Enum_PTZ_Button.LEFT:
                        DoPTZ(chn, (uint)EM_PTZ_COMMAND_TYPE.LEFT, 0, 4, false);
                        break;
                    case Enum_PTZ_Button.RIGHT:
                        DoPTZ(chn, (uint)EM_PTZ_COMMAND_TYPE.RIGHT, 0, 4, false);
                        break;
                    case Enum_PTZ_Button.UP:
                        DoPTZ(chn, (uint)EM_PTZ_COMMAND_TYPE.UP, 0, 4, false);
                        break;
                    case Enum_PTZ_Button.DOWN:
                        DoPTZ(chn, (uint)EM_PTZ_COMMAND_TYPE.DOWN, 0, 4, false);
                        break;
                    case Enum_PTZ_Button.UP_LEFT:
                        break;
                    case Enum_PTZ_Button.UP_RIGHT:
                        break;
                    case Enum_PTZ_Button.DOWN_LEFT:
                        break;
                    case Enum_PTZ_Button.DOWN_RIGHT:
                        break;
                    case Enum_PTZ_Button.ZOOM_IN:
                        DoPTZ(chn, (uint)EM_PTZ_COMMAND_TYPE.ZOOM_ADD, 0, 4, false);
                        break;
                    case Enum_PTZ_Button.ZOOM_OUT:
                        DoPTZ(chn, (uint)EM_PTZ_COMMAND_TYPE.ZOOM_DEC, 0, 4, false);
                        break;
                    case Enum_PTZ_Button.STOP:
                        // STOP sends the UP command with the stop flag set, which ends the
                        // movement.
                        DoPTZ(chn, (uint)EM_PTZ_COMMAND_TYPE.UP,0, 4, true);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }

        }



        /// <summary>
        /// Control the device PTZ
        /// </summary>
        /// <param name="channelNO">Channel number</param>
        /// <param name="type">PTZ control command</param>
        /// <param name="p1">parameter1</param>
        /// <param name="p2">parameter2</param>
        /// <param name="stop">stop the PTZ movement</param>
        private void DoPTZ(int channelNO,uint type,int p1, int p2, bool stop)
        {
            try
            {
                bool ret = NETClient.PTZControl(LoginId, channelNO, type, p1, p2,0,  stop, IntPtr.Zero);

                // A refused PTZ command is logged with the SDK's last error and not reported to
                // the caller.
                if (!ret)
                {
                    ExceptionHandler.handleException(NETClient.GetLastError());
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.handleException(e);
            }
        }

        /// <summary>
        /// Expects IPAddress as "host:port" and splits at the first colon. A value without a colon
        /// throws IndexOutOfRangeException, and a port that is not a number throws FormatException.
        /// </summary>
        public Task<bool> Connect()
        {
            NetSDKCS.NET_DEVICEINFO_Ex lpDeviceInfo = new NetSDKCS.NET_DEVICEINFO_Ex();
            return Connect(IPAddress.Split(':')[0],(Int16)Convert.ToInt32(IPAddress.Split(':')[1]),Username,Password,ref lpDeviceInfo);
        }

        /// <summary>
        /// Shared login path. It sets up the SDK if needed, stores the target in the _current
        /// fields, and logs in over TCP with the high-security login, which fills pstDevInfo. The
        /// result goes out through OnConnectionStateChanged and the returned task, which is always
        /// already complete.
        /// </summary>
        private Task<bool> Connect(string szDevIP, Int16 wDevPort, string szUserName, string szPassword,ref NetSDKCS.NET_DEVICEINFO_Ex pstDevInfo)
        {
            if (!sdkInitialized)
                Init();

            // Checked again because Init can leave the flag false when NETClient.Init fails.
            if (!sdkInitialized)
            {
                ExceptionHandler.handleException("Failed to init NVR sdk");
                OnConnectionStateChanged?.BeginInvoke(this, false, null, null);
                LoginId = IntPtr.Zero;
                return Task.FromResult(false);
            }

            _currentIP = szDevIP;
            _currentPort = wDevPort;
            _currentUsername = szUserName;
            _currentPassword = szPassword;


            LoginId = NETClient.LoginWithHighLevelSecurity(_currentIP,
                                                           (ushort)_currentPort,
                                                           _currentUsername,
                                                           _currentPassword,
                                                           EM_LOGIN_SPAC_CAP_TYPE.TCP,
                                                           IntPtr.Zero,
                                                           ref pstDevInfo);
            // Registered before the state event is raised, so callbacks arriving for this login
            // can find the instance.
            if (LoginId != IntPtr.Zero)
                m_Logins[LoginId] = this;
            OnConnectionStateChanged?.BeginInvoke(this, LoginId != IntPtr.Zero, null, null);
            if (LoginId == System.IntPtr.Zero)
            {
                ExceptionHandler.handleException(string.Format("Failed to connect with Recorder Ip: {0}, Port: {1} because {2}", szDevIP, wDevPort,NETClient.GetLastError()));
                return Task.FromResult(false);
            }

            return Task.FromResult(LoginId != IntPtr.Zero);
        }

        private Task<bool> Disconnect()
        {
            return Task.FromResult( NETClient.Logout(LoginId));
        }

        public bool ConnectionStatus
        {
            get
            {
                return LoginId != IntPtr.Zero;
            }
        }

        /// <summary>
        /// The callbacks are built from the instance that runs Init. m_DisConnectCallBack is
        /// created once and reused after Cleanup. The reconnect and message callbacks are rebuilt
        /// on each Init, so after a Cleanup they point at the instance that initialised last.
        /// </summary>
        private Task<bool> Init()
        {
            // The flag is checked again inside the lock, which is static as the flag is, so
            // concurrent callers run Init only once.
            lock (m_initLock)
            {
                if (!sdkInitialized)
                {
                    if (m_DisConnectCallBack == null)
                        m_DisConnectCallBack = new fDisConnectCallBack(DisConnectCallBack);

                    m_ReConnectCallBack = new fHaveReConnectCallBack(ReConnectCallBack);
                    m_MessageCallback = new fMessCallBackEx(AlarmCallBackEx);

                    sdkInitialized = NETClient.Init(m_DisConnectCallBack, IntPtr.Zero);
                    NETClient.SetAutoReconnect(m_ReConnectCallBack, IntPtr.Zero);
                    NETClient.SetDVRMessCallBackEx1(m_MessageCallback, IntPtr.Zero);
                }
                
                return Task.FromResult(sdkInitialized);
            } 
        }

        /// <summary>
        /// Receives every alarm message the SDK delivers after StartListenEx. It keeps one entry in
        /// m_ManageAlarmInfo per alarm type and channel. A start is reported to OnAlarmOccurred
        /// only when no entry exists for that pair. A stop is reported only when an entry does
        /// exist. Repeated start or stop messages for the same pair therefore raise no events. The
        /// method returns true for every command, whether or not it was handled.
        /// </summary>
        private bool AlarmCallBackEx(int lCommand, IntPtr lLoginID, IntPtr pBuf, uint dwBufLen, IntPtr pchDVRIP, int nDVRPort, bool bAlarmAckFlag, int nEventID, IntPtr dwUser)
        {
            Dahua_NVR_v1_0_0 owner;
            // A message for a login other than this instance's is passed to the registered owner.
            // A login not found in m_Logins is handled by this instance.
            if (lLoginID != LoginId && m_Logins.TryGetValue(lLoginID, out owner))
                return owner.AlarmCallBackEx(lCommand, lLoginID, pBuf, dwBufLen, pchDVRIP, nDVRPort, bAlarmAckFlag, nEventID, dwUser);
            EM_ALARM_TYPE alarmType = (EM_ALARM_TYPE)lCommand;
            switch (alarmType)
            {
                case EM_ALARM_TYPE.ALARM_ALARM_EX:
                case EM_ALARM_TYPE.MOTION_ALARM_EX:
                case EM_ALARM_TYPE.VIDEOLOST_ALARM_EX:
                case EM_ALARM_TYPE.SHELTER_ALARM_EX:
                case EM_ALARM_TYPE.DISKFULL_ALARM_EX:
                case EM_ALARM_TYPE.DISKERROR_ALARM_EX:
                    {
                        // Treats each byte as one channel. A byte of 1 records a start when none
                        // is open for that type and channel, and any other byte closes an open
                        // one. For example, a buffer 0,1,0 starts channel 1, and a later 0,0,0
                        // stops it.
                        data = new byte[dwBufLen];
                        Marshal.Copy(pBuf, data, 0, (int)dwBufLen);
                        for(int i=0;i< dwBufLen;i++)
                        {
                                if (data[i] == 1)
                            {
                                AlarmInfo alarmInfo = new AlarmInfo();

                                alarmInfo.AlarmType = alarmType;
                                alarmInfo.ID = i;
                                alarmInfo.Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                alarmInfo.Channel = i;
                                alarmInfo.Status = ALARM_START;

                                // This lookup is what keeps repeated starts for the same type and
                                // channel from raising more events.
                                if (m_ManageAlarmInfo.Find(p=> p.AlarmType==alarmType && p.Channel== i) == null)
                                {
                                    m_ManageAlarmInfo.Add(alarmInfo);
                                    m_ID += 1;

                                    ExceptionHandler.handleException(string.Format("Alarm Rec alarm type {0} channel no {1} alarm status {2}",alarmInfo.AlarmType,alarmInfo.Channel,alarmInfo.Status));

                                    OnAlarmOccurred?.Invoke(this, new RecorderAlarmEventArgs() 
                                    {
                                        RecorderIp= IPAddress,
                                        ChannelUniqueId=alarmInfo.Channel.ToString(),
                                        ChannelNo=alarmInfo.Channel,
                                        RecorderId=DeviceId,
                                        EventType=(int)alarmInfo.AlarmType,
                                        EventTypeName= alarmInfo.AlarmType.ToString()
                                    });
                                }
                            }
                            else
                            {
                                AlarmInfo alarmInfo = m_ManageAlarmInfo.Find(p => p.AlarmType == alarmType && p.Channel == i);
                                if (alarmInfo != null)
                                {
                                    AlarmInfo alarmInfoOver = new AlarmInfo();

                                    alarmInfoOver.AlarmType = alarmType;
                                    alarmInfoOver.ID = m_ID;
                                    alarmInfoOver.Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                    alarmInfoOver.Channel = i;
                                    alarmInfoOver.Status = ALARM_STOP;

                                    m_ManageAlarmInfo.Remove(alarmInfo);
                                    m_ID += 1;

                                    ExceptionHandler.handleException(string.Format("Alarm Rec alarm type {0} channel no {1} alarm status {2}", alarmInfoOver.AlarmType, alarmInfoOver.Channel, alarmInfoOver.Status));

                                    OnAlarmOccurred?.Invoke(this, new RecorderAlarmEventArgs()
                                    {
                                        RecorderIp = IPAddress,
                                        ChannelUniqueId = alarmInfoOver.Channel.ToString(),
                                        ChannelNo = alarmInfoOver.Channel,
                                        RecorderId = DeviceId,
                                        EventType = (int)alarmInfoOver.AlarmType,
                                        EventTypeName = alarmInfoOver.AlarmType.ToString()
                                    });
                                }

                            }
                        }
                    }
                    break;

                case EM_ALARM_TYPE.EVENT_MOTIONDETECT:
                    {
                        // Reads the event structure from the SDK buffer. nEventAction 1 is handled
                        // as a start, 2 as a stop, and other values are ignored.
                        NET_ALARM_MOTIONDETECT_INFO info = (NET_ALARM_MOTIONDETECT_INFO)Marshal.PtrToStructure(pBuf, typeof(NET_ALARM_MOTIONDETECT_INFO));
                        if (1 == info.nEventAction)
                        {
                            AlarmInfo alarmInfo = new AlarmInfo();

                            alarmInfo.AlarmType = alarmType;
                            alarmInfo.ID = m_ID;
                            alarmInfo.Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            alarmInfo.Channel = info.nChannelID;
                            alarmInfo.Status = ALARM_START;

                            if (m_ManageAlarmInfo.Find(p => p.AlarmType == alarmType && p.Channel == info.nChannelID) == null)
                            {
                                m_ManageAlarmInfo.Add(alarmInfo);
                                m_ID += 1;

                                ExceptionHandler.handleException(string.Format("Alarm Rec alarm type {0} channel no {1} alarm status {2}", alarmInfo.AlarmType, alarmInfo.Channel, alarmInfo.Status));

                                OnAlarmOccurred?.Invoke(this, new RecorderAlarmEventArgs()
                                {
                                    RecorderIp = IPAddress,
                                    ChannelUniqueId = alarmInfo.Channel.ToString(),
                                    ChannelNo = alarmInfo.Channel,
                                    RecorderId = DeviceId,
                                    EventType = (int)alarmInfo.AlarmType,
                                    EventTypeName = alarmInfo.AlarmType.ToString()
                                });
                            }
                        }
                        else if (2 == info.nEventAction)
                        {
                            AlarmInfo alarmInfo = m_ManageAlarmInfo.Find(p => p.AlarmType == alarmType && p.Channel == info.nChannelID);
                            if (alarmInfo != null)
                            {
                                AlarmInfo alarmInfoOver = new AlarmInfo();

                                alarmInfoOver.AlarmType = alarmType;
                                alarmInfoOver.ID = m_ID;
                                alarmInfoOver.Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                alarmInfoOver.Channel = info.nChannelID;
                                alarmInfoOver.Status = ALARM_STOP;

                                m_ManageAlarmInfo.Remove(alarmInfo);
                                m_ID += 1;

                                ExceptionHandler.handleException(string.Format("Alarm Rec alarm type {0} channel no {1} alarm status {2}", alarmInfoOver.AlarmType, alarmInfoOver.Channel, alarmInfoOver.Status));

                                OnAlarmOccurred?.Invoke(this, new RecorderAlarmEventArgs()
                                {
                                    RecorderIp = IPAddress ,
                                    ChannelUniqueId = alarmInfoOver.Channel.ToString(),
                                    ChannelNo = alarmInfoOver.Channel,
                                    RecorderId = DeviceId,
                                    EventType = (int)alarmInfoOver.AlarmType,
                                    EventTypeName = alarmInfoOver.AlarmType.ToString()
                                });
                            }
                        }

                    }
                    break;
                case EM_ALARM_TYPE.EVENT_CROSSREGION_DETECTION:
                    {
                        // Same start and stop handling as motion detection, keyed by the channel
                        // in the cross-region structure.
                        NET_ALARM_EVENT_CROSSREGION_INFO info = (NET_ALARM_EVENT_CROSSREGION_INFO)Marshal.PtrToStructure(pBuf, typeof(NET_ALARM_EVENT_CROSSREGION_INFO));
                        if (1 == info.nEventAction)
                        {
                            AlarmInfo alarmInfo = new AlarmInfo();

                            alarmInfo.AlarmType = alarmType;
                            alarmInfo.ID = m_ID;
                            alarmInfo.Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            alarmInfo.Channel = info.nChannelID;
                            alarmInfo.Status = ALARM_START;

                            if (m_ManageAlarmInfo.Find(p => p.AlarmType == alarmType && p.Channel == info.nChannelID) == null)
                            {
                                m_ManageAlarmInfo.Add(alarmInfo);
                                m_ID += 1;

                                ExceptionHandler.handleException(string.Format("Alarm Rec alarm type {0} channel no {1} alarm status {2}", alarmInfo.AlarmType, alarmInfo.Channel, alarmInfo.Status));

                                OnAlarmOccurred?.Invoke(this, new RecorderAlarmEventArgs()
                                {
                                    RecorderIp = IPAddress,
                                    ChannelUniqueId = alarmInfo.Channel.ToString(),
                                    ChannelNo = alarmInfo.Channel,
                                    RecorderId = DeviceId,
                                    EventType = (int)alarmInfo.AlarmType,
                                    EventTypeName = alarmInfo.AlarmType.ToString()
                                });
                            }
                        }
                        else if (2 == info.nEventAction)
                        {
                            AlarmInfo alarmInfo = m_ManageAlarmInfo.Find(p => p.AlarmType == alarmType && p.Channel == info.nChannelID);
                            if (alarmInfo != null)
                            {
                                AlarmInfo alarmInfoOver = new AlarmInfo();

                                alarmInfoOver.AlarmType = alarmType;
                                alarmInfoOver.ID = m_ID;
                                alarmInfoOver.Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                alarmInfoOver.Channel = info.nChannelID;
                                alarmInfoOver.Status = ALARM_STOP;

                                m_ManageAlarmInfo.Remove(alarmInfo);
                                m_ID += 1;

                                ExceptionHandler.handleException(string.Format("Alarm Rec alarm type {0} channel no {1} alarm status {2}", alarmInfoOver.AlarmType, alarmInfoOver.Channel, alarmInfoOver.Status));

                                OnAlarmOccurred?.Invoke(this, new RecorderAlarmEventArgs()
                                {
                                    RecorderIp = IPAddress,
                                    ChannelUniqueId = alarmInfoOver.Channel.ToString(),
                                    ChannelNo = alarmInfoOver.Channel,
                                    RecorderId = DeviceId,
                                    EventType = (int)alarmInfoOver.AlarmType,
                                    EventTypeName = alarmInfoOver.AlarmType.ToString()
                                });
                            }
                        }

                    }
                    break;
                default:
                    // Unhandled commands are written to the console in hex; 4096 prints as 1000.
                    Console.WriteLine(lCommand.ToString("X"));
                    break;
            }
            return true;
        }

        private void ReConnectCallBack(IntPtr lLoginID, IntPtr pchDVRIP, Int32 nDVRPort, IntPtr dwUser)
        {
           
        }

        /// <summary>
        /// Runs on an SDK thread when a connection drops. It removes the owning instance from
        /// m_Logins and clears its LoginId, so ConnectionStatus turns false. Logins not in the
        /// table are ignored.
        /// </summary>
        private void DisConnectCallBack(IntPtr lLoginID, IntPtr pchDVRIP, Int32 nDVRPort, IntPtr dwUser)
        {
            Dahua_NVR_v1_0_0 owner;
            if (m_Logins.TryRemove(lLoginID, out owner))
                owner.LoginId = IntPtr.Zero;
        }
       

        /// <summary>
        /// Takes the recorder's details from the Nvr record and logs in. nvr.IPAddress must be
        /// "host:port". _currentIP briefly holds that whole text until Connect overwrites it with
        /// the host part.
        /// </summary>
        public Task<bool> ConnectForAlarm(Nvr nvr)
        {
            DeviceId = nvr.ID;
            IPAddress = nvr.IPAddress;
            UserId = nvr.UserId;
            Username = nvr.Username;
            Password = nvr.Password;

            _currentIP = nvr.IPAddress;
            _currentUsername = nvr.Username;
            _currentPassword = nvr.Password;

            NetSDKCS.NET_DEVICEINFO_Ex lpDeviceInfo = new NetSDKCS.NET_DEVICEINFO_Ex();
            return Connect(IPAddress.Split(':')[0], (Int16)Convert.ToInt32(IPAddress.Split(':')[1]), Username, Password, ref lpDeviceInfo);
        }

        public async Task<bool> RegisterForAlerts()
        {
            return await  StartAlarmListening(); 
        }

        /// <summary>
        /// Starts alarm delivery on the current login; alarms then arrive through the message
        /// callback set in Init. It needs a successful Connect first so that LoginId is set.
        /// </summary>
        public Task<bool> StartAlarmListening()
        {
            return Task.FromResult( NetSDKCS.OriginalSDK.CLIENT_StartListenEx(LoginId));
        }

        public Task<bool> FillChannelsInfoAndRaiseAlarmIfChanged(List<Nvr> channels)
        {
            return Task.FromResult(true);
        }

        #endregion
    }
}
