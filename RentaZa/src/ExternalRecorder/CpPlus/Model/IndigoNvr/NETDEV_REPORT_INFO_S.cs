/*
 * Holds an Int32 report type code, followed inline by a full alarm record and then a full event
 * record.
 */
using System;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public struct NETDEV_REPORT_INFO_S
    {
        public Int32 dwReportType;
        public NETDEV_ALARM_INFO_V30_S stAlarmInfo;
        public NETDEV_EVENT_INFO_S stEventInfo;
    }
}
