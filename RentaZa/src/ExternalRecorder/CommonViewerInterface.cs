/*
 * Contracts an external recorder integration implements. IChannelDiscovery lists a recorder's
 * channels, IExportVideo exports footage and stops an export, and ILiveViewer drives one player
 * surface for live view, playback, snapshots, PTZ and audio. Each interface has a method that
 * takes a StreamInfo to pick the source, and each exposes a process-name property.
 */
using System;
using RentaZa.Wcf;

namespace RentaZa.ExternalRecorder
{   
    public interface IChannelDiscovery
    {
        /// <summary>
        /// The method returns only a bool and an error text, not a channel list, so found channels
        /// come through the ChannelDiscovered event.
        /// </summary>
        bool FetchAllChannels(StreamInfo v_sinStreamInfo, out string error);
        event EventHandler<DiscoveredRecorderChannel> ChannelDiscovered;

        
        string ChannelDiscoveryProcessName { get; set; }
    }

    public interface IExportVideo
    {
        bool blnExportVideo(StreamInfo v_sinStreamInfo);
        event EventHandler<ExportVideoData> OnExportState;
        /// <summary>
        /// Stopping identifies the export by output path, channel number and device id, not by the
        /// StreamInfo used to start it.
        /// </summary>
        bool blnStopExportVideo(string Path, string channelNO, int deviceid);
        
        string ExportProcessName { get; set; }
    }


    public interface ILiveViewer
    {
        

        #region Common Interface
        void InitViewer(int v_intSurfaceIndex);
        void blnShowStream(StreamInfo v_sinStreamInfo);
        void blnCloseStream();
        #endregion
        #region video seek interface
        void VideoSeek(DateTime dateTime);
        void VideoSwitchToPlayBack(DateTime dateTime);
        void VideoSwitchToLive();
        void PlaybackShuttleCommand(EShuttleAction action);
        #endregion
        #region Video common interface
        void GetSnapshot(string path);
        void blnStartPTZ(int v_intLeft, int v_intUp, int v_intZoom);
        void blnStartFocus(int v_intFocus);
        void blnStartFineFocus(int v_intFocus);
        void blnOpenAudio(bool v_blnOpen);
        void ShowDebugInfo(bool v_blnShow);
        void Logout();
        void PTZ_Get_Preset(string presetName, string channelno);
        void PTZ_Set_Preset(string presetName, string channelno);
        void Do_PTZ(Enum_PTZ_Button ptzDirection, string chno);
        /// <summary>
        /// Takes height before width.
        /// </summary>
        void VideoResize(int h, int w);

        object PlayerControl { get; set; }
        #endregion
        string VideoProcessName { get; set; }        
    }
}
