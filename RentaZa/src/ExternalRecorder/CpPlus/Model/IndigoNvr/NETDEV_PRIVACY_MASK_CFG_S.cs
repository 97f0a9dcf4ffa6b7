using System;
using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// 隐私遮盖配置信息
    /// </summary>
    public struct NETDEV_PRIVACY_MASK_CFG_S
    {
        /// <summary>
        /// 结构体大小
        /// </summary>
        public Int32 dwSize;
        /// <summary>
        /// 遮盖区域信息,每个通道支持8个区域
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public NETDEV_PRIVACY_MASK_AREA_INFO_S[] astArea;
    }
}
