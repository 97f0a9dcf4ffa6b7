/*
 * Runs the video player window in this process against the test recorder on a free port, and once
 * as a separate process. The constructor starts the recorder with four channels and the admin
 * account, and Dispose stops it. Argument builds the text the player is started with: a StreamInfo
 * serialized to JSON with its double quotes turned into single ones. The last test links a
 * MainWindow pane to the in-process player by process id. It raises click and drop on the player's
 * picture and waits for the pane to react through the WCF host. The dropped channel then starts
 * its own player, which takes the snapshot.
 */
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
using System.Windows.Forms;
using Xunit;
using Db = RentaZa.DataBase.DataBase;

namespace RentaZa.Tests
{
    /// <summary>
    /// What the player does that no client test reaches: a login failure in its window, its
    /// reports to its pane and snapshots, with a recorder stand-in.
    /// </summary>
    public class PlayerTests : IDisposable
    {
        private readonly int port = Ui.FreePort();
        private readonly RecorderStandIn.Recorder recorder;

        public PlayerTests()
        {
            TestDatabase.Ensure();
            recorder = new RecorderStandIn.Recorder(port, "admin", "admin123", 4);
            recorder.Start();
        }

        public void Dispose()
        {
            recorder.Stop();
        }

        /// <summary>
        /// The player's own process starts with the driver's SDK state fresh; in this process
        /// earlier tests have used it.
        /// </summary>
        private static UserControl FreshPicture()
        {
            // Cleanup and nulling the static callbacks reset the driver's state. The static
            // Ctrl_IndigoPlayer is replaced by a new control, which is returned so the caller can
            // raise events on it.
            new CPPLUS_Indigo_NVR_v1_0_0().Cleanup();
            CPPLUS_Indigo_NVR_v1_0_0.MessageCallback = null;
            CPPLUS_Indigo_NVR_v1_0_0.ExceptionCallback = null;
            return CPPLUS_Indigo_NVR_v1_0_0.Ctrl_IndigoPlayer = new UserControl();
        }

        private string Argument(string password, PlayerLocation location)
        {
            StreamInfo stream = StreamInfo.GetStreamInfoAllProperty(0, "CHANNEL_CPPLUS_INDIGO_NVR_1_0_0", "127.0.0.1", port.ToString(), "admin", password, "2", "1",
                location, DateTime.Now, DateTime.Now, 9988, 3);
            // Replacing the double quotes leaves the JSON argument with none of its own.
            return JsonConvert.SerializeObject(stream).Replace('"', '\'');
        }

        [Fact]
        public void WrongPasswordIsShownAndThePlayerStaysUp()
        {
            FreshPicture();
            using (var player = new FormVideoPlayer(Argument("wrong", PlayerLocation.GetPlayerLocationAllProperty(10, 20, 320, 240))))
            {
                // SetBound applies the location carried in the argument to the form's bounds.
                player.SetBound();
                Assert.Equal(new Rectangle(10, 20, 320, 240), player.Bounds);
                player.Show();
                Label message = Ui.Find<Label>(player, "lb_Message");
                // The test allows up to 20 seconds for the login error to show. The recorder also
                // logs the refused login.
                Assert.True(Ui.WaitFor(() => message.Visible && message.Text == "Login error NVR IP 127.0.0.1", 20000));
                Assert.True(player.Visible);
                Assert.Contains("login admin refused", recorder.Requests);
                player.Close();
            }
        }

        [Fact]
        public void PlayerStartedWithoutAStreamStaysUp()
        {
            using (Process player = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Application.StartupPath, "SolneVik.exe") + "\"") { UseShellExecute = false }))
            {
                // The player is started under mono with no argument. It must still be running
                // after three seconds, and is then killed.
                Assert.False(player.WaitForExit(3000));
                player.Kill();
            }
        }

        [Fact]
        public void PlayerReportsClicksAndDropsToItsPaneAndTakesItsSnapshots()
        {
            int id = Db.InsertUpdateNVR(new Nvr { DeviceType = 1, Name = "player-nvr", IPAddress = "127.0.0.1:" + port, Username = "admin", Password = "admin123", UserId = 1 });
            int channel = Db.InsertUpdateNVR(new Nvr { DeviceType = 2, Name = "player-ch2", IPAddress = "127.0.0.1:" + port, Username = "admin", Password = "admin123", ParentId = id, ChannelNo = "2", UserId = 1 });
            int me = Process.GetCurrentProcess().Id;
            using (var client = new MainWindow())
            {
                // A player in this process, reporting to pane 1 as its own player would.
                MPlayer pane = client.Pane("1");
                // This process's id is registered for pane 1, so reports from the player here go
                // to that pane.
                MPlayer.AddChannelInDictionary(pane, me);
                UserControl picture = FreshPicture();
                try
                {
                    using (var player = new FormVideoPlayer(Argument("admin123", PlayerLocation.GetPlayerLocationAllProperty(0, 0, 100, 100))))
                    {
                        player.Show();
                        // The player has reached the service once the WCF host lists a client with
                        // this process id.
                        Assert.True(Ui.WaitFor(() => WcfHost.m_clients.Values.Any(c => c.ProcessID == me), 20000));
                        // raise calls Control's protected handler by name on the picture control,
                        // as a user's click or drop would.
                        Action<string, EventArgs> raise = (handler, e) => typeof(Control).GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(picture, new object[] { e });

                        raise("OnClick", EventArgs.Empty);
                        Assert.True(Ui.WaitFor(() => pane.IsSelectedPlayer));
                        // The dropped text is comma separated, with the recorder id and channel id
                        // in its second and third fields. The pane must then hold that channel.
                        raise("OnDragDrop", new DragEventArgs(new DataObject(DataFormats.StringFormat, "x," + id + "," + channel), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
                        Assert.True(Ui.WaitFor(() => pane.nvrDevice != null && pane.nvrDevice.ID == channel));
                        player.Close();
                    }
                }
                finally
                {
                    // The registration is removed in finally, so a failed assertion leaves no
                    // entry for this process.
                    MPlayer.Remove_DictionaryChannel(me);
                }

                // The dropped channel plays in a player of its own, which saves the snapshot.
                Assert.True(Ui.WaitFor(() => pane._Process_ID > 0 && WcfHost.m_clients.Values.Any(c => c.ProcessID == pane._Process_ID), 20000));
                // Its live request follows the one of the player in this process; the first
                // picture is drawn within a second.
                Assert.True(Ui.WaitFor(() => recorder.Requests.Count(r => r.StartsWith("live 2 0")) == 2, 20000));
                // This wait never succeeds and serves as a 1.5 second pause for the first picture.
                Ui.WaitFor(() => false, 1500);
                // The folder is named after the channel twice and today's short date. Deleting it
                // first means exactly one new file is counted.
                string folder = Path.Combine(Theams.GetDllPath(), "Snapshot", "player-ch2_player-ch2", DateTime.Now.Date.ToShortDateString());
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
                Ui.Mouse(Ui.Find<PictureBox>(pane, "bt_Snapshot"), "OnClick");
                Assert.True(Ui.WaitFor(() => Directory.Exists(folder) && Directory.GetFiles(folder).Length == 1, 20000));
            }
        }
    }
}
