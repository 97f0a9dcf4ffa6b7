namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// Implicit values are MJPEG 0, H.264 1, H.265 2 and invalid 3. Inserting a member shifts every
    /// later code.
    /// </summary>
    public enum NETDEV_VIDEO_CODE_TYPE_E
    {
        /// <summary>
        /// JEPG
        /// </summary>
        NETDEV_VIDEO_CODE_MJPEG = 0,
        /// <summary>
        /// h264
        /// </summary>
        NETDEV_VIDEO_CODE_H264,
        /// <summary>
        ///  H265
        /// </summary>
        NETDEV_VIDEO_CODE_H265,
        /// <summary>
        /// 无效
        /// </summary>
        NETDEV_VIDEO_CODE_INVALID
    }
}
