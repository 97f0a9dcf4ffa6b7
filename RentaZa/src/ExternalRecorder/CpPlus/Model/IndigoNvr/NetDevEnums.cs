/*
 * Integer codes for NETDEV boolean mode, camera type and channel status.
 */
namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// Starts at 1, so a zero-initialized field holds no named value.
    /// </summary>
    public enum NETDEV_BOOLEAN_MODE_E
    {
        NETDEV_BOOLEAN_MODE_OPEN = 1,
        NETDEV_BOOLEAN_MODE_CLOSE = 2,
        NETDEV_BOOLEAN_MODE_INVALID = 3,
    }

    public enum NETDEV_CAMERA_TYPE_E
    {
        NETDEV_CAMERA_TYPE_FIX = 0,
        NETDEV_CAMERA_TYPE_PTZ = 1,
        NETDEV_CAMERA_TYPE_INVALID = 255,
    }

    public enum NETDEV_CHANNEL_STATUS_E
    {
        /// <summary>
        /// Being 0, this is what a zero-initialized status reads as.
        /// </summary>
        NETDEV_CHL_STATUS_OFFLINE = 0,
        NETDEV_CHL_STATUS_ONLINE = 1,
        NETDEV_CHL_STATUS_UNBIND = 2,
        NETDEV_CHL_STATUS_INVALID = 3,
    }
}
