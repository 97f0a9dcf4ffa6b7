/*
 * Popup window that plays recorded video from one Nvr in an MPlayer and offers playback buttons.
 * PlayVideo builds a new player in the upper panel for a time range, and the buttons then send
 * commands to whichever player it created last. The search button restarts playback from the
 * picker's time to the present. Errors in every handler are logged through ExceptionHandler, not
 * shown.
 */
using RentaZa.Comman;
using RentaZa.DataBase;
using RentaZa.PlayBack;
using RentaZa.Properties;
using RentaZa.Wcf;
using MetroFramework;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using VideoOS.Platform;

namespace RentaZa.Comman
{
    public class FormPopupVideo : Form
    {
        /// <summary>
        /// The recorder given to the constructor; each new player gets it as its Tag and as its
        /// playback source.
        /// </summary>
        Nvr _nvr;
        /// <summary>
        /// The pane PlayVideo created last; the playback buttons command its player.
        /// </summary>
        MPlayer uc_Live_CHnl;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private Panel panel2;
        private GroupBox gBTime;
        private Button bt_SearchPlayBack;
        private Button bt_forward;
        private DateTimePicker dateTimePicker1;
        private Button bt_backward;
        private Button bt_Stop;
        private Button bt_PlayPause;

        public FormPopupVideo(Nvr nvr)
        {
            InitializeComponent();
            _nvr = nvr;
        }

        /// <summary>
        /// Each call replaces the current player with a new one, and disposes the one it replaces.
        /// Errors are logged, not rethrown.
        /// </summary>
        public void PlayVideo(DateTime _startTime, DateTime _endTime)
        {
            try
            {
                // The old player is disposed before panel1 is cleared and the new one added, so
                // only one player exists at a time.
                uc_Live_CHnl?.Dispose();
                uc_Live_CHnl = new MPlayer
                {
                    Name = "",
                    Dock = DockStyle.Fill,
                };
                uc_Live_CHnl.Tag = _nvr;
                panel1.Controls.Clear();
                panel1.Controls.Add(uc_Live_CHnl);
                uc_Live_CHnl.PlayNvrChannel(_nvr, _startTime, _endTime, true);
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        /// <summary>
        /// The flag flips first, then Pause is sent if it became true and Resume if it became
        /// false. The flag lives on the player, so a player created by a new PlayVideo call starts
        /// from its own value.
        /// </summary>
        private void bt_PlayPause_Click(object sender, EventArgs e)
        {
            try
            {
                // Each press turns between pause and resume.
                uc_Live_CHnl.IsPlayPause = !uc_Live_CHnl.IsPlayPause;
                uc_Live_CHnl.SendCommand(uc_Live_CHnl.IsPlayPause ? Enum_AppliedMenu.Pause : Enum_AppliedMenu.Resume);
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        /// <summary>
        /// Like the other playback buttons, this sends one command to the player PlayVideo created
        /// last, and any exception is logged.
        /// </summary>
        private void bt_backward_Click(object sender, EventArgs e)
        {
            try
            {
                uc_Live_CHnl.SendCommand(Enum_AppliedMenu.Slow_Forward);
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        private void bt_forward_Click(object sender, EventArgs e)
        {
            try
            {
                uc_Live_CHnl.SendCommand(Enum_AppliedMenu.Fast_Forward);
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        private void bt_Stop_Click(object sender, EventArgs e)
        {
            try
            {
                uc_Live_CHnl.SendCommand(Enum_AppliedMenu.STOP_VIDEO);
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        /// <summary>
        /// Stops the current player and plays back from the picker's time up to now.
        /// </summary>
        private void bt_SearchPlayBack_Click(object sender, EventArgs e)
        {
            try
            {
                // Stop is sent first, then PlayVideo disposes this player and starts a new one
                // from the picker's value to DateTime.Now.
                uc_Live_CHnl.SendCommand(Enum_AppliedMenu.STOP_VIDEO);
                PlayVideo(dateTimePicker1.Value, DateTime.Now);
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Lays out a two-row table: panel1 fills the space above for the player, and panel2 takes
        /// a fixed 52-pixel row for the playback group. The form stays on top and has no minimize
        /// or maximize box.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.gBTime = new System.Windows.Forms.GroupBox();
            this.bt_SearchPlayBack = new System.Windows.Forms.Button();
            this.bt_forward = new System.Windows.Forms.Button();
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.bt_backward = new System.Windows.Forms.Button();
            this.bt_Stop = new System.Windows.Forms.Button();
            this.bt_PlayPause = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.gBTime.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 52F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(800, 450);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(794, 392);
            this.panel1.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.gBTime);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(3, 401);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(794, 46);
            this.panel2.TabIndex = 1;
            // 
            // gBTime
            // 
            this.gBTime.Controls.Add(this.bt_SearchPlayBack);
            this.gBTime.Controls.Add(this.bt_forward);
            this.gBTime.Controls.Add(this.dateTimePicker1);
            this.gBTime.Controls.Add(this.bt_backward);
            this.gBTime.Controls.Add(this.bt_Stop);
            this.gBTime.Controls.Add(this.bt_PlayPause);
            this.gBTime.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gBTime.ForeColor = System.Drawing.SystemColors.Control;
            this.gBTime.Location = new System.Drawing.Point(0, 0);
            this.gBTime.Name = "gBTime";
            this.gBTime.Size = new System.Drawing.Size(794, 46);
            this.gBTime.TabIndex = 15;
            this.gBTime.TabStop = false;
            this.gBTime.Text = "PlayBack Control";
            // 
            // bt_SearchPlayBack
            // 
            this.bt_SearchPlayBack.BackgroundImage = global::RentaZa.Properties.Resources.Live;
            this.bt_SearchPlayBack.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.bt_SearchPlayBack.Location = new System.Drawing.Point(191, 19);
            this.bt_SearchPlayBack.Name = "bt_SearchPlayBack";
            this.bt_SearchPlayBack.Size = new System.Drawing.Size(36, 26);
            this.bt_SearchPlayBack.TabIndex = 1;
            this.bt_SearchPlayBack.UseVisualStyleBackColor = true;
            this.bt_SearchPlayBack.Click += new System.EventHandler(this.bt_SearchPlayBack_Click);
            // 
            // bt_forward
            // 
            this.bt_forward.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.bt_forward.BackgroundImage = global::RentaZa.Properties.Resources.forward;
            this.bt_forward.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.bt_forward.Location = new System.Drawing.Point(390, 11);
            this.bt_forward.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.bt_forward.Name = "bt_forward";
            this.bt_forward.Size = new System.Drawing.Size(32, 32);
            this.bt_forward.TabIndex = 4;
            this.bt_forward.UseVisualStyleBackColor = true;
            this.bt_forward.Click += new System.EventHandler(this.bt_forward_Click);
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.CustomFormat = "dd/MM/yyyy HH:mm:ss";
            this.dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePicker1.Location = new System.Drawing.Point(20, 19);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new System.Drawing.Size(143, 20);
            this.dateTimePicker1.TabIndex = 0;
            this.dateTimePicker1.Value = new System.DateTime(2026, 2, 5, 12, 31, 0, 0);
            // 
            // bt_backward
            // 
            this.bt_backward.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.bt_backward.BackgroundImage = global::RentaZa.Properties.Resources.backward;
            this.bt_backward.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.bt_backward.Location = new System.Drawing.Point(352, 11);
            this.bt_backward.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.bt_backward.Name = "bt_backward";
            this.bt_backward.Size = new System.Drawing.Size(32, 32);
            this.bt_backward.TabIndex = 3;
            this.bt_backward.UseVisualStyleBackColor = true;
            this.bt_backward.Click += new System.EventHandler(this.bt_backward_Click);
            // 
            // bt_Stop
            // 
            this.bt_Stop.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.bt_Stop.BackgroundImage = global::RentaZa.Properties.Resources.stop_button;
            this.bt_Stop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.bt_Stop.Location = new System.Drawing.Point(313, 11);
            this.bt_Stop.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.bt_Stop.Name = "bt_Stop";
            this.bt_Stop.Size = new System.Drawing.Size(32, 32);
            this.bt_Stop.TabIndex = 2;
            this.bt_Stop.UseVisualStyleBackColor = true;
            this.bt_Stop.Click += new System.EventHandler(this.bt_Stop_Click);
            // 
            // bt_PlayPause
            // 
            this.bt_PlayPause.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.bt_PlayPause.BackgroundImage = global::RentaZa.Properties.Resources.play_button;
            this.bt_PlayPause.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.bt_PlayPause.Location = new System.Drawing.Point(276, 11);
            this.bt_PlayPause.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.bt_PlayPause.Name = "bt_PlayPause";
            this.bt_PlayPause.Size = new System.Drawing.Size(32, 32);
            this.bt_PlayPause.TabIndex = 1;
            this.bt_PlayPause.UseVisualStyleBackColor = true;
            this.bt_PlayPause.Click += new System.EventHandler(this.bt_PlayPause_Click);
            // 
            // FormPopupVideo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Icon = Theams.GetButtonIcon("MainIcon.ico");
            this.Controls.Add(this.tableLayoutPanel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormPopupVideo";
            this.Text = "Popup Video";
            this.TopMost = true;
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.gBTime.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
