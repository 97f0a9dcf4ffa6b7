using Newtonsoft.Json;
using RentaZa.Comman;
using RentaZa.ExternalRecorder;
using RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr;
using RentaZa.PlayBack;
using RentaZa.Wcf;
using SolneVik;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace RentaZa.Tests
{
    /// <summary>
    /// The player against the pane's service, started in the test as the client starts it, and a
    /// recorder stand-in.
    /// </summary>
    public class PlayerTests : IDisposable
    {
        private readonly int port = Ui.FreePort();
        private readonly RecorderStandIn.Recorder recorder;
        private readonly Form host = new Form { Size = new Size(800, 600) };
        private readonly MPlayer pane = new MPlayer { Name = "1", Dock = DockStyle.Fill };

        public PlayerTests()
        {
            recorder = new RecorderStandIn.Recorder(port, "admin", "admin123", 4);
            recorder.Start();
            // As the client does it: the service on the port the panes give their players.
            Thread start = new Thread(() => WcfHostProvider.Instance.Start(9988));
            start.Start();
            start.Join();
            host.Controls.Add(pane);
            host.Show();
        }

        public void Dispose()
        {
            foreach (MPlayer player in MPlayer.dic_DroppedNvrChannel.Values.ToList())
            {
                try
                {
                    if (player._Process_ID != Process.GetCurrentProcess().Id)
                        Process.GetProcessById(player._Process_ID).Kill();
                }
                catch (Exception)
                {
                    // The player has gone already.
                }
                MPlayer.Remove_DictionaryChannle(player._Process_ID);
            }
            host.Close();
            WcfHostProvider.Instance.Dispose();
            recorder.Stop();
        }

        /// <summary>
        /// The player's own process starts with the driver's SDK state fresh; in this process
        /// earlier tests have used it.
        /// </summary>
        private static UserControl FreshPicture()
        {
            new CPPLUS_Indigo_NVR_v1_0_0().Cleanup();
            CPPLUS_Indigo_NVR_v1_0_0.MessageCallback = null;
            CPPLUS_Indigo_NVR_v1_0_0.ExceptionCallback = null;
            return CPPLUS_Indigo_NVR_v1_0_0.Ctrl_IndigoPlayer = new UserControl();
        }

        private Nvr Channel(string password)
        {
            return new Nvr { ID = 31, ParentId = 30, DeviceType = 2, Name = "player-ch2", IPAddress = "127.0.0.1:" + port, Username = "admin", Password = password, ChannelNo = "2" };
        }

        private bool Logged(string request)
        {
            return Ui.WaitFor(() => recorder.Requests.Any(r => r.StartsWith(request)), 20000);
        }

        [Fact]
        public void PlayerSubscribesShowsTheChannelAndObeysThePane()
        {
            // As a drop on the pane starts it: the last hour of the channel, live first.
            Ctrl_PlayBack.dic_CameraIds[31] = Channel("admin123");
            DateTime start = DateTime.Now.AddHours(-1);
            pane.viewPanel_DragDrop("x,30,31", null);
            Assert.True(Ui.WaitFor(() => WcfHost.m_clients.Values.Any(c => c.ProcessID == pane._Process_ID && c.ProcessID > 0), 20000));
            Assert.True(Logged("live 2 0"));

            pane.SwitchPlayBack(start, DateTime.Now);
            Assert.True(Logged("playback 2 "));
            var timeline = Ui.Find<TimelineUserControl>(pane, "ctrl_SimpleTimeLine1");
            Assert.True(Ui.WaitFor(() => Math.Abs((timeline.currentPlaybackTime.Value - start).TotalSeconds) < 30, 20000));

            pane.m_OsdTime = start.AddMinutes(30);
            pane.SendCommand(Enum_AppliedMenu.PlayBackTimeSeek);
            Assert.True(Ui.WaitFor(() => Math.Abs((timeline.currentPlaybackTime.Value - start.AddMinutes(30)).TotalSeconds) < 30, 20000));

            pane.SendCommand(Enum_AppliedMenu.Pause);
            Ui.WaitFor(() => false, 2500);
            DateTime paused = timeline.currentPlaybackTime.Value;
            Ui.WaitFor(() => false, 2500);
            Assert.Equal(paused, timeline.currentPlaybackTime.Value);

            pane.SendPTZCommand(Enum_AppliedMenu.DO_PTZ, Enum_PTZ_Button.LEFT);
            Assert.True(Logged("ptz 2 NETDEV_PTZ_LEFT"));

            string folder = Path.Combine(Theams.GetDllPath(), "Snapshot", "player-ch2_player-ch2", DateTime.Now.Date.ToShortDateString());
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(Ui.Find<PictureBox>(pane, "bt_Sanpshot"), new object[] { EventArgs.Empty });
            Assert.True(Ui.WaitFor(() => Directory.Exists(folder) && Directory.GetFiles(folder).Length == 1, 20000));

            Process player = Process.GetProcessById(pane._Process_ID);
            pane.SendCommand(Enum_AppliedMenu.STOP_VIDEO);
            Assert.True(player.WaitForExit(20000));
        }

        [Fact]
        public void WrongPasswordIsShownAndThePlayerStaysUp()
        {
            FreshPicture();
            StreamInfo stream = StreamInfo.GetStreamInfoAllProperty(0, "CHANNEL_CPPLUS_INDIGO_NVR_1_0_0", "127.0.0.1", port.ToString(), "admin", "wrong", "2", "1",
                PlayerLocation.GetPlayerLocationAllProperty(10, 20, 320, 240), DateTime.Now, DateTime.Now, 9988, 3);
            using (var player = new FormVideoPlayer(JsonConvert.SerializeObject(stream).Replace('"', '\'')))
            {
                player.SetBound();
                Assert.Equal(new Rectangle(10, 20, 320, 240), player.Bounds);
                player.Show();
                Label message = Ui.Find<Label>(player, "lb_Message");
                Assert.True(Ui.WaitFor(() => message.Visible && message.Text == "Login error NVR IP 127.0.0.1", 20000));
                Assert.True(player.Visible);
                Assert.Contains("login admin refused", recorder.Requests);
                player.Close();
            }
        }

        [Fact]
        public void PlayerReportsClicksAndDropsToItsPane()
        {
            int me = Process.GetCurrentProcess().Id;
            MPlayer.AddChannelInDictionary(pane, me);
            pane.nvrDevice = Channel("admin123");
            Ctrl_PlayBack.dic_CameraIds[31] = pane.nvrDevice;
            UserControl picture = FreshPicture();
            StreamInfo stream = StreamInfo.GetStreamInfoAllProperty(0, "CHANNEL_CPPLUS_INDIGO_NVR_1_0_0", "127.0.0.1", port.ToString(), "admin", "admin123", "2", "1",
                PlayerLocation.GetPlayerLocationAllProperty(0, 0, 100, 100), DateTime.Now, DateTime.Now, 9988, 3);
            using (var player = new FormVideoPlayer(JsonConvert.SerializeObject(stream).Replace('"', '\'')))
            {
                player.Show();
                Assert.True(Ui.WaitFor(() => WcfHost.m_clients.Values.Any(c => c.ProcessID == me), 20000));
                Action<string, EventArgs> raise = (handler, e) => typeof(Control).GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(picture, new object[] { e });

                raise("OnClick", EventArgs.Empty);
                Assert.True(Ui.WaitFor(() => pane.IsSelectedPlayer));

                pane.nvrDevice = null;
                raise("OnDragDrop", new DragEventArgs(new DataObject(DataFormats.StringFormat, "x,30,31"), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
                Assert.True(Ui.WaitFor(() => pane.nvrDevice != null && pane.nvrDevice.ID == 31));
                player.Close();
            }
        }
    }
}
