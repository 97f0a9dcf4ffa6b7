using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RentaZa.ExternalRecorder.HikVision.Models.HikVisionNvr
{
    /// <summary>
    /// HikVision recorder driver for alarms through CHCNetSDK.
    /// </summary>
    [Serializable]
    public class HikVision_NVR_v1_0_0 : Common_ExternalRecorder, IRecorderAlarmHandler
    {
        public event EventHandler<RecorderAlarmEventArgs> OnAlarmOccured;

        public event EventHandler<bool> OnConnectionStateChanged;

        public bool ConnectionStatus { get { return false; } }

        public Task<bool> Connect()
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public Task<bool> ConnectForAlarm(Nvr nvr)
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public Task<bool> Disconnect()
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public Task<bool> RegisterForAlerts()
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }

        public Task<bool> FillChannelsInfoAndRaiseAlarmIfChannged(List<Nvr> channels)
        {
            return Task.FromResult(true);
        }

        public Task<bool> Cleanup()
        {
            throw new NotSupportedException("recorder stand-in: see the issue \"Recorder stand-in and the three drivers\"");
        }
    }
}
