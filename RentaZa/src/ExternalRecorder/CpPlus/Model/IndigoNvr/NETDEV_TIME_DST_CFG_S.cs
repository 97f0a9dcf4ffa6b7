using System;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// Begin and end are week-based rules rather than calendar dates.
    /// </summary>
    public struct NETDEV_TIME_DST_CFG_S
    {
        /// <summary>
        /// 夏令时开始时间
        /// </summary>
        public NETDEV_TIME_DST_S stBeginTime;
        /// <summary>
        /// /// 夏令时结束时间
        /// </summary>
        public NETDEV_TIME_DST_S stEndTime;
        /// <summary>
        /// 夏令时偏差时间
        /// </summary>
        public Int32 dwOffsetTime;
    }
}
