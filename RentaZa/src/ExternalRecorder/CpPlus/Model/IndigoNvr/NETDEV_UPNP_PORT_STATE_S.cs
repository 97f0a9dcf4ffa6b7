/*
 * Describes one UPnP port: a NETDEV_PROTOCOL_TYPE_E protocol, an int enable flag, an int port
 * number and 128 reserved bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public struct NETDEV_UPNP_PORT_STATE_S
    {
        public NETDEV_PROTOCOL_TYPE_E eType;
        public int bEnbale;
        public int dwPort;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public Byte[] byRes;
    }
}
