using System.Drawing;

namespace RentaZa.Properties
{
    /// <summary>
    /// The designers' button images. The artwork is missing, so each is a blank placeholder.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap Blank()
        {
            return new Bitmap(32, 32);
        }

        internal static Bitmap Close { get { return Blank(); } }
        internal static Bitmap Live { get { return Blank(); } }
        internal static Bitmap SwitchToPlayback { get { return Blank(); } }
        internal static Bitmap add_alert { get { return Blank(); } }
        internal static Bitmap backward { get { return Blank(); } }
        internal static Bitmap forward { get { return Blank(); } }
        internal static Bitmap play_button { get { return Blank(); } }
        internal static Bitmap snapshot { get { return Blank(); } }
        internal static Bitmap stop_button { get { return Blank(); } }
    }
}
