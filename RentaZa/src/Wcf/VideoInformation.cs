/*
 * Data contract carrying a date, a stream name and a recorder hardware name for one video over
 * WCF.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZa.Wcf
{
    [DataContract]
    public class VideoInformation
    {
        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public string StreamName { get; set; }

        [DataMember]
        public string RecorderHardwareName { get; set; }
    }
}
