using System;
using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// Element of the fixed 512-entry status list. Its 12 bytes of fields plus 128 reserved bytes
    /// make 140 bytes per entry.
    /// </summary>
    public struct NETDEV_RECORD_STATUS
    {
        /// <summary>
        /// 通道ID
        /// </summary>
        public Int32 dwChannelID;
        /// <summary>
        /// 录像类型 0,录像事件类型；0xff-无效值 1-定时录像 2- 手动录像 4-开关量报警录像 8-移动侦测录像 16-视频丢失录像 32-Audio Unnormal录像 64-UnUse录像 128-UnUse录像 256-UnUse录像；65536-全部录像
        /// </summary>
        public Int32 dwRecordType;
        /// <summary>
        /// 录像状态 0-未录像 1-开始录像
        /// </summary>
        public Int32 dwRecordStatus;
        /// <summary>
        /// 预留
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] byRes;
    }
}
