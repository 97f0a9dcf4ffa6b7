/*
 * Gathers OSD settings: a time entry, a name entry, then an Int16 text count and a fixed block of
 * six text overlay entries. The block always takes six slots in the native layout, whatever the
 * count says. An assigned astTextOverlay array must have exactly six elements, or marshalling
 * fails.
 */
using System;
using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public struct NETDEV_VIDEO_OSD_CFG_S
    {
        /// <summary>
        /// 时间OSD信息
        /// </summary>
        public NETDEV_OSD_TIME_S stTimeOSD;
        /// <summary>
        /// 名称OSD信息
        /// </summary>
        public NETDEV_OSD_TEXT_OVERLAY_S stNameOSD;
        /// <summary>
        /// 文本数目(包含通道OSD和文本叠加)
        /// </summary>
        public Int16 wTextNum;
        /// <summary>
        /// 文本信息
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public NETDEV_OSD_TEXT_OVERLAY_S[] astTextOverlay;
    }
}
