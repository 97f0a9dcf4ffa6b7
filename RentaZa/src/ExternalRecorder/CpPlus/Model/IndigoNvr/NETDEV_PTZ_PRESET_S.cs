/*
 * Pairs a preset ID with its name, which is marshalled inline in a fixed 32-character buffer that
 * includes the terminating null.
 */
using System;
using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public struct NETDEV_PTZ_PRESET_S
    {
        public Int32 dwPresetID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public String szPresetName;
    }
}
