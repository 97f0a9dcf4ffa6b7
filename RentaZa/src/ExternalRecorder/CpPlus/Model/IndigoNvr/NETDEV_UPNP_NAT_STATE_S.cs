/*
 * Holds an Int32 size field followed inline by 16 UPnP port entries, each a
 * NETDEV_UPNP_PORT_STATE_S.
 */
using System;
using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public struct NETDEV_UPNP_NAT_STATE_S
    {
        public Int32 dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public NETDEV_UPNP_PORT_STATE_S[] astUpnpPort;
    }
}
