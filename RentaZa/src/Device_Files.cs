/*
 * Turns a stored device-type number into the recorder object that handles its alarms, and defines
 * the data shapes for saved NVRs and their channels. Get_IRecorderAlarmHandler_Object casts the
 * number to FormAddDevices.DeviceType, so the values saved by that form decide which class is
 * built. Nvr carries a recorder's connection details plus an optional list of child Nvr entries in
 * Channels.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using VideoOS.Platform.Messaging;
using RentaZa;
using RentaZa.Comman;
using RentaZa.ExternalRecorder;


namespace RentaZa
{
    public class Factory_Devices
    {
        /// <summary>
        /// Only the five RECORDER_ values build an object; CHANNEL_ values and any unlisted number
        /// reach default and give null, so callers must check the result. Example: 6
        /// (CHANNEL_HIKVISION_NVR_1_0_0) returns null, while 5 returns a HikVision_NVR_v1_0_0.
        /// </summary>
        public static IRecorderAlarmHandler Get_IRecorderAlarmHandler_Object(int deviceType)
        {
            // The numbers are those the form saves, FormAddDevices.DeviceType.
            switch ((FormAddDevices.DeviceType)deviceType)
            {
                case FormAddDevices.DeviceType.RECORDER_HIKVISION_NVR_1_0_0:
                    return new ExternalRecorder.HikVision.Models.HikVisionNvr.HikVision_NVR_v1_0_0();

                case FormAddDevices.DeviceType.RECORDER_CPPLUS_INDIGO_NVR_1_0_0:
                    return new ExternalRecorder.CpPlus.Model.IndigoNvr.CPPLUS_Indigo_NVR_v1_0_0();

                // Orange and UNV recorders (values 3 and 7) are given the same Indigo class as
                // value 1.
                case FormAddDevices.DeviceType.RECORDER_CPPLUS_ORANGE_NVR_1_0_0:
                    return new ExternalRecorder.CpPlus.Model.IndigoNvr.CPPLUS_Indigo_NVR_v1_0_0();

                case FormAddDevices.DeviceType.RECORDER_UNV_NVR_1_0_0:
                    return new ExternalRecorder.CpPlus.Model.IndigoNvr.CPPLUS_Indigo_NVR_v1_0_0();

                case FormAddDevices.DeviceType.RECORDER_Dahua_NVR_v1_0_0:
                    return new ExternalRecorder.Dahua.Model.DahuaNvr.Dahua_NVR_v1_0_0();

                default:
                    return null;
            }
        }
    }

    #region Device Structure --------------------------

    public class Nvr : Devices
    {
        public int DeviceType { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string IPAddress { get; set; }
        public int ParentId { get; set; }
        public int ID { get; set; }
        public string Name { get; set; }
        public string ChannelNo { get; set; }
        public int UserId { get; set; }
        public bool IsPTZ { get; set; }
        public List<Nvr> Channels { get; set; }

        /// <summary>
        /// Connection and recording state are plain ints starting at 0; the setters only store a
        /// value that differs from the current one and raise nothing.
        /// </summary>
        private int isConnected = 0;
        public int IsConnected
        {
            get => isConnected;
            set
            {
                if (IsConnected != value)
                {
                    isConnected = value;
                }
            }
        }

        private int recording_Status = 0;
        public int Recording_Status
        {
            get => recording_Status;
            set
            {
                if (Recording_Status != value)
                {
                    recording_Status = value;
                }
            }
        }
    }
    public class Channel : Devices
    {
        public int ParentId { get; set; }
        public int ID { get; set; }
        public string Name { get; set; }
        public int ChannelNo { get; set; }
    }



    #endregion
}
