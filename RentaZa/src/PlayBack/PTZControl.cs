/*
 * Draws a joystick-style control: a blue disc with a gray knob that follows the mouse while a
 * button is held, kept inside the disc's radius. Each move while dragging raises PTZChanged with
 * pan and tilt scaled to -1..1 from the knob's offset to the centre. Releasing the mouse snaps the
 * knob back to the centre and raises (0, 0). Resizing recomputes the centre and also recentres the
 * knob.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace RentaZa.PlayBack
{
    public class PTZControl : Control
    {
        /// <summary>
        /// Fixed in pixels and not scaled with the control's size; at the default 220x220 the disc
        /// leaves 10 pixels of margin on each side.
        /// </summary>
        private int radius = 100;    // radius area PTZ
        private int knobRadius = 20; // radius joystick
        private Point center;
        private Point knobPosition;

        /// <summary>
        /// Tilt is positive downward, because screen Y grows toward the bottom.
        /// </summary>
        public event Action<float, float> PTZChanged; // pan, tilt (-1..1)

        private bool dragging = false;

        public PTZControl()
        {
            DoubleBuffered = true;
            Size = new Size(220, 220);
            // Computed from the default size here; OnResize keeps it current after that.
            center = new Point(Width / 2, Height / 2);
            knobPosition = center;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            center = new Point(Width / 2, Height / 2);
            knobPosition = center;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // Gambar lingkaran PTZ
            Rectangle rect = new Rectangle(center.X - radius, center.Y - radius, radius * 2, radius * 2);
            using (Brush b = new SolidBrush(Color.FromArgb(80, 160, 220)))
                g.FillEllipse(b, rect);

            // Gambar joystick
            Rectangle knobRect = new Rectangle(knobPosition.X - knobRadius, knobPosition.Y - knobRadius,
                                               knobRadius * 2, knobRadius * 2);
            using (Brush b = new SolidBrush(Color.LightGray))
                g.FillEllipse(b, knobRect);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A press anywhere in the control starts a drag, even outside the disc; the knob only
            // moves on the next mouse move.
            dragging = true;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            dragging = false;
            // reset posisi joystick ke tengah
            knobPosition = center;
            PTZChanged?.Invoke(0, 0);
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!dragging) return;

            // Hitung posisi relatif dari pusat
            int dx = e.X - center.X;
            int dy = e.Y - center.Y;

            double distance = Math.Sqrt(dx * dx + dy * dy);
            // Example with radius 100: a pointer at dx 120, dy 160 is 200 pixels away, so it is
            // scaled to dx 60, dy 80. That gives pan 0.6 and tilt 0.8.
            if (distance > radius)
            {
                // batasi supaya tidak keluar lingkaran
                dx = (int)(dx * radius / distance);
                dy = (int)(dy * radius / distance);
            }

            knobPosition = new Point(center.X + dx, center.Y + dy);

            // Konversi ke pan/tilt normalisasi (-1..1)
            float pan = dx / (float)radius;
            float tilt = dy / (float)radius;

            PTZChanged?.Invoke(pan, tilt);
            Invalidate();
        }
    }
}
