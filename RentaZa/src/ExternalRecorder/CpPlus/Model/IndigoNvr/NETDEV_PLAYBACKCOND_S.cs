using System;
using System.Runtime.InteropServices;


namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// 开始回放条件
    /// </summary>
    public struct NETDEV_PLAYBACKCOND_S
    {
        /// <summary>
        /// 通道ID
        /// </summary>
        public Int32 dwChannelID;
        /// <summary>
        /// 回放开始时间s
        /// </summary>
        public Int64 tBeginTime;
        /// <summary>
        /// 回放结束时间s
        /// </summary>
        public Int64 tEndTime;
        /// <summary>
        /// 连接模式
        /// </summary>
        public Int32 dwLinkMode;
        /// <summary>
        /// 播放窗口句柄
        /// </summary>
        public IntPtr hPlayWnd;

        /// <summary>
        /// Struct fields marshal sequentially in declared order. Reordering or resizing any field
        /// here shifts the layout the native side reads, including the trailing 252-byte reserve.
        /// </summary>
        public Int32 dwFileType;          //录像类型 1、定时”  2、手动”  3、开关量”  4、移动侦测”  5、视频丢失”  6、遮挡报警”  7、所有事件”  8、OSD叠加 11、市平台录像
        public Int32 dwDownloadSpeed;       //播放速度 0-2倍速   1-1倍速   2-0.5倍速
        public Int32 dwStreamMode;        //码流模式 0-主码流,1-子码流
        /// <summary>
        /// 预留
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 252)]
        public byte[] szReserve;
    }
}
