using Newtonsoft.Json;
using RentaZa.Comman;
using RentaZa.DataBase;
using RentaZa.ExternalRecorder;
using RentaZa.Wcf;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace RentaZa.PlayBack
{
    /// <summary>
    /// The client's main window content: the device tree, the grid of video panes, the PTZ
    /// buttons and the commands that open every screen.
    /// </summary>
    public class Ctrl_PlayBack : UserControl
    {
        /// <summary>
        /// Every device the signed-in user may see, recorders (ParentId 0) and channels, by id.
        /// </summary>
        public static ConcurrentDictionary<int, Devices> dic_CameraIds = new ConcurrentDictionary<int, Devices>();

        /// <summary>
        /// The panes that show a device, by pane name.
        /// </summary>
        public static ConcurrentDictionary<string, MPlayer> dic_MediaPlayer = new ConcurrentDictionary<string, MPlayer>();

        /// <summary>
        /// The number of panes in the grid, as saved with a layout.
        /// </summary>
        public static string PanelLayout = "4";

        /// <summary>
        /// The dashboard's page, from WebUrl.json.
        /// </summary>
        public static WebUrlJson jsonWeb;

        /// <summary>
        /// The port the panes give their players (MPlayer's ParentPort).
        /// </summary>
        internal const int PLAYER_PORT = 9988;
        private const int ALARM_PORT = 5555;

        private static readonly Dictionary<string, Enum_PTZ_Button> PtzButtons = new Dictionary<string, Enum_PTZ_Button>
        {
            { "UP", Enum_PTZ_Button.UP }, { "DOWN", Enum_PTZ_Button.DOWN },
            { "LEFT", Enum_PTZ_Button.LEFT }, { "RIGHT", Enum_PTZ_Button.RIGHT },
            { "CENTER", Enum_PTZ_Button.HOME }, { "STOP", Enum_PTZ_Button.STOP },
            { "ZoomIn", Enum_PTZ_Button.ZOOM_IN }, { "ZoomInStop", Enum_PTZ_Button.STOP },
            { "ZoomOut", Enum_PTZ_Button.ZOOM_OUT }, { "ZoomOutStop", Enum_PTZ_Button.STOP },
        };

        private readonly UserDetails m_userDetails;
        private readonly List<MPlayer> m_panes = new List<MPlayer>();
        private MPlayer m_lastDropPane;
        private TcpServerWrapper m_alarmServer;

        private ToolStrip ts_Commands;
        private ToolStripButton bt_AddRecorder;
        private ToolStripButton bt_EditRecorder;
        private ToolStripButton bt_DeleteDevice;
        private ToolStripButton bt_ModifyUser;
        private ToolStripButton bt_SaveLayout;
        private ToolStripButton bt_Events;
        private ToolStripButton bt_Dashboard;
        private SplitContainer sc_Main;
        private TreeView tv_Devices;
        private PTZControls ptz_Controls;
        private TableLayoutPanel tlp_Panes;
        private System.ComponentModel.IContainer components = null;

        public Ctrl_PlayBack(UserDetails userDetails)
        {
            InitializeComponent();
            m_userDetails = userDetails;
            ptz_Controls.OnCommand += PTZ_OnCommand;
            CreatePanes();
        }

        /// <summary>
        /// Starts the player service, the alarm listener and the event screen, and loads the
        /// devices.
        /// </summary>
        private void Ctrl_PlayBack_Load(object sender, EventArgs e)
        {
            try
            {
                string webUrl = Path.Combine(Application.StartupPath, "WebUrl.json");
                if (File.Exists(webUrl))
                    jsonWeb = JsonConvert.DeserializeObject<WebUrlJson>(File.ReadAllText(webUrl));

                // Mono's service host leaves an ambient transaction on the thread that opens it,
                // which every later database connection there would meet; it opens on its own
                // thread.
                Thread host = new Thread(() => WcfHostProvider.Instance.Start(PLAYER_PORT));
                host.Start();
                host.Join();

                // The event screen collects alarms from the start, before its window is opened.
                IntPtr eventScreen = ctrl_EventScreen.GetObject().Handle;
                m_alarmServer = new TcpServerWrapper(ALARM_PORT);
                m_alarmServer.DataReceived += AlarmServer_DataReceived;
                m_alarmServer.Start();
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
            LoadDevices();
        }

        /// <summary>
        /// Saves the settings and stops the player service and the alarm listener.
        /// </summary>
        public void StopServices()
        {
            UserConfig.Save();
            WcfHostProvider.Instance.Dispose();
            m_alarmServer?.Dispose();
        }

        #region Devices

        /// <summary>
        /// Reads the user's devices again and shows recorders with their channels under them.
        /// </summary>
        public void LoadDevices()
        {
            dic_CameraIds.Clear();
            RentaZa.DataBase.DataBase.GetDevices(m_userDetails);

            tv_Devices.BeginUpdate();
            tv_Devices.Nodes.Clear();
            Dictionary<int, TreeNode> nodes = dic_CameraIds.Values.OrderBy(d => d.ID)
                .ToDictionary(d => d.ID, d => new TreeNode(d.Name) { Tag = d });
            foreach (TreeNode node in nodes.Values)
            {
                Devices device = (Devices)node.Tag;
                if (device.ParentId > 0 && nodes.ContainsKey(device.ParentId))
                    nodes[device.ParentId].Nodes.Add(node);
                else
                    tv_Devices.Nodes.Add(node);
            }
            tv_Devices.ExpandAll();
            tv_Devices.EndUpdate();
        }

        private void tv_Devices_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // The payload is what MPlayer.viewPanel_DragDrop reads: "x,recorderId,deviceId".
            Devices device = (Devices)((TreeNode)e.Item).Tag;
            int recorderId = device.ParentId > 0 ? device.ParentId : device.ID;
            DoDragDrop("x," + recorderId + "," + device.ID, DragDropEffects.Copy);
        }

        private Nvr SelectedDevice()
        {
            return tv_Devices.SelectedNode?.Tag as Nvr;
        }

        #endregion

        #region Panes

        private void CreatePanes()
        {
            int count = Convert.ToInt32(PanelLayout);
            int columns = (int)Math.Ceiling(Math.Sqrt(count));
            int rows = (int)Math.Ceiling(count / (double)columns);
            tlp_Panes.ColumnCount = columns;
            tlp_Panes.RowCount = rows;
            for (int i = 0; i < columns; i++)
                tlp_Panes.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F / columns));
            for (int i = 0; i < rows; i++)
                tlp_Panes.RowStyles.Add(new RowStyle(SizeType.Percent, 100F / rows));

            for (int i = 0; i < count; i++)
            {
                // Pane names are numbers, as the layout mappings store them.
                MPlayer pane = new MPlayer { Name = (i + 1).ToString(), Dock = DockStyle.Fill };
                pane.viewPanel.AllowDrop = true;
                pane.viewPanel.DragEnter += (s, e) => e.Effect = e.Data.GetDataPresent(DataFormats.StringFormat) ? DragDropEffects.Copy : DragDropEffects.None;
                pane.viewPanel.DragDrop += (s, e) => Pane_DragDrop(pane, e);
                pane.dlg_OnMediaPlayerClose = Pane_Close;
                m_panes.Add(pane);
                tlp_Panes.Controls.Add(pane);
            }
        }

        private void Pane_DragDrop(MPlayer pane, DragEventArgs e)
        {
            pane.viewPanel_DragDrop(pane.viewPanel, e);
            MPlayer.AddMediaPlayerDic(pane, pane.Name);
            m_lastDropPane = pane;
        }

        /// <summary>
        /// A pane's close button stops its player and frees the pane.
        /// </summary>
        private void Pane_Close(object sender, EventArgs e)
        {
            MPlayer pane = (MPlayer)sender;
            pane.SendCommand(Enum_AppliedMenu.STOP_VIDEO);
            MPlayer.RemoveMediaPlayerDic(pane.Name);
            pane.nvrDevice = null;
        }

        /// <summary>
        /// The selected pane, or the last one a device was dropped on.
        /// </summary>
        private MPlayer SelectedPane()
        {
            return m_panes.FirstOrDefault(p => p.IsSelectedPlayer) ?? m_lastDropPane;
        }

        private void PTZ_OnCommand(string command)
        {
            MPlayer pane = SelectedPane();
            if (pane != null && PtzButtons.ContainsKey(command))
                pane.SendPTZCommand(Enum_AppliedMenu.DO_PTZ, PtzButtons[command]);
        }

        #endregion

        #region Alarms

        /// <summary>
        /// Each message is an alarm as the alarm service sends it; it becomes a row of the event
        /// screen, for the channel (or the recorder) it names.
        /// </summary>
        private void AlarmServer_DataReceived(object sender, Comman.DataReceivedEventArgs e)
        {
            try
            {
                RecorderAlarmEventArgs alarm = JsonConvert.DeserializeObject<RecorderAlarmEventArgs>(Encoding.UTF8.GetString(e.Data));
                Nvr device = alarm.ChannelNo > -1
                    ? RentaZa.DataBase.DataBase.GetChannelDetailsByNvrIdAndChannelNo(alarm.RecorderId, alarm.ChannelNo)
                    : (dic_CameraIds.TryGetValue(alarm.RecorderId, out Devices recorder) ? recorder as Nvr : null);
                if (device == null)
                    return;

                ctrl_EventScreen.GetObject().AddLiveEvent(new EventInfo()
                {
                    Device_ID = device.ID,
                    Device_Name = device.Name,
                    EventId = alarm.EventType,
                    Incident_Category = ((Enum_EventType)alarm.EventType).ToString(),
                    Message = alarm.AdditionalInfo,
                    Device_Type = device.DeviceType,
                    Time = DateTime.Now,
                    Event_Time = DateTime.Now,
                    serverid = device.ParentId,
                    OWNER = alarm.ChannelNo.ToString()
                });
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        #endregion

        #region Commands

        private void bt_AddRecorder_Click(object sender, EventArgs e)
        {
            using (FormAddDevices form = new FormAddDevices(m_userDetails))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                    LoadDevices();
            }
        }

        private void bt_EditRecorder_Click(object sender, EventArgs e)
        {
            Nvr device = SelectedDevice();
            if (device == null)
                return;
            using (Form_EditHardware form = new Form_EditHardware(device))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                    LoadDevices();
            }
        }

        private void bt_DeleteDevice_Click(object sender, EventArgs e)
        {
            Nvr device = SelectedDevice();
            if (device != null && RentaZa.DataBase.DataBase.Delete(device))
                LoadDevices();
        }

        private void bt_ModifyUser_Click(object sender, EventArgs e)
        {
            try
            {
                using (ModifyUser form = new ModifyUser(RentaZa.DataBase.DataBase.GetAllUser()))
                    form.ShowDialog(this);
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        private void bt_SaveLayout_Click(object sender, EventArgs e)
        {
            using (ScreenLayout form = new ScreenLayout(m_userDetails))
                form.ShowDialog(this);
        }

        private void bt_Events_Click(object sender, EventArgs e)
        {
            Form_EventScreen.GetObject().Show();
        }

        private void bt_Dashboard_Click(object sender, EventArgs e)
        {
            DashboardForm.GetObject().Show();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ts_Commands = new System.Windows.Forms.ToolStrip();
            this.bt_AddRecorder = new System.Windows.Forms.ToolStripButton();
            this.bt_EditRecorder = new System.Windows.Forms.ToolStripButton();
            this.bt_DeleteDevice = new System.Windows.Forms.ToolStripButton();
            this.bt_ModifyUser = new System.Windows.Forms.ToolStripButton();
            this.bt_SaveLayout = new System.Windows.Forms.ToolStripButton();
            this.bt_Events = new System.Windows.Forms.ToolStripButton();
            this.bt_Dashboard = new System.Windows.Forms.ToolStripButton();
            this.sc_Main = new System.Windows.Forms.SplitContainer();
            this.tv_Devices = new System.Windows.Forms.TreeView();
            this.ptz_Controls = new RentaZa.Comman.PTZControls();
            this.tlp_Panes = new System.Windows.Forms.TableLayoutPanel();
            this.ts_Commands.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sc_Main)).BeginInit();
            this.sc_Main.Panel1.SuspendLayout();
            this.sc_Main.Panel2.SuspendLayout();
            this.sc_Main.SuspendLayout();
            this.SuspendLayout();
            // 
            // ts_Commands
            // 
            this.ts_Commands.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bt_AddRecorder,
            this.bt_EditRecorder,
            this.bt_DeleteDevice,
            this.bt_ModifyUser,
            this.bt_SaveLayout,
            this.bt_Events,
            this.bt_Dashboard});
            this.ts_Commands.Location = new System.Drawing.Point(0, 0);
            this.ts_Commands.Name = "ts_Commands";
            this.ts_Commands.Size = new System.Drawing.Size(1200, 25);
            this.ts_Commands.TabIndex = 0;
            // 
            // bt_AddRecorder
            // 
            this.bt_AddRecorder.Name = "bt_AddRecorder";
            this.bt_AddRecorder.Text = "Add Recorder";
            this.bt_AddRecorder.Click += new System.EventHandler(this.bt_AddRecorder_Click);
            // 
            // bt_EditRecorder
            // 
            this.bt_EditRecorder.Name = "bt_EditRecorder";
            this.bt_EditRecorder.Text = "Edit Recorder";
            this.bt_EditRecorder.Click += new System.EventHandler(this.bt_EditRecorder_Click);
            // 
            // bt_DeleteDevice
            // 
            this.bt_DeleteDevice.Name = "bt_DeleteDevice";
            this.bt_DeleteDevice.Text = "Delete Device";
            this.bt_DeleteDevice.Click += new System.EventHandler(this.bt_DeleteDevice_Click);
            // 
            // bt_ModifyUser
            // 
            this.bt_ModifyUser.Name = "bt_ModifyUser";
            this.bt_ModifyUser.Text = "Modify User";
            this.bt_ModifyUser.Click += new System.EventHandler(this.bt_ModifyUser_Click);
            // 
            // bt_SaveLayout
            // 
            this.bt_SaveLayout.Name = "bt_SaveLayout";
            this.bt_SaveLayout.Text = "Save Layout";
            this.bt_SaveLayout.Click += new System.EventHandler(this.bt_SaveLayout_Click);
            // 
            // bt_Events
            // 
            this.bt_Events.Name = "bt_Events";
            this.bt_Events.Text = "Events";
            this.bt_Events.Click += new System.EventHandler(this.bt_Events_Click);
            // 
            // bt_Dashboard
            // 
            this.bt_Dashboard.Name = "bt_Dashboard";
            this.bt_Dashboard.Text = "Dashboard";
            this.bt_Dashboard.Click += new System.EventHandler(this.bt_Dashboard_Click);
            // 
            // sc_Main
            // 
            this.sc_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sc_Main.Location = new System.Drawing.Point(0, 25);
            this.sc_Main.Name = "sc_Main";
            this.sc_Main.Panel1.Controls.Add(this.tv_Devices);
            this.sc_Main.Panel1.Controls.Add(this.ptz_Controls);
            this.sc_Main.Panel2.Controls.Add(this.tlp_Panes);
            this.sc_Main.Size = new System.Drawing.Size(1200, 775);
            this.sc_Main.SplitterDistance = 220;
            this.sc_Main.TabIndex = 1;
            // 
            // tv_Devices
            // 
            this.tv_Devices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tv_Devices.HideSelection = false;
            this.tv_Devices.Location = new System.Drawing.Point(0, 0);
            this.tv_Devices.Name = "tv_Devices";
            this.tv_Devices.Size = new System.Drawing.Size(220, 555);
            this.tv_Devices.TabIndex = 0;
            this.tv_Devices.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.tv_Devices_ItemDrag);
            // 
            // ptz_Controls
            // 
            this.ptz_Controls.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ptz_Controls.Location = new System.Drawing.Point(0, 555);
            this.ptz_Controls.Name = "ptz_Controls";
            this.ptz_Controls.TabIndex = 1;
            // 
            // tlp_Panes
            // 
            this.tlp_Panes.BackColor = System.Drawing.Color.Black;
            this.tlp_Panes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlp_Panes.Location = new System.Drawing.Point(0, 0);
            this.tlp_Panes.Name = "tlp_Panes";
            this.tlp_Panes.Size = new System.Drawing.Size(976, 775);
            this.tlp_Panes.TabIndex = 0;
            // 
            // Ctrl_PlayBack
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sc_Main);
            this.Controls.Add(this.ts_Commands);
            this.Name = "Ctrl_PlayBack";
            this.Size = new System.Drawing.Size(1200, 800);
            this.Load += new System.EventHandler(this.Ctrl_PlayBack_Load);
            this.ts_Commands.ResumeLayout(false);
            this.ts_Commands.PerformLayout();
            this.sc_Main.Panel1.ResumeLayout(false);
            this.sc_Main.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sc_Main)).EndInit();
            this.sc_Main.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
