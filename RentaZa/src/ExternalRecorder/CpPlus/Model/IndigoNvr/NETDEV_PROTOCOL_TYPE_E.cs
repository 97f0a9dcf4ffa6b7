namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// Implicit values are HTTP 0, HTTPS 1 and RTSP 2, so reordering changes them.
    /// </summary>
    public enum NETDEV_PROTOCOL_TYPE_E
    {
        /// <summary>
        /// http协议
        /// </summary>
        NETDEV_PROTOCOL_TYPE_HTTP = 0,
        /// <summary>
        /// https协议
        /// </summary>
        NETDEV_PROTOCOL_TYPE_HTTPS,
        /// <summary>
        /// rtsp协议
        /// </summary>
        NETDEV_PROTOCOL_TYPE_RTSP
    }
}
