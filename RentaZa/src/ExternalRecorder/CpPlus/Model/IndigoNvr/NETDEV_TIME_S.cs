using System;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// Separate calendar fields, not an epoch count like the Int64 times used for playback and
    /// statistics.
    /// </summary>
    public struct NETDEV_TIME_S
    {
        /// <summary>
        /// 年
        /// </summary>
        public Int32 dwYear;
        /// <summary>
        /// 月
        /// </summary>
        public Int32 dwMonth;
        /// <summary>
        /// 日
        /// </summary>
        public Int32 dwDay;
        /// <summary>
        /// 时
        /// </summary>
        public Int32 dwHour;
        /// <summary>
        /// 分
        /// </summary>
        public Int32 dwMinute;
        /// <summary>
        /// 秒
        /// </summary>
        public Int32 dwSecond;


    }
}
