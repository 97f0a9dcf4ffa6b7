/*
 * A playback timeline control that places a seek slider above a row of eleven time labels. Init
 * stores the period and posts a label update to the UI thread. SetNVRTimeLine then moves the
 * slider to the spot that matches a given time within that period. Every public path catches
 * exceptions and passes them to ExceptionHandler.handleException rather than letting them reach
 * the caller.
 */
using RentaZa.Comman;
using MetroFramework;
using MetroFramework.Controls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZa.PlayBack
{
  public class Ctrl_SimpleTimeLine : UserControl
  {
    #region Contruction
    /// <summary>
    /// Set only by Init. Until Init runs, both fields hold DateTime.MinValue, so every seek returns
    /// early.
    /// </summary>
    DateTime startingPeriod;
    DateTime endingPeriod;
    TableLayoutPanel tableLayoutPanel1;
    MetroPanel panel1;
    public ColorSlider tBar_Seek;
    MetroPanel panel2;
    TableLayoutPanel tblPanel_TimeLine;
    public MetroLabel lb_time11;
    public MetroLabel lb_time1;
    public MetroLabel lb_time10;
    public MetroLabel lb_time2;
    public MetroLabel lb_time9;
    public MetroLabel lb_time7;
    public MetroLabel lb_time8;
    public MetroLabel lb_time3;
    public MetroLabel lb_time4;
    public MetroLabel lb_time5;
    public MetroLabel lb_time6;
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // components is never assigned in this class, so this branch is skipped and the child
      // controls are released by base.Dispose.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }


    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.panel1 = new MetroFramework.Controls.MetroPanel();
      this.tBar_Seek = new RentaZa.PlayBack.ColorSlider();
      this.panel2 = new MetroFramework.Controls.MetroPanel();
      this.tblPanel_TimeLine = new System.Windows.Forms.TableLayoutPanel();
      this.lb_time11 = new MetroFramework.Controls.MetroLabel();
      this.lb_time1 = new MetroFramework.Controls.MetroLabel();
      this.lb_time10 = new MetroFramework.Controls.MetroLabel();
      this.lb_time2 = new MetroFramework.Controls.MetroLabel();
      this.lb_time9 = new MetroFramework.Controls.MetroLabel();
      this.lb_time7 = new MetroFramework.Controls.MetroLabel();
      this.lb_time8 = new MetroFramework.Controls.MetroLabel();
      this.lb_time3 = new MetroFramework.Controls.MetroLabel();
      this.lb_time4 = new MetroFramework.Controls.MetroLabel();
      this.lb_time5 = new MetroFramework.Controls.MetroLabel();
      this.lb_time6 = new MetroFramework.Controls.MetroLabel();
      this.tableLayoutPanel1.SuspendLayout();
      this.panel1.SuspendLayout();
      this.panel2.SuspendLayout();
      this.tblPanel_TimeLine.SuspendLayout();
      this.SuspendLayout();
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.BackColor = System.Drawing.Color.White;
      this.tableLayoutPanel1.ColumnCount = 1;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 1);
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 2;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tableLayoutPanel1.Size = new System.Drawing.Size(788, 61);
      this.tableLayoutPanel1.TabIndex = 0;
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.tBar_Seek);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel1.HorizontalScrollbarBarColor = true;
      this.panel1.HorizontalScrollbarHighlightOnWheel = false;
      this.panel1.HorizontalScrollbarSize = 10;
      this.panel1.Location = new System.Drawing.Point(3, 3);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(782, 24);
      this.panel1.TabIndex = 0;
      this.panel1.VerticalScrollbarBarColor = true;
      this.panel1.VerticalScrollbarHighlightOnWheel = false;
      this.panel1.VerticalScrollbarSize = 10;
      // 
      // tBar_Seek
      // 
      this.tBar_Seek.BackColor = System.Drawing.Color.Transparent;
      this.tBar_Seek.BorderRoundRectSize = new System.Drawing.Size(8, 8);
      this.tBar_Seek.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tBar_Seek.LargeChange = ((uint)(5u));
      this.tBar_Seek.Location = new System.Drawing.Point(0, 0);
      this.tBar_Seek.Name = "tBar_Seek";
      this.tBar_Seek.Size = new System.Drawing.Size(782, 24);
      this.tBar_Seek.SmallChange = ((uint)(1u));
      this.tBar_Seek.TabIndex = 0;
      this.tBar_Seek.ThumbRoundRectSize = new System.Drawing.Size(8, 8);
      // 
      // panel2
      // 
      this.panel2.BackColor = System.Drawing.Color.White;
      this.panel2.Controls.Add(this.tblPanel_TimeLine);
      this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel2.HorizontalScrollbarBarColor = true;
      this.panel2.HorizontalScrollbarHighlightOnWheel = false;
      this.panel2.HorizontalScrollbarSize = 10;
      this.panel2.Location = new System.Drawing.Point(3, 33);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(782, 25);
      this.panel2.TabIndex = 1;
      this.panel2.VerticalScrollbarBarColor = true;
      this.panel2.VerticalScrollbarHighlightOnWheel = false;
      this.panel2.VerticalScrollbarSize = 10;
      // 
      // tblPanel_TimeLine
      // 
      this.tblPanel_TimeLine.BackColor = System.Drawing.Color.White;
      this.tblPanel_TimeLine.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
      this.tblPanel_TimeLine.ColumnCount = 11;
      this.tblPanel_TimeLine.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 9.090909F));
      this.tblPanel_TimeLine.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 9.090909F));
      this.tblPanel_TimeLine.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 9.090909F));
      this.tblPanel_TimeLine.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 9.090909F));
      this.tblPanel_TimeLine.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 9.090909F));
      this.tblPanel_TimeLine.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 9.090909F));
      this.tblPanel_TimeLine.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 9.090909F));
      this.tblPanel_TimeLine.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 9.090909F));
      this.tblPanel_TimeLine.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 9.090909F));
      this.tblPanel_TimeLine.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 9.090909F));
      this.tblPanel_TimeLine.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 9.090909F));
      this.tblPanel_TimeLine.Controls.Add(this.lb_time11, 10, 0);
      this.tblPanel_TimeLine.Controls.Add(this.lb_time1, 0, 0);
      this.tblPanel_TimeLine.Controls.Add(this.lb_time10, 9, 0);
      this.tblPanel_TimeLine.Controls.Add(this.lb_time2, 1, 0);
      this.tblPanel_TimeLine.Controls.Add(this.lb_time9, 8, 0);
      this.tblPanel_TimeLine.Controls.Add(this.lb_time7, 6, 0);
      this.tblPanel_TimeLine.Controls.Add(this.lb_time8, 7, 0);
      this.tblPanel_TimeLine.Controls.Add(this.lb_time3, 2, 0);
      this.tblPanel_TimeLine.Controls.Add(this.lb_time4, 3, 0);
      this.tblPanel_TimeLine.Controls.Add(this.lb_time5, 4, 0);
      this.tblPanel_TimeLine.Controls.Add(this.lb_time6, 5, 0);
      this.tblPanel_TimeLine.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tblPanel_TimeLine.Location = new System.Drawing.Point(0, 0);
      this.tblPanel_TimeLine.Margin = new System.Windows.Forms.Padding(0);
      this.tblPanel_TimeLine.Name = "tblPanel_TimeLine";
      this.tblPanel_TimeLine.RowCount = 1;
      this.tblPanel_TimeLine.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tblPanel_TimeLine.Size = new System.Drawing.Size(782, 25);
      this.tblPanel_TimeLine.TabIndex = 13;
      // 
      // lb_time11
      // 
      this.lb_time11.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.lb_time11.AutoSize = true;
      this.lb_time11.BackColor = System.Drawing.Color.Transparent;
      this.lb_time11.FontSize = MetroFramework.MetroLabelSize.Small;
      this.lb_time11.ForeColor = System.Drawing.Color.Red;
      this.lb_time11.Location = new System.Drawing.Point(717, 5);
      this.lb_time11.Margin = new System.Windows.Forms.Padding(0);
      this.lb_time11.Name = "lb_time11";
      this.lb_time11.Size = new System.Drawing.Size(65, 15);
      this.lb_time11.TabIndex = 11;
      this.lb_time11.Text = "11:48:33 PM";
      // 
      // lb_time1
      // 
      this.lb_time1.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.lb_time1.AutoSize = true;
      this.lb_time1.BackColor = System.Drawing.Color.Transparent;
      this.lb_time1.FontSize = MetroFramework.MetroLabelSize.Small;
      this.lb_time1.ForeColor = System.Drawing.Color.Red;
      this.lb_time1.Location = new System.Drawing.Point(0, 5);
      this.lb_time1.Margin = new System.Windows.Forms.Padding(0);
      this.lb_time1.Name = "lb_time1";
      this.lb_time1.Size = new System.Drawing.Size(67, 15);
      this.lb_time1.TabIndex = 9;
      this.lb_time1.Text = "01:48:33 PM";
      // 
      // lb_time10
      // 
      this.lb_time10.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.lb_time10.AutoSize = true;
      this.lb_time10.BackColor = System.Drawing.Color.Transparent;
      this.lb_time10.FontSize = MetroFramework.MetroLabelSize.Small;
      this.lb_time10.ForeColor = System.Drawing.Color.Red;
      this.lb_time10.Location = new System.Drawing.Point(643, 5);
      this.lb_time10.Margin = new System.Windows.Forms.Padding(0);
      this.lb_time10.Name = "lb_time10";
      this.lb_time10.Size = new System.Drawing.Size(67, 15);
      this.lb_time10.TabIndex = 23;
      this.lb_time10.Text = "10:48:33 PM";
      // 
      // lb_time2
      // 
      this.lb_time2.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.lb_time2.AutoSize = true;
      this.lb_time2.BackColor = System.Drawing.Color.Transparent;
      this.lb_time2.FontSize = MetroFramework.MetroLabelSize.Small;
      this.lb_time2.ForeColor = System.Drawing.Color.Red;
      this.lb_time2.Location = new System.Drawing.Point(71, 5);
      this.lb_time2.Margin = new System.Windows.Forms.Padding(0);
      this.lb_time2.Name = "lb_time2";
      this.lb_time2.Size = new System.Drawing.Size(69, 15);
      this.lb_time2.TabIndex = 13;
      this.lb_time2.Text = "02:48:33 PM";
      // 
      // lb_time9
      // 
      this.lb_time9.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.lb_time9.AutoSize = true;
      this.lb_time9.BackColor = System.Drawing.Color.Transparent;
      this.lb_time9.FontSize = MetroFramework.MetroLabelSize.Small;
      this.lb_time9.ForeColor = System.Drawing.Color.Red;
      this.lb_time9.Location = new System.Drawing.Point(570, 5);
      this.lb_time9.Margin = new System.Windows.Forms.Padding(0);
      this.lb_time9.Name = "lb_time9";
      this.lb_time9.Size = new System.Drawing.Size(69, 15);
      this.lb_time9.TabIndex = 20;
      this.lb_time9.Text = "09:48:33 PM";
      // 
      // lb_time7
      // 
      this.lb_time7.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.lb_time7.AutoSize = true;
      this.lb_time7.BackColor = System.Drawing.Color.Transparent;
      this.lb_time7.FontSize = MetroFramework.MetroLabelSize.Small;
      this.lb_time7.ForeColor = System.Drawing.Color.Red;
      this.lb_time7.Location = new System.Drawing.Point(428, 5);
      this.lb_time7.Margin = new System.Windows.Forms.Padding(0);
      this.lb_time7.Name = "lb_time7";
      this.lb_time7.Size = new System.Drawing.Size(69, 15);
      this.lb_time7.TabIndex = 25;
      this.lb_time7.Text = "07:48:33 PM";
      // 
      // lb_time8
      // 
      this.lb_time8.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.lb_time8.AutoSize = true;
      this.lb_time8.BackColor = System.Drawing.Color.Transparent;
      this.lb_time8.FontSize = MetroFramework.MetroLabelSize.Small;
      this.lb_time8.ForeColor = System.Drawing.Color.Red;
      this.lb_time8.Location = new System.Drawing.Point(499, 5);
      this.lb_time8.Margin = new System.Windows.Forms.Padding(0);
      this.lb_time8.Name = "lb_time8";
      this.lb_time8.Size = new System.Drawing.Size(69, 15);
      this.lb_time8.TabIndex = 22;
      this.lb_time8.Text = "08:48:33 PM";
      // 
      // lb_time3
      // 
      this.lb_time3.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.lb_time3.AutoSize = true;
      this.lb_time3.BackColor = System.Drawing.Color.Transparent;
      this.lb_time3.FontSize = MetroFramework.MetroLabelSize.Small;
      this.lb_time3.ForeColor = System.Drawing.Color.Red;
      this.lb_time3.Location = new System.Drawing.Point(142, 5);
      this.lb_time3.Margin = new System.Windows.Forms.Padding(0);
      this.lb_time3.Name = "lb_time3";
      this.lb_time3.Size = new System.Drawing.Size(69, 15);
      this.lb_time3.TabIndex = 17;
      this.lb_time3.Text = "03:48:33 PM";
      // 
      // lb_time4
      // 
      this.lb_time4.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.lb_time4.AutoSize = true;
      this.lb_time4.BackColor = System.Drawing.Color.Transparent;
      this.lb_time4.FontSize = MetroFramework.MetroLabelSize.Small;
      this.lb_time4.ForeColor = System.Drawing.Color.Red;
      this.lb_time4.Location = new System.Drawing.Point(213, 5);
      this.lb_time4.Margin = new System.Windows.Forms.Padding(0);
      this.lb_time4.Name = "lb_time4";
      this.lb_time4.Size = new System.Drawing.Size(69, 15);
      this.lb_time4.TabIndex = 8;
      this.lb_time4.Text = "04:48:33 PM";
      // 
      // lb_time5
      // 
      this.lb_time5.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.lb_time5.AutoSize = true;
      this.lb_time5.BackColor = System.Drawing.Color.Transparent;
      this.lb_time5.FontSize = MetroFramework.MetroLabelSize.Small;
      this.lb_time5.ForeColor = System.Drawing.Color.Red;
      this.lb_time5.Location = new System.Drawing.Point(284, 5);
      this.lb_time5.Margin = new System.Windows.Forms.Padding(0);
      this.lb_time5.Name = "lb_time5";
      this.lb_time5.Size = new System.Drawing.Size(69, 15);
      this.lb_time5.TabIndex = 19;
      this.lb_time5.Text = "05:48:33 PM";
      // 
      // lb_time6
      // 
      this.lb_time6.Anchor = System.Windows.Forms.AnchorStyles.None;
      this.lb_time6.AutoSize = true;
      this.lb_time6.BackColor = System.Drawing.Color.Transparent;
      this.lb_time6.FontSize = MetroFramework.MetroLabelSize.Small;
      this.lb_time6.ForeColor = System.Drawing.Color.Red;
      this.lb_time6.Location = new System.Drawing.Point(356, 5);
      this.lb_time6.Margin = new System.Windows.Forms.Padding(0);
      this.lb_time6.Name = "lb_time6";
      this.lb_time6.Size = new System.Drawing.Size(69, 15);
      this.lb_time6.TabIndex = 24;
      this.lb_time6.Text = "06:48:33 PM";
      // 
      // Ctrl_SimpleTimeLine
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tableLayoutPanel1);
      this.Name = "Ctrl_SimpleTimeLine";
      this.Size = new System.Drawing.Size(788, 61);
      this.tableLayoutPanel1.ResumeLayout(false);
      this.panel1.ResumeLayout(false);
      this.panel2.ResumeLayout(false);
      this.tblPanel_TimeLine.ResumeLayout(false);
      this.tblPanel_TimeLine.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion
    #endregion

    public Ctrl_SimpleTimeLine()
    {
      // Must run before Init or SetNVRTimeLine, since the slider and labels are null until it
      // creates them.
      InitializeComponent();
    }
    /// <summary>
    /// Stores the period for later seeks; call it before SetNVRTimeLine, which does nothing until
    /// end is after start.
    /// </summary>
    public void Init(DateTime StartTime, DateTime EndTime)
    {
      try
      {
        // The period is stored before the labels are built, so seeks still use it even if the
        // label step fails.
        startingPeriod = StartTime;
        endingPeriod = EndTime;
        SettingTimeLine(StartTime, EndTime);
      }
      catch (System.Exception ex)
      {
        ExceptionHandler.handleException(ex);
      }
    }

    public void SetNVRTimeLine(System.DateTime dateTime)
    {
      try
      {
        // The caller gets no result or exception back; the only visible effect is the slider's new
        // Value.
        seek_videoNVR(dateTime);
      }
      catch (System.Exception ex)
      {
        ExceptionHandler.handleException(ex);
      }
    }

    private void seek_videoNVR(DateTime currentTime)
    {
      try
      {
        DateTime startTime = startingPeriod;
        DateTime endTime = endingPeriod;

        // An empty or reversed period would make the scale divide by zero or go negative, so the
        // slider is left untouched.
        if (endTime <= startTime) return;

        // A period from 13:00 to 14:00 gives 3600 here.
        double totalSec = (endTime - startTime).TotalSeconds;
        double currentSec = (currentTime - startTime).TotalSeconds;

        // Times outside the period are pinned to its ends before scaling.
        if (currentSec < 0) currentSec = 0;
        if (currentSec > totalSec) currentSec = totalSec;

        // Maps seconds onto the slider range, e.g. Maximum 1000 over 3600 s gives 0.2778 per
        // second, so 1800 s lands at 500.
        double scale = tBar_Seek.Maximum / totalSec;
        float cursorPos = (float)(currentSec * scale);

        // Within the last minute of the period the cursor is drawn one minute behind, e.g. with a
        // 600 s period at 590 s it sits at 530 s worth of slider.
        if ((endTime - currentTime).TotalSeconds < 60)
        {
          double remainingSec = currentSec - 60;
          if (remainingSec < 0) remainingSec = 0;

          cursorPos = (float)(remainingSec * scale);
        }


        // Math.Round uses banker's rounding by default, so 2.5 becomes 2 and 3.5 becomes 4.
        int value = (int)Math.Round(cursorPos);

        // Rounding or the last-minute shift can still fall outside the slider range, so the value
        // is clamped before assignment.
        if (value < tBar_Seek.Minimum)
          value = tBar_Seek.Minimum;

        if (value > tBar_Seek.Maximum)
          value = tBar_Seek.Maximum;

        tBar_Seek.Value = value;
      }
      catch (System.Exception ex)
      {
        ExceptionHandler.handleException(ex);
      }
    }


    private void SettingTimeLine(DateTime startTime, DateTime endTime)
    {
      try
      {
        // If end is before start, this span is negative, and so is the gap computed below.
        TimeSpan diffTime = endTime - startTime;
        // Eleven labels span ten gaps, e.g. a 10-hour period gives 3600 s between labels.
        double timeDiffSec = ((diffTime.TotalSeconds) / (tblPanel_TimeLine.ColumnCount - 1));

        #region Time Line ==============================
        // BeginInvoke needs a window handle, so one is forced when the control has not been shown
        // yet.
        if (!IsHandleCreated)
          CreateHandle();

        // BeginInvoke returns at once and the lambda runs later on the UI thread. An exception
        // inside the lambda is therefore not seen by the outer try, which is why the lambda has
        // its own handler.
        BeginInvoke((MethodInvoker)(() =>
        {
          try
          {
            // A zero or negative period hides the labels rather than showing repeated or backwards
            // times.
            if (timeDiffSec > 0)
            {
              tblPanel_TimeLine.Visible = true;
              // The format is a 12-hour clock with the current culture's AM/PM marker and no date.
              // A period crossing midnight reads like 11:00:00 PM followed by 01:00:00 AM.
              lb_time1.Text = startTime.ToString("hh:mm:ss tt");
              lb_time2.Text = startTime.AddSeconds(timeDiffSec).ToString("hh:mm:ss tt");
              lb_time3.Text = startTime.AddSeconds(timeDiffSec * 2).ToString("hh:mm:ss tt");
              lb_time4.Text = startTime.AddSeconds(timeDiffSec * 3).ToString("hh:mm:ss tt");
              lb_time5.Text = startTime.AddSeconds(timeDiffSec * 4).ToString("hh:mm:ss tt");
              lb_time6.Text = startTime.AddSeconds(timeDiffSec * 5).ToString("hh:mm:ss tt");
              lb_time7.Text = startTime.AddSeconds(timeDiffSec * 6).ToString("hh:mm:ss tt");
              lb_time8.Text = startTime.AddSeconds(timeDiffSec * 7).ToString("hh:mm:ss tt");
              lb_time9.Text = startTime.AddSeconds(timeDiffSec * 8).ToString("hh:mm:ss tt");
              lb_time10.Text = startTime.AddSeconds(timeDiffSec * 9).ToString("hh:mm:ss tt");
              // The last label uses the end time directly so it matches exactly rather than
              // through accumulated seconds.
              lb_time11.Text = endTime.ToString("hh:mm:ss tt");
            }
            else
            {
              // Only the label row is hidden. The slider stays visible and keeps its last
              // position.
              tblPanel_TimeLine.Visible = false;
            }
          }
          catch (System.Exception ex)
          {
            ExceptionHandler.handleException(ex);
          }
        }));
        #endregion
      }
      catch (System.Exception ex)
      {
        // Catches failures from forcing the handle or from posting the update, but not errors in
        // the deferred label code.
        ExceptionHandler.handleException(ex);
      }
    }
  }
}
