/*
 * Runs an external player process and embeds its window in this control's video panel, in live or
 * playback mode. A dropped device string or a call to PlayStream leads to PlayNvrChannel, which
 * sets the row layout, builds a StreamInfo and turns it into a single-quoted JSON argument for
 * StartProcess. StartProcess stops any earlier process, starts the new one and registers this
 * control under its process id in a static dictionary. SetPlayerLocation then waits on a worker
 * thread for the process's main window, reparents it into viewPanel and records the playback
 * window times. Snapshot, seek, stop, PTZ and mode-switch commands never reach the process
 * directly: they go through the shared static Dlg_change_Archivepanel_size delegate, with this
 * control as sender so the handler can read its fields.
 */
using RentaZa.Comman;
using RentaZa.ExternalRecorder;
using RentaZa.Wcf;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace RentaZa.PlayBack
{
    public partial class MPlayer : UserControl
    {
        /// <summary>
        /// Maps each running player's process id to the control hosting it, and is shared by every
        /// instance. The add, remove and lookup helpers take lockObject, but IsSelected walks the
        /// values without it.
        /// </summary>
        public static Dictionary<int, MPlayer> dic_DroppedNvrChannel = new Dictionary<int, MPlayer>();
        private int id;
        private static int uniqueId = 0;
        /// <summary>
        /// A single static lock shared by all instances; it guards this dictionary and also
        /// Ctrl_PlayBack.dic_MediaPlayer in the helpers below.
        /// </summary>
        private static object lockObject = new object();
        private string camera_name;

        private int serverId = -1;
        private int cameraId = -1;

        /// <summary>
        /// Holds -1 when no process is hosted. StartProcess treats any value above zero as a
        /// running process that must be stopped and killed first, and the seek handler does nothing
        /// unless it is above zero.
        /// </summary>
        public int _Process_ID = -1;

        public System.Timers.Timer m_Timer = new System.Timers.Timer();
        public const double OSD_TIMER_INTERVAL = 100;
        /// <summary>
        /// The delegate handler can read this from the sender after a start or seek.
        /// SetPlayerLocation and SwitchPlayBack set it to the window start, and the seek handler
        /// sets it to the timeline time cut to whole seconds.
        /// </summary>
        public DateTime m_OsdTime = DateTime.Now;
        /// <summary>
        /// The playback window. SetPlayerLocation sets it once the process window exists, and
        /// SwitchPlayBack sets it too; Seekbar_Callback adds its millisecond offsets to
        /// m_StartTime.
        /// </summary>
        private DateTime m_StartTime;
        private DateTime m_EndTime;
        public double m_TBarInterval = 1;
        ArchivePlayerState playerState = ArchivePlayerState.Default;
        public Dlg_OnSelectArchivePlayer dlg_OnSelectArchivePlayer;
        public Dlg_OnMediaPlayerClose dlg_OnMediaPlayerClose;
        /// <summary>
        /// Static, so one handler serves every player; the sender argument tells it which player a
        /// command is for.
        /// </summary>
        private static Dlg_Change__ArchivePanel_Size dlg_change__Archivepanel_size;
        private Dlg_CurrentPosition dlg_CurrentPosition;
        private DateTime searchDate;

        private DateTime startingPeriod;
        private DateTime endingPeriod;
        private int playlistPageSize;

        public string m_snapshotPath = string.Empty;

        public Nvr nvrDevice;
        public Channel channelDevice;

        #region ----------- Properties && Methods -----------
        public Dlg_OnMediaPlayerClose dlg_OnMediaPlayerClosed
        {
            get { return dlg_OnMediaPlayerClose; }
            set { dlg_OnMediaPlayerClose = value; }
        }

        /// <summary>
        /// Setting this replaces the command handler for all MPlayer instances at once.
        /// </summary>
        public static Dlg_Change__ArchivePanel_Size Dlg_change_Archivepanel_size
        {
            get { return dlg_change__Archivepanel_size; }
            set { dlg_change__Archivepanel_size = value; }
        }

        /// <summary>
        /// SendPTZCommand stores the button here before raising the delegate, so the handler can
        /// read it from the sender.
        /// </summary>
        public RentaZa.ExternalRecorder.Enum_PTZ_Button enum_PTZ_Button { get; set; }

        /// <summary>
        /// SetPlayerLocation uses MoveWindow together with SetParent to size the embedded player
        /// window to viewPanel.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);
        [DllImport("user32.dll")]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        public bool IsSelectedPlayer { get; set; }

        /// <summary>
        /// True while the third row shows the timeline. PlayNvrChannel, SwitchPlayBack and
        /// bt_SwitchVideo_Click change it, always together with the row styles.
        /// </summary>
        public bool IsPlayBack = false;
        public bool IsPlayPause = false;



        /// <summary>
        /// True while the mouse button is held on the timeline, so that Seekbar_Callback does not
        /// move the timeline under the user's drag.
        /// </summary>
        private bool IsVideoSeek = false;
        /// <summary>
        /// Seekbar_Callback ignores every position update while this is zero or less.
        /// </summary>
        private long mediaDuration = 0;
        # endregion

        public MPlayer()
        {
            InitializeComponent();
            // The timeline's mouse events are wired here, after InitializeComponent has created
            // the control; the designer wires only the button clicks and Load.
            timelineUserControl1.MouseDown += new MouseEventHandler(TBar_Seek_MouseDown);
            timelineUserControl1.MouseUp += new MouseEventHandler(TBar_Seek_MouseUp);
            timelineUserControl1.MouseCaptureChanged += new EventHandler(tBar_Seek_MouseCaptureChanged);
        }

        private void MPlayer_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Get player by process id from dictionary
        /// </summary>
        public static MPlayer GetPlayerbyProcessId(int processid)
        {
            // Uses the same lock as the writers and returns null for an unknown id, so callers
            // must check the result.
            lock (lockObject)
            {
                if (dic_DroppedNvrChannel.ContainsKey(processid))
                    return dic_DroppedNvrChannel[processid];
                return null;
            }
        }

        #region ----------------------- Play Back Window Its Own Event ---------------
        /// <summary>
        /// Set Time in Timeline
        /// </summary>
        /// <param name="dateTime">date and time</param>
        public void SetNVRTimeLine(DateTime dateTime)
        {
            try
            {
                // Invoke runs the update on the UI thread and blocks the calling thread until it
                // is done. If the handle does not exist yet, Invoke throws, and the catch below
                // only logs it.
                this.Invoke((MethodInvoker)(() =>
                {
                    timelineUserControl1.UpdateTimelineCenter(dateTime);
                }));
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        /// <summary>
        /// Gives this control the selection and clears it on every other registered player: the
        /// header turns red here and goes back to the designer color elsewhere. Only players
        /// present in dic_DroppedNvrChannel, meaning those with a started process, are repainted.
        /// </summary>
        private void IsSelected()
        {
            foreach (MPlayer chnl in dic_DroppedNvrChannel.Values)
            {
                if (chnl == null) { continue; }
                if (this == chnl)
                {
                    chnl.IsSelectedPlayer = true;
                    chnl.panel2.BackColor = Color.Red;
                }
                else
                {
                    chnl.IsSelectedPlayer = false;
                    chnl.panel2.BackColor = Color.FromArgb(55, 71, 59); // Default Bacor Color Not Selected
                }
            }
        }

        /// <summary>
        /// Draws a 2-pixel border, red when selected and black otherwise. The width and height are
        /// reduced by one so that the right and bottom edges fall inside the client area; for
        /// example, 1453x892 gives a 1452x891 rectangle.
        /// </summary>
        private void TableLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {
            if (this.IsSelectedPlayer == true)
            {
                using (Pen highlightPen = new Pen(Color.Red, 2)) // Red border
                {
                    Rectangle rect = this.tableLayoutPanel1.ClientRectangle;
                    rect.Width -= 1;
                    rect.Height -= 1;
                    e.Graphics.DrawRectangle(highlightPen, rect);
                }
            }
            else
            {
                using (Pen highlightPen = new Pen(Color.Black, 2)) // Black border
                {
                    Rectangle rect = this.tableLayoutPanel1.ClientRectangle;
                    rect.Width -= 1;
                    rect.Height -= 1;
                    e.Graphics.DrawRectangle(highlightPen, rect);
                }
            }
        }

        public void Select_Player_Panel(bool isCtrlKeyPressed)
        {
            // The highlight is always exclusive; the flag does not change what IsSelected does.
            IsSelected();
        }

        /// <summary>
        /// The drop data is a comma-separated string whose second and third fields are parsed as
        /// integers. For example, "x,5,12" gives nvrId 5 and camId 12, and only camId is used. When
        /// e is null, sender's ToString supplies the string, so code can call this directly.
        /// </summary>
        public void viewPanel_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                searchDate = DateTime.MinValue;
                string dragged_data = string.Empty;
                if (e == null)
                    dragged_data = sender.ToString();
                else
                    dragged_data = (string)e.Data.GetData(DataFormats.StringFormat);
                string[] ids = dragged_data.Split(',');
                if (ids.Length > 0)
                {
                    int nvrId = Convert.ToInt32(ids[1]);
                    int camId = Convert.ToInt32(ids[2]);

                    // Play runs on a pool thread; PlayStream later returns to the UI thread
                    // through BeginInvoke.
                    Task.Run(() => { Play(camId); });
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        public void FullScreen()
        {
            try
            {
                this.InvokeIfRequired(() => new Form_FullScreen(this).Show());
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        /// <summary>
        /// Returns early when the id matches the device already shown, so dropping the same device
        /// again does not restart it. Otherwise it looks the id up in Ctrl_PlayBack.dic_CameraIds,
        /// where an unknown id makes the indexer throw.
        /// </summary>
        private void Play(int chId)
        {
            if (this.nvrDevice != null && chId == this.nvrDevice.ID)
            {
                return;
            }
            Devices nvrChannel = Ctrl_PlayBack.dic_CameraIds[chId];
            if (nvrChannel != null)
            {
                PlayStream(nvrChannel as Nvr);
            }
        }

        internal void PlayStream(Nvr nvr, bool IsPlayBack = false)
        {
            // BeginInvoke queues the work on the UI thread and returns at once, so this can be
            // called from the worker task. The Channel copy carries the device's ID, ParentId and
            // Name for the snapshot path. The window is the last hour: a call at 14:30 plays 13:30
            // to 14:30.
            this.BeginInvoke((MethodInvoker)(() =>
            {
                nvrDevice = nvr;
                channelDevice = new Channel { ID = nvr.ID, ParentId = nvr.ParentId, Name = nvr.Name };
                this.lb_CamName.Text = nvr.Name;
                PlayNvrChannel(nvr, DateTime.Now.AddHours(-1), DateTime.Now, IsPlayBack);
            }));
        }


        /// <summary>
        /// Starts live or play back video of the recorder channel
        /// </summary>
        public void PlayNvrChannel(Nvr objRecorder, DateTime startTime, DateTime endTime, bool IsPlayBack = false)
        {
            this.startingPeriod = startTime;
            this.endingPeriod = endTime;
            this.cameraId = objRecorder.ID;
            // The flag is 1 when IsPlayBack is true and 0 otherwise, and it goes first to
            // GetStreamInfoAllProperty.
            int isLive = 0;
            if (IsPlayBack)
            {
                isLive = 1;
                this.IsPlayBack = true;


                // Playback layout: a 25 px header, video filling the rest, and a 45 px timeline
                // row.
                this.tableLayoutPanel1.RowCount = 3;
                this.tableLayoutPanel1.RowStyles.Clear();
                this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
                this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
                this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 45F));
            }
            else
            {
                isLive = 0;
                this.IsPlayBack = false;



                // Live layout: the last row is given 0 percent, so the timeline collapses and the
                // video takes the remaining height.
                this.tableLayoutPanel1.RowCount = 3;
                this.tableLayoutPanel1.RowStyles.Clear();
                this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
                this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
                this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 0F));
            }


            // IPAddress must be in the form "host:port"; an address without a colon makes index 1
            // throw to the caller. The player area is placed at 0,0 with viewPanel's current size.
            StreamInfo streamInfo = RentaZa.ExternalRecorder.StreamInfo.GetStreamInfoAllProperty(isLive,
                ((FormAddDevices.DeviceType)objRecorder.DeviceType).ToString(),
                 objRecorder.IPAddress.Split(':')[0],
                 objRecorder.IPAddress.Split(':')[1],
                 objRecorder.Username,
                 objRecorder.Password,
                 objRecorder.ChannelNo.ToString(),
                "1",
                PlayerLocation.GetPlayerLocationAllProperty(0, 0, this.viewPanel.Width, this.viewPanel.Height),
                 startTime,
                 endTime,
                 Ctrl_PlayBack.PLAYER_PORT,
                 3
                 );
            streamInfo.nvtNVRType = ((FormAddDevices.DeviceType)objRecorder.DeviceType).ToString();
            var args_serialize = JsonConvert.SerializeObject(streamInfo);
            StreamInfo loadStreamInfo = JsonConvert.DeserializeObject<StreamInfo>(args_serialize);

            // Double quotes become single quotes so the JSON survives as one command-line
            // argument. Json.NET still reads single-quoted strings, which the deserialize below
            // relies on. A quote of either kind inside a value (a name or password) is first
            // written as its JSON escape \u0027 or \u0022, so it neither ends the string nor
            // turns into the other quote.
            string args = args_serialize.Replace("'", "\\u0027").Replace("\\\"", "\\u0022").Replace('"', '\'');
            loadStreamInfo = JsonConvert.DeserializeObject<StreamInfo>(args);


            // StartProcess is async void, so it returns at its first await, after the process has
            // started and been registered. The window embedding and the m_StartTime assignment
            // happen later, so playerState is set before the video is visible.
            StartProcess(args, "SolneVik", startTime, endTime);
            playerState = ArchivePlayerState.Playing;
            if (IsPlayBack)
            {
                // In playback, the whole window is painted green on the timeline and the position
                // callback is created and kept in dlg_CurrentPosition.
                SetEventFillForTimeline(startTime, endTime);
                this.dlg_CurrentPosition = new Dlg_CurrentPosition(Seekbar_Callback);
            }
        }




        private void TBar_Seek_MouseUp(object sender, MouseEventArgs e)
        {
            // MouseDown and MouseUp bracket a drag; while IsVideoSeek is set, Seekbar_Callback
            // leaves the timeline alone.
            this.IsVideoSeek = false;
        }

        private void TBar_Seek_MouseDown(object sender, MouseEventArgs e)
        {
            this.IsVideoSeek = true;
        }
        private void tBar_Seek_MouseCaptureChanged(object sender, EventArgs e)
        {
            // Capture changes when the timeline lets go of the mouse, that is, at the end of a
            // click or drag. The position is cut to whole seconds (10:15:42.730 becomes 10:15:42)
            // and sent as PlayBackTimeSeek. IsVideoSeek stays true only for the length of the
            // delegate call.
            DateTime seekTime = GetCurrentTime();
            ExceptionHandler.handleException("Seek video time " + seekTime.ToString());
            if (_Process_ID > 0)
            {
                this.IsVideoSeek = true;
                this.m_OsdTime = new DateTime(seekTime.Year, seekTime.Month, seekTime.Day, seekTime.Hour, seekTime.Minute, seekTime.Second);

                if (dlg_change__Archivepanel_size != null)
                    dlg_change__Archivepanel_size(this, Enum_AppliedMenu.PlayBackTimeSeek);

                this.IsVideoSeek = false;
            }
        }
        /// <summary>
        /// Get current time from timeline
        /// </summary>
        private DateTime GetCurrentTime()
        {
            // currentPlaybackTime is nullable, and .Value throws while it is unset. ToLocalTime
            // converts a Utc or Unspecified value and returns a Local one unchanged.
            return timelineUserControl1.currentPlaybackTime.Value.ToLocalTime();
        }
        /// <summary>
        /// currentTime is a millisecond offset from m_StartTime. For example, a start of 10:00:00
        /// and 90000 gives 10:01:30.
        /// </summary>
        private void Seekbar_Callback(long currentTime, long timeDifference)
        {
            try
            {
                // Invoke blocks the caller until the timeline has moved. The inner catch handles
                // errors in the update; the outer one handles Invoke failing, for example on a
                // disposed control.
                this.Invoke((MethodInvoker)delegate
                {
                    try
                    {
                        if (this.IsVideoSeek) return;
                        if (mediaDuration <= 0) return;

                        DateTime newtime = m_StartTime.AddMilliseconds(currentTime);
                        timelineUserControl1.currentPlaybackTime = newtime.ToLocalTime();

                    }
                    catch (Exception ex1)
                    {
                        ExceptionHandler.handleException(ex1);
                    }
                });
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }
        private void SetEventFillForTimeline(DateTime startTime, DateTime endTime)
        {
            // Paints one green segment from start to end. Invoke lets this be called from threads
            // other than the UI thread.
            this.Invoke((MethodInvoker)(() =>
            {
                this.timelineUserControl1.SetSegment(new TimelineSegment() { Start = startTime, End = endTime, Color = TimelineColor.Green });
            }));
        }

        /// <summary>
        /// Starts the external video player process
        /// </summary>
        public async void StartProcess(string args, string exeName, DateTime StartTime, DateTime EndTime)
        {
            int processId = -1;
            Process p = null;
            try
            {
                // Stopping an earlier process: send STOP_VIDEO to the handler, wait 300 ms, then
                // kill it. Errors from the kill, such as the process having already exited, are
                // swallowed. The old id is then removed from the dictionary and reset.
                if (_Process_ID > 0)
                {
                    if (dlg_change__Archivepanel_size != null)
                        dlg_change__Archivepanel_size(this, Enum_AppliedMenu.STOP_VIDEO);
                    Thread.Sleep(300);
                    try
                    {
                        ExceptionHandler.handleException("Process Already Started in With this Process id  : " + _Process_ID);
                        using (Process process = Process.GetProcessById(_Process_ID))
                            process.Kill();
                    }
                    catch { }

                    Remove_DictionaryChannel(_Process_ID);
                    _Process_ID = -1;
                }
                ProcessStartInfo processInfo = new ProcessStartInfo();
                if (Environment.OSVersion.Version.Major >= 6) processInfo.Verb = "runas";//to open process as administrator
                string PluginPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                // The executable is looked for in the folder of the executing assembly, not the
                // current directory.
                processInfo.FileName = Path.Combine(PluginPath, exeName + ".exe");
                // The whole JSON is wrapped in double quotes so it arrives as one argument; this
                // is why its own double quotes were turned into single quotes.
                processInfo.Arguments = "\"" + args + "\"";
                processInfo.UseShellExecute = false;

                processInfo.WindowStyle = ProcessWindowStyle.Hidden;

                try
                {
                    ExceptionHandler.handleException("Process  Start in With this Process id  : " + Application.StartupPath + "\\" + exeName + ".exe");
                    p = Process.Start(processInfo);


                    processId = p.Id;
                    ExceptionHandler.handleException("Process  Started in With this Process id : " + processId);
                    // The id is registered before the window is embedded, so GetPlayerbyProcessId
                    // can find this player while its window is still appearing.
                    _Process_ID = processId;
                    AddChannelInDictionary(this, _Process_ID);
                    // SetPlayerLocation polls with Thread.Sleep, so it runs on a pool thread to
                    // keep the UI responsive.
                    await Task.Run(async () =>
                    {
                        SetPlayerLocation(p, StartTime, EndTime);
                    });
                }
                catch (Win32Exception ex)
                {
                    ExceptionHandler.handleException(ex);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        /// <summary>
        /// Adds the process id of player and the player in a dictionary
        /// </summary>
        /// <param name="obj_archive_player">player</param>
        /// <param name="id">process id</param>
        public static void AddChannelInDictionary(MPlayer obj_archive_player, int id)
        {
            lock (lockObject)
            {
                // A duplicate id is ignored, and the player registered first keeps the entry.
                if (!dic_DroppedNvrChannel.ContainsKey(id))
                    dic_DroppedNvrChannel.Add(id, obj_archive_player);
            }
        }

        /// <summary>
        /// Removes the process id and player from dictionary
        /// </summary>
        /// <param name="Id">process id</param>
        public static void Remove_DictionaryChannel(int Id)
        {
            lock (lockObject)
            {
                // An unknown id does nothing.
                if (dic_DroppedNvrChannel.ContainsKey(Id))
                    dic_DroppedNvrChannel.Remove(Id);
            }
        }

        public static void AddMediaPlayerDic(MPlayer obj_archive_player, string id)
        {
            lock (lockObject)
            {
                // The check and the add happen under lockObject, so two players cannot race on the
                // same key through these helpers.
                if (!Ctrl_PlayBack.dic_MediaPlayer.ContainsKey(id))
                    Ctrl_PlayBack.dic_MediaPlayer.TryAdd(id, obj_archive_player);
            }
        }


        public static void RemoveMediaPlayerDic(string Id)
        {
            lock (lockObject)
            {
                if (Ctrl_PlayBack.dic_MediaPlayer.ContainsKey(Id))
                {
                    Ctrl_PlayBack.dic_MediaPlayer.TryRemove(Id, out _);
                }
            }
        }

        public void SetPlayerLocation(Process p, DateTime StartTime, DateTime EndTime)
        {
            try
            {
                // Polls every 100 ms until the process has a main window; only then can it be
                // reparented.
                while (true)
                {
                    if (p.MainWindowHandle != IntPtr.Zero)
                    {
                        break;
                    }
                    Thread.Sleep(100);
                }
                // Reparents and sizes the window on the UI thread, then sends PANEL_RESIZE and
                // makes this the selected player. If that fails, it calls itself again, which
                // waits for the window once more and posts a new attempt.
                this.BeginInvoke((MethodInvoker)(() =>
                {
                    try
                    {

                        SetParent(p.MainWindowHandle, this.viewPanel.Handle);
                        MoveWindow(p.MainWindowHandle, 0, 0, viewPanel.Width, viewPanel.Height, true);

                        if (dlg_change__Archivepanel_size != null)
                            dlg_change__Archivepanel_size(this, Enum_AppliedMenu.PANEL_RESIZE);
                        this.Select_Player_Panel(false);
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.handleException("SetPlayerLocation   " + ex.Message);
                        SetPlayerLocation(p, StartTime, EndTime);
                    }
                }));

                // These run right after the post, so they may be set before the queued embedding
                // has run.
                this.m_StartTime = StartTime;
                this.m_EndTime = EndTime;
                this.m_OsdTime = StartTime;
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }


        private void bt_Close_Click(object sender, EventArgs e)
        {
            try
            {
                // Closing is left to the owner through dlg_OnMediaPlayerClose, with this as sender
                // and null args; this control does not kill its own process here.
                if (dlg_OnMediaPlayerClose != null)
                    dlg_OnMediaPlayerClose(this, null);
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }




        /// <summary>
        /// Switch Player to Play Back
        /// </summary>
        public void SwitchPlayBack(DateTime startTime, DateTime endTime)
        {
            try
            {
                // Does nothing if no command handler is set. From live, it shows the timeline,
                // stores the new window, sends SwitchToPlayBack and paints the window. Already in
                // playback, it only seeks to startTime, and endTime is not used.
                if (dlg_change__Archivepanel_size != null)
                {
                    if (!this.IsPlayBack)
                    {
                        this.tableLayoutPanel1.RowCount = 3;
                        this.tableLayoutPanel1.RowStyles.Clear();
                        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
                        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
                        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 45F));

                        m_StartTime = startTime;
                        m_EndTime = endTime;
                        this.m_OsdTime = startTime;
                        dlg_change__Archivepanel_size(this, Enum_AppliedMenu.SwitchToPlayBack);
                        SetEventFillForTimeline(this.m_StartTime, this.m_EndTime);
                        this.IsPlayBack = true;
                    }
                    else
                    {
                        this.m_OsdTime = startTime;
                        dlg_change__Archivepanel_size(this, Enum_AppliedMenu.PlayBackTimeSeek);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        /// <summary>
        /// Switch Player between Live and Play Back
        /// </summary>
        private void bt_SwitchVideo_Click(object sender, EventArgs e)
        {
            try
            {
                // Toggles between the two layouts and sends the matching command. Switching to
                // playback reuses the stored m_StartTime and m_EndTime rather than new values.
                if (dlg_change__Archivepanel_size != null)
                {
                    if (this.IsPlayBack)
                    {

                        this.tableLayoutPanel1.RowCount = 3;
                        this.tableLayoutPanel1.RowStyles.Clear();
                        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
                        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
                        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 0F));

                        dlg_change__Archivepanel_size(this, Enum_AppliedMenu.SwitchToLive);
                        this.IsPlayBack = false;
                    }
                    else
                    {
                        this.tableLayoutPanel1.RowCount = 3;
                        this.tableLayoutPanel1.RowStyles.Clear();
                        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
                        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
                        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 45F));
                        dlg_change__Archivepanel_size(this, Enum_AppliedMenu.SwitchToPlayBack);
                        SetEventFillForTimeline(this.m_StartTime, this.m_EndTime);
                        this.IsPlayBack = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }
        /// <summary>
        /// Capture Snapshot
        /// </summary>
        private void bt_Snapshot_Click(object sender, EventArgs e)
        {
            try
            {
                // Builds the folder <theme dll path>\Snapshot\<device name>_<channel name>\<date>.
                // After PlayStream both names are the device name, so "Gate" gives "Gate_Gate".
                // Before any device has been played, nvrDevice is null and the build throws, which
                // is only logged.
                var theamPath = Theams.GetDllPath();
                if (string.IsNullOrEmpty(theamPath))
                {
                    return;
                }
                string snapshotPath = Path.Combine(theamPath, "Snapshot");
                snapshotPath = Path.Combine(snapshotPath, nvrDevice.Name + "_" + channelDevice.Name);
                snapshotPath = Path.Combine(snapshotPath, DateTime.Now.Date.ToShortDateString());
                if (!Directory.Exists(snapshotPath))
                {
                    Directory.CreateDirectory(snapshotPath);
                }
                // The folder is created and stored before SNAPSHOT is sent, so the handler can
                // read m_snapshotPath from the sender and write into it.
                this.m_snapshotPath = snapshotPath;
                if (dlg_change__Archivepanel_size != null)
                    dlg_change__Archivepanel_size(this, Enum_AppliedMenu.SNAPSHOT);
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        public void SendCommand(Enum_AppliedMenu enum_AppliedMenu)
        {
            try
            {
                // Forwards any command to the shared handler with this player as sender; nothing
                // happens if no handler is set.
                if (dlg_change__Archivepanel_size != null)
                    dlg_change__Archivepanel_size(this, enum_AppliedMenu);
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        public void SendPTZCommand(Enum_AppliedMenu enum_AppliedMenu, RentaZa.ExternalRecorder.Enum_PTZ_Button cmdPTZType)
        {
            // The button must be stored before the delegate call, because the handler reads it
            // from the sender. There is no catch here, so handler exceptions reach the caller.
            this.enum_PTZ_Button = cmdPTZType;
            if (dlg_change__Archivepanel_size != null)
                dlg_change__Archivepanel_size(this, enum_AppliedMenu);
        }

        #region Mouse hover
        internal void OnMouseHover()
        {
            try
            {
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        internal void OnMouseLeave()
        {
            try
            {
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }
        #endregion

        private void bt_ExportVideo_Click(object sender, EventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }
        #endregion
    }
}
