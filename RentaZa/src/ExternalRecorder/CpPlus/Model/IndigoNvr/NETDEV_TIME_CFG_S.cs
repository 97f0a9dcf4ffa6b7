using System;
using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// The nested time and DST structs are embedded inline, so their field order shapes this
    /// layout. 220 reserved bytes trail them.
    /// </summary>
    public struct NETDEV_TIME_CFG_S
    {
        /// <summary>
        /// 设备所在时区
        /// </summary>
        public NETDEV_TIME_ZONE_E dwTimeZone;
        /// <summary>
        /// 设备时间
        /// </summary>
        public NETDEV_TIME_S stTime;
        /// <summary>
        /// 是否使能夏令时，1--使能，0--不使能
        /// </summary>
        public Int32 bEnableDST;
        /// <summary>
        /// 夏令时配置使能时有效
        /// </summary>
        public NETDEV_TIME_DST_CFG_S stTimeDSTCfg;
        /// <summary>
        /// 预留
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 220)]
        public byte[] byRes;
    }
}
