// Stand-in for the CP Plus / Uniview NetDEV SDK C# wrapper (NetDevSDK): the native SDK and a
// recorder can't be had here. Called members only, written from their callers
// (CPPLUS_Indigo_NVR_v1_0_0.cs, NetDevExporter.cs, Dahua_NVR_v1_0_0.cs).
using System;
using System.Text;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// SDK entry points. Calls return 1 (emNETRET.NETDEV_TRUE) for success and 0 for failure, or a
    /// handle that is IntPtr.Zero on failure. Times are seconds since 1970-01-01.
    /// </summary>
    public static class NetDevSDK
    {
        public delegate void NETDEV_AlarmMessCallBack_PF_V30(IntPtr lpUserID, ref NETDEV_REPORT_INFO_S pstReportInfo, IntPtr lpBuf, int dwBufLen, IntPtr lpUserData);

        public delegate void NETDEV_ExceptionCallBack_PF(IntPtr lpUserID, int dwType, IntPtr lpExpHandle, IntPtr lpUserData);

        public static int NETDEV_Init()
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static int NETDEV_Cleanup()
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        /// <summary>
        /// Error code of the last failed call. No call fails with a code in this stand-in (each
        /// recorder call throws instead), so it is always 0.
        /// </summary>
        public static int NETDEV_GetLastError()
        {
            return 0;
        }

        public static int NETDEV_PTZControl(IntPtr lpUserID, int dwChannelID, int dwPTZCommand, int dwSpeed)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static int NETDEV_SetConnectTime(int dwWaitTime, int dwTrytimes)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static int NETDEV_SetRevTimeOut(ref NETDEV_REV_TIMEOUT_S pstRevTimeout)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static IntPtr NETDEV_Login(string pszDevIP, short wDevPort, string pszUserName, string pszPassword, ref NETDEV_DEVICE_INFO_S pstDevInfo)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static int NETDEV_Logout(IntPtr lpUserID)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static int NETDEV_SetAlarmCallBack_V30(IntPtr lpUserID, NETDEV_AlarmMessCallBack_PF_V30 cbAlarmMessCallBack, IntPtr lpUserData)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static int NETDEV_SetExceptionCallBack(NETDEV_ExceptionCallBack_PF cbExceptionCallBack, IntPtr lpUserData)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static IntPtr NETDEV_RealPlay(IntPtr lpUserID, ref NETDEV_PREVIEWINFO_S pstPreviewInfo, IntPtr cbPlayDataCallBack, IntPtr lpUserData)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        /// <summary>
        /// Stops a live or a playback stream.
        /// </summary>
        public static int NETDEV_StopRealPlay(IntPtr lpRealHandle)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        /// <summary>
        /// szFileName is the UTF-8 file path in a zero-filled buffer (see GetUTF8Buffer).
        /// </summary>
        public static int NETDEV_CapturePicture(IntPtr lpRealHandle, byte[] szFileName, int dwCaptureMode)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static IntPtr NETDEV_FindFile(IntPtr lpUserID, ref NETDEV_FILECOND_S pstFindCond)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static int NETDEV_FindNextFile(IntPtr lpFindHandle, ref NETDEV_FINDDATA_S pstFindData)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static int NETDEV_FindClose(IntPtr lpFindHandle)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static IntPtr NETDEV_PlayBackByTime(IntPtr lpUserID, ref NETDEV_PLAYBACKCOND_S pstPlayBackInfo)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        /// <summary>
        /// dwControlCode is a NETDEV_PLAY_CTRL (or NETDEV_PLAY_CTRL_TYPE_E) value; pdwBuffer carries
        /// its argument in or its answer out (a NETDEV_PLAY_RATE, or the play time in seconds).
        /// </summary>
        public static int NETDEV_PlayBackControl(IntPtr lpPlayHandle, int dwControlCode, ref long pdwBuffer)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        /// <summary>
        /// Downloads the recording of the time range into the file named by szSaveFileName (UTF-8,
        /// zero-filled buffer); dwFormat is the container (the caller uses 0 mp4, 1 ts, 14 avi).
        /// </summary>
        public static IntPtr NETDEV_GetFileByTime(IntPtr lpUserID, ref NETDEV_PLAYBACKCOND_S pstPlayBackCond, byte[] szSaveFileName, int dwFormat)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static int NETDEV_StopGetFile(IntPtr lpPlayHandle)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static int NETDEV_GetSystemTimeCfg(IntPtr lpUserID, ref NETDEV_TIME_CFG_S pstSystemTimeInfo)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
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
    }
}
