/*
 * An unsigned number comes first, then a fixed block of 64 NETDEV_SYSTEM_IPADDR_INFO_S entries and
 * 128 reserved bytes. Any assigned array must match its length exactly.
 */
using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public struct NETDEV_SYSTEM_NTP_INFO_LIST_S
    {
        public uint ulNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public NETDEV_SYSTEM_IPADDR_INFO_S[] astNTPServerInfoList;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] byRes;
    }
}
