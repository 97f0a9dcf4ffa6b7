// Stand-in for the CP Plus / Uniview NetDEV SDK C# wrapper (NetDevSDK): the native SDK and a
// recorder can't be had here, so it works against stubs/RecorderStandIn. Called members only,
// written from their callers (CPPLUS_Indigo_NVR_v1_0_0.cs, NetDevExporter.cs, Dahua_NVR_v1_0_0.cs).
using System;
using System.Collections.Generic;
using System.Text;
using RecorderLink;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// SDK entry points, talking to stubs/RecorderStandIn through RecorderLink. Calls return 1
    /// (emNETRET.NETDEV_TRUE) for success and 0 for failure, or a handle that is IntPtr.Zero on
    /// failure; NETDEV_GetLastError then says why. Times are seconds since 1970-01-01.
    /// </summary>
    public static class NetDevSDK
    {
        public delegate void NETDEV_AlarmMessCallBack_PF_V30(IntPtr lpUserID, ref NETDEV_REPORT_INFO_S pstReportInfo, IntPtr lpBuf, int dwBufLen, IntPtr lpUserData);

        public delegate void NETDEV_ExceptionCallBack_PF(IntPtr lpUserID, int dwType, IntPtr lpExpHandle, IntPtr lpUserData);

        /// <summary>
        /// NETDEV_GetLastError codes (this stand-in's own).
        /// </summary>
        public const int ERROR_NOT_INITIALISED = 1, ERROR_NO_RECORDER = 2, ERROR_REFUSED = 3, ERROR_UNKNOWN_HANDLE = 4, ERROR_BAD_ARGUMENT = 5;

        private const string Sdk = "NetDEV";
        private static bool initialized;
        private static int lastError;
        private static int connectSeconds = 5;
        private static int connectTries = 1;
        private static int replySeconds = 5;
        private static NETDEV_ExceptionCallBack_PF exceptionCallBack;
        private static IntPtr exceptionUserData;

        public static int NETDEV_Init()
        {
            initialized = true;
            return (int)emNETRET.NETDEV_TRUE;
        }

        /// <summary>
        /// Logs out every login (stopping its videos) and ends the SDK until the next Init.
        /// </summary>
        public static int NETDEV_Cleanup()
        {
            Link.CloseAll(Sdk);
            initialized = false;
            exceptionCallBack = null;
            return (int)emNETRET.NETDEV_TRUE;
        }

        public static int NETDEV_GetLastError()
        {
            return lastError;
        }

        public static int NETDEV_PTZControl(IntPtr lpUserID, int dwChannelID, int dwPTZCommand, int dwSpeed)
        {
            return Ask(lpUserID, "ptz " + dwChannelID + " " + (NETDEV_PTZ_E)dwPTZCommand + " " + dwSpeed) ? (int)emNETRET.NETDEV_TRUE : 0;
        }

        /// <summary>
        /// Login connection: wait for each try in seconds, and the number of tries.
        /// </summary>
        public static int NETDEV_SetConnectTime(int dwWaitTime, int dwTrytimes)
        {
            connectSeconds = dwWaitTime;
            connectTries = dwTrytimes;
            return (int)emNETRET.NETDEV_TRUE;
        }

        /// <summary>
        /// Wait for the recorder's answers, in seconds, for logins made afterwards.
        /// </summary>
        public static int NETDEV_SetRevTimeOut(ref NETDEV_REV_TIMEOUT_S pstRevTimeout)
        {
            replySeconds = pstRevTimeout.dwRevTimeOut;
            return (int)emNETRET.NETDEV_TRUE;
        }

        /// <summary>
        /// wDevPort is read as unsigned, so a port above 32767 passed through a short still works.
        /// </summary>
        public static IntPtr NETDEV_Login(string pszDevIP, short wDevPort, string pszUserName, string pszPassword, ref NETDEV_DEVICE_INFO_S pstDevInfo)
        {
            if (!initialized)
                return (IntPtr)Failed(ERROR_NOT_INITIALISED);
            string error;
            Link link = Link.Login(Sdk, pszDevIP, (ushort)wDevPort, pszUserName, pszPassword, connectSeconds * 1000, connectTries, out error);
            if (link == null)
                return (IntPtr)Failed(error.StartsWith("no recorder") ? ERROR_NO_RECORDER : ERROR_REFUSED);
            link.ReplyMilliseconds = replySeconds * 1000;
            link.Dropped = () => exceptionCallBack?.Invoke(link.Handle, (int)NETDEV_EXCEPTION_TYPE_E.NETDEV_EXCEPTION_CONNECT_BREAK, IntPtr.Zero, exceptionUserData);
            pstDevInfo.dwChannelNum = link.Channels;
            return link.Handle;
        }

        public static int NETDEV_Logout(IntPtr lpUserID)
        {
            Link link = Find<Link>(lpUserID);
            if (link == null)
                return Failed(ERROR_UNKNOWN_HANDLE);
            link.Logout();
            return (int)emNETRET.NETDEV_TRUE;
        }

        /// <summary>
        /// The login's alarms reach the callback as alarm reports (report type 0) with the
        /// recorder's alarm type and channel; a start and a stop look alike, the type tells them
        /// apart.
        /// </summary>
        public static int NETDEV_SetAlarmCallBack_V30(IntPtr lpUserID, NETDEV_AlarmMessCallBack_PF_V30 cbAlarmMessCallBack, IntPtr lpUserData)
        {
            Link link = Find<Link>(lpUserID);
            if (link == null)
                return Failed(ERROR_UNKNOWN_HANDLE);
            link.Alarm = (channel, type, start) =>
            {
                var report = new NETDEV_REPORT_INFO_S();
                report.stAlarmInfo.dwAlarmType = type;
                report.stAlarmInfo.dwChannelID = channel;
                cbAlarmMessCallBack?.Invoke(link.Handle, ref report, IntPtr.Zero, 0, lpUserData);
            };
            return (int)emNETRET.NETDEV_TRUE;
        }

        /// <summary>
        /// For every login: a lost connection reaches the callback as NETDEV_EXCEPTION_CONNECT_BREAK.
        /// </summary>
        public static int NETDEV_SetExceptionCallBack(NETDEV_ExceptionCallBack_PF cbExceptionCallBack, IntPtr lpUserData)
        {
            exceptionCallBack = cbExceptionCallBack;
            exceptionUserData = lpUserData;
            return (int)emNETRET.NETDEV_TRUE;
        }

        /// <summary>
        /// The picture is drawn on the control whose handle is pstPreviewInfo.hPlayWnd.
        /// </summary>
        public static IntPtr NETDEV_RealPlay(IntPtr lpUserID, ref NETDEV_PREVIEWINFO_S pstPreviewInfo, IntPtr cbPlayDataCallBack, IntPtr lpUserData)
        {
            if (!Ask(lpUserID, "live " + pstPreviewInfo.dwChannelID + " " + pstPreviewInfo.dwStreamType))
                return IntPtr.Zero;
            return Find<Link>(lpUserID).Play(pstPreviewInfo.dwChannelID, pstPreviewInfo.hPlayWnd, DateTime.Now, DateTime.Now, true).Handle;
        }

        /// <summary>
        /// Stops a live video; a playback handle is refused (NETDEV_StopPlayBack stops it).
        /// </summary>
        public static int NETDEV_StopRealPlay(IntPtr lpRealHandle)
        {
            Video video = Find<Video>(lpRealHandle);
            return video == null || !video.Live ? Failed(ERROR_UNKNOWN_HANDLE) : NETDEV_StopGetFile(lpRealHandle);
        }

        /// <summary>
        /// Stops a playback video; a live handle is refused.
        /// </summary>
        public static int NETDEV_StopPlayBack(IntPtr lpPlayHandle)
        {
            Video video = Find<Video>(lpPlayHandle);
            return video == null || video.Live ? Failed(ERROR_UNKNOWN_HANDLE) : NETDEV_StopGetFile(lpPlayHandle);
        }

        /// <summary>
        /// szFileName is the UTF-8 file path in a zero-filled buffer (see GetUTF8Buffer); the
        /// current picture is written there as a JPEG.
        /// </summary>
        public static int NETDEV_CapturePicture(IntPtr lpRealHandle, byte[] szFileName, int dwCaptureMode)
        {
            Video video = Find<Video>(lpRealHandle);
            if (video == null)
                return Failed(ERROR_UNKNOWN_HANDLE);
            return video.Capture(FileName(szFileName)) ? (int)emNETRET.NETDEV_TRUE : 0;
        }

        /// <summary>
        /// Searches the recorder; the handle then gives one NETDEV_FindNextFile per recording
        /// found.
        /// </summary>
        public static IntPtr NETDEV_FindFile(IntPtr lpUserID, ref NETDEV_FILECOND_S pstFindCond)
        {
            string found;
            if (!Ask(lpUserID, "search " + pstFindCond.dwChannelID + " " + Text(pstFindCond.tBeginTime) + " " + Text(pstFindCond.tEndTime), out found))
                return IntPtr.Zero;
            return Link.NewHandle(new Queue<string>(new[] { found }));
        }

        public static int NETDEV_FindNextFile(IntPtr lpFindHandle, ref NETDEV_FINDDATA_S pstFindData)
        {
            Queue<string> found = Find<Queue<string>>(lpFindHandle);
            if (found == null)
                return Failed(ERROR_UNKNOWN_HANDLE);
            if (found.Count == 0)
                return 0;
            found.Dequeue();
            return (int)emNETRET.NETDEV_TRUE;
        }

        public static int NETDEV_FindClose(IntPtr lpFindHandle)
        {
            if (Find<Queue<string>>(lpFindHandle) == null)
                return Failed(ERROR_UNKNOWN_HANDLE);
            Link.Forget(lpFindHandle);
            return (int)emNETRET.NETDEV_TRUE;
        }

        /// <summary>
        /// The picture is drawn on the control whose handle is pstPlayBackInfo.hPlayWnd.
        /// </summary>
        public static IntPtr NETDEV_PlayBackByTime(IntPtr lpUserID, ref NETDEV_PLAYBACKCOND_S pstPlayBackInfo)
        {
            if (!Ask(lpUserID, "playback " + pstPlayBackInfo.dwChannelID + " " + Text(pstPlayBackInfo.tBeginTime) + " " + Text(pstPlayBackInfo.tEndTime)))
                return IntPtr.Zero;
            return Find<Link>(lpUserID).Play(pstPlayBackInfo.dwChannelID, pstPlayBackInfo.hPlayWnd, getDateTime(pstPlayBackInfo.tBeginTime), getDateTime(pstPlayBackInfo.tEndTime), false).Handle;
        }

        /// <summary>
        /// dwControlCode is a NETDEV_PLAY_CTRL (or NETDEV_PLAY_CTRL_TYPE_E) value; pdwBuffer carries
        /// its argument in or its answer out: a NETDEV_PLAY_RATE, the play time in seconds, or for
        /// a frame step 24 (one back) or anything else (one forward). Downloads answer GET_TIME.
        /// </summary>
        public static int NETDEV_PlayBackControl(IntPtr lpPlayHandle, int dwControlCode, ref long pdwBuffer)
        {
            Video video = Find<Video>(lpPlayHandle);
            if (video == null)
                return Failed(ERROR_UNKNOWN_HANDLE);
            switch ((NETDEV_PLAY_CTRL)dwControlCode)
            {
                case NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_START:
                    video.Pause(false);
                    return (int)emNETRET.NETDEV_TRUE;
                case NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_PAUSE:
                    video.Pause(true);
                    return (int)emNETRET.NETDEV_TRUE;
                case NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_FRAME:
                    video.Step(pdwBuffer == 24 ? -1 : 1);
                    return (int)emNETRET.NETDEV_TRUE;
                case NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_GET_TIME:
                    pdwBuffer = getLongTime(video.Time);
                    return (int)emNETRET.NETDEV_TRUE;
                case NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_RATE:
                    if (RateOf(pdwBuffer) == 0)
                        return Failed(ERROR_BAD_ARGUMENT);
                    video.Rate = RateOf(pdwBuffer);
                    return (int)emNETRET.NETDEV_TRUE;
                case NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_GETRATE:
                    for (pdwBuffer = 0; pdwBuffer < 13 && RateOf(pdwBuffer) != video.Rate; pdwBuffer++)
                    {
                    }
                    return (int)emNETRET.NETDEV_TRUE;
                default:
                    return Failed(ERROR_BAD_ARGUMENT);
            }
        }

        /// <summary>
        /// Downloads the recording of the time range into the file named by szSaveFileName (UTF-8,
        /// zero-filled buffer) while its time advances from the start to the end, ten seconds a
        /// second; dwFormat is the container (the caller uses 0 mp4, 1 ts, 14 avi), and the file
        /// holds a line per second of the span (address, channel, time) whatever it asks.
        /// </summary>
        public static IntPtr NETDEV_GetFileByTime(IntPtr lpUserID, ref NETDEV_PLAYBACKCOND_S pstPlayBackCond, byte[] szSaveFileName, int dwFormat)
        {
            if (!Ask(lpUserID, "download " + pstPlayBackCond.dwChannelID + " " + Text(pstPlayBackCond.tBeginTime) + " " + Text(pstPlayBackCond.tEndTime)))
                return IntPtr.Zero;
            Video video = Find<Link>(lpUserID).Play(pstPlayBackCond.dwChannelID, IntPtr.Zero, getDateTime(pstPlayBackCond.tBeginTime), getDateTime(pstPlayBackCond.tEndTime), false);
            video.Download(FileName(szSaveFileName));
            return video.Handle;
        }

        /// <summary>
        /// Stops a download (or any video).
        /// </summary>
        public static int NETDEV_StopGetFile(IntPtr lpPlayHandle)
        {
            Video video = Find<Video>(lpPlayHandle);
            if (video == null)
                return Failed(ERROR_UNKNOWN_HANDLE);
            video.Stop();
            return (int)emNETRET.NETDEV_TRUE;
        }

        /// <summary>
        /// The recorder stand-in runs on this machine, so its time zone is this machine's
        /// (INVALID when the enum has no such zone).
        /// </summary>
        public static int NETDEV_GetSystemTimeCfg(IntPtr lpUserID, ref NETDEV_TIME_CFG_S pstSystemTimeInfo)
        {
            if (Find<Link>(lpUserID) == null)
                return Failed(ERROR_UNKNOWN_HANDLE);
            TimeSpan offset = TimeZoneInfo.Local.BaseUtcOffset;
            string name = offset == TimeSpan.Zero ? "0000" : (offset < TimeSpan.Zero ? "W" : "E") + offset.Duration().ToString("hhmm");
            NETDEV_TIME_ZONE_E zone;
            pstSystemTimeInfo.dwTimeZone = Enum.TryParse("NETDEV_TIME_ZONE_" + name, out zone) ? zone : NETDEV_TIME_ZONE_E.NETDEV_TIME_ZONE_INVALID;
            return (int)emNETRET.NETDEV_TRUE;
        }

        /// <summary>
        /// Whole seconds from 1970-01-01 00:00 to the given time, with no time-zone change (as
        /// CPPLUS_Indigo_NVR_v1_0_0.getLongTime). Example: 1970-01-01 00:01:40 gives 100.
        /// </summary>
        public static long getLongTime(DateTime dateTime)
        {
            DateTime utcZero = new DateTime(1970, 1, 1);
            return (long)(dateTime - utcZero).TotalSeconds;
        }

        /// <summary>
        /// The reverse of getLongTime: 100 gives 1970-01-01 00:01:40.
        /// </summary>
        public static DateTime getDateTime(long time)
        {
            DateTime utcZero = new DateTime(1970, 1, 1);
            return utcZero.AddSeconds(time);
        }

        /// <summary>
        /// The string's UTF-8 bytes at the start of a zero-filled buffer of bufferLen bytes (as
        /// CPPLUS_Indigo_NVR_v1_0_0.GetUTF8Buffer). A string whose UTF-8 form is longer than the
        /// buffer throws IndexOutOfRangeException.
        /// </summary>
        public static void GetUTF8Buffer(string inputString, int bufferLen, out byte[] utf8Buffer)
        {
            utf8Buffer = new byte[bufferLen];
            byte[] utf8Bytes = Encoding.UTF8.GetBytes(inputString);
            for (int i = 0; i < utf8Bytes.Length; i++)
            {
                utf8Buffer[i] = utf8Bytes[i];
            }
        }

        private static T Find<T>(IntPtr handle) where T : class
        {
            return Link.Find<T>(handle);
        }

        private static int Failed(int error)
        {
            lastError = error;
            return 0;
        }

        private static bool Ask(IntPtr lpUserID, string request)
        {
            string reply;
            return Ask(lpUserID, request, out reply);
        }

        /// <summary>
        /// Sends a request on the login; a refusal or an unknown login sets the last error.
        /// </summary>
        private static bool Ask(IntPtr lpUserID, string request, out string reply)
        {
            reply = null;
            Link link = Find<Link>(lpUserID);
            if (link == null)
            {
                lastError = ERROR_UNKNOWN_HANDLE;
                return false;
            }
            if (!link.Ask(request, out reply))
            {
                lastError = ERROR_REFUSED;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The text before the first zero byte.
        /// </summary>
        private static string FileName(byte[] utf8Buffer)
        {
            int length = Array.IndexOf(utf8Buffer, (byte)0);
            return Encoding.UTF8.GetString(utf8Buffer, 0, length < 0 ? utf8Buffer.Length : length);
        }

        private static string Text(long time)
        {
            return getDateTime(time).ToString("yyyy-MM-ddTHH:mm:ss");
        }

        /// <summary>
        /// Times the normal speed of a NETDEV_PLAY_RATE value (see the enum); 0 for none.
        /// </summary>
        private static double RateOf(long rate)
        {
            if (rate >= 9 && rate <= 13)
                return Math.Pow(2, rate - 9);
            if (rate >= 0 && rate <= 4)
                return -Math.Pow(2, 4 - rate);
            return 0;
        }
    }
}
