using MetroFramework;
using Newtonsoft.Json;
using System.Drawing.Imaging;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.UI;
using Item = VideoOS.Platform.Item;

namespace RentaZa
{
    public interface Devices
    {
        int ParentId { get; set; }
        int ID { get; set; }
        string Name { get; set; }
    }

    /// <summary>
    /// In the timeline, Red paints the recording span red; every other value paints it green.
    /// </summary>
    public enum TimelineColor
    {
        Red,
        Green
    }
}
