/*
 * Transport choices for RTP streams: UDP is 0 and TCP is 1.
 */
namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public enum NETDEV_PROTOCAL_E
    {
        NETDEV_TRANSPROTOCAL_RTPUDP = 0,
        NETDEV_TRANSPROTOCAL_RTPTCP = 1,
    }
}
