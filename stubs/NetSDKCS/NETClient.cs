// Stand-in for the Dahua NetSDK C# wrapper (NetSDKCS): the native SDK and a recorder can't be had
// here. Called members only, written from their callers (Dahua_NVR_v1_0_0.cs and the wrapper
// fragment in 002_RentaZa/src/NetSDKCS/NetSDKCS.cs).
using System;

namespace NetSDKCS
{
    /// <summary>
    /// SDK entry points. Calls return true for success, or a handle that is IntPtr.Zero on failure.
    /// </summary>
    public static class NETClient
    {
        /// <summary>
        /// Fixed text lengths used by the structs in NetSDKCS.cs.
        /// </summary>
        public const int MAX_LEN_32 = 32;
        public const int MAX_LEN_128 = 128;

        public static bool Init(fDisConnectCallBack cbDisConnect, IntPtr dwUser)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static void Cleanup()
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static void SetAutoReconnect(fHaveReConnectCallBack cbAutoConnect, IntPtr dwUser)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static void SetDVRMessCallBackEx1(fMessCallBackEx cbMessage, IntPtr dwUser)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        /// <summary>
        /// Text of the last failure. No call fails with an error in this stand-in (each recorder
        /// call throws instead), so it is always empty.
        /// </summary>
        public static string GetLastError()
        {
            return string.Empty;
        }

        public static IntPtr LoginWithHighLevelSecurity(string pchDVRIP, ushort wDVRPort, string pchUserName, string pchPassword, EM_LOGIN_SPAC_CAP_TYPE emSpecCap, IntPtr pCapParam, ref NET_DEVICEINFO_Ex deviceInfo)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static bool Logout(IntPtr lLoginID)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static IntPtr RealPlay(IntPtr lLoginID, int nChannelID, IntPtr hWnd, EM_RealPlayType rType)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        /// <summary>
        /// Stops a live or a playback stream.
        /// </summary>
        public static bool StopRealPlay(IntPtr lRealHandle)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static bool CapturePicture(IntPtr hPlayHandle, string pchPicFileName, EM_NET_CAPTURE_FORMATS eFormat)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        /// <summary>
        /// pValue points to the setting's value (for RECORD_STREAM_TYPE, an int EM_STREAM_TYPE).
        /// </summary>
        public static bool SetDeviceMode(IntPtr lLoginID, EM_USEDEV_MODE emType, IntPtr pValue)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        /// <summary>
        /// Fills nriFileinfo with at most its length of records and sets filecount to the number
        /// found; waittime is in milliseconds.
        /// </summary>
        public static bool QueryRecordFile(IntPtr lLoginID, int nChannelId, EM_QUERY_RECORD_TYPE nRecordFileType, DateTime tmStart, DateTime tmEnd, string pchCardid, ref NET_RECORDFILE_INFO[] nriFileinfo, ref int filecount, int waittime, bool bTime)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static IntPtr PlayBackByTime(IntPtr lLoginID, int nChannelID, NET_IN_PLAY_BACK_BY_TIME_INFO pstNetIn, ref NET_OUT_PLAY_BACK_BY_TIME_INFO pstNetOut)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static bool PausePlayGroup(IntPtr lPlayHandle, bool bPause)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static bool FastPlayGroup(IntPtr lPlayHandle)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static bool SlowPlayGroup(IntPtr lPlayHandle)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public static bool NormalPlayGroup(IntPtr lPlayHandle)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        /// <summary>
        /// dwPTZCommand is an EM_PTZ_COMMAND_TYPE; dwStop true ends the movement.
        /// </summary>
        public static bool PTZControl(IntPtr lLoginID, int nChannelID, uint dwPTZCommand, int lParam1, int lParam2, int lParam3, bool dwStop, IntPtr param4)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }
    }

    /// <summary>
    /// SDK calls the wrapper passes through unchanged.
    /// </summary>
    public static class OriginalSDK
    {
        /// <summary>
        /// Starts alarm messages for the login; they arrive at the SetDVRMessCallBackEx1 callback.
        /// </summary>
        public static bool CLIENT_StartListenEx(IntPtr lLoginID)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }
    }
}
