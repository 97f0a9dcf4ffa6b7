/*
 * A user control that shows live events in a grid, newest first and capped at 5000 rows, with a
 * second tab that hosts a history control. AddLiveEvent and ClearEvents can be called from any
 * thread: each queues its change onto the UI thread with BeginInvoke, so the bound list only
 * changes there. When the control loads, a configuration string decides which columns are visible.
 * Double-clicking a row looks up that row's device in a shared dictionary and opens a modal
 * playback popup. GetObject hands out one shared instance and creates a new one once the old one
 * has been disposed.
 */
using ADGV;
using RentaZa.Comman;
using Microsoft.Web.WebView2.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Media;
using System.Windows.Forms;
namespace RentaZa.PlayBack
{
    public class ctrl_EventScreen : UserControl
    {
        /// <summary>
        /// Backing field for GetObject.
        /// </summary>
        private static ctrl_EventScreen obj_Ctrl_EventScreen;
        /// <summary>
        /// When true, AddLiveEvent plays the alert sound for each event it adds. Its starting value
        /// is true.
        /// </summary>
        public bool SoundMute = true;

        /// <summary>
        /// The live grid binds to this list, and the newest event is at index 0. It is only changed
        /// inside BeginInvoke callbacks, so the grid always sees changes on the UI thread.
        /// </summary>
        private BindingList<EventInfo> _liveEvents = new BindingList<EventInfo>();
        /// <summary>
        /// Upper bound on rows kept in the live grid.
        /// </summary>
        private const int MAXRow = 5000;

        /// <summary>
        /// An outer container with one page. Its tab strip is sized one pixel high, and the
        /// constructor keeps only its first page.
        /// </summary>
        private TabControl tabControl1;
        private TabPage tPage_LiveEvents;
        private ContextMenu contextMenuStrip1;
        private MenuItem clearTSMenuItem;
        private MenuItem clearAllTSMenuItem;
        private MenuItem AcknowledgeTSMenuItem;
        private MenuItem acknowledgeAllToolStripMenuItem;
        private BindingSource bindingSourceIncidents;
        private BindingSource bindingSourceEvents;
        private MenuItem v_ToolStripMenuItem1;
        private MenuItem menuItem1;
        /// <summary>
        /// Holds the Events and HistoryEvent pages. GridSelectedIndex tells them apart by the
        /// caption of the selected tab.
        /// </summary>
        private VisualStudioTabControl tCtrl_Main;
        private TabPage tabPageEvent;
        private AdvancedDataGridView dgView_CurrentEvents;
        private TabPage tabPageHistory;
        private Ctrl_History ctrl_History1;
        private IContainer components = null;

        public ctrl_EventScreen(bool is_hide_history)
        {
            // InitializeComponent has to run first, because Initialize_Ctrl_Events and the binding
            // below both use the grid it creates.
            InitializeComponent();
            Initialize_Ctrl_Events();

            // Columns are generated from EventInfo's public properties once the grid has a binding
            // context, after this binding; visibility is therefore applied on Load, when they exist.
            dgView_CurrentEvents.AutoGenerateColumns = true;
            dgView_CurrentEvents.DataSource = _liveEvents;
            dgView_CurrentEvents.RowsDefaultCellStyle.ForeColor = Color.Black;

            if (this.tabControl1.TabPages.Count > 1)
                this.tabControl1.TabPages.RemoveAt(1);
        }

        /// <summary>
        /// Each comma-separated entry is read as "label@PropertyName". Only the part after the
        /// first '@' is used, matched against DataPropertyName. For example,
        /// "When@Time,Text@Message" shows only Time and Message. Entries without '@' are
        /// ignored, and any column not listed stays hidden.
        /// </summary>
        internal static void ShowColumns(DataGridView grid, string setting)
        {
            // A null setting throws here. An empty setting splits into one entry that has no '@',
            // so every column ends up hidden.
            string[] ar_cols = setting.Split(',');
            List<string> visible_cols = new List<string>();
            foreach (string ar_col in ar_cols)
            {
                // The entry is split on every '@', so for "a@b@c" only "b" is used.
                string[] cols_info = ar_col.Split('@');
                if (cols_info.Length > 1)
                    visible_cols.Add(cols_info[1].Trim());
            }

            foreach (DataGridViewColumn column in grid.Columns)
            {
                // The match is exact and case-sensitive: an entry of "x@time" would not show the
                // Time column.
                column.Visible = visible_cols.Contains(column.DataPropertyName);
            }
        }

        private void Ctrl_EventScreen_Load(object sender, EventArgs e)
        {
            // The setting is read again each time Load fires.
            ShowColumns(dgView_CurrentEvents, UserConfig.XML_VISIBLE_EVENTS_COLUMNS);
        }

        #region "live events"

        /// <summary>
        /// Attaches the double-click handler. Calling this method twice would attach it twice, and
        /// each double-click would then open one popup per attachment.
        /// </summary>
        private void Initialize_Ctrl_Events()
        {
            dgView_CurrentEvents.RowsDefaultCellStyle.ForeColor = Color.Black;

            this.dgView_CurrentEvents.CellMouseDoubleClick += new DataGridViewCellMouseEventHandler(this.DgView_CurrentEvents_CellMouseDoubleClick);
        }

        /// <summary>
        /// The lock is held for the whole handler, including the modal ShowDialog call.
        /// </summary>
        private object mLock = new object();
        private void DgView_CurrentEvents_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                lock (mLock)
                {
                    if (e.Button == MouseButtons.Left && e.RowIndex >= 0)
                    {
                        DataGridViewRow row = this.dgView_CurrentEvents.Rows[e.RowIndex];

                        int device_id = Convert.ToInt32(row.Cells["Device_ID"].Value);
                        DateTime time = Convert.ToDateTime(row.Cells["Time"].Value);

                        if (device_id > 0)
                        {
                            // Device IDs missing from Ctrl_PlayBack.dic_CameraIds, or mapped to
                            // null, open nothing.
                            if (Ctrl_PlayBack.dic_CameraIds.ContainsKey(device_id))
                            {
                                Devices camObj = Ctrl_PlayBack.dic_CameraIds[device_id];
                                if (camObj != null)
                                {
                                    // If the device is not an Nvr, the "as" cast passes null to
                                    // the popup.
                                    FormPopupVideo frmPlayBackVideo = new FormPopupVideo(camObj as Nvr);
                                    frmPlayBackVideo.TopMost = true;
                                    frmPlayBackVideo.StartPosition = FormStartPosition.CenterParent;
                                    frmPlayBackVideo.BringToFront();
                                    // Playback runs from the event's time up to the moment of the
                                    // double-click.
                                    frmPlayBackVideo.PlayVideo(time, DateTime.Now);
                                    // Modal; this handler does not return until the popup closes.
                                    frmPlayBackVideo.ShowDialog(this);
                                    // A form shown with ShowDialog is not disposed when it closes,
                                    // so it is disposed explicitly here.
                                    frmPlayBackVideo.Dispose();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, such as a cell value that Convert cannot parse, is passed to
                // ExceptionHandler rather than escaping the event handler.
                ExceptionHandler.handleException(ex);
            }
        }

        public void AddLiveEvent(EventInfo evt)
        {
            if (evt == null)
                return;

            // GỬI VÀO ĐÚNG THREAD UI
            if (this.IsHandleCreated)
            {
                // Marshals onto the UI thread, because the grid is bound to _liveEvents and the
                // list must only change there. If the handle does not exist yet, the event is
                // dropped and no sound plays.
                this.BeginInvoke((MethodInvoker)(() =>
                {
                    // This block runs on the UI thread after AddLiveEvent has already returned, so
                    // its errors cannot reach the caller and are shown in a message box instead.
                    try
                    {
                        // THÊM NGAY LẬP TỨC
                        if (SoundMute)
                            PlayAlertSound();

                        // The newest event goes to the top. The oldest row is trimmed from the
                        // bottom, so the list never holds more than MAXRow rows. For example, the
                        // 5001st insert leaves 5001 rows, and index 5000 is removed to bring it
                        // back to 5000.
                        _liveEvents.Insert(0, evt);

                        if (_liveEvents.Count > MAXRow)
                        {
                            _liveEvents.RemoveAt(_liveEvents.Count - 1);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }));
            }
        }

        private void PlayAlertSound()
        {
            try
            {
                // The file is looked up in a Sound folder under the application's startup
                // directory.
                string path = Path.Combine(Application.StartupPath, "Sound\\Alert_Alarm.wav");
                // Play returns without waiting for the sound to finish. A missing or unreadable
                // file falls back to the system beep instead of throwing.
                using (SoundPlayer playSound = new SoundPlayer(path))
                {
                    playSound.Play();
                }
            }
            catch
            {
                SystemSounds.Beep.Play();
            }
        }

        /// <summary>
        /// The clear is queued the same way as AddLiveEvent, so events already queued are added
        /// first and then removed. If the handle does not exist yet, nothing is cleared.
        /// </summary>
        public void ClearEvents()
        {
            if (this.IsHandleCreated)
            {
                this.BeginInvoke((MethodInvoker)(() =>
                {
                    _liveEvents.Clear();
                }));
            }
        }

        /// <summary>
        /// One shared instance, recreated only after the previous one has been disposed.
        /// is_hide_history only matters on the call that creates it.
        /// </summary>
        public static ctrl_EventScreen GetObject(bool is_hide_history = false)
        {
            // IsDisposed is checked as well as null, so a control that has been closed and
            // disposed is replaced rather than handed out again.
            if (obj_Ctrl_EventScreen == null || obj_Ctrl_EventScreen.IsDisposed)
            {
                obj_Ctrl_EventScreen = new ctrl_EventScreen(is_hide_history);
            }
            return obj_Ctrl_EventScreen;
        }

        public Enum_EventScreenSelectedTab GridSelectedIndex(out DataGridView dataGridView)
        {
            // The live tab is recognised by its caption, so changing the "Events" text sends every
            // caller to the history grid.
            if (tCtrl_Main.SelectedTab.Text == "Events")
            {
                dataGridView = dgView_CurrentEvents;
                return Enum_EventScreenSelectedTab.LiveEvent;
            }
            else
            {
                // Both branches set the out parameter, so callers always get a grid along with the
                // tab kind.
                dataGridView = ctrl_History1.dgView_HistoryEvents;
                return Enum_EventScreenSelectedTab.HistoryEvent;
            }
        }

        /// <summary>
        /// Public so that it can be attached as a handler from outside. A Button sender clears the
        /// grid's filter through ClearFilter(true). Any other sender copies the grid's current
        /// FilterString into bindingSourceIncidents.Filter.
        /// </summary>
        public void advancedDataGridView_main_FilterStringChanged(object sender, EventArgs e)
        {
            //Just in case the user agreed to clear a filter
            if (sender is Button)
            {
                dgView_CurrentEvents.ClearFilter(true);
            }
            else
            {
                bindingSourceIncidents.Filter = dgView_CurrentEvents.FilterString;
                HideSnoozeIncidents();
            }
        }

        private void HideSnoozeIncidents()
        {
        }
        #endregion
        private void tCtrl_Main_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tCtrl_Main.SelectedTab == this.tPage_LiveEvents)
            {
            }
        }

        /// <summary>
        /// Disposes the designer components, which include the two BindingSources, before the base
        /// class disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the outer and inner tab controls, the live grid, the history control and the
        /// context menu, then hooks up Load and SelectedIndexChanged. The "Events" caption set on
        /// tabPageEvent is the text GridSelectedIndex compares against. Layout is suspended while
        /// the controls are built and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            DataGridViewCellStyle headerCellStyle = new DataGridViewCellStyle();
            this.tabControl1 = new TabControl();
            this.tPage_LiveEvents = new TabPage();
            this.contextMenuStrip1 = new ContextMenu();
            this.clearTSMenuItem = new MenuItem();
            this.clearAllTSMenuItem = new MenuItem();
            this.AcknowledgeTSMenuItem = new MenuItem();
            this.acknowledgeAllToolStripMenuItem = new MenuItem();
            this.v_ToolStripMenuItem1 = new MenuItem();
            this.menuItem1 = new MenuItem();
            this.bindingSourceIncidents = new BindingSource(this.components);
            this.bindingSourceEvents = new BindingSource(this.components);
            this.tCtrl_Main = new VisualStudioTabControl();
            this.tabPageEvent = new TabPage();
            this.dgView_CurrentEvents = new AdvancedDataGridView();
            this.tabPageHistory = new TabPage();
            this.ctrl_History1 = new Ctrl_History();
            this.tabControl1.SuspendLayout();
            this.tPage_LiveEvents.SuspendLayout();
            ((ISupportInitialize)(this.bindingSourceIncidents)).BeginInit();
            ((ISupportInitialize)(this.bindingSourceEvents)).BeginInit();
            this.tCtrl_Main.SuspendLayout();
            this.tabPageEvent.SuspendLayout();
            ((ISupportInitialize)(this.dgView_CurrentEvents)).BeginInit();
            this.tabPageHistory.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Appearance = TabAppearance.FlatButtons;
            this.tabControl1.Controls.Add(this.tPage_LiveEvents);
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.ItemSize = new Size(0, 1);
            this.tabControl1.Location = new Point(0, 0);
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(1198, 358);
            this.tabControl1.SizeMode = TabSizeMode.Fixed;
            this.tabControl1.TabIndex = 1;
            // 
            // tPage_LiveEvents
            // 
            this.tPage_LiveEvents.Controls.Add(this.tCtrl_Main);
            this.tPage_LiveEvents.ImageIndex = 0;
            this.tPage_LiveEvents.Location = new Point(4, 5);
            this.tPage_LiveEvents.Name = "tPage_LiveEvents";
            this.tPage_LiveEvents.Size = new Size(1190, 349);
            this.tPage_LiveEvents.TabIndex = 0;
            this.tPage_LiveEvents.Text = "Live Events";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.MenuItems.AddRange(new MenuItem[] {
            this.clearTSMenuItem,
            this.clearAllTSMenuItem,
            this.AcknowledgeTSMenuItem,
            this.acknowledgeAllToolStripMenuItem,
            this.v_ToolStripMenuItem1,
            this.menuItem1});
            // 
            // clearTSMenuItem
            // 
            this.clearTSMenuItem.Index = 0;
            this.clearTSMenuItem.Text = "Clear";
            this.clearTSMenuItem.Visible = false;
            // 
            // clearAllTSMenuItem
            // 
            this.clearAllTSMenuItem.Index = 1;
            this.clearAllTSMenuItem.Text = "Clear All";
            this.clearAllTSMenuItem.Visible = false;
            // 
            // AcknowledgeTSMenuItem
            // 
            this.AcknowledgeTSMenuItem.Index = 2;
            this.AcknowledgeTSMenuItem.Text = "Acknowledge";
            // 
            // acknowledgeAllToolStripMenuItem
            // 
            this.acknowledgeAllToolStripMenuItem.Index = 3;
            this.acknowledgeAllToolStripMenuItem.Text = "Acknowledge All";
            this.acknowledgeAllToolStripMenuItem.Visible = false;
            // 
            // v_ToolStripMenuItem1
            // 
            this.v_ToolStripMenuItem1.Index = 4;
            this.v_ToolStripMenuItem1.Text = "Modify Alert Settings";
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 5;
            this.menuItem1.Text = "Snooze";
            this.menuItem1.Visible = false;
            // 
            // tCtrl_Main
            // 
            this.tCtrl_Main.ActiveColor = Color.FromArgb(1, 122, 204);
            this.tCtrl_Main.AllowDrop = true;
            this.tCtrl_Main.BackTabColor = Color.WhiteSmoke;
            this.tCtrl_Main.BorderColor = Color.FromArgb(30, 30, 30);
            this.tCtrl_Main.ClosingButtonColor = Color.WhiteSmoke;
            this.tCtrl_Main.ClosingMessage = "";
            this.tCtrl_Main.Controls.Add(this.tabPageEvent);
            this.tCtrl_Main.Controls.Add(this.tabPageHistory);
            this.tCtrl_Main.Dock = DockStyle.Fill;
            this.tCtrl_Main.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tCtrl_Main.HeaderColor = Color.FromArgb(237, 238, 242);
            this.tCtrl_Main.HorizontalLineColor = Color.FromArgb(1, 122, 204);
            this.tCtrl_Main.ItemSize = new Size(240, 16);
            this.tCtrl_Main.Location = new Point(0, 0);
            this.tCtrl_Main.Margin = new Padding(0);
            this.tCtrl_Main.Name = "tCtrl_Main";
            this.tCtrl_Main.SelectedIndex = 0;
            this.tCtrl_Main.SelectedTextColor = Color.White;
            this.tCtrl_Main.ShowClosingButton = false;
            this.tCtrl_Main.ShowClosingMessage = false;
            this.tCtrl_Main.Size = new Size(1190, 349);
            this.tCtrl_Main.TabIndex = 2;
            this.tCtrl_Main.TextColor = Color.FromArgb(1, 122, 204);
            this.tCtrl_Main.SelectedIndexChanged += new EventHandler(this.tCtrl_Main_SelectedIndexChanged);
            // 
            // tabPageEvent
            // 
            this.tabPageEvent.BackColor = Color.WhiteSmoke;
            this.tabPageEvent.Controls.Add(this.dgView_CurrentEvents);
            this.tabPageEvent.Location = new Point(4, 20);
            this.tabPageEvent.Name = "tabPageEvent";
            this.tabPageEvent.Padding = new Padding(3);
            this.tabPageEvent.Size = new Size(1182, 325);
            this.tabPageEvent.TabIndex = 1;
            this.tabPageEvent.Text = "Events";
            // 
            // dgView_CurrentEvents
            // 
            this.dgView_CurrentEvents.AllowUserToAddRows = false;
            this.dgView_CurrentEvents.AllowUserToDeleteRows = false;
            this.dgView_CurrentEvents.AllowUserToResizeRows = false;
            this.dgView_CurrentEvents.AutoGenerateContextFilters = true;
            this.dgView_CurrentEvents.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgView_CurrentEvents.BackgroundColor = Color.White;
            headerCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            headerCellStyle.BackColor = SystemColors.HotTrack;
            headerCellStyle.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            headerCellStyle.ForeColor = Color.White;
            headerCellStyle.SelectionBackColor = SystemColors.GradientInactiveCaption;
            headerCellStyle.SelectionForeColor = Color.Black;
            headerCellStyle.WrapMode = DataGridViewTriState.True;
            this.dgView_CurrentEvents.ColumnHeadersDefaultCellStyle = headerCellStyle;
            this.dgView_CurrentEvents.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgView_CurrentEvents.DateWithTime = false;
            this.dgView_CurrentEvents.Dock = DockStyle.Fill;
            this.dgView_CurrentEvents.GridColor = SystemColors.ActiveCaption;
            this.dgView_CurrentEvents.Location = new Point(3, 3);
            this.dgView_CurrentEvents.Name = "dgView_CurrentEvents";
            this.dgView_CurrentEvents.ReadOnly = true;
            this.dgView_CurrentEvents.RowHeadersVisible = false;
            this.dgView_CurrentEvents.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgView_CurrentEvents.Size = new Size(1176, 319);
            this.dgView_CurrentEvents.TabIndex = 2;
            this.dgView_CurrentEvents.TimeFilter = false;
            // 
            // tabPageHistory
            // 
            this.tabPageHistory.BackColor = Color.WhiteSmoke;
            this.tabPageHistory.Controls.Add(this.ctrl_History1);
            this.tabPageHistory.Location = new Point(4, 20);
            this.tabPageHistory.Name = "tabPageHistory";
            this.tabPageHistory.Size = new Size(1182, 325);
            this.tabPageHistory.TabIndex = 2;
            this.tabPageHistory.Text = "HistoryEvent";
            // 
            // ctrl_History1
            // 
            this.ctrl_History1.Dock = DockStyle.Fill;
            this.ctrl_History1.Location = new Point(0, 0);
            this.ctrl_History1.Margin = new Padding(4);
            this.ctrl_History1.Name = "ctrl_History1";
            this.ctrl_History1.Size = new Size(1182, 325);
            this.ctrl_History1.TabIndex = 0;
            // 
            // ctrl_EventScreen
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Name = "ctrl_EventScreen";
            this.Size = new Size(1198, 358);
            this.Load += new EventHandler(this.Ctrl_EventScreen_Load);
            this.tabControl1.ResumeLayout(false);
            this.tPage_LiveEvents.ResumeLayout(false);
            ((ISupportInitialize)(this.bindingSourceIncidents)).EndInit();
            ((ISupportInitialize)(this.bindingSourceEvents)).EndInit();
            this.tCtrl_Main.ResumeLayout(false);
            this.tabPageEvent.ResumeLayout(false);
            ((ISupportInitialize)(this.dgView_CurrentEvents)).EndInit();
            this.tabPageHistory.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// One row of the live grid. Property names double as column names and as the names matched
    /// against the visible-columns setting.
    /// </summary>
    public class EventInfo
    {
        /// <summary>
        /// ID starts at 0. The other properties keep their type defaults until they are set.
        /// </summary>
        public int ID { get; set; } = 0;
        /// <summary>
        /// The double-click handler reads Time by column name and uses it as the start of playback.
        /// </summary>
        public DateTime Time { get; set; }
        /// <summary>
        /// The double-click handler reads Device_ID by column name, so renaming this property or
        /// Time stops playback lookup from finding its column.
        /// </summary>
        public int Device_ID { get; set; }
        public int Device_Type { get; set; }
        public string Device_Name { get; set; }
        public string Message { get; set; }
        public string Incident_Category { get; set; }
        public string Incident_SubCategory { get; set; }
        public string Site { get; set; }
        public string Area { get; set; }
        public string Zone_or_Building { get; set; }
        public string Incident_State { get; set; }
        public int EventId { get; set; }
        public int Zone_ID { get; set; }
        public string OWNER { get; set; }
        public string S_Para1 { get; set; }
        public string S_Para2 { get; set; }
        public string S_Para3 { get; set; }
        public string S_Para4 { get; set; }
        public string S_Para5 { get; set; }
        public string N_Para1 { get; set; }
        public string N_Para2 { get; set; }
        public string N_Para3 { get; set; }
        public string N_Para4 { get; set; }
        public string N_Para5 { get; set; }
        public string T_Para1 { get; set; }
        public string T_Para2 { get; set; }
        public string T_Para3 { get; set; }
        public string Alerts_Sent { get; set; }
        public int Recording_IDs { get; set; }
        public int Rec_No { get; set; }
        public int serverid { get; set; }
        public string alarm_Status { get; set; }
        public string Action_Result_Message { get; set; }
        /// <summary>
        /// Event_Time is a separate value from Time. Only Time is read when playback is opened.
        /// </summary>
        public DateTime Event_Time { get; set; }
    }
}
