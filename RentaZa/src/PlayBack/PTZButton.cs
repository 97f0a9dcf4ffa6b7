/*
 * Draws a flat WinForms button as a filled circle with a light gray outline and its text centred.
 * The fill colour switches between two colours as the mouse enters and leaves. Each paint also
 * clips the control's Region to the same ellipse, so the corners outside the circle are no longer
 * part of the button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZa.PlayBack
{
    public class PTZButton : Button
    {
        /// <summary>
        /// A free string that this class stores but never reads; it is left for whatever code
        /// handles the button's click.
        /// </summary>
        public string Command { get; set; }

        private Color normalColor = Color.WhiteSmoke;
        private Color hoverColor = Color.LightGray;

        public PTZButton()
        {
            BackColor = normalColor;
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            Graphics g = pevent.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // Width and height are reduced by one so the outline's right and bottom edges land
            // inside the client area instead of being cut off.
            Rectangle rect = new Rectangle(0, 0, Width - 1, Height - 1);

            using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
            {
                path.AddEllipse(rect);
                // Rebuilt on every paint, so after a resize the clip follows the new size; a 40x40
                // button gets an ellipse spanning pixels 0 to 39.
                this.Region = new Region(path);

                // isi lingkaran
                using (Brush b = new SolidBrush(this.BackColor))
                {
                    g.FillEllipse(b, rect);
                }

                // border abu-abu
                g.DrawEllipse(Pens.LightGray, rect);

                // teks tengah
                TextRenderer.DrawText(g, this.Text, this.Font, rect, Color.Black,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            // The new colour only shows after Invalidate, because OnPaint reads BackColor when it
            // fills the circle.
            BackColor = hoverColor;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            BackColor = normalColor;
            Invalidate();
            base.OnMouseLeave(e);
        }
    }
}
