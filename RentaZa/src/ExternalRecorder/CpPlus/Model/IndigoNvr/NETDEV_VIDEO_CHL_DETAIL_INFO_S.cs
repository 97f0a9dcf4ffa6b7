using System;
using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// Online视频通道详细信息
    /// </summary>
    public struct NETDEV_VIDEO_CHL_DETAIL_INFO_S
    {
        /// <summary>
        /// 通道ID
        /// </summary>
        public Int32 dwChannelID;
        /// <summary>
        /// PTZ通道使能支持状态
        /// </summary>
        public Int32 bPtzSupported;
        /// <summary>
        /// 通道使能状态# NETDEV_CHANNEL_STATUS_E
        /// </summary>
        public Int32 enStatus;
        /// <summary>
        /// 通道码流数
        /// </summary>
        public Int32 dwStreamNum;
        /// <summary>
        /// 通道名称
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public String szChnName;
        /// <summary>
        /// 预留
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] szReserve;
    }
}
