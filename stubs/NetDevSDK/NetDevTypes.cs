// Stand-in for the NETDEV_* types of the CP Plus / Uniview NetDEV SDK wrapper that the code
// uses but lacks (the others are in RentaZa/src/ExternalRecorder/CpPlus/Model/IndigoNvr/): the
// native SDK and a recorder can't be had here. Only the members the code names, written from
// their callers; the values are this stand-in's own.
using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public enum emNETRET
    {
        NETDEV_TRUE = 1,
    }

    /// <summary>
    /// Playback control codes (CPPLUS names). NetDevExporter asks for the play time with the
    /// literal 3, so GET_TIME is 3.
    /// </summary>
    public enum NETDEV_PLAY_CTRL
    {
        NETDEV_PLAY_CTRL_START = 0,
        NETDEV_PLAY_CTRL_PAUSE = 1,
        NETDEV_PLAY_CTRL_FRAME = 2,
        NETDEV_PLAY_CTRL_GET_TIME = 3,
        NETDEV_PLAY_CTRL_RATE = 4,
        NETDEV_PLAY_CTRL_GETRATE = 5,
    }

    /// <summary>
    /// The same playback control codes under the names the Dahua class uses: RESUME is START,
    /// SLOW sets the rate (RATE) and GET_PB_SPEED reads it (GETRATE).
    /// </summary>
    public enum NETDEV_PLAY_CTRL_TYPE_E
    {
        NETDEV_PLAY_CTRL_RESUME = 0,
        NETDEV_PLAY_CTRL_PAUSE = 1,
        NETDEV_PLAY_CTRL_FRAME = 2,
        NETDEV_PLAY_CTRL_SLOW = 4,
        NETDEV_PLAY_CTRL_GET_PB_SPEED = 5,
    }

    /// <summary>
    /// Playback speed, one step per value: 0-4 backward (x16, x8, x4, x2, normal), 9-13 forward
    /// (normal, x2, x4, x8, x16). 5-8 are unused, so stepping up from normal backward lands on
    /// normal forward. This is the scale the Dahua class's fixed numbers use, and the one
    /// CPPLUS's speed-up/down bounds checks expect (RATE_4 below RATE_1, RATE_16_2 lowest,
    /// RATE_16_1 highest).
    /// </summary>
    public enum NETDEV_PLAY_RATE
    {
        NETDEV_PLAY_RATE_16_2 = 0,
        NETDEV_PLAY_RATE_1_2 = 1,
        NETDEV_PLAY_RATE_2_2 = 2,
        NETDEV_PLAY_RATE_3 = 3,
        NETDEV_PLAY_RATE_4 = 4,
        NETDEV_PLAY_RATE_1 = 9,
        NETDEV_PLAY_RATE_2 = 10,
        NETDEV_PLAY_RATE_4_1 = 11,
        NETDEV_PLAY_RATE_8_1 = 12,
        NETDEV_PLAY_RATE_16_1 = 13,
    }

    public enum NETDEV_PTZ_E
    {
        NETDEV_PTZ_MOVE_STOP = 0,
        NETDEV_PTZ_LEFT = 1,
        NETDEV_PTZ_RIGHT = 2,
        NETDEV_PTZ_UP = 3,
        NETDEV_PTZ_DOWN = 4,
        NETDEV_PTZ_ZOOM_IN = 5,
        NETDEV_PTZ_ZOOM_OUT = 6,
    }

    /// <summary>
    /// Exception types passed to NETDEV_ExceptionCallBack_PF.
    /// </summary>
    public enum NETDEV_EXCEPTION_TYPE_E
    {
        NETDEV_EXCEPTION_CONNECT_BREAK = 1,
    }

    /// <summary>
    /// NETDEV_REPORTINFO_EVENT is compared with NETDEV_REPORT_INFO_S.dwReportType, so it equals
    /// NETDEV_REPORT_TYPE_E.NETDEV_REPORT_TYPE_EVENT (report type 0 is an alarm report). The disk
    /// alarm types are raised as event types, so they take the numbers of
    /// RentaZa.Comman.Enum_EventType.DISK_ERROR and DISK_ONLINE.
    /// </summary>
    public enum NETDEV_ALARM_TYPE_E
    {
        NETDEV_REPORTINFO_EVENT = 1,
        NETDEV_ALARM_DISK_ERROR = 507,
        NETDEV_ALARM_DISK_NORMAL = 509,
    }

    public enum NETDEV_EVENT_RESOURCE_TYPE_E
    {
        NETDEV_EVENT_RESOURCE_CHANNEL = 1,
        NETDEV_EVENT_RESOURCE_DISK = 2,
    }

    public enum NETDEV_EVENT_ACTION_TYPE_E
    {
        NETDEV_EVENT_ACTION_TYPE_START = 1,
        NETDEV_EVENT_ACTION_TYPE_UPDATE = 2,
        NETDEV_EVENT_ACTION_TYPE_END = 3,
    }

    /// <summary>
    /// Recorder time zones in order of their offset from UTC (W = west, E = east, hhmm).
    /// </summary>
    public enum NETDEV_TIME_ZONE_E
    {
        NETDEV_TIME_ZONE_W1200 = 0,
        NETDEV_TIME_ZONE_W1100,
        NETDEV_TIME_ZONE_W1000,
        NETDEV_TIME_ZONE_W0930,
        NETDEV_TIME_ZONE_W0900,
        NETDEV_TIME_ZONE_W0800,
        NETDEV_TIME_ZONE_W0700,
        NETDEV_TIME_ZONE_W0600,
        NETDEV_TIME_ZONE_W0500,
        NETDEV_TIME_ZONE_W0430,
        NETDEV_TIME_ZONE_W0400,
        NETDEV_TIME_ZONE_W0330,
        NETDEV_TIME_ZONE_W0300,
        NETDEV_TIME_ZONE_W0200,
        NETDEV_TIME_ZONE_W0100,
        NETDEV_TIME_ZONE_0000,
        NETDEV_TIME_ZONE_E0100,
        NETDEV_TIME_ZONE_E0200,
        NETDEV_TIME_ZONE_E0300,
        NETDEV_TIME_ZONE_E0330,
        NETDEV_TIME_ZONE_E0400,
        NETDEV_TIME_ZONE_E0430,
        NETDEV_TIME_ZONE_E0500,
        NETDEV_TIME_ZONE_E0530,
        NETDEV_TIME_ZONE_E0545,
        NETDEV_TIME_ZONE_E0600,
        NETDEV_TIME_ZONE_E0630,
        NETDEV_TIME_ZONE_E0700,
        NETDEV_TIME_ZONE_E0800,
        NETDEV_TIME_ZONE_E0830,
        NETDEV_TIME_ZONE_E0845,
        NETDEV_TIME_ZONE_E0900,
        NETDEV_TIME_ZONE_E0930,
        NETDEV_TIME_ZONE_E1000,
        NETDEV_TIME_ZONE_E1030,
        NETDEV_TIME_ZONE_E1100,
        NETDEV_TIME_ZONE_E1200,
        NETDEV_TIME_ZONE_E1245,
        NETDEV_TIME_ZONE_E1300,
        NETDEV_TIME_ZONE_E1400,
        NETDEV_TIME_ZONE_INVALID = 0xff,
    }

    /// <summary>
    /// Record search condition: times are seconds since 1970-01-01.
    /// </summary>
    public struct NETDEV_FILECOND_S
    {
        public int dwChannelID;
        public int dwFileType;
        public long tBeginTime;
        public long tEndTime;
    }

    /// <summary>
    /// One search result. The callers only walk through the results, so it carries nothing.
    /// </summary>
    public struct NETDEV_FINDDATA_S
    {
    }

    /// <summary>
    /// Alarm part of NETDEV_REPORT_INFO_S (report type 0).
    /// </summary>
    public struct NETDEV_ALARM_INFO_V30_S
    {
        public int dwAlarmType;
        public int dwChannelID;
    }

    /// <summary>
    /// Event part of NETDEV_REPORT_INFO_S: dwSize resources in astEventRes.
    /// </summary>
    public struct NETDEV_EVENT_INFO_S
    {
        public int dwEventActionType;
        public int dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public NETDEV_EVENT_RES_INFO_S[] astEventRes;
    }

    /// <summary>
    /// One resource of an event: its type (NETDEV_EVENT_RESOURCE_TYPE_E) and ID (a channel).
    /// </summary>
    public struct NETDEV_EVENT_RES_INFO_S
    {
        public int dwResType;
        public int dwResID;
    }

    // Needed only as field types of structs in IndigoNvr/ that no code uses.

    public enum NETDEV_DISK_WORK_STATUS_E
    {
    }

    public enum NETDEV_LIVE_STREAM_INDEX_E
    {
    }

    public enum NETDEV_VIDEO_QUALITY_E
    {
    }

    public struct NETDEV_OSD_TIME_S
    {
    }

    public struct NETDEV_OSD_TEXT_OVERLAY_S
    {
    }

    public struct NETDEV_SYSTEM_IPADDR_INFO_S
    {
    }

    public struct NETDEV_IMAGE_SETTING_S
    {
    }

    public struct NETDEV_MOTION_ALARM_INFO_S
    {
    }

    public struct NETDEV_NETWORKCFG_S
    {
    }
}
