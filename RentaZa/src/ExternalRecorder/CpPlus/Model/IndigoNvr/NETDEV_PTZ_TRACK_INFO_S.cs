/*
 * Pairs a track number with a track name, which is marshalled inline in a fixed 64-character
 * buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public struct NETDEV_PTZ_TRACK_INFO_S
    {
        public Int32 dwTrackNum;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string TrackName;
    }
}
