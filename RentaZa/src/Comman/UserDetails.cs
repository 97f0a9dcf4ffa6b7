/*
 * Plain data classes with public get/set properties and no logic: a user with a login and
 * permission values, a named screen layout, and the panel-to-device links of a layout. UserId
 * appears in both UserDetails and ScreenLayoutDetails, and LayoutId appears in both layout
 * classes.
 */
namespace RentaZa.Comman
{
    public class UserDetails
    {
        public int UserId { get; set; }
        public UserType userType { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        /// <summary>
        /// The permission values are ints, not bools, and nothing here limits their range.
        /// </summary>
        public int DeviceModification { get; set; }
        public int Live { get; set; }
        public int PTZ { get; set; }
        public int Playback { get; set; }
        public int Export { get; set; }
    }



    public class ScreenLayoutDetails
    {
        public string ScreenName { get; set; }

        /// <summary>
        /// Defaults to empty rather than null.
        /// </summary>
        public string ScreenDescription { get; set; } = string.Empty;
        public int UserId { get; set; }
        public string PanelLayout { get; set; }

        public int LayoutId { get; set; } = 0;
        /// <summary>
        /// DefaultLayout starts at 0 like LayoutId, and nothing here limits it to 0 or 1.
        /// </summary>
        public int DefaultLayout { get; set; } = 0;
    }

    /// <summary>
    /// Links a panel in layout LayoutId to the device DeviceId.
    /// </summary>
    public class DeviceLayoutMappingModel
    {
        public int LayoutId { get; set; }

        public string PanelId { get; set; }

        public int DeviceId { get; set; }
    }
}
