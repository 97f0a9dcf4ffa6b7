using RentaZa.DataBase;
using System.Collections.Concurrent;
using System.Windows.Forms;

namespace RentaZa.PlayBack
{
    /// <summary>
    /// The client's main window content: the device tree and the grid of video panes.
    /// </summary>
    public class Ctrl_PlayBack : UserControl
    {
        /// <summary>
        /// Every device the signed-in user may see, recorders (ParentId 0) and channels, by id.
        /// </summary>
        public static ConcurrentDictionary<int, Devices> dic_CameraIds = new ConcurrentDictionary<int, Devices>();

        /// <summary>
        /// The panes that show a device, by pane name.
        /// </summary>
        public static ConcurrentDictionary<string, MPlayer> dic_MediaPlayer = new ConcurrentDictionary<string, MPlayer>();

        /// <summary>
        /// The number of panes in the grid, as saved with a layout.
        /// </summary>
        public static string PanelLayout = "4";

        /// <summary>
        /// The dashboard's page, from WebUrl.json.
        /// </summary>
        public static WebUrlJson jsonWeb;
    }
}
