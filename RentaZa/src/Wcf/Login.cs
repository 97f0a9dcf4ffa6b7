/*
 * Defines recorder privileges and stream modes, decodes a privilege bitmask into UserPrivilege
 * flags, and declares the IRecorderProvider WCF service contract. After Login, a client queries
 * recorder information and channels, starts or stops recording monitoring, lists or deletes
 * recordings, and reads recording status.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;


namespace RentaZa.Wcf
{
    /// <summary>
    /// Members are listed in the same order as the bit positions GetPrivilegesFromMask reads, from
    /// LivePlay at bit 0 to ShutDown at bit 10.
    /// </summary>
    public enum Enum_RecorderPrivilege 
    {
        LivePlay, RemotePlayback, Dismantle, RecordConfigure, PreciseSetting,
        Settings, DebugControl, Management, SystemMaintenance, RecorderOperation, ShutDown
    }

    /// <summary>
    /// Values are explicit, so the default value is MAIN_STREAM.
    /// </summary>
    public enum Enum_RecordingStreamMode
    {
        MAIN_STREAM=0,
        SUB_STREAM=1,
        UNKNOWN=2
    }

    public class UserPrivilege
    {
        [DataMember]
        public bool LivePlay;
        [DataMember]
        public bool RemotePlayback;
        [DataMember]
        public bool Dismantle;
        [DataMember]
        public bool RecordConfigure;
        [DataMember]
        public bool PreciseSetting;
        [DataMember]
        public bool Settings;
        [DataMember]
        public bool DebugControl;
        [DataMember]
        public bool Management;
        [DataMember]
        public bool SystemMaintenance;
        [DataMember]
        public bool RecorderOperation;
        [DataMember]
        public bool ShutDown;

        /// <summary>
        /// Tests bits 0 to 10 of the mask, one per flag, using Math.Pow(2, n) cast to uint as the
        /// bit value; higher bits are ignored and a null mask gives all flags false. Example: mask
        /// 5 is binary 101, so LivePlay (bit 0) and Dismantle (bit 2) are true and every other flag
        /// is false.
        /// </summary>
        public static UserPrivilege GetPrivilegesFromMask(UInt32? mask)
        {
            if (null == mask)
            {
                return new UserPrivilege();
            }

            uint maskValue = mask.Value;
            return new UserPrivilege
            {
                LivePlay = (maskValue & (uint)Math.Pow(2, 0)) > 0,
                RemotePlayback = (maskValue & (uint)Math.Pow(2,1))> 0,
                Dismantle = (maskValue & (uint)Math.Pow(2,2))> 0,
                RecordConfigure = (maskValue & (uint)Math.Pow(2,3))> 0,
                PreciseSetting = (maskValue & (uint)Math.Pow(2,4))> 0,
                Settings = (maskValue & (uint)Math.Pow(2, 5)) > 0,
                DebugControl = (maskValue & (uint)Math.Pow(2,6))> 0,
                Management = (maskValue & (uint)Math.Pow(2,7))> 0,
                SystemMaintenance = (maskValue & (uint)Math.Pow(2,8))> 0,
                RecorderOperation = (maskValue & (uint)Math.Pow(2, 9)) > 0,
                ShutDown = (maskValue & (uint)Math.Pow(2, 10)) > 0,
            };
        } 
    }

    [ServiceContract]    
    public interface IRecorderProvider
    {
        /// <summary>
        /// Login with various details.
        /// This method should be called first before calling anyelse.
        /// </summary>
        [OperationContract]
        LoginOut Login(LoginIn Nvr);

        /// <summary>
        /// Restarts the Wcf host. Since it is unknown on Onvif, nothing has been done.
        /// </summary>
        /// <returns>True for every device.</returns>
        [OperationContract]
        Response Restart();

        [OperationContract]
        Response StartRecordingMonitor();

        [OperationContract]
        Response StopRecordingMonitor();

        /// <summary>
        /// Fetches all recorder capabilities.
        /// </summary>
        [OperationContract]
        RecorderInformationWithAllChannel FetchRecorderInformation();

        /// <summary>
        /// Fetches all channels supported by recorder
        /// </summary>
        [OperationContract]
        ResponsesCollection<DiscoveredRecorderChannel> FetchAllChannelsOfRecorder();

        [OperationContract]
        AllRecordsResponse GetAllRecords(DateTime fromDateTime, DateTime toDateTime);

        /// <summary>
        /// noOfDays is unsigned, so a negative day count cannot be passed.
        /// </summary>
        [OperationContract]
        AllOldestRecordsWithLimit GetAllOldestRecordsWithLimit(DateTime startDateTime, uint noOfDays);

        [OperationContract]
        GetRecordingStatusResponse GetRecordingStatus();

        /// <summary>
        /// Each tuple pairs a string with its own list of Value&lt;DateTime&gt; items.
        /// </summary>
        [OperationContract]
        Response DeleteRecordings(List<Tuple<string, List<Value<DateTime>>>> cameraInfos);
    }
      
}
