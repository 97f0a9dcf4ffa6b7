/*
 * PTZ preset commands, numbered 0 to 2: set, clear and go to a preset.
 */
namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public enum NETDEV_PTZ_PRESETCMD_E
    {
        NETDEV_PTZ_SET_PRESET = 0,
        NETDEV_PTZ_CLE_PRESET = 1,
        NETDEV_PTZ_GOTO_PRESET = 2,
    }
}
