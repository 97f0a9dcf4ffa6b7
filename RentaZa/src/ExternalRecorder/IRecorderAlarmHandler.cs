using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace RentaZa.ExternalRecorder
{
    /// <summary>
    /// Handles alarm message
    /// </summary>
    public interface IRecorderAlarmHandler
    {
        /// <summary>
        /// Connects all recorders, which will be used for receiving alarms
        /// </summary>
        Task<bool> Connect();

        /// <summary>
        /// Connects a given recorders, which will be used for receiving alarms
        /// </summary>
        Task<bool> ConnectForAlarm(Nvr nvr);

        /// <summary>
        /// Disconncet all recorders
        /// </summary>
        Task<bool> Disconnect();

        /// <summary>
        /// Registers all recorders for alert
        /// </summary>
        Task<bool> RegisterForAlerts();

        /// <summary>
        /// Takes a list of Nvr objects; the Task result reports success.
        /// </summary>
        Task<bool> FillChannelsInfoAndRaiseAlarmIfChanged(List<Nvr> channels);

        /// <summary>
        /// Fires when any alarm occurs.
        /// </summary>
        event EventHandler<RecorderAlarmEventArgs> OnAlarmOccurred;

        /// <summary>
        /// The bool argument is the connection state being reported.
        /// </summary>
        event EventHandler<bool> OnConnectionStateChanged;

        /// <summary>
        /// This interface exposes only a getter, so callers cannot set the status through it.
        /// </summary>
        bool ConnectionStatus { get;  }

        /// <summary>
        /// Called when IL Wcf service stoped.
        /// </summary>
        Task<bool> Cleanup();
    }
}
