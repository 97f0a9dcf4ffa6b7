namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// The codes are sparse and set explicitly. 0 selects all types and 0xFF marks invalid, so
    /// never renumber them.
    /// </summary>
    public enum NETDEV_PLAN_STORE_TYPE_E
    {
        /// <summary>
        /// 所有类型
        /// </summary>
        NETDEV_TYPE_STORE_TYPE_ALL = 0x0,
        /// <summary>
        /// 移动侦测报警
        /// </summary>
        NETDEV_EVENT_STORE_TYPE_MOTIONDETECTION = 0x4,
        /// <summary>
        /// 报警输入报警
        /// </summary>
        NETDEV_EVENT_STORE_TYPE_DIGITALINPUT = 0x5,
        /// <summary>
        /// 视频丢失报警
        /// </summary>
        NETDEV_EVENT_STORE_TYPE_VIDEOLOSS = 0x7,
        /// <summary>
        /// 无效值
        /// </summary>
        NETDEV_TYPE_STORE_TYPE_INVALID = 0xFF
    }
}
