/*
 * Drives one network video recorder through the NetDevSDK native API: it logs in, plays live or
 * recorded video from one channel into a shared WinForms control, sends PTZ moves, saves
 * snapshots, and turns SDK alarm and exception reports into OnAlarmOccurred events. The login
 * handle from Connect is passed to each stream, search and PTZ call. At most one stream handle is
 * open at a time, and StartLive and StartPlayback close the previous one through StopPlay before
 * opening another. SDK setup, its flag and the callback delegates are static and shared by all
 * instances, so the callbacks hand each report to the right instance through a static map from
 * login handle to instance. During playback a one-second timer polls the play position and passes
 * it to a static delegate.
 */
using DevDllManage;
using RentaZa.Comman;
using RentaZa.Wcf;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Contexts;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using System.Threading;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    [Serializable()]
    public class CPPLUS_Indigo_NVR_v1_0_0 : Common_ExternalRecorder, ILiveViewer, IRecorderAlarmHandler
    {
        /// <summary>
        /// Login handle from NETDEV_Login; IntPtr.Zero means not logged in, which ConnectionStatus
        /// reports and StartPlayback and Do_PTZ check before acting. It is also this instance's key
        /// in m_logins.
        /// </summary>
        IntPtr LoginId = IntPtr.Zero;
        /// <summary>
        /// Handle of the one open stream, live or playback, or zero when none is open; StopPlay
        /// closes it, and the shuttle commands, snapshots and the timer all act on it.
        /// </summary>
        IntPtr _handle = IntPtr.Zero;
        /// <summary>
        /// Whether _handle is a live or a playback stream; each is stopped by its own call.
        /// </summary>
        EMode m_mode = EMode.IDLE;
        /// <summary>
        /// The stream index blnShowStream chose, which VideoSwitchToLive asks for again.
        /// </summary>
        int m_streamType = 0;
        /// <summary>
        /// Static, so the playback timers of all instances report their time to the same
        /// subscriber.
        /// </summary>
        private static Dlg_PlayerTimeChanged dlg_PlayerTimeChanged;
        /// <summary>
        /// Static and shared by all instances; called with false and a message on login or stream
        /// failures, and with true and an empty message when blnShowStream succeeds.
        /// </summary>
        private static Dlg_NvrConnectionFails m_dlg_NvrConnectionFails;

        /// <summary>
        /// Range of the last successful playback; VideoSeek keeps m_EndTime and replays from a new
        /// start.
        /// </summary>
        public DateTime m_StartTime;
        public DateTime m_EndTime;
        /// <summary>
        /// Last playback position read by the timer, in local time.
        /// </summary>
        public DateTime m_CurrentTime;
        public string _currentIP = "";
        public short _currentPort = 0;
        public string _currentUsername = "";
        public string _currentPassword = "";
        public int _channelID = 0;
        /// <summary>
        /// Channel number as text, set by blnShowStream. VideoSwitchToPlayBack, VideoSwitchToLive,
        /// VideoSeek and Do_PTZ parse it with Convert.ToInt32, which throws FormatException while
        /// it is still empty.
        /// </summary>
        public string m_channel = string.Empty;

        [Newtonsoft.Json.JsonIgnore]
        public static Dlg_NvrConnectionFails Dlg_NvrConnectionFails
        {
            get { return m_dlg_NvrConnectionFails; }
            set { m_dlg_NvrConnectionFails = value; }
        }

        [Newtonsoft.Json.JsonIgnore]
        public static Dlg_PlayerTimeChanged DlgPlayerTimeChanged
        {
            get { return dlg_PlayerTimeChanged; }
            set { dlg_PlayerTimeChanged = value; }
        }

        /// <summary>
        /// Ticks every 1000 ms once StartPlayback starts it. With no SynchronizingObject,
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so DlgPlayerTimeChanged
        /// handlers run off the UI thread.
        /// </summary>
        [NonSerialized]
        private System.Timers.Timer m_timer = new System.Timers.Timer(1000);

        /// <summary>
        /// Created once by StartAlarmListening and bound to the instance that created them; static
        /// fields keep the delegates reachable while the SDK holds them.
        /// </summary>
        public static NetDevSDK.NETDEV_AlarmMessCallBack_PF_V30 MessageCallback = null;
        public static NetDevSDK.NETDEV_ExceptionCallBack_PF ExceptionCallback = null;

        /// <summary>
        /// Every logged-in instance by its login handle. The callbacks above are bound to the
        /// instance that made them, so they hand each report on to the instance whose login it
        /// came on.
        /// </summary>
        private static readonly ConcurrentDictionary<IntPtr, CPPLUS_Indigo_NVR_v1_0_0> m_logins = new ConcurrentDictionary<IntPtr, CPPLUS_Indigo_NVR_v1_0_0>();

        /// <summary>
        /// One control shared by all instances; its window handle is where both live and playback
        /// video are drawn. StartLive and StartPlayback reach it through BeginInvoke, which needs
        /// the control's window handle to exist already.
        /// </summary>
        [NonSerialized]
        public static UserControl Ctrl_IndigoPlayer = new UserControl();

        /// <summary>
        /// Static, so the last PTZ command sent is shared by all instances.
        /// </summary>
        private static NETDEV_PTZ_E m_ptzCommand = NETDEV_PTZ_E.NETDEV_PTZ_MOVE_STOP;

        enum EMode
        {
            IDLE = 0, LIVE, PLAYBACK
        }

        /// <summary>
        /// Shared by all instances: one instance's Cleanup clears it for all of them, and the next
        /// Connect on any instance runs Init again.
        /// </summary>
        static bool sdkInitialized = false;
        private static readonly object m_initLock = new object();

        public CPPLUS_Indigo_NVR_v1_0_0()
        {
        }

        public override StreamInfo GetStreamInfo()
        {
            return base.GetStreamInfo();
        }

        public object PlayerControl { get; set; }

        /// <summary>
        /// Reads the playback position, which the SDK gives as seconds since 1970-01-01, and turns
        /// it into local time; when the read returns 0 the tick is skipped and nothing is reported.
        /// </summary>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                long returnValue = 0;
                if (NetDevSDK.NETDEV_PlayBackControl(_handle, Convert.ToInt32(NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_GET_TIME), ref returnValue) == 0)
                {
                    return;
                }

                // Seconds since 1st Jan 1970
                var utc = new System.DateTime(1970, 1, 1);
                utc = TimeZone.CurrentTimeZone.ToLocalTime(utc);
                m_CurrentTime = (utc.AddSeconds(returnValue));

                if (dlg_PlayerTimeChanged != null)
                    dlg_PlayerTimeChanged(m_CurrentTime);
            }
            catch (Exception v_e)
            {
                ExceptionHandler.handleException(v_e);
            }
        }

        private void StopTimer()
        {
            try
            {
                m_timer.Stop();
            }
            catch (Exception v_e)
            {
                ExceptionHandler.handleException(v_e);
            }
        }

        private void StartTimer()
        {
            try
            {
                m_timer.Start();
            }
            catch (Exception v_e)
            {
                ExceptionHandler.handleException(v_e);
            }
        }

        /// <summary>
        /// Replays from dateTime up to the present on the stored channel, then attaches the
        /// time-reporting handler; nothing is attached when StartPlayback fails.
        /// </summary>
        public void VideoSwitchToPlayBack(DateTime dateTime)
        {
            try
            {
                bool blnRtn = StartPlayback(dateTime, DateTime.Now, Convert.ToInt32(m_channel));
                if (!blnRtn)
                    return;
                // The handler is removed before it is added, so it is attached once however often
                // playback starts.
                m_timer.Elapsed -= new ElapsedEventHandler(timer_Elapsed);
                m_timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        public void VideoSwitchToLive()
        {
            // Stops the time reports of any playback first; StartLive then closes the old stream
            // itself before it opens live video.
            if (m_timer.Enabled)
                m_timer.Stop();
            try
            {
                // Asks for the stream type chosen in blnShowStream.
                bool blnRtn = StartLive(Convert.ToInt32(m_channel), m_streamType);
                if (!blnRtn)
                    return;
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        /// <summary>
        /// Logs in with the given stream info, stores the channel, maps the stream name to an SDK
        /// stream index, then opens live video when IsLive is not 1 and playback when it is 1. The
        /// connection-fails delegate hears true only after a stream starts. A failed login or an
        /// exception reports false here, and a failed start reports false from inside StartLive or
        /// StartPlayback.
        /// </summary>
        public void blnShowStream(StreamInfo v_sinStreamInfo)
        {
            NETDEV_DEVICE_INFO_S stDevInfo = new NETDEV_DEVICE_INFO_S();

            try
            {
                #region Login Process code

                // The short cast keeps the low 16 bits, so in an unchecked context ports above
                // 32767 turn negative: 40000 becomes -25536.
                _currentPort = (short)Convert.ToInt32(v_sinStreamInfo.Port);
                IPAddress = _currentIP = v_sinStreamInfo.IPAddress;
                Username = _currentUsername = v_sinStreamInfo.userName;
                Password = _currentPassword = v_sinStreamInfo.Password;


                // Connect completes synchronously, so .Result does not wait on anything; its
                // outcome is read from LoginId below.
                _ = Connect(_currentIP, _currentPort, _currentUsername, _currentPassword, ref stDevInfo).Result;

                if (LoginId == IntPtr.Zero)
                {
                    if (m_dlg_NvrConnectionFails != null)
                        m_dlg_NvrConnectionFails(false, "Login error NVR IP " + v_sinStreamInfo.IPAddress);
                    ExceptionHandler.handleException("blnShowStream Login error  " + NetDevSDK.NETDEV_GetLastError());
                    return;
                }
                ExceptionHandler.handleException("blnShowStream user id =  " + LoginId);
                DeviceInfo indigoDeviceInfo = new DeviceInfo();

                indigoDeviceInfo.m_lpDevHandle = LoginId;
                indigoDeviceInfo.m_ip = _currentIP;
                indigoDeviceInfo.m_port = _currentPort;
                indigoDeviceInfo.m_userName = _currentUsername;
                indigoDeviceInfo.m_password = _currentPassword;
                indigoDeviceInfo.m_stDevInfo = stDevInfo;
                m_channel = v_sinStreamInfo.ChannelNO;

                #endregion Login Process code

                // Rewrites StreamType on the caller's object: "Main_Stream" becomes "0",
                // "Sub_Stream" becomes "1" and "Third_Stream" becomes "2". Anything else becomes
                // "0", including a value that is already numeric such as "1".
                switch (v_sinStreamInfo.StreamType)
                {
                    case "Main_Stream": v_sinStreamInfo.StreamType = "0"; break;
                    case "Sub_Stream": v_sinStreamInfo.StreamType = "1"; break;
                    case "Third_Stream": v_sinStreamInfo.StreamType = "2"; break;
                    default: v_sinStreamInfo.StreamType = "0"; break;
                }
                m_streamType = Convert.ToInt32(v_sinStreamInfo.StreamType);
                // An IsLive of anything other than 1 opens live video; exactly 1 opens playback
                // from PlayBackStartTime to PlayBackEndTime.
                if (v_sinStreamInfo.IsLive != 1)
                {
                    bool blnRtn = StartLive(Convert.ToInt32(v_sinStreamInfo.ChannelNO), Convert.ToInt32(v_sinStreamInfo.StreamType));
                    if (!blnRtn)
                        return;
                }
                else
                {
                    try
                    {
                        bool blnRtn = StartPlayback(v_sinStreamInfo.PlayBackStartTime, v_sinStreamInfo.PlayBackEndTime, Convert.ToInt32(v_sinStreamInfo.ChannelNO));
                        if (!blnRtn)
                            return;
                        m_timer.Elapsed -= new ElapsedEventHandler(timer_Elapsed);
                        m_timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.handleException(ex);
                    }
                }

                if (m_dlg_NvrConnectionFails != null)
                    m_dlg_NvrConnectionFails(true, "");
            }
            catch (Exception stEx)
            {
                ExceptionHandler.handleException("blnShowStream  error  " + stEx);
                if (m_dlg_NvrConnectionFails != null)
                    m_dlg_NvrConnectionFails(false, "Show Stream  error NVR ip " + v_sinStreamInfo.IPAddress);
            }
        }

        /// <summary>
        /// Counts whole seconds from 1970-01-01 to the parsed time with no time-zone shift.
        /// Convert.ToDateTime uses the current culture and throws FormatException on text it cannot
        /// parse.
        /// </summary>
        private long getLongTime(string strTime)
        {
            DateTime convertedDate = Convert.ToDateTime(strTime);
            DateTime utcZero = new DateTime(1970, 1, 1);
            return (long)(convertedDate - utcZero).TotalSeconds;
        }
        /// <summary>
        /// Callers pass a UTC value; 1970-01-02 00:00 gives 86400, and the cast drops fractions of
        /// a second.
        /// </summary>
        private long getLongTime(DateTime strTime)
        {
            DateTime utcZero = new DateTime(1970, 1, 1);
            return (long)(strTime - utcZero).TotalSeconds;
        }
        /// <summary>
        /// Reverses getLongTime: 86400 gives "1970/01/02 00:00:00". The "/" in a custom format is
        /// the culture's date separator, so other cultures may print a different character.
        /// </summary>
        private string getStrTime(long time)
        {
            DateTime utcZero = new DateTime(1970, 1, 1);
            return utcZero.AddSeconds(time).ToString("yyyy/MM/dd HH:mm:ss");
        }

        /// <summary>
        /// Opens recorded video of intChannel between dtStart and dtEnd. When not logged in it
        /// returns false without touching the current stream. Otherwise it closes the current
        /// stream, checks that a recording search can be opened and closed, waits for the player
        /// window handle, then starts playback and the timer. A failed search or playback call also
        /// reports false to the connection-fails delegate.
        /// </summary>
        public bool StartPlayback(DateTime dtStart, DateTime dtEnd, int intChannel)
        {
            bool blnRtn = true;
            if (LoginId == IntPtr.Zero)
                return false;

            // Both times are converted to UTC before the seconds are counted, so a local
            // 1970-01-01 01:00 at UTC+1 becomes 0.
            long lTimeStart = getLongTime(dtStart.ToUniversalTime());
            long lTimeEnd = getLongTime(dtEnd.ToUniversalTime());

            int lChannel = intChannel;
            // The previous stream is closed before the search, so a failed search leaves nothing
            // playing.
            StopPlay();

            try
            {
                NETDEV_FILECOND_S stFile = new NETDEV_FILECOND_S();
                stFile.tBeginTime = lTimeStart;
                stFile.tEndTime = lTimeEnd;
                stFile.dwFileType = 0;
                stFile.dwChannelID = lChannel;

                IntPtr lpFindHandle = NetDevSDK.NETDEV_FindFile(LoginId, ref stFile);
                if (lpFindHandle == IntPtr.Zero)
                {
                    if (m_dlg_NvrConnectionFails != null)
                        m_dlg_NvrConnectionFails(false, "Failed to Start Palyback NVR IP " + _currentIP);
                    ExceptionHandler.handleException("Failed to Start Palyback(NET_DVR_PlayBackByTime_V40) for NVR ip: " + IPAddress + " channel no: " + intChannel + " because " + NetDevSDK.NETDEV_GetLastError());
                    return false;
                }
                else
                {
                    NETDEV_FINDDATA_S stFindData = new NETDEV_FINDDATA_S();

                    // Reads entries until FindNextFile stops returning NETDEV_TRUE. The loop body
                    // is empty, so the result depends only on whether the search opens and closes.
                    while (NetDevSDK.NETDEV_FindNextFile(lpFindHandle, ref stFindData) == (int)emNETRET.NETDEV_TRUE)
                    {

                    }

                    if (NetDevSDK.NETDEV_FindClose(lpFindHandle) == 0)
                    {
                        return false;
                    }
                }

                // Filled on the UI thread by the delegate below while this thread polls every 100
                // ms. Because this thread waits, StartPlayback must not run on the thread that
                // owns Ctrl_IndigoPlayer, or the delegate can never run and the wait never ends.
                IntPtr p_handle = IntPtr.Zero;
                Ctrl_IndigoPlayer.BeginInvoke((MethodInvoker)delegate ()
                {
                    try
                    {
                        p_handle = Ctrl_IndigoPlayer.Handle;

                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.handleException("Failed to Start Playback for NVR ip: " + IPAddress + " channel no: " + intChannel + " because " + ex.Message);
                    }
                });
                while (blnRtn)
                {
                    if (p_handle != IntPtr.Zero)
                    {
                        break;
                    }
                    Thread.Sleep(100);
                }
                NETDEV_PLAYBACKCOND_S stPlayBack = new NETDEV_PLAYBACKCOND_S();
                stPlayBack.tBeginTime = lTimeStart;
                stPlayBack.tEndTime = lTimeEnd;
                stPlayBack.dwChannelID = lChannel;
                // Streams over RTP on TCP and draws into the shared control's window.
                stPlayBack.dwLinkMode = (int)NETDEV_PROTOCAL_E.NETDEV_TRANSPROTOCAL_RTPTCP;
                stPlayBack.hPlayWnd = p_handle;
                _handle = NetDevSDK.NETDEV_PlayBackByTime(LoginId, ref stPlayBack);
                if (_handle == IntPtr.Zero)
                {
                    int iErr = NetDevSDK.NETDEV_GetLastError();
                    if (m_dlg_NvrConnectionFails != null)
                        m_dlg_NvrConnectionFails(false, "Failed to Start Palyback NVR IP " + _currentIP);
                    ExceptionHandler.handleException("Failed to Start Playback(NET_DVR_PlayBackControl_V40) for NVR ip: " + IPAddress + " channel no: " + intChannel + " because " + iErr);
                    return false;
                }
                // Only a successful start records the range, sets the mode that StopPlay uses to
                // pick its stop call, and starts the timer.
                m_StartTime = dtStart;
                m_EndTime = dtEnd;
                m_mode = EMode.PLAYBACK;
                StartTimer();
                return true;
            }
            catch (Exception ex)
            {
                if (m_dlg_NvrConnectionFails != null)
                    m_dlg_NvrConnectionFails(false, "Failed to Start Palyback NVR IP " + _currentIP);
                ExceptionHandler.handleException("Failed to Start Playback for NVR ip: " + IPAddress + " channel no: " + intChannel + " because " + ex.Message);
                blnRtn = false;
            }

            return blnRtn;
        }

        private void PlayerForm_DragEnter(object sender, DragEventArgs e)
        {

        }

        /// <summary>
        /// Marks string data as a copy and refuses any other data.
        /// </summary>
        private void PlayerForm_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                if (e.Data.GetDataPresent(typeof(System.String)))
                {
                    e.Effect = DragDropEffects.Copy;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
            catch (Exception v_e)
            {
                ExceptionHandler.handleException(v_e);
            }
        }



        /// <summary>
        /// A live handle is stopped with NETDEV_StopRealPlay and a playback handle with
        /// NETDEV_StopPlayBack. _handle is cleared afterwards.
        /// </summary>
        public void StopPlay()
        {
            try
            {
                if (_handle != IntPtr.Zero)
                {
                    if (m_mode == EMode.PLAYBACK)
                        NetDevSDK.NETDEV_StopPlayBack(_handle);
                    else
                        NetDevSDK.NETDEV_StopRealPlay(_handle);
                    _handle = IntPtr.Zero;
                }

                // Stopped even when no stream was open, so no time reports follow a close.
                StopTimer();
            }
            catch (Exception v_e)
            {
                ExceptionHandler.handleException(v_e);
            }
        }

        /// <summary>
        /// Does nothing when no stream is open. The directory is created first, and CreateDirectory
        /// does nothing if it already exists. The file name is the current time as a Windows file
        /// time, a single number placed inside path.
        /// </summary>
        public void GetSnapshot(string path)
        {
            try
            {
                if (_handle != IntPtr.Zero)
                {
                    System.IO.Directory.CreateDirectory(path);
                    path = path + "\\" + System.DateTime.Now.ToFileTime();

                    // Converting string to UTF8 format
                    byte[] utf8Buffer;
                    // Paths longer than 260 UTF-8 bytes make GetUTF8Buffer throw, and the catch
                    // below logs it.
                    GetUTF8Buffer(path, 260, out utf8Buffer);

                    int ret = NetDevSDK.NETDEV_CapturePicture(_handle, utf8Buffer, 0);
                    if (ret == 0)
                    {
                        ExceptionHandler.handleException("Snapshot Failed for NVR ip: " + IPAddress + " ");
                        return;
                    }
                }
            }
            catch (Exception v_Exception)
            {
                ExceptionHandler.handleException(v_Exception);
            }
        }

        // Converting string to UTF8 format
        public void GetUTF8Buffer(string inputString, int bufferLen, out byte[] utf8Buffer)
        {
            // Bytes past the text stay zero, so a shorter string ends in a zero byte: "ab" in 4
            // bytes gives 61 62 00 00. Input longer than bufferLen throws
            // IndexOutOfRangeException.
            utf8Buffer = new byte[bufferLen];
            Byte[] utf8Bytes = UTF8Encoding.UTF8.GetBytes(inputString);
            for (int jj = 0; jj < utf8Bytes.Length; jj++)
            {
                utf8Buffer[jj] = utf8Bytes[jj];
            }
        }

        /// <summary>
        /// Sends one playback-control command to _handle. Fixed rates go straight to
        /// NETDEV_PLAY_CTRL_RATE, while SpeedUp and SpeedDown read the current rate and step it by
        /// one.
        /// </summary>
        public void PlaybackShuttleCommand(EShuttleAction action)
        {
            try
            {
                long temp = 0;

                switch (action)
                {
                    case EShuttleAction.Resume:
                        temp = 0;
                        NetDevSDK.NETDEV_PlayBackControl(_handle, Convert.ToInt32(NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_START), ref temp);
                        break;

                    case EShuttleAction.Pause:
                        temp = 0;
                        NetDevSDK.NETDEV_PlayBackControl(_handle, Convert.ToInt32(NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_PAUSE), ref temp);
                        break;

                    case EShuttleAction.FrameForward:
                        temp = 23;
                        NetDevSDK.NETDEV_PlayBackControl(_handle, Convert.ToInt32(NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_FRAME), ref temp);
                        break;

                    case EShuttleAction.FrameBackward:
                        temp = 24;
                        NetDevSDK.NETDEV_PlayBackControl(_handle, Convert.ToInt32(NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_FRAME), ref temp);
                        break;

                    // Reads the current rate and moves to the next NETDEV_PLAY_RATE value. If that
                    // is above NETDEV_PLAY_RATE_16_1 it steps back, so the rate stays there.
                    case EShuttleAction.SpeedUp:
                        temp = 0;
                        NetDevSDK.NETDEV_PlayBackControl(_handle, Convert.ToInt32(NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_GETRATE), ref temp);
                        temp = temp + 1;
                        if (temp < (int)NETDEV_PLAY_RATE.NETDEV_PLAY_RATE_1 && temp > (int)NETDEV_PLAY_RATE.NETDEV_PLAY_RATE_4)
                        {
                            temp = (int)NETDEV_PLAY_RATE.NETDEV_PLAY_RATE_1;
                        }
                        else if (temp > (int)NETDEV_PLAY_RATE.NETDEV_PLAY_RATE_16_1)
                        {
                            temp = temp - 1;
                        }

                        NetDevSDK.NETDEV_PlayBackControl(_handle, Convert.ToInt32(NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_RATE), ref temp);
                        break;

                    // Works like SpeedUp in the other direction: steps down by one, and steps back
                    // up if that falls below NETDEV_PLAY_RATE_16_2.
                    case EShuttleAction.SpeedDown:
                        temp = 0;
                        NetDevSDK.NETDEV_PlayBackControl(_handle, Convert.ToInt32(NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_GETRATE), ref temp);
                        temp = temp - 1;
                        if (temp < (int)NETDEV_PLAY_RATE.NETDEV_PLAY_RATE_1 && temp > (int)NETDEV_PLAY_RATE.NETDEV_PLAY_RATE_4)
                        {
                            temp = (int)NETDEV_PLAY_RATE.NETDEV_PLAY_RATE_4;
                        }
                        else if (temp < (int)NETDEV_PLAY_RATE.NETDEV_PLAY_RATE_16_2)
                        {
                            temp = temp + 1;
                        }

                        NetDevSDK.NETDEV_PlayBackControl(_handle, Convert.ToInt32(NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_RATE), ref temp);
                        break;

                    case EShuttleAction.Forward:
                        temp = (int)NETDEV_PLAY_RATE.NETDEV_PLAY_RATE_1;
                        NetDevSDK.NETDEV_PlayBackControl(_handle, Convert.ToInt32(NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_RATE), ref temp);
                        break;

                    case EShuttleAction.Backward:
                        temp = (int)NETDEV_PLAY_RATE.NETDEV_PLAY_RATE_4;
                        NetDevSDK.NETDEV_PlayBackControl(_handle, Convert.ToInt32(NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_RATE), ref temp);
                        break;

                    case EShuttleAction.Forwardx2:
                        temp = (int)NETDEV_PLAY_RATE.NETDEV_PLAY_RATE_2;
                        NetDevSDK.NETDEV_PlayBackControl(_handle, Convert.ToInt32(NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_RATE), ref temp);
                        break;

                    case EShuttleAction.Backwardx2:
                        temp = (int)NETDEV_PLAY_RATE.NETDEV_PLAY_RATE_3;
                        NetDevSDK.NETDEV_PlayBackControl(_handle, Convert.ToInt32(NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_RATE), ref temp);
                        break;

                    case EShuttleAction.Forwardx4:
                        temp = (int)NETDEV_PLAY_RATE.NETDEV_PLAY_RATE_4_1;
                        NetDevSDK.NETDEV_PlayBackControl(_handle, Convert.ToInt32(NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_RATE), ref temp);
                        break;

                    case EShuttleAction.Backwardx4:
                        temp = (int)NETDEV_PLAY_RATE.NETDEV_PLAY_RATE_2_2;
                        NetDevSDK.NETDEV_PlayBackControl(_handle, Convert.ToInt32(NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_RATE), ref temp);
                        break;

                    case EShuttleAction.Forwardx8:
                        temp = (int)NETDEV_PLAY_RATE.NETDEV_PLAY_RATE_8_1;
                        NetDevSDK.NETDEV_PlayBackControl(_handle, Convert.ToInt32(NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_RATE), ref temp);
                        break;

                    case EShuttleAction.Backwardx8:
                        temp = (int)NETDEV_PLAY_RATE.NETDEV_PLAY_RATE_1_2;
                        NetDevSDK.NETDEV_PlayBackControl(_handle, Convert.ToInt32(NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_RATE), ref temp);
                        break;

                    case EShuttleAction.Forwardx16:
                        temp = (int)NETDEV_PLAY_RATE.NETDEV_PLAY_RATE_16_1;
                        NetDevSDK.NETDEV_PlayBackControl(_handle, Convert.ToInt32(NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_RATE), ref temp);
                        break;

                    case EShuttleAction.Backwardx16:
                        temp = (int)NETDEV_PLAY_RATE.NETDEV_PLAY_RATE_16_2;
                        NetDevSDK.NETDEV_PlayBackControl(_handle, Convert.ToInt32(NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_RATE), ref temp);
                        break;

                }
            }
            catch (Exception v_e)
            {

                ExceptionHandler.handleException(v_e);

            }
        }
        /// <summary>
        /// Restarts playback at SeekdateTime with the last end time and the stored channel. It does
        /// not attach the timer handler, so it relies on an earlier VideoSwitchToPlayBack or
        /// blnShowStream having done so.
        /// </summary>
        public void VideoSeek(DateTime SeekdateTime)
        {
            StartPlayback(SeekdateTime, m_EndTime, Convert.ToInt32(m_channel));
        }

        /// <summary>
        /// Opens live video of intChannel at stream index stream (0, 1 or 2 from blnShowStream)
        /// into the shared control. It closes the current stream first, so a failed start leaves
        /// nothing playing, and it sets LIVE mode only when NETDEV_RealPlay returns a handle.
        /// </summary>
        public bool StartLive(int intChannel, int stream)
        {
            NETDEV_PREVIEWINFO_S previewInfo = new NETDEV_PREVIEWINFO_S();

            StopPlay();

            previewInfo.dwChannelID = intChannel;
            previewInfo.dwLinkMode = (int)NETDEV_PROTOCAL_E.NETDEV_TRANSPROTOCAL_RTPTCP;
            previewInfo.dwStreamType = stream;
            // previewInfo is a captured local, so the UI-thread delegate and the loop below share
            // one variable. The loop spins until the handle is set, so this method must not run on
            // the thread that owns Ctrl_IndigoPlayer.
            Ctrl_IndigoPlayer.BeginInvoke((MethodInvoker)delegate ()
            {
                try
                {

                    previewInfo.hPlayWnd = Ctrl_IndigoPlayer.Handle;
                    ExceptionHandler.handleException("StartLive   BeginInvoke =  " + previewInfo.hPlayWnd);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.handleException("Failed to Start Live for NVR ip: " + IPAddress + " channel no: " + intChannel + ", stream: " + stream + " because " + ex);
                }
            });

            ExceptionHandler.handleException("StartLive   previewInfo.hPlayWnd =  " + previewInfo.hPlayWnd);
            while (true)
            {
                if (previewInfo.hPlayWnd != IntPtr.Zero)
                {
                    break;
                }
            }
            try
            {
                _handle = NetDevSDK.NETDEV_RealPlay(LoginId, ref previewInfo, IntPtr.Zero, IntPtr.Zero);
                if (_handle == IntPtr.Zero)
                {
                    if (m_dlg_NvrConnectionFails != null)
                        m_dlg_NvrConnectionFails(false, "Failed to Start Live for Channel NO " + intChannel);
                    ExceptionHandler.handleException("StartLive   NETDEV_RealPlay=  " + NetDevSDK.NETDEV_GetLastError());
                    return false;
                }
                m_mode = EMode.LIVE;
                return true;
            }
            catch (Exception ex)
            {
                if (m_dlg_NvrConnectionFails != null)
                    m_dlg_NvrConnectionFails(false, "Failed to Start Live for Channel NO " + intChannel);
                ExceptionHandler.handleException("StartLive   NETDEV_RealPlay exception  " + ex);
                return false;
            }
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
        /// Closes only the stream; the login stays available for later calls.
        /// </summary>
        void ILiveViewer.blnCloseStream()
        {
            StopPlay();
        }

        void ILiveViewer.blnOpenAudio(bool v_blnOpen)
        {

        }

        /// <summary>
        /// Logs out, then cleans the SDK up through Cleanup, which clears sdkInitialized, so a
        /// later Connect runs Init again.
        /// </summary>
        public void Logout()
        {
            try
            {
                if (LoginId != IntPtr.Zero)
                {
                    // The stream is stopped while the login it came from is still valid.
                    StopPlay();
                    NetDevSDK.NETDEV_Logout(LoginId);
                    LoginId = IntPtr.Zero;
                    Cleanup();
                }
            }
            catch (Exception v_e)
            {
                ExceptionHandler.handleException(v_e);
            }
        }

        /// <summary>
        /// The setters ignore their value, so these process names are fixed.
        /// </summary>
        public string ExportProcessName { get => "FluxGrid_ExportVideoX86"; set { } }
        public string ChannelDiscoveryProcessName { get => "FluxGrid_RecoderDiscoveryX86"; set { } }
        public string VideoProcessName { get => "SolneVik"; set { } }

        /// <summary>
        /// Logs out and drops this instance from m_logins, so SDK reports for the old handle are no
        /// longer forwarded here; with no login it completes true at once. Unlike Logout, it leaves
        /// the stream and the SDK state as they are.
        /// </summary>
        Task<bool> IRecorderAlarmHandler.Disconnect()
        {
            if (LoginId != IntPtr.Zero)
            {
                var returnTask = Task.FromResult((NetDevSDK.NETDEV_Logout(LoginId) == (int)emNETRET.NETDEV_TRUE));
                m_logins.TryRemove(LoginId, out _);
                LoginId = IntPtr.Zero;
                return returnTask;
            }
            else
                return Task.FromResult(true);
        }

        public Task<bool> Cleanup()
        {
            // The flag is cleared before NETDEV_Cleanup runs, so even when cleanup reports
            // failure, the next Connect runs Init again.
            if (sdkInitialized == true)
            {
                sdkInitialized = false;
                return Task.FromResult((NetDevSDK.NETDEV_Cleanup() == (int)emNETRET.NETDEV_TRUE));
            }
            else
                return Task.FromResult(true);
        }

        /// <summary>
        /// Packs an export progress report with this process's id, the exporter's file name and
        /// channel, and the progress value as text. sender must be a NetDevExporter; anything else
        /// leaves exporter null, and the first member read throws NullReferenceException.
        /// </summary>
        void _exporter_ExportProgress(object sender, int e)
        {
            NetDevExporter exporter = sender as NetDevExporter;
            ExportVideoData v_csxReceivedData = new ExportVideoData();
            v_csxReceivedData.ContentType = enumContentType.RegularData;
            v_csxReceivedData.processID = Process.GetCurrentProcess().Id;
            v_csxReceivedData.Data = exporter.FileName;
            v_csxReceivedData.Value = e.ToString();
            v_csxReceivedData.CameraId = exporter.ChannelNo;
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
        /// Moves the camera on the stream's channel until a STOP arrives.
        /// </summary>
        public void Do_PTZ(Enum_PTZ_Button ptzDirection, string chno)
        {
            try
            {
                // Parsed before the login check, so an empty m_channel throws FormatException,
                // which the catch logs.
                int chn = Convert.ToInt32(m_channel);
                if (LoginId == IntPtr.Zero)
                {
                    return;
                }

                // Unknown buttons return without sending anything. STOP sends
                // NETDEV_PTZ_MOVE_STOP, which ends a move started by an earlier call.
                switch (ptzDirection)
                {
                    case Enum_PTZ_Button.LEFT:
                        m_ptzCommand = NETDEV_PTZ_E.NETDEV_PTZ_LEFT;
                        break;
                    case Enum_PTZ_Button.RIGHT:
                        m_ptzCommand = NETDEV_PTZ_E.NETDEV_PTZ_RIGHT;
                        break;
                    case Enum_PTZ_Button.UP:
                        m_ptzCommand = NETDEV_PTZ_E.NETDEV_PTZ_UP;
                        break;
                    case Enum_PTZ_Button.DOWN:
                        m_ptzCommand = NETDEV_PTZ_E.NETDEV_PTZ_DOWN;
                        break;
                    case Enum_PTZ_Button.ZOOM_IN:
                        m_ptzCommand = NETDEV_PTZ_E.NETDEV_PTZ_ZOOM_IN;
                        break;
                    case Enum_PTZ_Button.ZOOM_OUT:
                        m_ptzCommand = NETDEV_PTZ_E.NETDEV_PTZ_ZOOM_OUT;
                        break;
                    case Enum_PTZ_Button.STOP:
                        m_ptzCommand = NETDEV_PTZ_E.NETDEV_PTZ_MOVE_STOP;
                        break;
                    default:
                        return;
                }

                if (NetDevSDK.NETDEV_PTZControl(LoginId, chn, (int)m_ptzCommand, 4) == 0)
                {
                    ExceptionHandler.handleException("PTZ failed for NVR ip: " + IPAddress + " because " + NetDevSDK.NETDEV_GetLastError());
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        public event EventHandler<RecorderAlarmEventArgs> OnAlarmOccurred;

        /// <summary>
        /// Raised through BeginInvoke, so handlers run on a thread-pool thread rather than on the
        /// thread that called Connect.
        /// </summary>
        public event EventHandler<bool> OnConnectionStateChanged;

        /// <summary>
        /// Takes the host and port from IPAddress in "host:port" form: "nvr1:8000" gives host
        /// "nvr1" and port 8000. Without a colon, Split returns one part and [1] throws
        /// IndexOutOfRangeException to the caller.
        /// </summary>
        public Task<bool> Connect()
        {
            NETDEV_DEVICE_INFO_S stDevInfo = new NETDEV_DEVICE_INFO_S();
            return Connect(IPAddress.Split(':')[0], (short)Convert.ToInt32(IPAddress.Split(':')[1]), Username, Password, ref stDevInfo);
        }

        /// <summary>
        /// Runs Init on first use, then logs in and registers this instance in m_logins under the
        /// new handle so that routed callbacks can reach it. If SDK init fails, it reports false
        /// without trying a login. Both paths complete synchronously with whether LoginId is
        /// non-zero, and pstDevInfo receives the device details from the login.
        /// </summary>
        private Task<bool> Connect(string szDevIP, short wDevPort, string szUserName, string szPassword, ref NETDEV_DEVICE_INFO_S pstDevInfo)
        {
            if (!sdkInitialized)
                Init();
            if (!sdkInitialized)
            {
                ExceptionHandler.handleException("Failed to init NVR sdk");
                OnConnectionStateChanged?.BeginInvoke(this, false, null, null);
                LoginId = IntPtr.Zero;
            }
            else
            {
                _currentIP = szDevIP;
                _currentPort = wDevPort;
                _currentUsername = szUserName;
                _currentPassword = szPassword;
                LoginId = NetDevSDK.NETDEV_Login(_currentIP, _currentPort, _currentUsername, _currentPassword, ref pstDevInfo);
                if (LoginId != IntPtr.Zero)
                    m_logins[LoginId] = this;
                OnConnectionStateChanged?.BeginInvoke(this, LoginId != IntPtr.Zero, null, null);

                if (LoginId == IntPtr.Zero)
                {
                    ExceptionHandler.handleException(string.Format("Failed to connect with Recorder Ip: {0}, Port: {1} because {2}", szDevIP, wDevPort, NetDevSDK.NETDEV_GetLastError()));
                }

            }
            return Task.FromResult(LoginId != IntPtr.Zero);
        }

        private Task<bool> Disconnect()
        {
            return Task.FromResult(NetDevSDK.NETDEV_Logout(LoginId) == (int)emNETRET.NETDEV_TRUE);
        }

        public bool ConnectionStatus { get { return (LoginId != IntPtr.Zero); } }

        /// <summary>
        /// Init succeeds only when SDK init, setting the keep-alive time and creating the callbacks
        /// all succeed. If any step fails, the next Connect tries again. The lock is static, as
        /// the flag is, so two instances never run Init at once.
        /// </summary>
        private Task<bool> Init()
        {
            lock (m_initLock)
            {
                // Connect reads the flag without the lock, so this check inside it keeps a second
                // caller from initialising the SDK twice.
                if (sdkInitialized == false)
                {
                    // && short-circuits, so a failed NETDEV_Init skips the keep-alive and callback
                    // steps.
                    sdkInitialized = NetDevSDK.NETDEV_Init() == (int)emNETRET.NETDEV_TRUE && SetKeepLiveTime(10, 1) && StartAlarmListening().Result;
                }
                return Task.FromResult(sdkInitialized);
            }
        }

        /// <summary>
        /// Copies the recorder's id, address and credentials into the base fields, then connects;
        /// nvr.IPAddress must hold "host:port", because Connect() splits it. RegisterForAlerts must
        /// follow a successful connect to bind the callbacks to the login.
        /// </summary>
        public Task<bool> ConnectForAlarm(Nvr nvr)
        {
            ID = nvr.ID;
            IPAddress = nvr.IPAddress;
            Username = nvr.Username;
            Password = nvr.Password;
            return Connect();
        }

        /// <summary>
        /// Binds the shared alarm callback to this login and sets the shared exception callback; it
        /// needs a login and the delegates created during Init. The user data is zero, so the
        /// callbacks find the owning instance by lpUserID through m_logins. &amp;&amp; stops at the
        /// first failed call.
        /// </summary>
        public Task<bool> RegisterForAlerts()
        {
            return Task.FromResult(NetDevSDK.NETDEV_SetAlarmCallBack_V30(LoginId, MessageCallback, IntPtr.Zero) == (int)emNETRET.NETDEV_TRUE && NetDevSDK.NETDEV_SetExceptionCallBack(ExceptionCallback, IntPtr.Zero) == (int)emNETRET.NETDEV_TRUE);
        }

        /// <summary>
        /// Creates each delegate only once, from the first instance to get here; later instances
        /// reuse those delegates, which is why the callbacks route reports through m_logins. Always
        /// completes true.
        /// </summary>
        public Task<bool> StartAlarmListening()
        {
            if (MessageCallback == null)
            {
                MessageCallback = new NetDevSDK.NETDEV_AlarmMessCallBack_PF_V30(ProcessAlarm);
            }
            if (ExceptionCallback == null)
                ExceptionCallback = new NetDevSDK.NETDEV_ExceptionCallBack_PF(ExceptionReceivedCallback);
            return Task.FromResult(true);
        }

        static bool SetKeepLiveTime(int iWaitTime, int iTryTime)
        {
            // The SDK returns 0 on failure; both outcomes are logged.
            int iRtn = NetDevSDK.NETDEV_SetConnectTime(iWaitTime, iTryTime);
            if (iRtn == 0)
            {
                ExceptionHandler.handleException("CpPlusIndigoNvrProvider - SetKeepLiveTime is failed");
                return false;
            }
            else
            {
                ExceptionHandler.handleException("CpPlusIndigoNvrProvider SetKeepLiveTime is successfull");
            }

            return true;
        }

        /// <summary>
        /// Sets the receive and file-report timeouts in one struct; 0 from the SDK means failure,
        /// and both outcomes are logged.
        /// </summary>
        static bool SetTimeOut(int iReceiveTimeOut, int iFileTimeOut)
        {
            NETDEV_REV_TIMEOUT_S stTimeout = new NETDEV_REV_TIMEOUT_S();
            stTimeout.dwRevTimeOut = iReceiveTimeOut;
            stTimeout.dwFileReportTimeOut = iFileTimeOut;

            int iRtn = NetDevSDK.NETDEV_SetRevTimeOut(ref stTimeout);
            if (iRtn == 0)
            {
                ExceptionHandler.handleException("CpPlusIndigoNvrProvider - SetTimeOut is failed");
                return false;
            }
            else
            {
                ExceptionHandler.handleException("CpPlusIndigoNvrProvider SetTimeOut is successfull");
            }

            return true;
        }

        /// <summary>
        /// SDK exception callback. A connection break clears IsConnected and the login, so
        /// ConnectionStatus turns false; every other type goes to RaiseAlarm with channel -1.
        /// </summary>
        public void ExceptionReceivedCallback(IntPtr lpUserID, Int32 dwType, IntPtr lpExpHandle, IntPtr lpUserData)
        {
            CPPLUS_Indigo_NVR_v1_0_0 owner;
            // A report for another registered login is handed to that instance. A report for this
            // login, or for a handle not in m_logins, is handled here.
            if (lpUserID != LoginId && m_logins.TryGetValue(lpUserID, out owner))
            {
                owner.ExceptionReceivedCallback(lpUserID, dwType, lpExpHandle, lpUserData);
                return;
            }
            try
            {
                ExceptionHandler.handleException(string.Format("CpPlusIndigoNvrProvider - ExceptionReceivedCallback Rcvd. lpUserID: {0} dwType: {1}, lpExpHandle: {2},lpUserData: {3}",
                    lpUserID, dwType, lpExpHandle, lpUserData));

                if ((int)NETDEV_EXCEPTION_TYPE_E.NETDEV_EXCEPTION_CONNECT_BREAK == dwType)
                {
                    IsConnected = 0;
                    // The entry is removed while LoginId still holds the old handle, which is its
                    // key; once LoginId is zero the entry can no longer be found this way.
                    m_logins.TryRemove(LoginId, out _);
                    LoginId = IntPtr.Zero;
                }
                else
                {
                    RaiseAlarm(dwType, -1);
                }
            }
            catch (Exception exc)
            {
                ExceptionHandler.handleException(exc);
            }
        }

        /// <summary>
        /// Turns an SDK report into RaiseAlarm calls. Event reports raise one alarm per disk or
        /// channel resource, alarm reports raise one alarm with their own type and channel, and
        /// other report types are only logged.
        /// </summary>
        private void ProcessAlarm(IntPtr lpUserID, ref NETDEV_REPORT_INFO_S pstReportInfo, IntPtr lpBuf, Int32 dwBufLen, IntPtr lpUserData)
        {
            CPPLUS_Indigo_NVR_v1_0_0 owner;
            // Routed the same way as in ExceptionReceivedCallback.
            if (lpUserID != LoginId && m_logins.TryGetValue(lpUserID, out owner))
            {
                owner.ProcessAlarm(lpUserID, ref pstReportInfo, lpBuf, dwBufLen, lpUserData);
                return;
            }
            ExceptionHandler.handleException(string.Format("CpPlusIndigoNvrProvider - AlarmReceivedCallback Rcvd. lpUserID: {0} pstReportInfo.dwReportType:{1} lpBuf: {2}, dwBufLen: {3},lpUserData: {4}",
                lpUserID, pstReportInfo.dwReportType, lpBuf, dwBufLen, lpUserData));

            try
            {

                if ((int)NETDEV_ALARM_TYPE_E.NETDEV_REPORTINFO_EVENT == pstReportInfo.dwReportType)
                {
                    // Walks the first dwSize resources; an index past the end of astEventRes
                    // throws, the catch logs it, and alarms for earlier entries have already been
                    // raised.
                    for (int i = 0; i < pstReportInfo.stEventInfo.dwSize; i++)
                    {
                        switch ((int)pstReportInfo.stEventInfo.astEventRes[i].dwResType)
                        {
                            // Start and update map to DISK_ERROR and end maps to DISK_NORMAL, each
                            // with channel -1.
                            case (int)NETDEV_EVENT_RESOURCE_TYPE_E.NETDEV_EVENT_RESOURCE_DISK://disk
                                switch ((int)pstReportInfo.stEventInfo.dwEventActionType)
                                {
                                    case (int)NETDEV_EVENT_ACTION_TYPE_E.NETDEV_EVENT_ACTION_TYPE_START:
                                    case (int)NETDEV_EVENT_ACTION_TYPE_E.NETDEV_EVENT_ACTION_TYPE_UPDATE:
                                        RaiseAlarm((int)NETDEV_ALARM_TYPE_E.NETDEV_ALARM_DISK_ERROR, -1);
                                        break;
                                    case (int)NETDEV_EVENT_ACTION_TYPE_E.NETDEV_EVENT_ACTION_TYPE_END:
                                        RaiseAlarm((int)NETDEV_ALARM_TYPE_E.NETDEV_ALARM_DISK_NORMAL, -1);
                                        break;
                                }
                                break;
                            // Passes the action type itself as the alarm type and the resource id
                            // as the channel; other action types and resource types raise nothing.
                            case (int)NETDEV_EVENT_RESOURCE_TYPE_E.NETDEV_EVENT_RESOURCE_CHANNEL://channel
                                switch ((int)pstReportInfo.stEventInfo.dwEventActionType)
                                {
                                    case (int)NETDEV_EVENT_ACTION_TYPE_E.NETDEV_EVENT_ACTION_TYPE_START:
                                    case (int)NETDEV_EVENT_ACTION_TYPE_E.NETDEV_EVENT_ACTION_TYPE_UPDATE:
                                        RaiseAlarm((int)pstReportInfo.stEventInfo.dwEventActionType, (int)pstReportInfo.stEventInfo.astEventRes[i].dwResID);
                                        break;
                                    case (int)NETDEV_EVENT_ACTION_TYPE_E.NETDEV_EVENT_ACTION_TYPE_END:
                                        RaiseAlarm((int)pstReportInfo.stEventInfo.dwEventActionType, (int)pstReportInfo.stEventInfo.astEventRes[i].dwResID);
                                        break;
                                }
                                break;
                        }
                    }
                }
                else if ((int)NETDEV_REPORT_TYPE_E.NETDEV_REPORT_TYPE_ALARM == pstReportInfo.dwReportType)  //Alarm Info Report
                {
                    int channelNo = pstReportInfo.stAlarmInfo.dwChannelID;
                    RaiseAlarm((int)pstReportInfo.stAlarmInfo.dwAlarmType, channelNo);
                }
            }
            catch (Exception exc)
            {
                ExceptionHandler.handleException(exc);
            }
        }

        /// <summary>
        /// Invokes handlers synchronously on the calling thread, which for ProcessAlarm and
        /// ExceptionReceivedCallback is the SDK's callback thread. IPAddress is set by
        /// ConnectForAlarm or blnShowStream, and ID only by ConnectForAlarm.
        /// </summary>
        private void RaiseAlarm(int alarmType, int channelNo)
        {
            OnAlarmOccurred?.Invoke(this, new RecorderAlarmEventArgs() { RecorderId = ID, RecorderIp = IPAddress, ChannelNo = channelNo, EventType = alarmType });
        }

        public Task<bool> FillChannelsInfoAndRaiseAlarmIfChanged(List<Nvr> channels)
        {
            return Task.FromResult(true);
        }
    }
}
