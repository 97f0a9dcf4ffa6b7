using RentaZa.ExternalRecorder;
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace RentaZa.Tests
{
    /// <summary>
    /// A recorder stand-in on a free loopback port (user admin, password admin123, 4 channels)
    /// for each test, and the checks the driver tests share.
    /// </summary>
    public abstract class RecorderTest : IDisposable
    {
        protected readonly int Port = Ui.FreePort();
        protected readonly RecorderStandIn.Recorder Recorder;

        protected RecorderTest()
        {
            Recorder = new RecorderStandIn.Recorder(Port, "admin", "admin123", 4);
            Recorder.Start();
        }

        public virtual void Dispose()
        {
            Recorder.Stop();
        }

        /// <summary>
        /// The driver under test, logged out in the test class's Dispose.
        /// </summary>
        protected abstract IRecorderAlarmHandler Driver { get; }

        [Fact]
        public void LogsInAndIsRefusedWithAWrongPassword()
        {
            Assert.False(Login(Driver, "wrong"));
            Assert.True(Login(Driver, "admin123"));
            Assert.Equal(new[] { "login admin refused", "login admin" }, Recorder.Requests);
        }

        private Nvr Device(string password)
        {
            return new Nvr { ID = 7, IPAddress = "127.0.0.1:" + Port, Username = "admin", Password = password };
        }

        protected bool Login(IRecorderAlarmHandler driver, string password)
        {
            return driver.ConnectForAlarm(Device(password)).Result && driver.ConnectionStatus;
        }

        /// <summary>
        /// Connects for alarms as the alarm worker does.
        /// </summary>
        protected bool Listen(IRecorderAlarmHandler driver)
        {
            return driver.ConnectForAlarm(Device("admin123")).Result && driver.RegisterForAlerts().Result;
        }

        protected StreamInfo Stream(int isLive, DateTime start)
        {
            return StreamInfo.GetStreamInfoAllProperty(isLive, "", "127.0.0.1", Port.ToString(), "admin", "admin123", "2", "Main_Stream", null, start, DateTime.Now);
        }

        /// <summary>
        /// A player control with its window made on this thread, which pumps while tests wait.
        /// </summary>
        protected static UserControl Screen()
        {
            var screen = new UserControl();
            IntPtr handle = screen.Handle;
            return screen;
        }

        /// <summary>
        /// Runs a call that waits for this thread's messages (as the player's window thread would
        /// serve them) on another thread.
        /// </summary>
        protected static void OffUiThread(Action call)
        {
            Task task = Task.Run(call);
            Assert.True(Ui.WaitFor(() => task.IsCompleted));
        }

        /// <summary>
        /// The time on the picture drawn on the screen once it shows channel 2 in the mode ("live"
        /// or "playback"), and not the time given as before.
        /// </summary>
        protected DateTime Shown(Control screen, string mode, DateTime? before = null)
        {
            string start = "127.0.0.1:" + Port + "\nchannel 2\n" + mode + " ";
            DateTime? time = null;
            Assert.True(Ui.WaitFor(() => screen.Text.StartsWith(start) && screen.BackgroundImage != null && (time = DateTime.Parse(screen.Text.Substring(start.Length))) != before));
            return time.Value;
        }

        protected static T Take<T>(BlockingCollection<T> items)
        {
            T item;
            Assert.True(items.TryTake(out item, 5000));
            return item;
        }

        protected void AssertAlarm(BlockingCollection<RecorderAlarmEventArgs> alarms, int channel, int type)
        {
            RecorderAlarmEventArgs alarm = Take(alarms);
            Assert.Equal(new object[] { 7, "127.0.0.1:" + Port, channel, type }, new object[] { alarm.RecorderId, alarm.RecorderIp, alarm.ChannelNo, alarm.EventType });
        }

        /// <summary>
        /// The driver's logout ends its session at the recorder, and a later login works.
        /// </summary>
        protected void AssertLogoutEndsTheSessionAndALaterLoginWorks(Action logout)
        {
            logout();
            Assert.False(Driver.ConnectionStatus);
            Assert.Equal("logout", Recorder.Requests.Last());
            Assert.True(Login(Driver, "admin123"));
        }

        /// <summary>
        /// A second driver of the kind under test, on a second recorder, listening as the worker
        /// does beside the first: its recorder's alarm reaches it, with its own recorder's id.
        /// </summary>
        protected void AssertASecondRecordersAlarmReachesItsOwnDriver(IRecorderAlarmHandler other, int pushed, int raised)
        {
            int port = Ui.FreePort();
            var second = new RecorderStandIn.Recorder(port, "admin", "admin123", 4);
            second.Start();
            try
            {
                var alarms = new BlockingCollection<RecorderAlarmEventArgs>();
                Driver.OnAlarmOccurred += (sender, alarm) => alarms.Add(alarm);
                other.OnAlarmOccurred += (sender, alarm) => alarms.Add(alarm);
                Assert.True(Listen(Driver));
                Assert.True(other.ConnectForAlarm(new Nvr { ID = 8, IPAddress = "127.0.0.1:" + port, Username = "admin", Password = "admin123" }).Result && other.RegisterForAlerts().Result);
                second.PushAlarm(3, pushed, true);
                RecorderAlarmEventArgs raisedAlarm = Take(alarms);
                Assert.Equal(new object[] { 8, "127.0.0.1:" + port, 3, raised }, new object[] { raisedAlarm.RecorderId, raisedAlarm.RecorderIp, raisedAlarm.ChannelNo, raisedAlarm.EventType });
            }
            finally
            {
                other.Disconnect();
                second.Stop();
            }
        }

        protected static void AssertJpegIn(string folder)
        {
            using (Image picture = Image.FromFile(Directory.GetFiles(folder).Single()))
                Assert.Equal(ImageFormat.Jpeg.Guid, picture.RawFormat.Guid);
            Directory.Delete(folder, true);
        }
    }
}
