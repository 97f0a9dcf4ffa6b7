using System;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// Begin and end are 64-bit UTC values, unlike the calendar-field NETDEV_TIME_S used for device
    /// time.
    /// </summary>
    public struct NETDEV_TRAFFIC_STATISTICS_COND_S
    {
        /// <summary>
        /// 通道ID
        /// </summary>
        public Int32 dwChannelID;
        /// <summary>
        /// 人流统计类型0：设备统计,1：人脸统计
        /// </summary>
        public Int32 dwStatisticsType;
        /// <summary>
        /// 统计形式 0：周，１：月，2：日,3:小时
        /// </summary>
        public Int32 dwFormType;
        /// <summary>
        /// 开始时间UTC时间
        /// </summary>
        public Int64 tBeginTime;
        /// <summary>
        /// 结束时间UTC时间
        /// </summary>
        public Int64 tEndTime;
    }
}
