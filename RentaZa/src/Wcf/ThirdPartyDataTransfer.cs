using System;
using System.Runtime.Serialization;

namespace RentaZa.Wcf
{
    /// <summary>
    /// What the pane and its player process tell each other: Data carries the panel geometry
    /// "X Y W H", the snapshot folder, the PTZ button name or a drag payload, as ContentType says.
    /// </summary>
    [DataContract]
    public class ThirdPartyDataTransfer
    {
        [DataMember]
        public enumContentType ContentType { get; set; }

        [DataMember]
        public string Data { get; set; }

        [DataMember]
        public int processID { get; set; }

        [DataMember]
        public DateTime PlayBackTime { get; set; }
    }

    public enum enumContentType
    {
        RegularData,
        TimeLineCallBack,
        SwitchToPlayBack,
        SwitchToLive,
        Pause,
        Resume,
        Slow,
        Fast,
        Snapshot,
        DO_PTZ,
        Stop
    }

    /// <summary>
    /// The commands a pane sends to its player.
    /// </summary>
    public enum Enum_AppliedMenu
    {
        PANEL_RESIZE,
        PlayBackTimeSeek,
        SwitchToPlayBack,
        SwitchToLive,
        Pause,
        Resume,
        Slow_Forward,
        Fast_Forward,
        SNAPSHOT,
        DO_PTZ,
        STOP_VIDEO
    }

    public static class ServerConnection
    {
        /// <summary>
        /// The port the player service listens on, set once the host is open.
        /// </summary>
        public static int VideoPort { get; set; }
    }

    [DataContract]
    public class ExportVideoData
    {
        [DataMember]
        public enumContentType ContentType { get; set; }

        [DataMember]
        public int processID { get; set; }

        [DataMember]
        public string Data { get; set; }

        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public int CameraId { get; set; }
    }

    [DataContract]
    public class DiscoveredRecorderChannel
    {
    }
}
