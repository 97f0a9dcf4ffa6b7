/*
 * Playback transport commands passed to ILiveViewer.PlaybackShuttleCommand, covering live, pause
 * and resume, frame steps, speed changes and fixed-multiple forward and backward rates.
 */
namespace RentaZa.ExternalRecorder
{
    /// <summary>
    /// Numbers are explicit and start at 1, so default(EShuttleAction) is 0 and names no action.
    /// </summary>
    public enum EShuttleAction
    {
        Live = 1,
        Forward = 2,
        Backward = 3,
        Pause = 4,
        Resume = 5,
        FrameForward = 6,
        FrameBackward = 7,
        SpeedUp = 8,
        SpeedDown = 9,
        Forwardx2 = 10,
        Backwardx2 = 11,
        Forwardx4 = 12,
        Backwardx4 = 13,
        Forwardx8 = 14,
        Backwardx8 = 15,
        Forwardx16 = 16,
        Backwardx16 = 17,
        Seek = 18,
        FastForwardStep = 19,
        Step = 20,
        StepForward = 21,
        StepBackward = 22,
        FastForward = 23,
        FastBackward = 24,
        FastForwardx2 = 25,
        FastBackwardx2 = 26,
        FastForwardx4 = 27,
        FastBackwardx4 = 28,
        FastForwardx8 = 29,
        FastBackwardx8 = 30,
        FastBackwardStep =31
    }
}
