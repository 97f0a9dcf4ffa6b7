/*
 * Report type codes: alarm is 0, event is 1 and invalid is 0xff.
 */
namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public enum NETDEV_REPORT_TYPE_E
    {
        NETDEV_REPORT_TYPE_ALARM = 0,
        NETDEV_REPORT_TYPE_EVENT = 1,
        NETDEV_REPORT_TYPE_INVALID = 0xff
    }
}
