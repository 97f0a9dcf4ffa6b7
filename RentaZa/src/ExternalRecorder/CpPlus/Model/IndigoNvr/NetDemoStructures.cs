/*
 * Groups NETDEV interop structures into per-topic bundles, each pairing the data with a bool
 * existFlag. The topics are basic info, image, alarm inputs and outputs, motion, network, privacy
 * mask, tamper, OSD and video streams. Nested NETDEV structures are held by value, so copying a
 * bundle copies their fields, while any arrays inside them stay shared references.
 */
using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// Embeds the 256-entry disk list inline, and szDeviceName is marshalled as a fixed
    /// 64-character buffer.
    /// </summary>
    public struct NETDEMO_BASIC_INFO_S
    {
        public bool existFlag;
        public NETDEV_TIME_CFG_S stSystemTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string szDeviceName;
        public NETDEV_DISK_INFO_LIST_S stDiskInfoList;
    }

    public struct NETDEMO_IMAGE_INFO_S
    {
        public bool existFlag;
        public NETDEV_IMAGE_SETTING_S imageInfo;
    }

    public struct NETDEMO_INPUT_INFO_S
    {
        public bool existFlag;
        public NETDEV_ALARM_INPUT_LIST_S stInPutInfo;
        public NETDEV_ALARM_OUTPUT_LIST_S stOutPutInfo;
    }

    public struct NETDEMO_MOTION_ALARM_INFO_S
    {
        public bool existFlag;
        public NETDEV_MOTION_ALARM_INFO_S MotionAlarmInfo;
    }

    public struct NETDEMO_NETWORK_INFO_S
    {
        public bool existFlag;
        public NETDEV_NETWORKCFG_S stNetWorkIP;
        public NETDEV_UPNP_NAT_STATE_S stNetWorkPort;
        public NETDEV_SYSTEM_NTP_INFO_S stNetWorkNTP;
    }

    public struct NETDEMO_PRIVACY_MASK_INFO_S
    {
        public bool existFlag;
        public NETDEV_PRIVACY_MASK_CFG_S privacyMaskInfo;
    }

    public struct NETDEMO_TAMPER_ALARM_INFO_S
    {
        public bool existFlag;
        public NETDEV_TAMPER_ALARM_INFO_S tamperAlarmInfo;
    }

    public struct NETDEMO_VIDEO_OSD_S
    {
        public bool existFlag;
        public NETDEV_VIDEO_OSD_CFG_S OSDInfo;
    }

    public struct NETDEMO_VIDEO_STREAM_INFO_S
    {
        public bool existFlag;
        /// <summary>
        /// Unlike the NETDEV arrays, this one has no fixed-size attribute, so its length is
        /// whatever the caller allocates.
        /// </summary>
        public NETDEV_VIDEO_STREAM_INFO_S[] videoStreamInfoList;
    }
}
