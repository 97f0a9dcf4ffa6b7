/*
 * Carries one recorder alarm or event as data-contract-serializable event arguments. It records
 * which recorder and channel raised it, the event type and name, and an optional image and extra
 * text.
 */
using System;

using System.Runtime.Serialization;

namespace RentaZa.ExternalRecorder
{
    [DataContract]
    public class RecorderAlarmEventArgs : EventArgs
    {
        [DataMember]
        public int RecorderId { get; set; }
        [DataMember] public string RecorderIp { get; set; }
        [DataMember]
        public int ChannelNo { get; set; }
        /// <summary>
        /// The initializers run only on construction. DataContractSerializer does not call
        /// constructors, so a deserialized instance that lacks this member gets false, not true.
        /// </summary>
        [DataMember] public bool IsRecorder { get; set; } = true;
        [DataMember]
        public int EventType { get; set; }
        /// <summary>
        /// Defaults to -2 when no status is assigned. The deserialization note above applies here
        /// too.
        /// </summary>
        [DataMember] public int NewRecordingStatus { get; set; } = -2;
        [DataMember]
        public byte[] EventImage { get; set; }
        [DataMember]
        public string AdditionalInfo { get; set; }
        [DataMember]
        public string ChannelUniqueId { get; set; }
        [DataMember]
        public string EventTypeName { get; set; }
    }
}
