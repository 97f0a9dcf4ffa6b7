namespace RentaZa.PlayBack
{
    partial class MPlayer
    {
        /// <summary> 
        /// Required designer variable.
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
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel2 = new System.Windows.Forms.Panel();
            this.bt_SwitchVideo = new System.Windows.Forms.PictureBox();
            this.bt_Snapshot = new System.Windows.Forms.PictureBox();
            this.bt_Close = new System.Windows.Forms.PictureBox();
            this.lb_CamName = new System.Windows.Forms.Label();
            this.viewPanel = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.timelineUserControl1 = new RentaZa.Comman.TimelineUserControl(null);
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bt_SwitchVideo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bt_Snapshot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bt_Close)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(71)))), ((int)(((byte)(59)))));
            this.panel2.Controls.Add(this.lb_CamName);
            this.panel2.Controls.Add(this.bt_Close);
            this.panel2.Controls.Add(this.bt_Snapshot);
            this.panel2.Controls.Add(this.bt_SwitchVideo);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(4, 4);
            this.panel2.Margin = new System.Windows.Forms.Padding(4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1445, 54);
            this.panel2.TabIndex = 2;
            // 
            // bt_SwitchVideo
            // 
            this.bt_SwitchVideo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bt_SwitchVideo.BackgroundImage = global::RentaZa.Properties.Resources.SwitchToPlayback;
            this.bt_SwitchVideo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.bt_SwitchVideo.Location = new System.Drawing.Point(1392, 4);
            this.bt_SwitchVideo.Margin = new System.Windows.Forms.Padding(4);
            this.bt_SwitchVideo.Name = "bt_SwitchVideo";
            this.bt_SwitchVideo.Size = new System.Drawing.Size(20, 18);
            this.bt_SwitchVideo.TabIndex = 2;
            this.bt_SwitchVideo.TabStop = false;
            this.bt_SwitchVideo.Text = "button2";
            this.toolTip1.SetToolTip(this.bt_SwitchVideo, "Switch Video Mode");
            this.bt_SwitchVideo.Click += new System.EventHandler(this.bt_SwitchVideo_Click);
            // 
            // bt_Snapshot
            // 
            this.bt_Snapshot.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bt_Snapshot.BackgroundImage = global::RentaZa.Properties.Resources.snapshot;
            this.bt_Snapshot.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.bt_Snapshot.Location = new System.Drawing.Point(1364, 4);
            this.bt_Snapshot.Margin = new System.Windows.Forms.Padding(4);
            this.bt_Snapshot.Name = "bt_Snapshot";
            this.bt_Snapshot.Size = new System.Drawing.Size(20, 18);
            this.bt_Snapshot.TabIndex = 3;
            this.bt_Snapshot.TabStop = false;
            this.bt_Snapshot.Text = "button2";
            this.toolTip1.SetToolTip(this.bt_Snapshot, "Sanpshot");
            this.bt_Snapshot.Click += new System.EventHandler(this.bt_Snapshot_Click);
            // 
            // bt_Close
            // 
            this.bt_Close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bt_Close.BackgroundImage = global::RentaZa.Properties.Resources.Close;
            this.bt_Close.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.bt_Close.Location = new System.Drawing.Point(1420, 4);
            this.bt_Close.Margin = new System.Windows.Forms.Padding(4);
            this.bt_Close.Name = "bt_Close";
            this.bt_Close.Size = new System.Drawing.Size(21, 18);
            this.bt_Close.TabIndex = 1;
            this.bt_Close.TabStop = false;
            this.bt_Close.Text = "button1";
            this.toolTip1.SetToolTip(this.bt_Close, "Video Player Close");
            this.bt_Close.Click += new System.EventHandler(this.bt_Close_Click);
            // 
            // lb_CamName
            // 
            this.lb_CamName.AutoSize = true;
            this.lb_CamName.ForeColor = System.Drawing.Color.White;
            this.lb_CamName.Location = new System.Drawing.Point(0, 0);
            this.lb_CamName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lb_CamName.Name = "lb_CamName";
            this.lb_CamName.Size = new System.Drawing.Size(0, 16);
            this.lb_CamName.TabIndex = 0;
            // 
            // viewPanel
            // 
            this.viewPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(71)))), ((int)(((byte)(59)))));
            this.viewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewPanel.Location = new System.Drawing.Point(4, 66);
            this.viewPanel.Margin = new System.Windows.Forms.Padding(4);
            this.viewPanel.Name = "viewPanel";
            this.viewPanel.Size = new System.Drawing.Size(1445, 760);
            this.viewPanel.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(71)))), ((int)(((byte)(59)))));
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.viewPanel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.timelineUserControl1, 0, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 62F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 62F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1453, 892);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // timelineUserControl1
            // 
            this.timelineUserControl1.BackColor = System.Drawing.Color.Black;
            this.timelineUserControl1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.timelineUserControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.timelineUserControl1.Location = new System.Drawing.Point(3, 694);
            this.timelineUserControl1.Name = "timelineUserControl1";
            this.timelineUserControl1.Size = new System.Drawing.Size(1206, 47);
            this.timelineUserControl1.TabIndex = 3;
            this.timelineUserControl1.Text = "timelineUserControl1";
            // 
            // MPlayer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "MPlayer";
            this.Size = new System.Drawing.Size(1453, 892);
            this.Load += new System.EventHandler(this.MPlayer_Load);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bt_SwitchVideo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bt_Snapshot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bt_Close)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lb_CamName;
        private System.Windows.Forms.PictureBox bt_Close;
        private System.Windows.Forms.PictureBox bt_Snapshot;
        private System.Windows.Forms.PictureBox bt_SwitchVideo;
        public System.Windows.Forms.Panel viewPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private RentaZa.Comman.TimelineUserControl timelineUserControl1;
    }

}
