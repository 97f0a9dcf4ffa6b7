/*
 * Drives the client's forms end to end against the test database that TestDatabase.Ensure
 * prepares. Each test saves its own recorders, channels and users under names of its own and opens
 * a MainWindow. It queues steps for the next dialog of a form type with MainWindow.OnDialog, then
 * runs the command that shows that dialog. It checks the message-box texts gathered by
 * MessageBoxes and the rows the DataBase calls read back. The playback tests also start a
 * RecorderStandIn.Recorder on a free port and wait, through Ui.WaitFor, for the requests it logs;
 * alarms reach the client as JSON over TCP port 5555.
 */
using RentaZa.Comman;
using RentaZa.PlayBack;
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Db = RentaZa.DataBase.DataBase;

namespace RentaZa.Tests
{
    /// <summary>
    /// The client's screens from behind the licence gate, driven as a user drives them.
    /// </summary>
    public class ClientTests
    {
        /// <summary>
        /// xUnit makes a new instance of the class for every test, so this runs before each one.
        /// </summary>
        public ClientTests()
        {
            TestDatabase.Ensure();
        }

        /// <summary>
        /// Saves a recorder (DeviceType 1) and then one DeviceType 2 row per channel, with ParentId
        /// set to the recorder's id and a name built from the recorder's. AddRecorder("tree-nvr",
        /// 2) adds tree-nvr-ch1 and tree-nvr-ch2 with ChannelNo "1" and "2". With channels 0 no
        /// channel rows are added.
        /// </summary>
        private static int AddRecorder(string name, int channels = 0)
        {
            int id = Db.InsertUpdateNVR(new Nvr { DeviceType = 1, Name = name, IPAddress = "127.0.0.1:1", Username = "admin", Password = "admin", UserId = 1 });
            for (int channel = 1; channel <= channels; channel++)
                Db.InsertUpdateNVR(new Nvr { DeviceType = 2, Name = name + "-ch" + channel, IPAddress = "127.0.0.1:1", Username = "admin", Password = "admin", ParentId = id, ChannelNo = channel.ToString(), UserId = 1 });
            return id;
        }

        [Fact]
        public void SignInAcceptsTheAdminAndRefusesAWrongPassword()
        {
            // The asserts below read boxes.Texts as the message-box texts shown while boxes is
            // alive, in the order they appeared.
            using (var boxes = new MessageBoxes())
            using (var login = new Form_Login())
            {
                login.Show();
                Ui.Find<TextBox>(login, "tb_UserName").Text = "admin";
                Ui.Find<TextBox>(login, "tb_Password").Text = "wrong";
                // A wrong password must show the error and leave the login form open.
                Ui.Find<Button>(login, "bt_Ok").PerformClick();
                Assert.Contains("Wrong user name or password.", boxes.Texts);
                Assert.True(login.Visible);

                // The same form is reused with the right password, which must end it with
                // DialogResult.OK and the admin's user id 1.
                Ui.Find<TextBox>(login, "tb_Password").Text = TestDatabase.AdminPassword;
                Ui.Find<Button>(login, "bt_Ok").PerformClick();
                Assert.Equal(DialogResult.OK, login.DialogResult);
                Assert.Equal(1, login.UserDetails.UserId);
            }
        }

        [Fact]
        public void TreeShowsRecordersWithTheirChannels()
        {
            AddRecorder("tree-nvr", 2);
            using (var client = new MainWindow())
            {
                // The recorder must be a root node, and its children must be the channels' names
                // in the order they were added.
                TreeNode recorder = client.Node("tree-nvr");
                Assert.Null(recorder.Parent);
                Assert.Equal(new[] { "tree-nvr-ch1", "tree-nvr-ch2" }, recorder.Nodes.Cast<TreeNode>().Select(n => n.Text));
            }
        }

        [Fact]
        public void AddRecorderRefusesBadInputAndShowsTheSavedRecorder()
        {
            AddRecorder("add-existing");
            using (var boxes = new MessageBoxes())
            using (var client = new MainWindow())
            {
                // Queued before the command that opens FormAddDevices. Each of the four saves
                // carries one fault in turn: an empty name, an address with no port, the name
                // AddRecorder saved above, and finally none. One message is expected per save.
                MainWindow.OnDialog<FormAddDevices>(form =>
                {
                    Action<string, string> save = (name, address) =>
                    {
                        Ui.Find<TextBox>(form, "tb_DeviceName").Text = name;
                        Ui.Find<TextBox>(form, "tb_IpAddress").Text = address;
                        Ui.Find<TextBox>(form, "tb_UserName").Text = "admin";
                        Ui.Find<TextBox>(form, "tb_Password").Text = "admin";
                        Ui.Find<Button>(form, "bt_SaveNvrs").PerformClick();
                    };
                    save("", "127.0.0.1:37777");
                    save("add-new", "127.0.0.1");
                    save("add-existing", "127.0.0.1:37777");
                    save("add-new", "127.0.0.1:37777");
                });
                client.Command("bt_AddRecorder");

                Assert.Equal(new[] { "Please fill in all required fields.", "IP Address must be in format IP:Port (e.g., 192.168.1.10:554)", "Device already exists.", "Device saved successfully." }, boxes.Texts);
                Assert.NotNull(client.Node("add-new"));
                // Read back from the database, so the assert shows the address was saved as typed,
                // port included.
                Assert.Equal("127.0.0.1:37777", ((Nvr)Db.GetDeviceByName("add-new")).IPAddress);
            }
        }

        [Fact]
        public void EditRecorderSavesTheChangesAndRenamesTheNode()
        {
            AddRecorder("edit-nvr");
            using (var boxes = new MessageBoxes())
            using (var client = new MainWindow())
            {
                // Selected before the command, so the edit dialog works on edit-nvr.
                client.Tree.SelectedNode = client.Node("edit-nvr");
                MainWindow.OnDialog<Form_EditHardware>(form =>
                {
                    Ui.Find<TextBox>(form, "tb_DeviceName").Text = "edit-renamed";
                    Ui.Find<TextBox>(form, "tb_IpAddress").Text = "127.0.0.1:8000";
                    Ui.Find<Button>(form, "bt_UpdateNvrs").PerformClick();
                });
                client.Command("bt_EditRecorder");

                Assert.NotNull(client.Node("edit-renamed"));
                Assert.Null(client.Node("edit-nvr"));
                Assert.Equal("127.0.0.1:8000", ((Nvr)Db.GetDeviceByName("edit-renamed")).IPAddress);
            }
        }

        [Fact]
        public void DeleteDeviceRemovesItAndItsUserMappings()
        {
            int id = AddRecorder("delete-nvr");
            // Maps the device to user 1 beforehand, so the test can show the delete drops that
            // mapping too.
            Db.SaveDeviceMapping(1, new System.Collections.Generic.HashSet<int> { id });
            using (var client = new MainWindow())
            {
                client.Tree.SelectedNode = client.Node("delete-nvr");
                client.Command("bt_DeleteDevice");

                Assert.Null(client.Node("delete-nvr"));
                Assert.Null(Db.GetDeviceByName("delete-nvr"));
                Assert.DoesNotContain(id, Db.GetIdsUserMapping(1));
            }
        }

        [Fact]
        public void ModifyUserSavesTypeRightsPasswordAndDevices()
        {
            int recorder = AddRecorder("user-nvr", 1);
            // Starts as Admin, with a password the dialog must replace.
            UserDetails user = Db.InsertUpdateUserDetails(new UserDetails { userType = UserType.Admin, username = "user-modify", password = "Old@12345" });
            bool cancelled = false;
            using (var boxes = new MessageBoxes())
            using (var client = new MainWindow())
            {
                MainWindow.OnDialog<ModifyUser>(form =>
                {
                    // The dialog's steps: pick the user, set the type to index 1, tick Live and
                    // PTZ, type a new password, tick the recorder's one channel and press Modify.
                    // Then type another password and press Cancel, which must close the form
                    // without saving that password.
                    ComboBox users = Ui.Find<ComboBox>(form, "cbUsername");
                    users.SelectedItem = users.Items.Cast<UserDetails>().Single(u => u.username == "user-modify");
                    Ui.Find<ComboBox>(form, "cmbUserType").SelectedIndex = 1;
                    Ui.Find<CheckBox>(form, "chkLive").Checked = true;
                    Ui.Find<CheckBox>(form, "chkPTZ").Checked = true;
                    Ui.Find<TextBox>(form, "tB_ChangePassword").Text = "New@12345";
                    TreeView devices = Ui.Find<TreeView>(form, "treeView1");
                    // Nodes[0] is the tree's root. The recorder sits under it by name, and its
                    // first child is the channel AddRecorder made.
                    devices.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "user-nvr").Nodes[0].Checked = true;
                    Ui.Find<Button>(form, "btnModify").PerformClick();
                    Ui.Find<TextBox>(form, "tB_ChangePassword").Text = "Not@12345";
                    bool closing = false;
                    // The handler is attached just before Cancel, so closing records only a close
                    // that Cancel causes.
                    form.FormClosing += (s, e) => closing = true;
                    Ui.Find<Button>(form, "bt_Cancel").PerformClick();
                    cancelled = closing;
                    // If Cancel did not close the form it is closed here, so the dialog still ends
                    // and the failure shows in the assert on cancelled.
                    if (!closing)
                        form.Close();
                });
                client.Command("bt_ModifyUser");

                Assert.True(cancelled);

                Assert.Contains("User Updated Successfully ✅", boxes.Texts);
                UserDetails saved = Db.GetAllUser().Single(u => u.username == "user-modify");
                // Type index 1 reads back as Operator. The password is the one saved by Modify,
                // not the later Not@12345. Live and PTZ read 1 and Playback reads 0.
                Assert.Equal("Operator New@12345 1 1 0", string.Join(" ", saved.userType, saved.password, saved.Live, saved.PTZ, saved.Playback));
                int channel = Db.GetChannelDetailsByNvrId(recorder).Single().ID;
                // Only the channel was ticked, yet both the channel and its recorder must be
                // mapped. The ids are sorted so the order of the mapping rows does not matter.
                Assert.Equal(new[] { recorder, channel }, Db.GetIdsUserMapping(user.UserId).OrderBy(i => i));
            }
        }

        [Fact]
        public void SaveLayoutNeedsANameAndAFilledPaneThenMapsThePanes()
        {
            int recorder = AddRecorder("layout-nvr", 1);
            int channel = Db.GetChannelDetailsByNvrId(recorder).Single().ID;
            using (var boxes = new MessageBoxes())
            using (var client = new MainWindow())
            {
                // save only queues the dialog steps, and each call is followed by the command that
                // opens ScreenLayout. A form still open after Save is closed, so the next round
                // starts afresh.
                Action<string> save = name => MainWindow.OnDialog<ScreenLayout>(form =>
                {
                    Ui.Find<CheckBox>(form, "cB_DefaultLayout").Checked = true;
                    Ui.Find<TextBox>(form, "tb_LayoutName").Text = name;
                    Ui.Find<TextBox>(form, "tb_layoutDescription").Text = "front door";
                    Ui.Find<Button>(form, "bt_SaveLayout").PerformClick();
                    if (form.Visible)
                        form.Close();
                });
                // There are three rounds, each expected to give one of the messages below in
                // order: first no pane filled, then a channel dropped into pane 1 with an empty
                // name, then the same with a name.
                save("layout-one");
                client.Command("bt_SaveLayout");
                client.Drop("1", recorder, channel);
                save("");
                client.Command("bt_SaveLayout");
                save("layout-one");
                client.Command("bt_SaveLayout");

                Assert.Equal(new[] { "Befor Save Layout Drop Device in Panels", "Please Enter Layout Details", "Layout Save Successfull !" }, boxes.Texts);
                ScreenLayoutDetails layout = Db.GetLayouts(1).Single(l => l.ScreenName == "layout-one");
                // DefaultLayout reads 1 because cB_DefaultLayout was ticked; the panel layout is
                // expected as 4.
                Assert.Equal("4 1", layout.PanelLayout + " " + layout.DefaultLayout);
                DeviceLayoutMappingModel mapping = Db.GetDeviceMappings(layout.LayoutId).Single();
                // The one mapping ties pane 1, where the channel was dropped, to the channel's id.
                Assert.Equal("1 " + channel, mapping.PanelId + " " + mapping.DeviceId);
            }
        }

        [Fact]
        public void AlarmsOnTheEventPortFillTheEventGridWhoseColumnsCanBeChosen()
        {
            int recorder = AddRecorder("event-nvr", 1);
            // A fresh install's settings, and an event screen that the start builds anew.
            typeof(UserConfig).TypeInitializer.Invoke(null, null);
            ctrl_EventScreen.GetObject().Dispose();
            // Lists the DataPropertyName of each visible column in the grid's column order, so a
            // renamed header does not change what it returns.
            Func<DataGridView, string[]> visible = grid => grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.DataPropertyName).ToArray();
            using (var boxes = new MessageBoxes())
            using (var client = new MainWindow())
            {
                // The alarm is sent as a JSON RecorderAlarmEventArgs. The count passed to Write is
                // alarm.Length, which equals the UTF-8 byte count because this JSON holds only
                // ASCII characters.
                string alarm = Newtonsoft.Json.JsonConvert.SerializeObject(new RentaZa.ExternalRecorder.RecorderAlarmEventArgs { RecorderId = recorder, ChannelNo = 1, EventType = (int)Enum_EventType.Connected, AdditionalInfo = "link up" });
                using (var sender = new System.Net.Sockets.TcpClient("127.0.0.1", 5555))
                    sender.GetStream().Write(System.Text.Encoding.UTF8.GetBytes(alarm), 0, alarm.Length);

                client.Command("bt_Events");
                Form_EventScreen screen = Form_EventScreen.GetObject();
                DataGridView grid;
                // The live-event tab must be the one selected, and its grid comes back through the
                // out parameter.
                Assert.Equal(Enum_EventScreenSelectedTab.LiveEvent, screen.ctrl_EventScreen1.GridSelectedIndex(out grid));
                // The alarm carried the recorder's id and channel 1, and the row must show that
                // channel's name, event-nvr-ch1.
                Assert.True(Ui.WaitFor(() => grid.Rows.Cast<DataGridViewRow>().Any(r => (string)r.Cells["Device_Name"].Value == "event-nvr-ch1")));
                EventInfo row = (EventInfo)grid.Rows[0].DataBoundItem;
                // Incident_Category must be the event type's name and Message the AdditionalInfo
                // text, while OWNER is expected as 1.
                Assert.Equal("Connected link up 1", row.Incident_Category + " " + row.Message + " " + row.OWNER);
                Assert.Equal(new[] { "Time", "Device_Name", "Message" }, visible(grid));

                MainWindow.OnDialog<Form_GridProperties>(form =>
                {
                    // In the column dialog, cell 0 is the visible tick, cell 1 the column's
                    // property name and cell 2 its header text. Only Time and Device_Name stay
                    // ticked, and Device_Name is retitled Camera.
                    foreach (DataGridViewRow column in Ui.Find<DataGridView>(form, "dgv_Columns").Rows)
                    {
                        column.Cells[0].Value = (string)column.Cells[1].Value == "Time" || (string)column.Cells[1].Value == "Device_Name";
                        if ((string)column.Cells[1].Value == "Device_Name")
                            column.Cells[2].Value = "Camera";
                    }
                    Ui.Find<Button>(form, "bt_Ok").PerformClick();
                });
                Ui.Find<Button>(screen, "btnShowHideColumns").PerformClick();

                Assert.Equal(new[] { "Time", "Camera" }, grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.HeaderText));
                screen.Close();
            }
            // The next start loads the saved choice and builds the event screen anew.
            UserConfig.Load();
            using (var client = new MainWindow())
            {
                client.Command("bt_Events");
                DataGridView grid;
                Form_EventScreen.GetObject().ctrl_EventScreen1.GridSelectedIndex(out grid);
                // Compared by property name, so Device_Name stands for the column titled Camera.
                // Only the choice of visible columns has to survive the reload.
                Assert.Equal(new[] { "Time", "Device_Name" }, visible(grid));
                Form_EventScreen.GetObject().Close();
            }
        }

        [Fact]
        public void DroppedChannelPlaysAndThePaneCommandsReachTheRecorder()
        {
            int port = Ui.FreePort();
            // Quotes of both kinds in the password reach the player as they are.
            const string password = "it's\"123";
            // Serves on the chosen port and records each request it gets in Requests, which the
            // waits below search.
            var recorder = new RecorderStandIn.Recorder(port, "admin", password, 4);
            recorder.Start();
            int id = Db.InsertUpdateNVR(new Nvr { DeviceType = 1, Name = "play-nvr", IPAddress = "127.0.0.1:" + port, Username = "admin", Password = password, UserId = 1 });
            int channel = Db.InsertUpdateNVR(new Nvr { DeviceType = 2, Name = "play-ch1", IPAddress = "127.0.0.1:" + port, Username = "admin", Password = password, ParentId = id, ChannelNo = "1", UserId = 1 });
            // Waits up to 20000 ms for a logged request that starts with the given prefix.
            Func<string, bool> logged = request => Ui.WaitFor(() => recorder.Requests.Any(r => r.StartsWith(request)), 20000);
            try
            {
                using (var client = new MainWindow())
                {
                    // Dropping channel 1 into pane 2 must make the client ask the recorder for
                    // live video of that channel.
                    MPlayer pane = client.Drop("2", id, channel);
                    Assert.True(logged("live 1 0"));
                    // The pane's player process must register with the WCF host; it is found among
                    // m_clients by its process id.
                    Assert.True(Ui.WaitFor(() => RentaZa.Wcf.WcfHost.m_clients.Values.Any(c => c.ProcessID == pane._Process_ID), 20000));

                    // Ui.Mouse raises the named protected handler. Pressing UP sends the up
                    // command. Pressing and then releasing the first button of the PTZ control
                    // sends zoom-in and then the stop command.
                    PTZButton up = Ui.Find<PTZControls>(client.Form, "ptz_Controls").Controls[0].Controls.OfType<PTZButton>().Single(b => b.Command == "UP");
                    Ui.Mouse(up, "OnMouseDown");
                    Assert.True(logged("ptz 1 NETDEV_PTZ_UP"));
                    Button zoomIn = Ui.Find<PTZControls>(client.Form, "ptz_Controls").Controls.OfType<Button>().First();
                    Ui.Mouse(zoomIn, "OnMouseDown");
                    Ui.Mouse(zoomIn, "OnMouseUp");
                    Assert.True(logged("ptz 1 NETDEV_PTZ_ZOOM_IN"));
                    Assert.True(logged("ptz 1 NETDEV_PTZ_MOVE_STOP"));

                    // Switching the pane to playback must send a playback request for channel 1,
                    // and the timeline's time must then start to move.
                    Ui.Mouse(Ui.Find<PictureBox>(pane, "bt_SwitchVideo"), "OnClick");
                    Assert.True(logged("playback 1 "));
                    var timeline = Ui.Find<TimelineUserControl>(pane, "timelineUserControl1");
                    DateTime? first = timeline.currentPlaybackTime;
                    Assert.True(Ui.WaitFor(() => timeline.currentPlaybackTime != first, 20000));
                    // A drag on the timeline ends with the capture: the player seeks to its time.
                    DateTime target = timeline.currentPlaybackTime.Value.AddMinutes(-20);
                    timeline.currentPlaybackTime = target;
                    // OnMouseCaptureChanged is protected, so it is called through reflection. The
                    // target is 20 minutes back. The wait passes once playback reports a time
                    // within 30 seconds of the target that differs from the value set by hand,
                    // which shows the player moved there.
                    typeof(Control).GetMethod("OnMouseCaptureChanged", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(timeline, new object[] { EventArgs.Empty });
                    Assert.True(Ui.WaitFor(() => timeline.currentPlaybackTime != target && Math.Abs((timeline.currentPlaybackTime.Value - target).TotalSeconds) < 30, 20000));

                    // Taken before closing, because Process.GetProcessById throws once the process
                    // has exited.
                    System.Diagnostics.Process player = System.Diagnostics.Process.GetProcessById(pane._Process_ID);
                    Ui.Mouse(Ui.Find<PictureBox>(pane, "bt_Close"), "OnClick");
                    Assert.True(player.WaitForExit(20000));
                    Assert.False(Ctrl_PlayBack.dic_MediaPlayer.ContainsKey("2"));
                }
            }
            finally
            {
                recorder.Stop();
            }
        }

        [Fact]
        public void DoubleClickedEventPlaysItsChannelFromTheEventTime()
        {
            int port = Ui.FreePort();
            var recorder = new RecorderStandIn.Recorder(port, "admin", "admin123", 4);
            recorder.Start();
            int id = Db.InsertUpdateNVR(new Nvr { DeviceType = 1, Name = "popup-nvr", IPAddress = "127.0.0.1:" + port, Username = "admin", Password = "admin123", UserId = 1 });
            Db.InsertUpdateNVR(new Nvr { DeviceType = 2, Name = "popup-ch1", IPAddress = "127.0.0.1:" + port, Username = "admin", Password = "admin123", ParentId = id, ChannelNo = "1", UserId = 1 });
            try
            {
                using (var client = new MainWindow())
                {
                    string alarm = Newtonsoft.Json.JsonConvert.SerializeObject(new RentaZa.ExternalRecorder.RecorderAlarmEventArgs { RecorderId = id, ChannelNo = 1, EventType = (int)Enum_EventType.Motion_Detected });
                    using (var sender = new System.Net.Sockets.TcpClient("127.0.0.1", 5555))
                        sender.GetStream().Write(System.Text.Encoding.UTF8.GetBytes(alarm), 0, alarm.Length);
                    DataGridView grid;
                    ctrl_EventScreen.GetObject().GridSelectedIndex(out grid);
                    DataGridViewRow row = null;
                    // row is set inside the wait, so once the wait passes it holds the popup-ch1
                    // row.
                    Assert.True(Ui.WaitFor(() => (row = grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => (string)r.Cells["Device_Name"].Value == "popup-ch1")) != null));
                    DateTime eventTime = (DateTime)row.Cells["Time"].Value;

                    string playback = null;
                    DateTime picked = DateTime.Now.AddMinutes(-10);
                    // Each step that behaves adds its label, and one Equal at the end compares the
                    // whole list, so the first missing label names the step that failed.
                    var done = new System.Collections.Generic.List<string>();
                    MainWindow.OnDialog<FormPopupVideo>(popup =>
                    {
                        Func<string, bool> logged = request => Ui.WaitFor(() => recorder.Requests.Any(r => r.StartsWith(request)), 20000);
                        Func<MPlayer> pane = () => Ui.Find<Panel>(popup, "panel1").Controls.OfType<MPlayer>().Single();
                        Func<DateTime?> time = () => Ui.Find<TimelineUserControl>(pane(), "timelineUserControl1").currentPlaybackTime;
                        Action<string> press = button => Ui.Find<Button>(popup, button).PerformClick();
                        // The popup must start playback of channel 1. Its request is kept so its
                        // time can be compared with the event's.
                        if (logged("playback 1 "))
                            playback = recorder.Requests.First(r => r.StartsWith("playback 1 "));
                        Ui.WaitFor(() => RentaZa.Wcf.WcfHost.m_clients.Values.Any(c => c.ProcessID == pane()._Process_ID), 20000);
                        // The first player and pane are kept to show that a new search replaces
                        // both.
                        var first = System.Diagnostics.Process.GetProcessById(pane()._Process_ID);
                        MPlayer firstPane = pane();

                        Ui.Find<DateTimePicker>(popup, "dateTimePicker1").Value = picked;
                        press("bt_SearchPlayBack");
                        // Searching from picked must end the first player and ask for playback at
                        // picked in the yyyy-MM-ddTHH:mm:ss form. It must also dispose the first
                        // pane.
                        if (Ui.WaitFor(() => first.HasExited, 20000) && logged("playback 1 " + picked.ToString("yyyy-MM-ddTHH:mm:ss")) && firstPane.IsDisposed)
                            done.Add("picked");
                        DateTime? start = time();
                        Ui.WaitFor(() => time() != start, 20000);

                        // A wait whose condition never holds just runs out its 2000 ms. Playback
                        // counts as paused if the time sampled after one such wait is unchanged
                        // after another.
                        press("bt_PlayPause");
                        Ui.WaitFor(() => false, 2000);
                        DateTime? paused = time();
                        Ui.WaitFor(() => false, 2000);
                        if (time() == paused)
                            done.Add("paused");
                        press("bt_PlayPause");
                        if (Ui.WaitFor(() => time() > paused))
                            done.Add("resumed");
                        press("bt_backward");
                        // The time is sampled right after the press, and the wait passes once it
                        // moves the way the button should move it.
                        DateTime? before = time();
                        if (Ui.WaitFor(() => time() < before))
                            done.Add("backward");
                        press("bt_forward");
                        before = time();
                        if (Ui.WaitFor(() => time() > before))
                            done.Add("forward");
                        // Fetched before Stop for the same reason as in the pane test:
                        // GetProcessById needs the process still running.
                        var player = System.Diagnostics.Process.GetProcessById(pane()._Process_ID);
                        press("bt_Stop");
                        if (Ui.WaitFor(() => player.HasExited, 20000))
                            done.Add("stopped");
                        popup.Close();
                    });
                    // OnCellMouseDoubleClick is protected, so a left double-click on the event's
                    // row is raised through reflection; the popup steps queued above run on the
                    // dialog it opens.
                    typeof(DataGridView).GetMethod("OnCellMouseDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(grid, new object[] { new DataGridViewCellMouseEventArgs(0, row.Index, 1, 1, new MouseEventArgs(MouseButtons.Left, 2, 1, 1, 0)) });

                    Assert.NotNull(playback);
                    // The request reads "playback 1 <time>", so the third space-separated part is
                    // the start time. It must lie within 60 seconds of the event's time.
                    Assert.True(Math.Abs((DateTime.Parse(playback.Split(' ')[2]) - eventTime).TotalSeconds) < 60);
                    Assert.Equal(new[] { "picked", "paused", "resumed", "backward", "forward", "stopped" }, done);
                }
            }
            finally
            {
                recorder.Stop();
            }
        }

        [Fact]
        public void DashboardShowsTheConfiguredPage()
        {
            using (var client = new MainWindow())
            {
                client.Command("bt_Dashboard");
                var web = Application.OpenForms.OfType<DashboardForm>().Single().Controls.OfType<Microsoft.Web.WebView2.WinForms.WebView2>().Single();
                // Source is null until the control has been given its page, so the test waits
                // before comparing it with the configured address.
                Assert.True(Ui.WaitFor(() => web.Source != null));
                Assert.Equal(new Uri("http://localhost/dashboard"), web.Source);
                web.FindForm().Close();
            }
        }
    }
}
