/*
 * Wraps exactly 22 Int16 values marshalled inline, the same layout as NETDEV_SCREENINFO_COLUMN_S.
 */
using System;
using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public struct array
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
        public Int16[] wTemp;
    }
}
