/*
 * Holds a server address as an int IP type code followed by the address text. The text is
 * marshalled inline in a fixed 132-character buffer, so longer text is cut off.
 */
using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public struct NETDEV_SYSTEM_IPADDR_S
    {
        /// <summary>
        /// IP类型,0-IPV4,1-IPV6c
        /// </summary>
        public int eIPType;

        /// <summary>
        /// 服务器IP
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
        public string szIPAddr;
    }
}
