/*
 * Tests stand-alone library pieces that need no database: privilege masks, password strength, the
 * exception log file, both timelines, the player service's port fallback, AutoAction
 * serialization, PTZ buttons and joystick, the preview frame, and NETDEVTIME. Controls are built
 * directly and driven through their protected mouse handlers, either with Ui.Mouse or with the
 * Joystick subclass declared here. The port test holds a socket open first so the service finds
 * its own port taken. Afterwards it removes its handler and disposes the shared WcfHostProvider
 * instance.
 */
using NetSDKCS;
using RentaZa.Comman;
using RentaZa.PlayBack;
using RentaZa.Wcf;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RentaZa.Tests
{
    public class LibraryPartsTests
    {
        [Fact]
        public void PrivilegesFollowTheMaskBits()
        {
            // Mask 3 grants LivePlay and RemotePlayback but not Dismantle. 1024 grants ShutDown
            // alone. A null mask grants nothing.
            UserPrivilege both = UserPrivilege.GetPrivilegesFromMask(3);
            Assert.True(both.LivePlay && both.RemotePlayback && !both.Dismantle);
            UserPrivilege shutDown = UserPrivilege.GetPrivilegesFromMask(1024);
            Assert.True(shutDown.ShutDown && !shutDown.LivePlay && !shutDown.RecorderOperation);
            Assert.False(UserPrivilege.GetPrivilegesFromMask(null).LivePlay);
        }

        [Fact]
        public void StrongPasswordsNeedEveryKindOfCharacter()
        {
            // The accepted password has upper and lower case letters, digits and a symbol.
            // Removing only the symbol makes it fail.
            Assert.True(ExceptionHandler.IsStrongPassword("Camera@2024"));
            Assert.False(ExceptionHandler.IsStrongPassword("Camera2024"));
        }

        [Fact]
        public void LogLinesGoToTodaysFileBesideTheProgram()
        {
            string message = "log line " + Guid.NewGuid();
            ExceptionHandler.handleException(message);
            DateTime now = DateTime.Now;
            // The file is named month_day_year with no zero padding, in ExceptionLogs beside the
            // program. The GUID makes this line unique to the run.
            string file = Path.Combine(Application.StartupPath, "ExceptionLogs", now.Month + "_" + now.Day + "_" + now.Year + ".log");
            Assert.Contains(message, File.ReadAllText(file));
        }

        [Fact]
        public void TimelineCentresOnThePlaybackTimeOncePerSecond()
        {
            // null is passed to the constructor, since only the centring state is read.
            var timeline = new TimelineUserControl(null);
            var time = new DateTime(2026, 12, 14, 10, 30, 15);
            timeline.UpdateTimelineCenter(time);
            Assert.Equal(time, timeline.currentPlaybackTime);
            // startTime sits half of viewMinutes before the centre time.
            Assert.Equal(time.AddMinutes(-timeline.viewMinutes / 2), timeline.startTime);

            // A move of half a second is ignored. The centre changes once the new time is a whole
            // second away.
            timeline.UpdateTimelineCenter(time.AddMilliseconds(500));
            Assert.Equal(time, timeline.currentPlaybackTime);
            timeline.UpdateTimelineCenter(time.AddSeconds(1));
            Assert.Equal(time.AddSeconds(1), timeline.currentPlaybackTime);
        }

        [Fact]
        public void SimpleTimelineLabelsThePeriodAndPlacesTheSeekBar()
        {
            var timeline = new Ctrl_SimpleTimeLine();
            var start = new DateTime(2026, 12, 14, 10, 0, 0);
            timeline.Init(start, start.AddHours(1));
            // The labels are filled asynchronously, so the test waits for the last label to show
            // the end time before it checks the first.
            Assert.True(Ui.WaitFor(() => timeline.lb_time11.Text == "11:00:00 AM"));
            Assert.Equal("10:00:00 AM", timeline.lb_time1.Text);

            timeline.SetNVRTimeLine(start.AddMinutes(30));
            // Traced: 30 minutes into a 60-minute period gives 50. A time an hour past the end
            // gives 98, and a time before the start gives 0.
            Assert.Equal(50, timeline.tBar_Seek.Value);
            timeline.SetNVRTimeLine(start.AddHours(2));
            Assert.Equal(98, timeline.tBar_Seek.Value);
            timeline.SetNVRTimeLine(start.AddHours(-1));
            Assert.Equal(0, timeline.tBar_Seek.Value);
        }

        /// <summary>
        /// The player service's port is taken: it opens on the next one and reports its start once.
        /// </summary>
        [Fact]
        public void PlayerServiceMovesToTheNextPortWhenItsOwnIsTaken()
        {
            // Port 0 lets the system choose a free port, which this listener then keeps occupied.
            var taken = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Any, 0);
            taken.Start();
            int port = ((System.Net.IPEndPoint)taken.LocalEndpoint).Port;
            var started = new System.Collections.Concurrent.BlockingCollection<bool>();
            EventHandler<bool> onStarted = (sender, isStarted) => started.Add(isStarted);
            WcfHostProvider.Instance.Started += onStarted;
            try
            {
                // As the client starts it: on a thread of its own.
                var host = new System.Threading.Thread(() => WcfHostProvider.Instance.Start(port));
                host.Start();
                // Join waits for Start to return on its own thread, so by then the service has
                // chosen its port.
                host.Join();
                bool first;
                // Exactly one Started event with true must arrive within five seconds, and no
                // second one within a further second.
                Assert.True(started.TryTake(out first, 5000) && first);
                Assert.False(started.TryTake(out first, 1000));
                // VideoPort shows that the service moved one port up.
                Assert.Equal(port + 1, ServerConnection.VideoPort);
            }
            finally
            {
                // The handler is removed and the shared instance disposed, so later tests get a
                // stopped service without this handler.
                WcfHostProvider.Instance.Started -= onStarted;
                WcfHostProvider.Instance.Dispose();
                taken.Stop();
            }
        }

        /// <summary>
        /// An automatic action is marked serializable: the subscribers of its event stay behind.
        /// </summary>
        [Fact]
        public void AutoActionSerializesWithoutItsSubscribers()
        {
            var action = new AutoAction(1, 2, Enum_ActionResultStatus.Running, "auto", DateTime.Now);
            var changed = new List<object>();
            action.CurrentStateChanged += (sender, e) => changed.Add(sender);
            // The round trip succeeds and restores CurrentState even though CurrentStateChanged
            // has a lambda subscriber, showing that the subscribers are not serialized with the
            // action.
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, action);
                stream.Position = 0;
                Assert.Equal(Enum_ActionResultStatus.Running, ((AutoAction)formatter.Deserialize(stream)).CurrentState);
            }
        }

        [Fact]
        public void PtzButtonsSendTheirCommandAndStopOnRelease()
        {
            var ptz = new PTZControls();
            var commands = new List<string>();
            // The list's Add is the handler, so every command string is recorded in order.
            ptz.OnCommand += commands.Add;
            // AllControls searches nested controls. The UP button is found by its Command, and the
            // zoom button is the first plain Button.
            PTZButton up = AllControls(ptz).OfType<PTZButton>().Single(b => b.Command == "UP");
            Ui.Mouse(up, "OnMouseDown");
            Ui.Mouse(up, "OnMouseUp");
            Button zoomIn = AllControls(ptz).OfType<Button>().First(b => !(b is PTZButton));
            Ui.Mouse(zoomIn, "OnMouseDown");
            Ui.Mouse(zoomIn, "OnMouseUp");
            // Pressing sends the button's command. Releasing sends STOP for a PTZButton but
            // ZoomInStop for the zoom button.
            Assert.Equal(new[] { "UP", "STOP", "ZoomIn", "ZoomInStop" }, commands);
        }

        /// <summary>
        /// A subclass that can reach PTZControl's protected mouse handlers, so the stick is dragged
        /// without a window.
        /// </summary>
        private class Joystick : PTZControl
        {
            public void Drag(int x, int y)
            {
                // A press and then a move at the same point, the way a real drag begins.
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, y, 0));
            }

            public void Release()
            {
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            }
        }

        [Fact]
        public void JoystickGivesPanAndTiltWithinTheCircle()
        {
            var joystick = new Joystick();
            var moves = new List<PointF>();
            joystick.PTZChanged += (pan, tilt) => moves.Add(new PointF(pan, tilt));
            // The expected values treat 110,110 as the centre and 100 pixels as full travel. So 50
            // pixels right gives pan 0.5, 400 pixels right is held at 1, and release returns to
            // 0,0.
            joystick.Drag(110 + 50, 110);
            joystick.Drag(110 + 400, 110);
            joystick.Release();
            Assert.Equal(new[] { new PointF(0.5f, 0), new PointF(1, 0), new PointF(0, 0) }, moves);
        }

        [Fact]
        public void PreviewFrameStaysInsideItsBounds()
        {
            using (var bitmap = new Bitmap(20, 20))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                // The frame for a 10 by 10 rectangle colours pixel 9,9. Pixel 10,10 keeps the zero
                // value of the fresh bitmap.
                new FormWithPreview().DrawPreview(new Rectangle(0, 0, 10, 10), graphics);
                Assert.Equal(Color.DarkGray.ToArgb(), bitmap.GetPixel(9, 9).ToArgb());
                Assert.Equal(0, bitmap.GetPixel(10, 10).ToArgb());
            }
        }

        [Fact]
        public void DeviceTimePacksItsFieldsAndWrapsOverflow()
        {
            var time = new NETDEVTIME { Year = 2024, Month = 3, Day = 5, Hour = 8, Minute = 7, Second = 9 };
            // ToString pads each field to two digits.
            Assert.Equal("2024-03-05 08:07:09", time.ToString());
            // 70 is stored as 6, wrapping within the Second field without carrying into Minute,
            // which stays 7.
            time.Second = 70;
            Assert.Equal(6u, time.Second);
            Assert.Equal(7u, time.Minute);
        }

        /// <summary>
        /// Walks depth first: each child comes before its own children.
        /// </summary>
        private static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                    yield return grandChild;
            }
        }
    }
}
