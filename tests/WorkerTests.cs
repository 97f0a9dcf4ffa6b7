/*
 * Runs the alarm worker executable as a separate process against the test database and a
 * RecorderStandIn recorder, then checks the result through database rows, the recorder's request
 * log and forwarded alarms. The constructor starts the recorder on a free port and opens the
 * listener on 5555, and it waits for that listener before any test runs. Every message the
 * listener receives is deserialized into the forwarded queue. Tests insert recorder rows with
 * AddRecorder, start the worker, and poll Status through Eventually. Dispose kills a worker that
 * is still running and shuts both servers down.
 */
using Newtonsoft.Json;
using RentaZa.Comman;
using RentaZa.ExternalRecorder;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using AlarmListner.Worker.Nvr;
using Db = RentaZa.DataBase.DataBase;

namespace RentaZa.Tests
{
    /// <summary>
    /// The alarm worker as its Main runs it, in a process of its own, on the run's database and a
    /// recorder stand-in, with the client's alarm listener on port 5555.
    /// </summary>
    public class WorkerTests : IDisposable
    {
        private readonly int port = Ui.FreePort();
        private readonly RecorderStandIn.Recorder recorder;
        private readonly TcpServerWrapper listener = new TcpServerWrapper(5555);
        /// <summary>
        /// Tests take from this with a timeout, so an alarm that never arrives fails the test
        /// instead of hanging it.
        /// </summary>
        private readonly BlockingCollection<RecorderAlarmEventArgs> forwarded = new BlockingCollection<RecorderAlarmEventArgs>();
        private Process worker;

        public WorkerTests()
        {
            TestDatabase.Ensure();
            recorder = new RecorderStandIn.Recorder(port, "admin", "admin123", 2);
            recorder.Start();
            var listening = new ManualResetEvent(false);
            listener.ConnectionStatusChanged += isListening => { if (isListening) listening.Set(); };
            listener.DataReceived += (s, e) => forwarded.Add(JsonConvert.DeserializeObject<RecorderAlarmEventArgs>(Encoding.UTF8.GetString(e.Data)));
            listener.Start();
            // Fails construction unless ConnectionStatusChanged reports true within five seconds,
            // so the worker never starts before 5555 accepts.
            Assert.True(listening.WaitOne(5000));
        }

        public void Dispose()
        {
            // A worker already stopped by SIGINT has exited and is left alone.
            if (worker != null && !worker.HasExited)
                worker.Kill();
            listener.Dispose();
            recorder.Stop();
        }

        /// <summary>
        /// A HikVision recorder on the stand-in, with channel 1.
        /// </summary>
        private int AddRecorder(string name, string password)
        {
            int id = Db.InsertUpdateNVR(new Nvr { DeviceType = 5, Name = name, IPAddress = "127.0.0.1:" + port, Username = "admin", Password = password, UserId = 1 });
            // ParentId = id makes this the recorder's channel row, which GetChannelDetailsByNvrId
            // finds later.
            Db.InsertUpdateNVR(new Nvr { DeviceType = 6, Name = name + "-ch1", IPAddress = "127.0.0.1:" + port, Username = "admin", Password = password, ParentId = id, ChannelNo = "1", UserId = 1 });
            return id;
        }

        private void StartWorker()
        {
            // Without the shell, worker is the mono process itself, so worker.Id is what kill -INT
            // signals.
            worker = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Application.StartupPath, "AlarmListner.Worker.exe") + "\"") { UseShellExecute = false });
        }

        private static string Status(string device)
        {
            Nvr nvr = (Nvr)Db.GetDeviceByName(device);
            // For example, IsConnected 1 and Recording_Status 0 give "1 0", the form every
            // assertion compares against.
            return nvr.IsConnected + " " + nvr.Recording_Status;
        }

        private static bool Eventually(Func<bool> condition)
        {
            // The worker writes to the database asynchronously, so checks poll for up to 30
            // seconds instead of asserting once.
            return Ui.WaitFor(condition, 30000);
        }

        [Fact]
        public void ConnectsStoresAndForwardsAlarmsReconnectsAndStopsOnCtrlC()
        {
            int id = AddRecorder("worker-nvr", "admin123");
            // Single() also asserts that exactly one channel exists for the recorder.
            int channel = Db.GetChannelDetailsByNvrId(id).Single().ID;
            StartWorker();
            Assert.True(Eventually(() => Status("worker-nvr") == "1 0"));

            recorder.PushAlarm(1, (int)Enum_EventType.Motion_Detected, true);
            RecorderAlarmEventArgs alarm;
            Assert.True(forwarded.TryTake(out alarm, 10000));
            // Joining the three values means a mismatch shows all of them at once.
            Assert.Equal(id + " 1 171", alarm.RecorderId + " " + alarm.ChannelNo + " " + alarm.EventType);
            Assert.Equal("Motion_Detected 1", TestDatabase.Query("SELECT Incident_Category, OWNER FROM IncidentEvents WHERE Device_ID = @id", "@id", channel).Rows.Cast<System.Data.DataRow>().Select(r => r[0] + " " + r[1]).Single());

            // An alarm on channel -1 is stored under the recorder's own id with OWNER '-1', not
            // under the channel.
            recorder.PushAlarm(-1, (int)Enum_EventType.Motion_Detected, true);
            Assert.True(Eventually(() => TestDatabase.Query("SELECT ID FROM IncidentEvents WHERE Device_ID = @id AND OWNER = '-1'", "@id", id).Rows.Count == 1));

            recorder.PushAlarm(1, (int)Enum_EventType.Disconnected, true);
            recorder.PushAlarm(1, (int)Enum_EventType.Recording_Started, true);
            // Channel events change only the channel row: after Disconnected and Recording_Started
            // it reads "0 1".
            Assert.True(Eventually(() => Status("worker-nvr-ch1") == "0 1"));
            recorder.PushAlarm(1, (int)Enum_EventType.Connected, true);
            recorder.PushAlarm(-1, (int)Enum_EventType.Recording_Started, true);
            // The recorder row reaches "1 1" only after the channel -1 Recording_Started.
            Assert.True(Eventually(() => Status("worker-nvr-ch1") == "1 1" && Status("worker-nvr") == "1 1"));

            recorder.DropAll();
            Assert.True(Eventually(() => Status("worker-nvr").StartsWith("0")));
            // A second "login admin" request shows that the worker logged in again after the drop.
            Assert.True(Eventually(() => Status("worker-nvr").StartsWith("1") && recorder.Requests.Count(r => r == "login admin") == 2));

            // SIGINT acts as Ctrl+C, and the worker must exit within 20 seconds having sent
            // logout.
            Process.Start("kill", "-INT " + worker.Id).WaitForExit();
            Assert.True(worker.WaitForExit(20000));
            Assert.Contains("logout", recorder.Requests);
        }

        /// <summary>
        /// A recorder's provider passes its driver's report of a lost link on at once, as the
        /// recorder's, without waiting for its next check.
        /// </summary>
        [Fact]
        public void ProviderPassesTheDriversConnectionReportsOnAsTheRecorders()
        {
            AddRecorder("worker-provider", "admin123");
            var nvr = (Nvr)Db.GetDeviceByName("worker-provider");
            var provider = new NvrProvider(nvr, 600000);
            var reports = new BlockingCollection<Tuple<object, bool>>();
            provider.OnConnectionStateChanged += (sender, isConnected) => reports.Add(Tuple.Create(sender, isConnected));
            try
            {
                provider.Connect(600000);
                Assert.Equal(ConnectionState.Connected, provider.ConnectionState);
                recorder.DropAll();
                Tuple<object, bool> report;
                // Connected reports from Connect may still be queued, so reports are skipped until
                // the first false, waiting at most five seconds for each.
                do
                    Assert.True(reports.TryTake(out report, 5000));
                while (report.Item2);
                // The report must come from the same Nvr object that was given to the provider.
                Assert.Same(nvr, report.Item1);
            }
            finally
            {
                // Disposing in finally keeps the provider from outliving a failed assertion.
                provider.Dispose();
            }
        }

        [Fact]
        public void RefusedLoginLeavesTheRecorderDisconnectedAndIsRetried()
        {
            AddRecorder("worker-refused", "wrong");
            StartWorker();
            // Two refused logins show that the worker retries, and afterwards the row must still
            // read "0 0".
            Assert.True(Eventually(() => recorder.Requests.Count(r => r == "login admin refused") >= 2));
            Assert.Equal("0 0", Status("worker-refused"));
        }
    }
}
