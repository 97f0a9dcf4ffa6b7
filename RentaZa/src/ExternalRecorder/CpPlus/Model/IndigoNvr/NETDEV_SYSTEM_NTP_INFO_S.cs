/*
 * Holds NTP settings as a DHCP switch int, followed inline by the server address as a
 * NETDEV_SYSTEM_IPADDR_S.
 */
namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public struct NETDEV_SYSTEM_NTP_INFO_S
    {
        /// <summary>
        /// DHCP开关，0-disable,1--enablec
        /// </summary>
        public int bSupportDHCP;
        /// <summary>
        /// NTP服务器地址
        /// </summary>
        public NETDEV_SYSTEM_IPADDR_S stAddr;
    }
}
