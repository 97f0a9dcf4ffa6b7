// Stand-in for the types of the Dahua NetSDK C# wrapper (NetSDKCS) that the code uses but lacks:
// the native SDK and a recorder can't be had here. Only the members the code names, written from
// their callers; the values are this stand-in's own.
using System;
using System.Runtime.InteropServices;

namespace NetSDKCS
{
    public delegate void fDisConnectCallBack(IntPtr lLoginID, IntPtr pchDVRIP, int nDVRPort, IntPtr dwUser);

    public delegate void fHaveReConnectCallBack(IntPtr lLoginID, IntPtr pchDVRIP, int nDVRPort, IntPtr dwUser);

    /// <summary>
    /// Alarm message: lCommand is an EM_ALARM_TYPE and pBuf holds dwBufLen bytes of its data.
    /// </summary>
    public delegate bool fMessCallBackEx(int lCommand, IntPtr lLoginID, IntPtr pBuf, uint dwBufLen, IntPtr pchDVRIP, int nDVRPort, bool bAlarmAckFlag, int nEventID, IntPtr dwUser);

    /// <summary>
    /// Playback progress (the caller passes null).
    /// </summary>
    public delegate void fDownLoadPosCallBack(IntPtr lPlayHandle, long nTotalSize, long nDownLoadSize, IntPtr dwUser);

    /// <summary>
    /// Playback stream data (the caller passes null).
    /// </summary>
    public delegate void fDataCallBack(IntPtr lPlayHandle, IntPtr pBuffer, int nBufferSize, IntPtr dwUser);

    /// <summary>
    /// Alarm message types. The caller raises them as event types, so each takes the number of
    /// the RentaZa.Comman.Enum_EventType member of the same meaning.
    /// </summary>
    public enum EM_ALARM_TYPE
    {
        ALARM_ALARM_EX = 864,
        MOTION_ALARM_EX = 897,
        VIDEOLOST_ALARM_EX = 886,
        SHELTER_ALARM_EX = 866,
        DISKFULL_ALARM_EX = 868,
        DISKERROR_ALARM_EX = 507,
        EVENT_MOTIONDETECT = 171,
        EVENT_CROSSREGION_DETECTION = 182,
    }

    public enum EM_LOGIN_SPAC_CAP_TYPE
    {
        TCP = 0,
    }

    public enum EM_NET_CAPTURE_FORMATS
    {
        JPEG = 0,
    }

    public enum EM_PTZ_COMMAND_TYPE
    {
        UP = 0,
        DOWN = 1,
        LEFT = 2,
        RIGHT = 3,
        ZOOM_ADD = 4,
        ZOOM_DEC = 5,
    }

    public enum EM_QUERY_RECORD_TYPE
    {
        ALL = 0,
    }

    /// <summary>
    /// Live stream: Realplay is the main stream, Realplay_1 the sub stream.
    /// </summary>
    public enum EM_RealPlayType
    {
        EM_A_RType_Realplay = 0,
        EM_A_RType_Realplay_1 = 1,
    }

    public enum EM_STREAM_TYPE
    {
        MAIN = 0,
    }

    public enum EM_USEDEV_MODE
    {
        RECORD_STREAM_TYPE = 0,
    }

    public enum PlayBackType
    {
        Play = 0,
        Pause = 1,
        Stop = 2,
        Fast = 3,
        Slow = 4,
        Normal = 5,
    }

    /// <summary>
    /// A calendar time, field by field.
    /// </summary>
    public struct NET_TIME
    {
        public int dwYear;
        public int dwMonth;
        public int dwDay;
        public int dwHour;
        public int dwMinute;
        public int dwSecond;

        public static NET_TIME FromDateTime(DateTime dateTime)
        {
            NET_TIME time = new NET_TIME();
            time.dwYear = dateTime.Year;
            time.dwMonth = dateTime.Month;
            time.dwDay = dateTime.Day;
            time.dwHour = dateTime.Hour;
            time.dwMinute = dateTime.Minute;
            time.dwSecond = dateTime.Second;
            return time;
        }
    }

    /// <summary>
    /// Device information filled at login; the caller reads none of it.
    /// </summary>
    public struct NET_DEVICEINFO_Ex
    {
    }

    /// <summary>
    /// One record file found by QueryRecordFile; the caller only sizes and copies it.
    /// </summary>
    public struct NET_RECORDFILE_INFO
    {
    }

    /// <summary>
    /// Playback request: time range, window, callbacks (with their user values), direction
    /// (0 forward) and the wait for the answer in milliseconds.
    /// </summary>
    public struct NET_IN_PLAY_BACK_BY_TIME_INFO
    {
        public NET_TIME stStartTime;
        public NET_TIME stStopTime;
        public IntPtr hWnd;
        public fDownLoadPosCallBack cbDownLoadPos;
        public IntPtr dwPosUser;
        public fDataCallBack fDownLoadDataCallBack;
        public IntPtr dwDataUser;
        public int nPlayDirection;
        public int nWaittime;
    }

    public struct NET_OUT_PLAY_BACK_BY_TIME_INFO
    {
    }

    /// <summary>
    /// Data of an EVENT_MOTIONDETECT message: nEventAction 1 starts, 2 stops.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NET_ALARM_MOTIONDETECT_INFO
    {
        public int nChannelID;
        public int nEventAction;
    }

    /// <summary>
    /// Data of an EVENT_CROSSREGION_DETECTION message: nEventAction 1 starts, 2 stops.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NET_ALARM_EVENT_CROSSREGION_INFO
    {
        public int nChannelID;
        public int nEventAction;
    }
}
