using Newtonsoft.Json;
using RentaZa;
using RentaZa.Comman;
using RentaZa.ExternalRecorder;
using RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr;
using RentaZa.ExternalRecorder.Dahua.Model.DahuaNvr;
using RentaZa.Interface;
using RentaZa.Wcf;
using System;
using System.Diagnostics;
using System.Drawing;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SolneVik
{
    /// <summary>
    /// The player window: shows one recorder channel, live or in playback, and carries out the
    /// commands of the pane that started it, which it reaches over WCF.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class FormVideoPlayer : Form, IWCFClientCallBack
    {
        private readonly StreamInfo m_streamInfo;
        private readonly ILiveViewer m_viewer;
        private readonly int m_processId = Process.GetCurrentProcess().Id;
        private DuplexChannelFactory<IWCFServer> m_factory;
        private IWCFServer m_server;
        private System.Threading.Timer m_aliveTimer;

        private Panel pl_Video;
        private Label lb_Message;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// arg is the StreamInfo JSON as the pane writes it, with single quotes.
        /// </summary>
        public FormVideoPlayer(string arg)
        {
            InitializeComponent();
            m_streamInfo = JsonConvert.DeserializeObject<StreamInfo>(arg);

            // A pane plays a channel, and a channel is shown through its recorder's driver.
            FormAddDevices.DeviceType deviceType;
            if (Enum.TryParse((m_streamInfo.nvtNVRType ?? "").Replace("CHANNEL_", "RECORDER_"), out deviceType))
                m_viewer = Factory_Devices.Get_IRecorderAlarmHandler_Object((int)deviceType) as ILiveViewer;

            // Each driver draws into its own shared picture control and reports through its own
            // static delegates.
            Control picture = null;
            if (m_viewer is CPPLUS_Indigo_NVR_v1_0_0)
            {
                picture = CPPLUS_Indigo_NVR_v1_0_0.Ctrl_IndigoPlayer;
                CPPLUS_Indigo_NVR_v1_0_0.DlgPlayerTimeChanged = OnPlayerTimeChanged;
                CPPLUS_Indigo_NVR_v1_0_0.Dlg_NvrConnectionFails = OnNvrConnection;
            }
            else if (m_viewer is Dahua_NVR_v1_0_0)
            {
                picture = Dahua_NVR_v1_0_0.Ctrl_DahuaPlayer;
                Dahua_NVR_v1_0_0.DlgPlayerTimeChanged = OnPlayerTimeChanged;
                Dahua_NVR_v1_0_0.Dlg_NvrConnectionFails = OnNvrConnection;
            }
            else
            {
                ShowMessage("No video player for " + m_streamInfo.nvtNVRType);
                return;
            }

            picture.Dock = DockStyle.Fill;
            picture.AllowDrop = true;
            picture.Click += (s, e) => Report((server, data) => server.OnSelectedPanel(data));
            picture.DoubleClick += (s, e) => Report((server, data) => server.OnDoubleClickPanel(data));
            picture.MouseEnter += (s, e) => Report((server, data) => server.OnMouseHover(data));
            picture.MouseLeave += (s, e) => Report((server, data) => server.OnMouseLeave(data));
            picture.DragEnter += (s, e) => e.Effect = e.Data.GetDataPresent(DataFormats.StringFormat) ? DragDropEffects.Copy : DragDropEffects.None;
            picture.DragDrop += (s, e) => Report((server, data) => server.OnPlayerDragDrop(data), (string)e.Data.GetData(DataFormats.StringFormat));
            this.pl_Video.Controls.Add(picture);
        }

        /// <summary>
        /// Places and sizes the window as the stream's playerLocation says.
        /// </summary>
        public void SetBound()
        {
            PlayerLocation location = m_streamInfo.playerLocation;
            if (location != null)
                SetBounds(location.X, location.Y, location.B, location.H);
        }

        private void FormVideoPlayer_Shown(object sender, EventArgs e)
        {
            ConnectToPane();
            if (m_viewer != null)
                Task.Run(() => m_viewer.blnShowStream(m_streamInfo));
        }

        /// <summary>
        /// Subscribes to the pane's service with this process's id and keeps the session alive.
        /// </summary>
        private void ConnectToPane()
        {
            try
            {
                m_factory = new DuplexChannelFactory<IWCFServer>(new InstanceContext(this), new NetTcpBinding(),
                    new EndpointAddress(string.Format("net.tcp://localhost:{0}/IMediaPlayer", m_streamInfo.ParentPort)));
                m_server = m_factory.CreateChannel();
                ThirdPartyDataTransfer me = new ThirdPartyDataTransfer { processID = m_processId };
                m_server.Subscribe(me);
                m_server.OnConnection(me);
                m_aliveTimer = new System.Threading.Timer(_ => KeepAlive(), null, 1000, 5000);
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        private void KeepAlive()
        {
            try
            {
                ThirdPartyDataTransfer geometry = m_server.AliveMessage(new ThirdPartyDataTransfer { processID = m_processId });
                if (geometry != null && geometry.ContentType == enumContentType.RegularData)
                    ApplyGeometry(geometry.Data);
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        /// <summary>
        /// data is the pane's video panel as "X Y W H"; the window takes its size.
        /// </summary>
        private void ApplyGeometry(string data)
        {
            string[] parts = data.Split(' ');
            Size size = new Size(Convert.ToInt32(parts[2]), Convert.ToInt32(parts[3]));
            BeginInvoke((MethodInvoker)(() => this.Size = size));
        }

        public void VideoPanelCallBack(ThirdPartyDataTransfer dataTransfer)
        {
            // The drivers wait for this window's UI thread, so commands run on the thread pool.
            Task.Run(() => RunCommand(dataTransfer));
        }

        private void RunCommand(ThirdPartyDataTransfer dataTransfer)
        {
            try
            {
                switch (dataTransfer.ContentType)
                {
                    case enumContentType.RegularData:
                        ApplyGeometry(dataTransfer.Data);
                        break;
                    case enumContentType.TimeLineCallBack:
                        m_viewer.VideoSeek(dataTransfer.PlayBackTime);
                        break;
                    case enumContentType.SwitchToPlayBack:
                        m_viewer.VideoSwitchToPlayBack(dataTransfer.PlayBackTime);
                        break;
                    case enumContentType.SwitchToLive:
                        m_viewer.VideoSwitchToLive();
                        break;
                    case enumContentType.Pause:
                        m_viewer.PlaybackShuttleCommand(EShuttleAction.Pause);
                        break;
                    case enumContentType.Resume:
                        m_viewer.PlaybackShuttleCommand(EShuttleAction.Resume);
                        break;
                    case enumContentType.Slow:
                        m_viewer.PlaybackShuttleCommand(EShuttleAction.SpeedDown);
                        break;
                    case enumContentType.Fast:
                        m_viewer.PlaybackShuttleCommand(EShuttleAction.SpeedUp);
                        break;
                    case enumContentType.Snapshot:
                        m_viewer.GetSnapshot(dataTransfer.Data);
                        break;
                    case enumContentType.DO_PTZ:
                        m_viewer.Do_PTZ((Enum_PTZ_Button)Enum.Parse(typeof(Enum_PTZ_Button), dataTransfer.Data), m_streamInfo.ChannelNO);
                        break;
                    case enumContentType.Stop:
                        m_viewer?.blnCloseStream();
                        m_viewer?.Logout();
                        BeginInvoke((MethodInvoker)Close);
                        break;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        private void OnPlayerTimeChanged(DateTime time)
        {
            Report((server, data) => server.OnPlayBackTimeLine(data), null, time);
        }

        private void OnNvrConnection(bool isConnected, string message)
        {
            if (!isConnected)
                ShowMessage(message);
        }

        private void ShowMessage(string message)
        {
            this.InvokeIfRequired(() =>
            {
                lb_Message.Text = message;
                lb_Message.Visible = true;
            });
        }

        /// <summary>
        /// Sends one report to the pane off the calling thread; this process's id goes with it.
        /// </summary>
        private void Report(Action<IWCFServer, ThirdPartyDataTransfer> call, string data = null, DateTime time = default(DateTime))
        {
            IWCFServer server = m_server;
            if (server == null)
                return;
            ThirdPartyDataTransfer dataTransfer = new ThirdPartyDataTransfer { processID = m_processId, Data = data, PlayBackTime = time };
            Task.Run(() =>
            {
                try
                {
                    call(server, dataTransfer);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.handleException(ex);
                }
            });
        }

        private void FormVideoPlayer_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_aliveTimer?.Dispose();
            try
            {
                m_server?.Unsubscribe();
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
            // A duplex channel's Close waits for ever on Mono, so the channel is aborted.
            ((ICommunicationObject)m_server)?.Abort();
            m_factory?.Abort();
        }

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
            this.pl_Video = new System.Windows.Forms.Panel();
            this.lb_Message = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pl_Video
            // 
            this.pl_Video.BackColor = System.Drawing.Color.Black;
            this.pl_Video.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pl_Video.Location = new System.Drawing.Point(0, 0);
            this.pl_Video.Name = "pl_Video";
            this.pl_Video.Size = new System.Drawing.Size(640, 480);
            this.pl_Video.TabIndex = 0;
            // 
            // lb_Message
            // 
            this.lb_Message.BackColor = System.Drawing.Color.Black;
            this.lb_Message.Dock = System.Windows.Forms.DockStyle.Top;
            this.lb_Message.ForeColor = System.Drawing.Color.OrangeRed;
            this.lb_Message.Location = new System.Drawing.Point(0, 0);
            this.lb_Message.Name = "lb_Message";
            this.lb_Message.Size = new System.Drawing.Size(640, 24);
            this.lb_Message.TabIndex = 1;
            this.lb_Message.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb_Message.Visible = false;
            // 
            // FormVideoPlayer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.Controls.Add(this.pl_Video);
            this.Controls.Add(this.lb_Message);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormVideoPlayer";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "SolneVik";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormVideoPlayer_FormClosing);
            this.Shown += new System.EventHandler(this.FormVideoPlayer_Shown);
            this.ResumeLayout(false);

        }
    }
}
