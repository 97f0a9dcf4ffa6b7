using System;
using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// Enums marshal as 32-bit values. Three enums, six Int32 fields and 32 reserved bytes total 68
    /// bytes. Height precedes width here.
    /// </summary>
    public struct NETDEV_VIDEO_STREAM_INFO_S
    {
        /// <summary>
        /// 码流索引
        /// </summary>
        public NETDEV_LIVE_STREAM_INDEX_E enStreamType;
        /// <summary>
        /// 使能标志
        /// </summary>
        public Int32 bEnableFlag;
        /// <summary>
        /// 视频高度
        /// </summary>
        public Int32 dwHeight;
        /// <summary>
        /// 视频宽度
        /// </summary>
        public Int32 dwWidth;
        /// <summary>
        /// 帧率
        /// </summary>
        public Int32 dwFrameRate;
        /// <summary>
        /// 码率大小
        /// </summary>
        public Int32 dwBitRate;
        /// <summary>
        /// 编码格式
        /// </summary>
        public NETDEV_VIDEO_CODE_TYPE_E enCodeType;
        /// <summary>
        /// 图像质量
        /// </summary>
        public NETDEV_VIDEO_QUALITY_E enQuality;
        /// <summary>
        /// 关键帧间隔
        /// </summary>
        public Int32 dwGop;
        /// <summary>
        /// 预留
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray,SizeConst=32)]
        public byte[] byRes;
    }
}
