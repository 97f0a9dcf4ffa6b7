/*
 * Render scaling modes: full is 0 and proportional is 1, with 0xFF as the last named value.
 */
namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public enum NETDEV_RENDER_SCALE_E
    {
        NETDEV_RENDER_SCALE_FULL = 0,
        NETDEV_RENDER_SCALE_PROPORTION = 1,
        NETDEV_RENDER_SCALE_BUTT = 0xFF
    }
}
