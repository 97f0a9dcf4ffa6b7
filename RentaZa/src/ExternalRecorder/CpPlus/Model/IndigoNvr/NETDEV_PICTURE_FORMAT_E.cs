/*
 * Picture file formats: BMP is 0 and JPG is 1, and INVALID takes the next value, 2.
 */
namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public enum NETDEV_PICTURE_FORMAT_E
    {
        NETDEV_PICTURE_BMP = 0,

        NETDEV_PICTURE_JPG = 1,

        NETDEV_PICTURE_INVALID
    }
}
