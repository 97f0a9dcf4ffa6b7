using MaterialSkin;
using MaterialSkin.Controls;
using System;
using System.Windows.Forms;
using System.Drawing;
using VideoOS.Platform;
using System.Security.Policy;
using System.IO.Compression;
using RentaZa.ExternalRecorder;

namespace RentaZa
{
    /// <summary>
    /// This is one colored span on a timeline. Nothing here enforces End being after Start.
    /// </summary>
    public class TimelineSegment
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public TimelineColor Color { get; set; }
    }
}
