namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// Values go across as raw integers. 2 is unused, and the RTMP member implicitly takes 4, right
    /// after balance.
    /// </summary>
    public enum NETDEV_PICTURE_FLUENCY_E
    {
        /// <summary>
        /// 图像清晰
        /// </summary>
        NETDEV_PICTURE_REAL = 0,

        /// <summary>
        /// 图像流畅
        /// </summary>
        NETDEV_PICTURE_FLUENCY = 1,

        /// <summary>
        /// 平衡，优先图像质量
        /// </summary>
        NETDEV_PICTURE_BALANCE_NEW = 3,

        /// <summary>
        /// RTMP流畅
        /// </summary>
        NETDEV_PICTURE_RTMP_FLUENCY,

        /// <summary>
        /// 图像流畅无效值
        /// </summary>
        NETDEV_PICTURE_FLUENCY_INVALID = 0xff
    }
}
