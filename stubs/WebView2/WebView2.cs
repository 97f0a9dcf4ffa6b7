// Stand-in for the WebView2 browser control, which needs Windows' Edge runtime (a renderer):
// a plain control that keeps the address it is given and shows it.
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control
    {
        private Uri source;

        public Uri Source
        {
            get { return source; }
            set
            {
                source = value;
                Text = value == null ? string.Empty : value.ToString();
                Invalidate();
            }
        }

        public Task EnsureCoreWebView2Async()
        {
            return Task.FromResult(0);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
