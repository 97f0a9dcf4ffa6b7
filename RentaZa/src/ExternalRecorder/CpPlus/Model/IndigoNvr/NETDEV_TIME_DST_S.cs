using System;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// Names a day by week and weekday within the month, never by day number.
    /// </summary>
    public struct NETDEV_TIME_DST_S
    {
        /// <summary>
        /// 月
        /// </summary>
        public Int32 dwMonth;
        /// <summary>
        /// 周
        /// </summary>
        public Int32 dwWeekInMonth;
        /// <summary>
        /// 天
        /// </summary>
        public Int32 dwDayInWeek;
        /// <summary>
        /// 小时
        /// </summary>
        public Int32 dwHour;
    }
}
