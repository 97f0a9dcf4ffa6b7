namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// Active is 0 and inactive is 1, the reverse of a boolean.
    /// </summary>
    public enum NETDEV_RELAYOUTPUT_STATE_E
    {
        /// <summary>
        /// 激活
        /// </summary>
        NETDEV_BOOLEAN_STATUS_ACTIVE = 0,
        /// <summary>
        /// 未激活
        /// </summary>
        NETDEV_BOOLEAN_STATUS_INACTIVE
    }
}
