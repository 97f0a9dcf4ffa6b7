/*
 * Draws a zoomable, draggable time ruler in Windows Forms by mapping a window of viewMinutes
 * minutes, beginning at startTime, across the control's width, so a time t lands at x = (t −
 * startTime).TotalMinutes / viewMinutes × Width. Painting uses that mapping to place a recording
 * segment bar, scale ticks, a red playback line and a cyan line for the current clock. The wheel
 * and drag handlers change startTime and viewMinutes and then call Invalidate. The
 * UpdateTimelineCenter methods, called from outside, move the playback time, raise
 * GetSyncTimeChanged and recentre the window. Drawing reads these public fields, so code that
 * changes them directly must call Invalidate to see the result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RentaZa.Comman
{
    public class TimelineUserControl : Control
    {
        /// <summary>
        /// The single recording range drawn as a bar; it may be null, and painting checks for that
        /// before drawing.
        /// </summary>
        public TimelineSegment segment = new TimelineSegment();


        /// <summary>
        /// Left edge of the visible window, defaulting to 16:00 today in local time.
        /// </summary>
        public DateTime startTime = DateTime.Today.AddHours(16);
        /// <summary>
        /// Width of the visible window in minutes; wheel zoom keeps it between 0.5 and
        /// totalZoomMinutes.
        /// </summary>
        public double viewMinutes = 5;
        /// <summary>
        /// Upper zoom limit of 3600 minutes, which is 60 hours across the control.
        /// </summary>
        private double totalZoomMinutes = 60.0 * 60;
        /// <summary>
        /// During a drag, dragStart and dragStartTime hold the pointer position and startTime from
        /// mouse-down, so each move is measured from there.
        /// </summary>
        public bool isDragging = false;
        private Point dragStart;
        private DateTime dragStartTime;
        /// <summary>
        /// Raised by the UpdateTimelineCenter methods with a null sender and the new playback time,
        /// before the window is moved.
        /// </summary>
        public event EventHandler<DateTime> GetSyncTimeChanged;

        public ToolTip toolTip = new ToolTip();

        private bool isSeeking = false;
        public Nvr m_deviceDetails;
        /// <summary>
        /// Double buffering reduces flicker on the repeated Invalidate calls; the handlers wired
        /// here zoom, pan and show the clicked time.
        /// </summary>
        public TimelineUserControl(Nvr deviceDetails)
        {
            m_deviceDetails = deviceDetails;
            this.DoubleBuffered = true;
            this.BackColor = Color.Black;
            this.MouseWheel += TimelineControl_MouseWheel;
            this.MouseDown += TimelineControl_MouseDown;
            this.MouseMove += TimelineControl_MouseMove;
            this.MouseUp += TimelineControl_MouseUp;
            this.MouseClick += TimelineUserControl_MouseClick;
        }

        private void TimelineUserControl_MouseClick(object sender, MouseEventArgs e)
        {
            // Converts the click position to a time with the same mapping as painting: with Width
            // 600, startTime 16:00 and viewMinutes 5, x = 300 gives 16:02:30.
            double ratio = (double)e.X / Width;
            DateTime hoverTime = startTime.AddMinutes(ratio * viewMinutes);
            // The tooltip shows 12-hour time with AM/PM, unlike the 24-hour tick labels.
            toolTip?.SetToolTip(this, hoverTime.ToString("M/d/yyyy hh:mm:ss tt"));
            Console.WriteLine("Clicked Time: " + hoverTime.ToString());
        }

        /// <summary>
        /// Paints the same layers as OnPaint with a shorter scale ladder that stops at six-hour
        /// steps and always applies the label spacing test; OnPaint is the override the framework
        /// invokes for painting.
        /// </summary>
        protected void OnPaint_(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics gp = e.Graphics;

            int barY = 20;
            int barHeight = 10;

            // Draw the recording segment
            if (segment!=null)
            {
                double segStartOffset = segment.Start.Subtract(startTime).TotalMinutes;
                double segEndOffset = segment.End.Subtract(startTime).TotalMinutes;

                float x = (float)((segStartOffset / viewMinutes) * Width);
                float xEnd = (float)((segEndOffset / viewMinutes) * Width);
                float width = xEnd - x;

                if (xEnd > 0 && x < Width && width > 0.5f)
                {
                    var brush = segment.Color == TimelineColor.Red ? Brushes.Red : Brushes.Green;
                    gp.FillRectangle(brush, x, barHeight, width, barY);
                }
            }

            // Smart tick logic
            double secondsPerPixel = (viewMinutes * 60) / Width;
            TimeSpan tickStep;
            string labelFormat;

            if (secondsPerPixel <= 1)
            {
                tickStep = TimeSpan.FromSeconds(1);
                labelFormat = "HH:mm:ss";
            }
            else if (secondsPerPixel <= 5)
            {
                tickStep = TimeSpan.FromSeconds(5);
                labelFormat = "HH:mm:ss";
            }
            else if (secondsPerPixel <= 30)
            {
                tickStep = TimeSpan.FromMinutes(1);
                labelFormat = "HH:mm";
            }
            else if (secondsPerPixel <= 180)
            {
                tickStep = TimeSpan.FromMinutes(10);
                labelFormat = "HH:mm";
            }
            else if (secondsPerPixel <= 900)
            {
                tickStep = TimeSpan.FromHours(1);
                labelFormat = "h tt";
            }
            else
            {
                tickStep = TimeSpan.FromHours(6);
                labelFormat = "dd MMM";
            }

            DateTime alignedStart = AlignToStep(startTime, tickStep);
            int lastTickX = -999;

            for (DateTime t = alignedStart; t < startTime.AddMinutes(viewMinutes); t = t.Add(tickStep))
            {
                float x = (float)((t.Subtract(startTime).TotalMinutes / viewMinutes) * Width);
                string label = t.ToString(labelFormat);
                SizeF textSize = gp.MeasureString(label, this.Font);

                if ((x - lastTickX) >= (textSize.Width + 10))
                {
                    // Draw tick line
                    gp.DrawLine(Pens.White, x, 0, x, Height);

                    // Draw tick label
                    gp.DrawString(label, this.Font, Brushes.White, x + 2, barY + 15);

                    lastTickX = (int)x;
                }
            }




            // Red playback line
            if (currentPlaybackTime.HasValue)
            {
                double offset = currentPlaybackTime.Value.Subtract(startTime).TotalMinutes;
                float cx = (float)((offset / viewMinutes) * Width);
                if (cx >= 0 && cx <= Width)
                {
                    var playbackPen = new Pen(Color.Red, 2);
                    gp.DrawLine(playbackPen, cx, 0, cx, Height);
                    gp.DrawString("Playback", this.Font, Brushes.Red, cx + 2, 2);
                }
            }


            // Draw current system time as a blue line
            DateTime now = DateTime.Now;
            double nowOffset = now.Subtract(startTime).TotalMinutes;
            float nx = (float)((nowOffset / viewMinutes) * Width);
            if (nx >= 0 && nx <= Width)
            {
                gp.DrawLine(Pens.Cyan, nx, 0, nx, Height);
                gp.DrawString("Now", this.Font, Brushes.Cyan, nx + 2, 2);
            }
        }

        /// <summary>
        /// Floors time to a whole multiple of step counted from DateTime.MinValue, so with a
        /// 10-minute step 16:07:23 becomes 16:00:00 and a one-day step gives midnight. The 7-day
        /// and 30-day steps fall on multiples from that origin, not on week or month starts. The
        /// result's Kind is Unspecified.
        /// </summary>
        private DateTime AlignToStep(DateTime time, TimeSpan step)
        {
            long ticks = time.Ticks - (time.Ticks % step.Ticks);
            return new DateTime(ticks);
        }

        /// <summary>
        /// Paints in layers from back to front: segment bar, scale ticks with optional day blocks,
        /// playback line and then the now line, so later lines sit on top.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics gp = e.Graphics;

            int barY = 20;
            int barHeight = 10;

            // Draw the recording segment
            if (segment != null)
            {
                double segStartOffset = segment.Start.Subtract(startTime).TotalMinutes;
                double segEndOffset = segment.End.Subtract(startTime).TotalMinutes;

                // Offsets can be negative or beyond Width. The test below draws the bar only when
                // it overlaps the control and is wider than half a pixel, so an End before Start
                // gives a negative width and nothing is drawn.
                float x = (float)((segStartOffset / viewMinutes) * Width);
                float xEnd = (float)((segEndOffset / viewMinutes) * Width);
                float width = xEnd - x;

                if (xEnd > 0 && x < Width && width > 0.5f)
                {
                    // Any value other than TimelineColor.Red is drawn green.
                    var brush = segment.Color == TimelineColor.Red ? Brushes.Red : Brushes.Green;
                    // The bar is filled from y = 10 with a height of 20 pixels.
                    gp.FillRectangle(brush, x, barHeight, width, barY);
                }
            }

            // Smart tick logic
            double secondsPerPixel = (viewMinutes * 60) / Width;
            // secondsPerPixel picks the step: with viewMinutes 5 and Width 600 it is 300 / 600 =
            // 0.5, giving one-second ticks labelled HH:mm:ss. At viewMinutes 3600 and Width 600 it
            // is 360, giving hourly ticks.
            TimeSpan tickStep;
            string labelFormat;

            if (secondsPerPixel <= 1)
            {
                tickStep = TimeSpan.FromSeconds(1);
                labelFormat = "HH:mm:ss";
            }
            else if (secondsPerPixel <= 5)
            {
                tickStep = TimeSpan.FromSeconds(5);
                labelFormat = "HH:mm:ss";
            }
            else if (secondsPerPixel <= 30)
            {
                tickStep = TimeSpan.FromMinutes(1);
                labelFormat = "HH:mm";
            }
            else if (secondsPerPixel <= 180)
            {
                tickStep = TimeSpan.FromMinutes(10);
                labelFormat = "HH:mm";
            }
            else if (secondsPerPixel <= 900)
            {
                tickStep = TimeSpan.FromHours(1);
                labelFormat = "h tt";
            }
            else if (secondsPerPixel <= 7200)
            {
                tickStep = TimeSpan.FromHours(6);
                labelFormat = "dd MMM h tt";
            }
            else if (secondsPerPixel <= 21600)
            {
                tickStep = TimeSpan.FromDays(1);
                labelFormat = "ddd dd MMM";
            }
            else if (secondsPerPixel <= 86400)
            {
                tickStep = TimeSpan.FromDays(7);
                labelFormat = "'Week of' dd MMM";
            }
            else
            {
                tickStep = TimeSpan.FromDays(30);
                labelFormat = "MMM yyyy";
            }

            // Flooring startTime to the step puts the first tick at or left of the edge, so a
            // partly visible interval still gets its tick and label.
            DateTime alignedStart = AlignToStep(startTime, tickStep);
            // Starting far to the left lets the first tick pass the spacing test.
            int lastTickX = -999;

            // Ticks stop before the window's right edge, startTime plus viewMinutes.
            for (DateTime t = alignedStart; t < startTime.AddMinutes(viewMinutes); t = t.Add(tickStep))
            {
                float x = (float)((t.Subtract(startTime).TotalMinutes / viewMinutes) * Width);
                string label = t.ToString(labelFormat);
                SizeF textSize = gp.MeasureString(label, this.Font);

                // For steps below a day, a tick is drawn only when it lies at least its label
                // width plus 10 pixels right of the last drawn tick. With one-second ticks 2
                // pixels apart and a 50-pixel label, roughly every 30th tick appears. Day steps
                // and longer skip this test, so every tick is drawn even if labels overlap.
                if (tickStep.TotalDays >= 1 || (x - lastTickX) >= (textSize.Width + 10))
                {
                    // Alternating day block: ticks are whole steps from DateTime.MinValue, so every
                    // other one by that count starts a block.
                    if (tickStep.TotalDays >= 1 && (t.Ticks / tickStep.Ticks) % 2 == 0)
                    {
                        // Alpha 30 makes the white block faint so lines and labels stay readable,
                        // and the using disposes the brush after each block.
                        using (SolidBrush dayBrush = new SolidBrush(Color.FromArgb(30, Color.White)))
                        {
                            // The block is one step wide in pixels.
                            float blockWidth = (float)(tickStep.TotalMinutes / viewMinutes * Width);
                            gp.FillRectangle(dayBrush, x, 0, blockWidth, Height);
                        }
                    }

                    // Draw tick line and label
                    gp.DrawLine(Pens.White, x, 0, x, Height);
                    gp.DrawString(label, this.Font, Brushes.White, x + 2, barY + 15);

                    // Only drawn ticks move lastTickX, so spacing is measured from the last
                    // visible label.
                    lastTickX = (int)x;
                }
            }


            // Red playback line
            if (currentPlaybackTime.HasValue)
            {
                // Uses the same time-to-x mapping as the ticks; null hides the line.
                double offset = currentPlaybackTime.Value.Subtract(startTime).TotalMinutes;
                float cx = (float)((offset / viewMinutes) * Width);
                // Drawn only when the playback time lies inside the window, including both edges.
                if (cx >= 0 && cx <= Width)
                {
                    using (var penRed = new Pen(Color.Red, 2))
                    {
                        gp.DrawLine(penRed, cx, 0, cx, Height);
                    }
                    gp.DrawString("Playback", this.Font, Brushes.Red, cx + 2, 2);
                }
            }


            // Draw current system time as a blue line
            DateTime now = DateTime.Now;
            // The now line is placed at paint time, so it advances only when something triggers a
            // repaint.
            double nowOffset = now.Subtract(startTime).TotalMinutes;
            float nx = (float)((nowOffset / viewMinutes) * Width);
            if (nx >= 0 && nx <= Width)
            {
                gp.DrawLine(Pens.Cyan, nx, 0, nx, Height);
                gp.DrawString("Now", this.Font, Brushes.Cyan, nx + 2, 2);
            }
        }

        private double Clamp(double value, double min, double max)
        {
            return Math.Max(min, Math.Min(max, value));
        }

        private void TimelineControl_MouseWheel(object sender, MouseEventArgs e)
        {
            // Each wheel notch scales the window by 1.2: Delta > 0 narrows it to zoom in, and any
            // other Delta widens it.
            double zoomStep = 1.2;
            double ratio = (double)e.X / Width;
            // anchorTime is the time under the cursor, and recomputing startTime from it after the
            // zoom keeps that time under the same x.
            DateTime anchorTime = startTime.AddMinutes(viewMinutes * ratio);

            if (e.Delta > 0)
                viewMinutes /= zoomStep;
            else
                viewMinutes *= zoomStep;

            // Clamping before startTime is recomputed keeps the anchor fixed even at the zoom
            // limits.
            viewMinutes = Clamp(viewMinutes, 0.5, totalZoomMinutes);
            // With startTime 16:00, viewMinutes 5 and the cursor at mid-width, the anchor is
            // 16:02:30; zooming in gives about 4.167 minutes and startTime 16:00:25.
            startTime = anchorTime.AddMinutes(-viewMinutes * ratio);

            Invalidate();
        }

        private void TimelineControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                isDragging = true;
                dragStart = e.Location;
                // Snapshot of the window, so MouseMove measures from mouse-down instead of adding
                // up each move.
                dragStartTime = startTime;
            }
        }

        private void TimelineControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDragging)
            {
                int deltaX = e.X - dragStart.X;
                // Dragging right moves startTime later: with Width 500, viewMinutes 5 and a
                // 100-pixel move, minutes = −1 and startTime lands one minute after dragStartTime.
                double minutes = -deltaX / (double)Width * viewMinutes;
                startTime = dragStartTime.AddMinutes(-minutes);
                Invalidate();
            }
        }

        private void TimelineControl_MouseUp(object sender, MouseEventArgs e)
        {
            // Only the left button ends a drag, matching the button that starts one.
            if (e.Button == MouseButtons.Left)
                isDragging = false;
        }

        /// <summary>
        /// Replaces the segment, where null hides the bar, and repaints.
        /// </summary>
        public void SetSegment(TimelineSegment segment)
        {
            this.segment = segment;
            Invalidate();
        }

        /// <summary>
        /// Always recentres, so the playback time becomes the middle of the window.
        /// </summary>
        public void UpdateTimelineCenter__(DateTime currentTime)

        {
            currentPlaybackTime = currentTime;
            this.GetSyncTimeChanged?.Invoke(null, currentTime);
            // Starting half a window before currentTime puts it at x = Width / 2.
            startTime = currentTime.AddMinutes(-viewMinutes / 2);
            Invalidate();
        }

        /// <summary>
        /// Recentres only when the playback time leaves the visible window, so the red line moves
        /// across a still scale and the scale jumps when the line reaches an edge.
        /// </summary>
        public void UpdateTimelineCenter_(DateTime currentTime)
        {
            currentPlaybackTime = currentTime;
            GetSyncTimeChanged?.Invoke(null, currentTime);
            if (currentTime < startTime || currentTime > startTime.AddMinutes(viewMinutes))
                startTime = currentTime.AddMinutes(-viewMinutes / 2);

            Invalidate();
        }

        /// <summary>
        /// Time of the last accepted UpdateTimelineCenter call; it is null until the first call,
        /// which is never skipped.
        /// </summary>
        private DateTime? lastUpdate = null;

        /// <summary>
        /// A call within the same second as the last accepted call returns early, before the event
        /// is raised or the control repaints.
        /// </summary>
        public void UpdateTimelineCenter(DateTime currentTime)
        {
            // Skip if seconds are the same as the last update
            if (lastUpdate.HasValue && currentTime.Second == lastUpdate.Value.Second && Math.Abs((currentTime - lastUpdate.Value).TotalSeconds) < 1)
                return;
            // A call is skipped only when the Second field matches and the gap is under one
            // second. After 10:00:05.2, a call at 10:00:05.9 is skipped, while 10:00:06.1 is
            // accepted because the Second differs. A seek back within the same second is also
            // skipped because of Math.Abs.
            Console.WriteLine("Time line update time = " + currentTime.ToString());
            // Only accepted calls move lastUpdate, so each comparison is against the last time
            // that was drawn.
            lastUpdate = currentTime;

            currentPlaybackTime = currentTime;
            GetSyncTimeChanged?.Invoke(null, currentTime);
            // Unlike UpdateTimelineCenter_, this recentres on every accepted time.
            startTime = currentTime.AddMinutes(-viewMinutes / 2);
            Invalidate();
        }




        /// <summary>
        /// Starts at construction time, so the red line shows there until an update call replaces
        /// it; null hides it.
        /// </summary>
        public DateTime? currentPlaybackTime = DateTime.Now;
        public bool isPaused = false;





        /// <summary>
        /// Set by InitializeComponent, and Dispose checks it for null before disposing it together
        /// with the tooltip.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                toolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }

}
