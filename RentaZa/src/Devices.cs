/*
 * Declares an interface for objects that expose a settable numeric ID, parent ID and name.
 */
using MetroFramework;
using Newtonsoft.Json;
using System.Drawing.Imaging;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Windows.Forms;
using VideoOS.Platform;

namespace RentaZa
{
    public interface Devices
    {
        int ParentId { get; set; }
        int ID { get; set; }
        string Name { get; set; }
    }
}
