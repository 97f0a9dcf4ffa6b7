/*
 * Wraps one column of screen information as exactly 22 Int16 values, marshalled inline.
 */
using System;
using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public struct NETDEV_SCREENINFO_COLUMN_S
    {
        [MarshalAs(UnmanagedType.ByValArray,SizeConst = 22)]
        public Int16[] columnInfo;
    }
}
