/*
 * Dashboard window that hosts a WebView2 browser control, plus builders for camera-count cards and
 * a live alarm grid. GetObject hands out one shared form, recreating it and the shared WebView2
 * after disposal, and each call reloads the browser page. Live events arrive through AddLiveEvent,
 * which marshals onto the UI thread and keeps a newest-first list capped at MAXRow. LoadAlarms
 * binds that list to the grid. Card values come from the first row of the table returned by
 * DataBase.LoadDashboard.
 */
using ADGV;
using RentaZa.DataBase;
using RentaZa.PlayBack;
using MetroFramework;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
namespace RentaZa.Comman
{
    public class DashboardForm : Form
    {
        

        /// <summary>
        /// Upper bound on rows kept in _liveEvents; AddLiveEvent drops the oldest entry once an
        /// insert exceeds it.
        /// </summary>
        private const int MAXRow = 5000;
        /// <summary>
        /// Comma-separated entries of the form index@name. LoadAlarms shows columns whose name or
        /// header matches a name and uses the index as DisplayIndex. Because this is a public
        /// static field, it can be changed before LoadAlarms runs.
        /// </summary>
        public static string XML_VISIBLE_DASHBOARD_ALARM_COLUMNS = "1@Time,2@OWNER,4@Message,5@Message,6@Incident_Category,7@Event_Time,8@serverid";

        // UI
        private Label lblTotal;
        private Label lblOnline;
        private Label lblOffline;
        private Label lblRecOnline;
        private Label lblRecOffline;
        private AdvancedDataGridView dgvAlarms;
        public bool SoundMute = true;
        private System.Windows.Forms.Timer refreshTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Bound to the grid by LoadAlarms, so it must only be changed on the UI thread; the newest
        /// event sits at index 0.
        /// </summary>
        BindingList<EventInfo> _liveEvents = new BindingList<EventInfo>();
        public DashboardForm()
        {
            InitializeComponent();
        }

        static DashboardForm obj_DashboardForm = null;
        static Microsoft.Web.WebView2.WinForms.WebView2 WebView2 = null;
        /// <summary>
        /// Returns the shared form, creating it if none exists or the last one was disposed.
        /// Disposing the form also disposes its child controls, so a disposed WebView2 is recreated
        /// and added to the form. Every call, including repeat calls on a live form, starts
        /// DashboardForm_Load again, which navigates the browser again.
        /// </summary>
        internal static DashboardForm GetObject()
        {
            if (obj_DashboardForm == null || obj_DashboardForm.IsDisposed)
            {
                obj_DashboardForm = new DashboardForm();
            }
            if(WebView2 == null || WebView2.IsDisposed)
            {
                WebView2 = new Microsoft.Web.WebView2.WinForms.WebView2();
                WebView2.Dock = DockStyle.Fill;
                obj_DashboardForm.Controls.Add(WebView2);
            }
            obj_DashboardForm.DashboardForm_Load(null, null);
            return obj_DashboardForm;
        }
        /// <summary>
        /// async void, and GetObject does not wait for it, so the page loads after GetObject has
        /// returned. EnsureCoreWebView2Async must finish before Source is set. The address comes
        /// from Ctrl_PlayBack.jsonWeb when that object is set, otherwise from a fixed fallback
        /// address.
        /// </summary>
        private async void DashboardForm_Load(object sender, EventArgs e)
        {
            await WebView2.EnsureCoreWebView2Async();
            if(RentaZa.PlayBack.Ctrl_PlayBack.jsonWeb!=null)     
            WebView2.Source = new Uri(RentaZa.PlayBack.Ctrl_PlayBack.jsonWeb.url);
            else WebView2.Source = new Uri("https://google.com");
        }
        /// <summary>
        /// Builds the top strip of five cards and the alarm grid. The grid is added before the
        /// cards panel because WinForms docks the last-added control first. That way the Top panel
        /// takes its 160 pixels and the Fill grid gets the rest.
        /// </summary>
        private void InitUI()
        {
            this.Text = "Dashboard";
            this.BackColor = Color.FromArgb(15, 20, 30);
            
            
            this.WindowState = FormWindowState.Maximized;

            FlowLayoutPanel cards = new FlowLayoutPanel();
            cards.Dock = DockStyle.Top;
            cards.Height = 160;
            cards.Padding = new Padding(20);
            cards.AutoScroll = true;
            

            lblTotal = CreateCard(cards, "Total Cameras");
            lblOnline = CreateCard(cards, "Online Cameras");
            lblOffline = CreateCard(cards, "Offline Cameras");
            lblRecOnline = CreateCard(cards, "Recording Online");
            lblRecOffline = CreateCard(cards, "Recording Offline");

            // 🔥 Alarm Grid
            dgvAlarms = new AdvancedDataGridView();
            dgvAlarms.Dock = DockStyle.Fill;
            dgvAlarms.BackgroundColor = Color.FromArgb(20, 25, 35);
            dgvAlarms.ForeColor = Color.Black;
            dgvAlarms.EnableHeadersVisualStyles = false;
            dgvAlarms.ColumnHeadersDefaultCellStyle.BackColor = Color.Black;
            dgvAlarms.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;

            this.Controls.Add(dgvAlarms);
            this.Controls.Add(cards);
        }

        /// <summary>
        /// Adds one card to parent and returns its value label, which LoadDashboard later
        /// overwrites. The icon is chosen by matching the title text exactly, and any other title
        /// leaves the picture empty. The second Location assignment wins: 220 - 32 - 10 puts the
        /// icon at x = 178, and the right anchor keeps it there if the card is resized.
        /// </summary>
        private Label CreateCard(Control parent, string title)
        {

            Panel card = new Panel();
            card.Size = new Size(220, 100);
            card.BackColor = Color.FromArgb(25, 35, 50);
            card.Margin = new Padding(10);


            PictureBox picture = new PictureBox();
            picture.Size = new Size(32, 32);
            picture.Location = new Point(10, 10);
            picture.SizeMode = PictureBoxSizeMode.StretchImage;
            picture.Location = new Point(card.Width - picture.Width - 10, 10);
            picture.Anchor = AnchorStyles.Top | AnchorStyles.Right;

            if (title == "Total Cameras")
                picture.Image = Theams.GetButtonImage("DsCameraConnect.png");
            else if (title == "Online Cameras")
                picture.Image = Theams.GetButtonImage("DsCameraConnect.png");
            else if (title == "Offline Cameras")
                picture.Image = Theams.GetButtonImage("DsCameraDisconnect.png");
            else if (title == "Recording Online")
                picture.Image = Theams.GetButtonImage("RecordingStartServer.png");
            else if (title == "Recording Offline")
                picture.Image = Theams.GetButtonImage("RecordingStopedServer.png");

            Label lblTitle = new Label();
            lblTitle.Text = title;
            lblTitle.ForeColor = Color.Gray;
            lblTitle.Location = new Point(10, 10);
            lblTitle.AutoSize = true;

            Label lblValue = new Label();
            lblValue.Text = "0";
            lblValue.Font = new Font("Segoe UI", 20, FontStyle.Bold);
            lblValue.ForeColor = Color.White;
            lblValue.Location = new Point(10, 40);
            lblValue.AutoSize = true;

            card.Controls.Add(picture);
            card.Controls.Add(lblTitle);
            card.Controls.Add(lblValue);

            parent.Controls.Add(card);

            return lblValue;
        }

        /// <summary>
        /// Reads only the first row, and a null or empty table leaves the labels as they are. Each
        /// named column must exist in that row, or the indexer throws. It sets label text, so it
        /// must run on the UI thread.
        /// </summary>
        private void LoadDashboard()
        {
            var dt = DataBase.DataBase.LoadDashboard();
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    var row = dt.Rows[0];

                    lblTotal.Text = row["TotalDevices"].ToString();
                    lblOnline.Text = row["OnlineDevices"].ToString();
                    lblOffline.Text = row["OfflineDevices"].ToString();
                    lblRecOnline.Text = row["OnlineRecording"].ToString();
                    lblRecOffline.Text = row["OfflineRecording"].ToString();
                }
            }
        }



        /// <summary>
        /// Can be called from any thread because the change is posted with BeginInvoke, so the
        /// bound list is edited on the UI thread. Null events, and events that arrive before the
        /// window handle exists, are dropped. Example: with 5000 rows, inserting one makes 5001,
        /// and the oldest (last) row is removed, leaving 5000.
        /// </summary>
        public void AddLiveEvent(EventInfo evt)
        {
            if (evt == null) return;

            if (this.IsHandleCreated)
            {
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    try
                    {
                        _liveEvents.Insert(0, evt); // top me insert
                        if (_liveEvents.Count > MAXRow)   // max rows
                        {
                            _liveEvents.RemoveAt(_liveEvents.Count - 1); // last row remove
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors here are shown in a message box on the UI thread rather than
                        // logged.
                        MessageBox.Show(ex.Message);
                    }
                }));
            }
        }


        /// <summary>
        /// Plays Alert_Alarm.wav from the Sound folder under the startup path. If that file can't
        /// be loaded or played, the system beep plays instead.
        /// </summary>
        private void PlayAlertSound()
        {
            try
            {
                string soundPath = Path.Combine(Application.StartupPath, "Sound", "Alert_Alarm.wav");

                using (System.Media.SoundPlayer player = new System.Media.SoundPlayer(soundPath))
                {
                    player.Play();
                }
            }
            catch
            {
                System.Media.SystemSounds.Beep.Play(); // fallback beep
            }
        }

        /// <summary>
        /// Binds the grid to the live list, then shows only the columns named in
        /// XML_VISIBLE_DASHBOARD_ALARM_COLUMNS and hides all others.
        /// </summary>
        private void LoadAlarms()
        {
            dgvAlarms.AutoGenerateColumns = true;
            dgvAlarms.DataSource = _liveEvents;



            // Example: "4@Message" gives Index 4 and Name "Message". An entry without '@' or with
            // a non-numeric index makes the indexer or int.Parse throw. With duplicate names
            // FirstOrDefault takes the first, so the Message column gets index 4, not 5.
            var visibleColumns = XML_VISIBLE_DASHBOARD_ALARM_COLUMNS
    .Split(',')
    .Select(x => new { Index = int.Parse(x.Split('@')[0]), Name = x.Split('@')[1] })
    .ToList();

            foreach (DataGridViewColumn column in dgvAlarms.Columns)
            {
                var match = visibleColumns.FirstOrDefault(x =>
                    x.Name == column.HeaderText || x.Name == column.Name);

                if (match != null)
                {
                    column.Visible = true;
                    column.DisplayIndex = match.Index;
                    // When the match came through column.Name, this makes the header show the
                    // configured name.
                    column.HeaderText = match.Name;
                }
                else
                {
                    column.Visible = false;
                }
            }
        }
        #region Window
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Text = "DashboardForm";
            this.Icon = Theams.GetButtonIcon("MainIcon.ico");
        }
        #endregion
        #endregion
    }
}
