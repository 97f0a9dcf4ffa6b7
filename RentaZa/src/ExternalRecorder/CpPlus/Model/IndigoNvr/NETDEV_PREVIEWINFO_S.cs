using System;
using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// 设备预览信息结构体
    /// </summary>
    public struct NETDEV_PREVIEWINFO_S
    {
        /// <summary>
        /// 预览通道号(1-16)
        /// </summary>
        public Int32 dwChannelID;
        /// <summary>
        /// 0-主码流,1-子码流
        /// </summary>
        public Int32 dwStreamType;
        /// <summary>
        /// 连接模式
        /// </summary>
        public Int32 dwLinkMode;
        /// <summary>
        /// 预览窗口句柄，为空表示不解码显示
        /// </summary>
        public IntPtr hPlayWnd;
        /// <summary>
        /// 视频流畅度控制:0:画面清晰，图像帧率低。1：图像帧率高，清晰度低。3：综合画面质量和画面帧率
        ///                  4：RTMP流畅。01：全网通码流的控制
        /// </summary>
        public Int32 dwFluency;
        /// <summary>
        /// 视频码流控制0——主码流 1——子码流 c
        /// </summary>
        public Int32 dwStreamMode;
        /// <summary>
        /// 预览的模式，0——实时预览，1—— 按需预览 c
        /// </summary>
        public Int32 dwLiveMode;
        /// <summary>
        /// 视频数据分发,0-直接连接, 1-分发连接 c
        /// </summary>
        public Int32 dwDisTributeCloud;
        /// <summary>
        /// 流媒体是否允许分发,0-允许,1-不允许 c
        /// </summary>
        public Int32 dwallowDistribution;
        /// <summary>
        /// 预留
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 244)]
        public byte[] szReserve;
    }
}
