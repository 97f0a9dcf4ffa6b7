/*
 * Describes a rectangle by its top-left and bottom-right corners as int coordinates.
 */
namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public struct NETDEV_RECT_S
    {
        public int dwLeft; //左上坐标x
        public int dwTop; //左上坐标y
        public int dwRight; //右下坐标x
        public int dwBottom;//右下坐标y
    }
}
