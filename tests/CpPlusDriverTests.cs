/*
 * Runs the CPPLUS_Indigo_NVR_v1_0_0 driver and its NetDevExporter against the recorder that the
 * RecorderTest base supplies. It covers alarms, login and logout, a dropped link, live and
 * playback drawing, pause and speed, snapshots, PTZ, exports and the SDK structure layouts. The
 * constructor resets the driver's static callbacks and sends the player's time-changed callback
 * into the times queue, which the playback tests read through Take and Next. Export logs into the
 * SDK directly and starts a NetDevExporter that adds each reported percentage to a collection the
 * caller owns. Dispose logs out and then cleans up the SDK before the base class disposes.
 */
using RentaZa.Comman;
using RentaZa.ExternalRecorder;
using RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace RentaZa.Tests
{
    public class CpPlusDriverTests : RecorderTest
    {
        /// <summary>
        /// xUnit builds a new test-class instance for every test, so each test gets its own driver.
        /// </summary>
        private readonly CPPLUS_Indigo_NVR_v1_0_0 driver = new CPPLUS_Indigo_NVR_v1_0_0();

        protected override IRecorderAlarmHandler Driver
        {
            get { return driver; }
        }
        /// <summary>
        /// Filled by DlgPlayerTimeChanged and never bounded, so reports pile up while no test takes
        /// them; Next drains them when only a fresh time will do.
        /// </summary>
        private readonly BlockingCollection<DateTime> times = new BlockingCollection<DateTime>();

        public CpPlusDriverTests()
        {
            // The driver's SDK callbacks are static and bound to the instance that first makes them.
            driver.Cleanup();
            // Clearing both after Cleanup lets the next callback creation bind to this test's
            // driver rather than to one from an earlier test.
            CPPLUS_Indigo_NVR_v1_0_0.MessageCallback = null;
            CPPLUS_Indigo_NVR_v1_0_0.ExceptionCallback = null;
            // Assigned after the reset so that every playback time reported during this test lands
            // in this test's queue.
            CPPLUS_Indigo_NVR_v1_0_0.DlgPlayerTimeChanged = times.Add;
        }

        /// <summary>
        /// Logs every login out before the recorder goes, so no dropped link is reported later.
        /// </summary>
        public override void Dispose()
        {
            driver.Logout();
            // The SDK is cleaned up only after the driver has logged out, and before the base
            // class disposes.
            NetDevSDK.NETDEV_Cleanup();
            base.Dispose();
        }

        [Fact]
        public void AlarmReachesOnAlarmOccurredWithTheRecorderChannelAndType()
        {
            var alarms = new BlockingCollection<RecorderAlarmEventArgs>();
            driver.OnAlarmOccurred += (sender, alarm) => alarms.Add(alarm);
            Assert.True(Listen(driver));
            Recorder.PushAlarm(3, (int)Enum_EventType.Motion_Detected, true);
            // The recorder's channel 3 and motion event must come out as channel 3 and type 171 in
            // the alarm arguments.
            AssertAlarm(alarms, 3, 171);
        }

        [Fact]
        public void ASecondRecordersAlarmReachesItsOwnDriver()
        {
            AssertASecondRecordersAlarmReachesItsOwnDriver(new CPPLUS_Indigo_NVR_v1_0_0(), (int)Enum_EventType.Motion_Detected, 171);
        }

        [Fact]
        public void LogoutEndsTheSessionAndALaterLoginWorks()
        {
            Assert.True(Login(driver, "admin123"));
            AssertLogoutEndsTheSessionAndALaterLoginWorks(driver.Logout);
        }

        [Fact]
        public void DroppedLinkEndsTheConnection()
        {
            Assert.True(Listen(driver));
            Recorder.DropAll();
            // WaitFor polls, so the status may take a while to fall after the links are dropped.
            Assert.True(Ui.WaitFor(() => !driver.ConnectionStatus));
        }

        [Fact]
        public void LiveAndPlaybackDrawTheChannelAndPlaybackTimeAdvances()
        {
            // The driver draws into the static Ctrl_IndigoPlayer, so the screen must be set before
            // any stream is shown.
            UserControl screen = CPPLUS_Indigo_NVR_v1_0_0.Ctrl_IndigoPlayer = Screen();
            OffUiThread(() => driver.blnShowStream(Stream(0, DateTime.Now)));
            Shown(screen, "live");
            DateTime start = DateTime.Now.AddHours(-1);
            OffUiThread(() => driver.VideoSwitchToPlayBack(start));
            // The driver asks for UTC times; the recorder draws what it is asked.
            Assert.InRange(Shown(screen, "playback") - start.ToUniversalTime(), TimeSpan.FromSeconds(-1), TimeSpan.FromSeconds(3));
            // Two successive time reports; the second must be later, which shows that playback is
            // moving.
            DateTime first = Take(times);
            Assert.True(Take(times) > first);
        }

        [Fact]
        public void PauseHoldsThePlaybackTimeAndSpeedMultipliesIt()
        {
            CPPLUS_Indigo_NVR_v1_0_0.Ctrl_IndigoPlayer = Screen();
            OffUiThread(() => driver.blnShowStream(Stream(1, DateTime.Now.AddHours(-1))));
            driver.PlaybackShuttleCommand(EShuttleAction.Pause);
            // Next throws away the times queued before the pause took hold, so the two times taken
            // next both come from the paused player and must be equal.
            Next();
            Assert.Equal(Take(times), Take(times));
            driver.PlaybackShuttleCommand(EShuttleAction.Resume);
            driver.PlaybackShuttleCommand(EShuttleAction.Forwardx16);
            // At Forwardx16, the recording time between two successive reports must lie between 8
            // and 24 seconds, a window around 16 that leaves room for timing jitter.
            DateTime fast = Next();
            Assert.InRange((Take(times) - fast).TotalSeconds, 8, 24);
        }

        [Fact]
        public void SnapshotWritesTheLivePictureAsAJpegFile()
        {
            ShowLive();
            // A new, unique folder name is used, so only the snapshot from this test can satisfy
            // AssertJpegIn.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            driver.GetSnapshot(folder);
            AssertJpegIn(folder);
        }

        [Fact]
        public void PtzCommandsReachTheRecorder()
        {
            ShowLive();
            driver.Do_PTZ(Enum_PTZ_Button.LEFT, "2");
            driver.Do_PTZ(Enum_PTZ_Button.STOP, "2");
            // Only requests starting with "ptz" are compared, in order; both commands must carry
            // channel 2 and the value 4.
            Assert.Equal(new[] { "ptz 2 NETDEV_PTZ_LEFT 4", "ptz 2 NETDEV_PTZ_MOVE_STOP 4" }, Recorder.Requests.Where(request => request.StartsWith("ptz")));
        }

        [Fact]
        public void ExportWritesTheSpanToAFileWithProgressToAHundred()
        {
            var progress = new BlockingCollection<int>();
            string file = Export(20, progress).FileName;
            // The first call only starts the export; the test waits up to 15000 ms for a 100
            // percent report before it reads the file.
            Assert.True(Ui.WaitFor(() => progress.Contains(100), 15000));
            string[] seconds = File.ReadAllLines(file);
            File.Delete(file);
            Assert.Equal(21, seconds.Length);
            Assert.Equal("127.0.0.1:" + Port + " channel 1 download 2026-12-14 10:00:20", seconds[20]);
        }

        /// <summary>
        /// The download's position stands still now and then, more often than the stall limit in
        /// all, but never for that long in a row: the export is not taken as finished.
        /// </summary>
        [Fact]
        public void ExportThatStallsNowAndThenIsNotTakenAsFinished()
        {
            var progress = new BlockingCollection<int>();
            NetDevExporter exporter = Export(3600, progress);
            // Waiting for the first percentage makes sure the download exists before its handle is
            // read.
            Take(progress);
            // currentDownload is private, so reflection is the only way to reach the SDK playback
            // handle that the exporter polls.
            var download = (NETDEMO.NETDEMO_UPDATE_TIME_INFO)typeof(NetDevExporter).GetField("currentDownload", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(exporter);
            long none = 0;
            // Each of the four rounds pauses the download for three progress polls and then lets
            // it run again. That makes twelve stalled polls in all, but never more than three in a
            // row.
            for (int stall = 0; stall < 4; stall++)
            {
                NetDevSDK.NETDEV_PlayBackControl(download.lpHandle, (int)NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_PAUSE, ref none);
                for (int poll = 0; poll < 3; poll++)
                    exporter.GetExportProgress(null, null);
                NetDevSDK.NETDEV_PlayBackControl(download.lpHandle, (int)NETDEV_PLAY_CTRL.NETDEV_PLAY_CTRL_START, ref none);
                // The 300 ms run lets the position move before the next poll, which ends the run
                // of stalled polls.
                Thread.Sleep(300);
                exporter.GetExportProgress(null, null);
            }
            Assert.DoesNotContain(100, progress);
            // The export is an hour long and still running, so it is stopped and its temporary
            // file is removed.
            exporter.StopExport();
            File.Delete(exporter.FileName);
        }

        /// <summary>
        /// The stream and time-server lists are laid out as the SDK's: 32-bit flags and counts,
        /// and an array of 16 stream entries.
        /// </summary>
        [Fact]
        public void StreamAndTimeServerListsMarshalAsTheSdkLaysThemOut()
        {
            // Twelve 32-bit fields make 48 bytes; the extended entry adds three more 32-bit
            // fields, making 60 bytes, and the list is a 4-byte count followed by 16 such entries.
            Assert.Equal(12 * 4, Marshal.SizeOf(typeof(NETDEV_VIDEO_ENCODE_INFO_S)));
            Assert.Equal(3 * 4 + 12 * 4, Marshal.SizeOf(typeof(NETDEV_VIDEO_STREAM_INFO_EX_S)));
            Assert.Equal(4 + 16 * 60, Marshal.SizeOf(typeof(NETDEV_VIDEO_STREAM_INFO_LIST_S)));
            // An offset of 4 means the NTP server array follows the 32-bit count with no padding.
            Assert.Equal(4, (int)Marshal.OffsetOf(typeof(NETDEV_SYSTEM_NTP_INFO_LIST_S), "astNTPServerInfoList"));
        }

        [Fact]
        public void StoppedExportIsCancelledAndItsFileStopsGrowing()
        {
            var progress = new BlockingCollection<int>();
            NetDevExporter exporter = Export(3600, progress);
            string failure = null;
            exporter.ExportFailed += (sender, message) => failure = message;
            Take(progress);
            exporter.StopExport();
            // The length is read straight after the stop; if it is unchanged 1.5 seconds later,
            // the download is no longer writing to the file.
            long length = new FileInfo(exporter.FileName).Length;
            Thread.Sleep(1500);
            Assert.Equal(length, new FileInfo(exporter.FileName).Length);
            File.Delete(exporter.FileName);
            // Stopping must raise ExportFailed with exactly this message and must never report 100
            // percent.
            Assert.Equal("Export cancelled.", failure);
            Assert.DoesNotContain(100, progress);
        }

        private void ShowLive()
        {
            UserControl screen = CPPLUS_Indigo_NVR_v1_0_0.Ctrl_IndigoPlayer = Screen();
            OffUiThread(() => driver.blnShowStream(Stream(0, DateTime.Now)));
            Shown(screen, "live");
        }

        /// <summary>
        /// The first playback time reported after the ones already waiting.
        /// </summary>
        private DateTime Next()
        {
            DateTime time;
            // Empties the queue without blocking, so the Take that follows waits for a report made
            // after this call.
            while (times.TryTake(out time))
            {
            }
            return Take(times);
        }

        private NetDevExporter Export(int seconds, BlockingCollection<int> progress)
        {
            // NETDEV_Init must come before NETDEV_Login; the login handle it returns is not
            // checked here and goes straight to StartExport.
            NetDevSDK.NETDEV_Init();
            var info = new NETDEV_DEVICE_INFO_S();
            IntPtr login = NetDevSDK.NETDEV_Login("127.0.0.1", (short)Port, "admin", "admin123", ref info);
            var exporter = new NetDevExporter();
            exporter.ExportProgress += (sender, percent) => progress.Add(percent);
            // A fixed start time makes the recorder's file lines predictable enough to compare as
            // exact text.
            var start = new DateTime(2026, 12, 14, 10, 0, 0);
            // GetTempFileName creates the target file, and each caller deletes it through
            // FileName.
            Assert.True(exporter.StartExport("127.0.0.1", start, start.AddSeconds(seconds), 1, login, Path.GetTempFileName()));
            return exporter;
        }
    }
}
