/*
 * Holds two 32-bit timeout values followed by 128 reserved bytes. An assigned reserve array must
 * have exactly 128 elements to marshal.
 */
using System;
using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public struct NETDEV_REV_TIMEOUT_S
    {
        public Int32 dwRevTimeOut;
        public int dwFileReportTimeOut;
        [MarshalAs(UnmanagedType.ByValArray,SizeConst=128)]
        public byte[] byRes;
    }
}
