/*
 * PTZ commands passed with a channel number to ILiveViewer.Do_PTZ, covering movement, zoom, focus,
 * auto pan, guard tour and presets.
 */
namespace RentaZa.ExternalRecorder
{
    public enum Enum_PTZ_Button
    {
        /// <summary>
        /// Zero, so an unset value reads as NOT_SET.
        /// </summary>
        NOT_SET = 0,
        HOME = 1, UP = 2, DOWN = 3, LEFT = 4, RIGHT = 5, UP_LEFT = 6, UP_RIGHT = 7,
        DOWN_LEFT = 8, DOWN_RIGHT = 9, ZOOM_IN = 10, ZOOM_OUT = 11, STOP = 12,
        ZOOM_STOP = 13, ENABLE_AUTO_PAN = 14, DISABLE_AUTO_PAN = 15,
        FOCUS_IN = 16, FOCUS_OUT = 17, FOCUS_STOP = 18,
        ENABLE_GAURD_TOUR = 19, DISABLE_GAURD_TOUR = 20,
        ENABLE_AUTO_FOCUS = 21, DISABLE_AUTO_FOCUS = 22,
        LASER_FOCUS_IN = 23, LASER_FOCUS_OUT = 24, LASER_FOCUS_STOP = 25, GOTO_PRESET = 26
    }
}
