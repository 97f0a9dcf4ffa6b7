/*
 * Describes a video mode as an int width, height and frame rate.
 */
namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public struct NETDEV_VIDEO_MODE_INFO_S
    {
        public int udwWidth;
        public int udwHeight;
        public int udwFrameRate;
    }
}
