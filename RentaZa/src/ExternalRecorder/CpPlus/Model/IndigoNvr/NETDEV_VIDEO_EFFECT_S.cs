using System;
using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// Five image adjustments stored as 32-bit integers, then 16 reserved bytes, making 36 bytes in
    /// sequential layout.
    /// </summary>
    public struct NETDEV_VIDEO_EFFECT_S
    {
        /// <summary>
        /// 对比度
        /// </summary>
        public Int32 dwContrast;
        /// <summary>
        /// 亮度
        /// </summary>
        public Int32 dwBrightness;
        /// <summary>
        /// 饱和度
        /// </summary>
        public Int32 dwSaturation;
        /// <summary>
        /// 色度
        /// </summary>
        public Int32 dwHue;
        /// <summary>
        /// Gamma值
        /// </summary>
        public Int32 dwGamma;
        /// <summary>
        /// 预留
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] byRes;
    }
}
