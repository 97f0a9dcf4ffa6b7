/*
 * Plain data holder for one alarm, typed by the NetSDKCS EM_ALARM_TYPE enum, with settable
 * properties and no behaviour.
 */
using NetSDKCS;

namespace RentaZa.ExternalRecorder.Dahua.Model.DahuaNvr
{
    public class AlarmInfo
    {
        public EM_ALARM_TYPE AlarmType { get; set; }
        public int ID { get; set; }
        public string Time { get; set; }
        public int Channel { get; set; }
        public string Message { get; set; }

        public int Status { get; set; }
    }
}
