/*
 * Holds a tamper alarm sensitivity value followed by 256 reserved bytes. An assigned reserve array
 * needs exactly 256 elements to marshal.
 */
using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public struct NETDEV_TAMPER_ALARM_INFO_S
    {
        /// <summary>
        /// 灵敏度
        /// </summary>
        public int dwSensitivity;
        /// <summary>
        /// 预留
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] byRes;
    }
}
