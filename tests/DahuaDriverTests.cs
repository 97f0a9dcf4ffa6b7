/*
 * Runs the Dahua_NVR_v1_0_0 driver against the recorder from the RecorderTest base. It covers
 * channel-state and event alarms, an alarm from a second recorder, session handling, a dropped
 * link, live and playback with a seek, pause and speed, snapshots and PTZ. The screen field sets
 * the static Ctrl_DahuaPlayer before the constructor body runs, so every test draws into its own
 * screen. Playback progress is read from what the screen shows through Shown rather than from a
 * callback. The constructor clears the static disconnect callback, and Dispose logs out and then
 * cleans up NETClient.
 */
using NetSDKCS;
using RentaZa.ExternalRecorder;
using RentaZa.ExternalRecorder.Dahua.Model.DahuaNvr;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace RentaZa.Tests
{
    public class DahuaDriverTests : RecorderTest
    {
        private readonly Dahua_NVR_v1_0_0 driver = new Dahua_NVR_v1_0_0();

        protected override IRecorderAlarmHandler Driver
        {
            get { return driver; }
        }
        private readonly UserControl screen = Dahua_NVR_v1_0_0.Ctrl_DahuaPlayer = Screen();

        public DahuaDriverTests()
        {
            // The driver's disconnect callback is static and bound to the instance that first makes it.
            driver.Cleanup();
            // With the callback cleared after Cleanup, the next one is created for this test's
            // driver rather than for an earlier instance.
            Dahua_NVR_v1_0_0.m_DisConnectCallBack = null;
        }

        public override void Dispose()
        {
            driver.Logout();
            // NETClient is cleaned up only after the driver has logged out.
            NETClient.Cleanup();
            base.Dispose();
        }

        /// <summary>
        /// Channel alarms come as every channel's state, event alarms as a structure; a start of an
        /// active alarm raises nothing.
        /// </summary>
        [Fact]
        public void AlarmsReachOnAlarmOccurredWithTheRecorderChannelAndType()
        {
            var alarms = new BlockingCollection<RecorderAlarmEventArgs>();
            driver.OnAlarmOccurred += (sender, alarm) => alarms.Add(alarm);
            Assert.True(Listen(driver));
            Recorder.PushAlarm(2, (int)EM_ALARM_TYPE.MOTION_ALARM_EX, true);
            // The start of a channel-state motion alarm on channel 2 must arrive as channel 2 with
            // type 897.
            AssertAlarm(alarms, 2, 897);
            // Channel 2 is still active in the state that starts channel 4: it is not raised again.
            Recorder.PushAlarm(4, (int)EM_ALARM_TYPE.MOTION_ALARM_EX, true);
            AssertAlarm(alarms, 4, 897);
            // The end of channel 2's alarm is raised too, with the same channel and type as its
            // start.
            Recorder.PushAlarm(2, (int)EM_ALARM_TYPE.MOTION_ALARM_EX, false);
            AssertAlarm(alarms, 2, 897);
            // An event alarm arrives as a structure and maps to type 171 rather than 897.
            Recorder.PushAlarm(3, (int)EM_ALARM_TYPE.EVENT_MOTIONDETECT, true);
            AssertAlarm(alarms, 3, 171);
        }

        [Fact]
        public void ASecondRecordersAlarmReachesItsOwnDriver()
        {
            AssertASecondRecordersAlarmReachesItsOwnDriver(new Dahua_NVR_v1_0_0(), (int)EM_ALARM_TYPE.EVENT_MOTIONDETECT, 171);
        }

        /// <summary>
        /// Showing a stream again logs the first session out; a logout lets the driver log in
        /// again.
        /// </summary>
        [Fact]
        public void ShowingAgainLogsTheFirstSessionOutAndLogoutAllowsANewLogin()
        {
            driver.blnShowStream(Stream(0, DateTime.Now));
            driver.blnShowStream(Stream(0, DateTime.Now));
            // The exact order matters: the second show must log the first session out before it
            // logs in again with the same user.
            Assert.Equal(new[] { "login admin", "logout", "login admin" }, Recorder.Requests.Where(request => request.StartsWith("log")));
            AssertLogoutEndsTheSessionAndALaterLoginWorks(driver.Logout);
        }

        [Fact]
        public void DroppedLinkEndsTheConnection()
        {
            Assert.True(Listen(driver));
            Recorder.DropAll();
            Assert.True(Ui.WaitFor(() => !driver.ConnectionStatus));
        }

        [Fact]
        public void LiveAndPlaybackDrawTheChannelAndPlaybackTimeAdvances()
        {
            driver.blnShowStream(Stream(0, DateTime.Now));
            Shown(screen, "live");
            DateTime start = DateTime.Now.AddHours(-1);
            driver.VideoSwitchToPlayBack(start);
            DateTime first = Shown(screen, "playback");
            // The start time is compared as given, with no conversion to UTC.
            Assert.InRange(first - start, TimeSpan.FromSeconds(-1), TimeSpan.FromSeconds(3));
            Assert.True(Shown(screen, "playback", first) > first);

            // A seek plays on to the end of the playback it seeks in.
            driver.VideoSeek(start.AddMinutes(10));
            // After the seek, the drawn time must come within 3 seconds of the seek target;
            // WaitFor keeps polling until it does.
            Assert.True(Ui.WaitFor(() => Math.Abs((Shown(screen, "playback") - start.AddMinutes(10)).TotalSeconds) < 3));
            // Going live stops the playback: only the live picture is drawn from then on.
            driver.VideoSwitchToLive();
            Shown(screen, "live");
            // WaitFor with a 2500 ms limit must time out, which shows that no playback frame was
            // drawn after the switch to live.
            Assert.False(Ui.WaitFor(() => screen.Text.Contains("playback"), 2500));
        }

        [Fact]
        public void PauseHoldsThePlaybackTimeAndSpeedMultipliesIt()
        {
            driver.blnShowStream(Stream(1, DateTime.Now.AddHours(-1)));
            driver.PlaybackShuttleCommand(EShuttleAction.Pause);
            // A condition that is never true makes WaitFor a plain 1.5-second wait while the pause
            // takes hold.
            Ui.WaitFor(() => false, 1500);
            DateTime paused = Shown(screen, "playback");
            Ui.WaitFor(() => false, 2000);
            Assert.Equal(paused, Shown(screen, "playback"));
            driver.PlaybackShuttleCommand(EShuttleAction.Resume);
            // The assert below needs four SpeedUp steps to give 8 to 24 seconds of recording time
            // between two successive drawn times.
            for (int i = 0; i < 4; i++)
                driver.PlaybackShuttleCommand(EShuttleAction.SpeedUp);
            // Two drawn times are skipped after the paused one, so the new speed is in effect
            // before the gap is measured.
            DateTime fast = Shown(screen, "playback", Shown(screen, "playback", paused));
            Assert.InRange((Shown(screen, "playback", fast) - fast).TotalSeconds, 8, 24);
        }

        [Fact]
        public void SnapshotWritesTheLivePictureAsAJpegFile()
        {
            driver.blnShowStream(Stream(0, DateTime.Now));
            Shown(screen, "live");
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            driver.GetSnapshot(folder);
            AssertJpegIn(folder);
        }

        [Fact]
        public void PtzCommandsReachTheRecorder()
        {
            driver.blnShowStream(Stream(0, DateTime.Now));
            driver.Do_PTZ(Enum_PTZ_Button.LEFT, "2");
            driver.Do_PTZ(Enum_PTZ_Button.STOP, "2");
            // The stop is expected in the recorder's log as "UP stop" on channel 2, after the left
            // move; only "ptz" requests are compared, in order.
            Assert.Equal(new[] { "ptz 2 LEFT move", "ptz 2 UP stop" }, Recorder.Requests.Where(request => request.StartsWith("ptz")));
        }
    }
}
