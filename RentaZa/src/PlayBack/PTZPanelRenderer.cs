/*
 * Paints a gray filled circle with a light gray outline on a double-buffered panel with a
 * transparent background. The circle is centred and sized to the panel's shorter side minus a
 * fixed padding.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace RentaZa.PlayBack
{
    public class PTZPanelRenderer : Panel
    {
        public PTZPanelRenderer()
        {
            this.DoubleBuffered = true; // Mengurangi flicker
            this.BackColor = Color.Transparent;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            // Padding agar lingkaran tidak menyentuh border panel
            int padding = 10;
            // The padding is taken off the diameter once, so each side gets half of it. A 200x150
            // panel gives a 140-pixel circle placed at (30, 5).
            int diameter = Math.Min(this.Width, this.Height) - padding;

            // Menghitung rectangle untuk lingkaran
            Rectangle rect = new Rectangle(
                (this.Width - diameter) / 2,
                (this.Height - diameter) / 2,
                diameter,
                diameter
            );

            // Gambar lingkaran abu-abu
            using (SolidBrush brush = new SolidBrush(Color.Gainsboro))
                g.FillEllipse(brush, rect);

            // Garis tepi lingkaran
            using (Pen pen = new Pen(Color.LightGray, 2))
                g.DrawEllipse(pen, rect);
        }
    }
}
