/*
 * PTZ cruise commands, numbered 0 to 4: add, modify, delete, run and stop a cruise.
 */
namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public enum NETDEV_PTZ_CRUISECMD_E
    {
        NETDEV_PTZ_ADD_CRUISE = 0,
        NETDEV_PTZ_MODIFY_CRUISE = 1,
        NETDEV_PTZ_DEL_CRUISE = 2,
        NETDEV_PTZ_RUN_CRUISE = 3,
        NETDEV_PTZ_STOP_CRUISE = 4,
    }
}
