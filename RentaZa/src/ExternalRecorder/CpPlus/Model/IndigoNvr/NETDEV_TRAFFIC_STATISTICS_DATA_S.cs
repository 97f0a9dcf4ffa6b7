/*
 * Holds traffic counts as an Int32 size field followed by two parallel arrays of 31 Int32 values
 * each. The first array holds enter counts and the second holds exit counts.
 */
using System;
using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public struct NETDEV_TRAFFIC_STATISTICS_DATA_S
    {
        public Int32 dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public Int32[] adwEnterCount;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public Int32[] adwExitCount;
    }
}
