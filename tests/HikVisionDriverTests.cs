/*
 * Runs the shared RecorderTest checks against the HikVision driver. An alarm pushed by the test
 * recorder must reach OnAlarmOccurred, and dropping every link must report a lost connection.
 */
using RentaZa.Comman;
using RentaZa.ExternalRecorder;
using RentaZa.ExternalRecorder.HikVision;
using RentaZa.ExternalRecorder.HikVision.Models.HikVisionNvr;
using System.Collections.Concurrent;
using Xunit;

namespace RentaZa.Tests
{
    public class HikVisionDriverTests : RecorderTest
    {
        private readonly IRecorderAlarmHandler driver = new HikVision_NVR_v1_0_0();

        protected override IRecorderAlarmHandler Driver
        {
            get { return driver; }
        }

        /// <summary>
        /// The driver is disconnected and cleaned up before base.Dispose runs.
        /// </summary>
        public override void Dispose()
        {
            driver.Disconnect();
            driver.Cleanup();
            base.Dispose();
        }

        [Fact]
        public void AlarmReachesOnAlarmOccurredWithTheRecorderChannelAndType()
        {
            // Handlers may fire on the driver's own threads, so events are queued in a
            // BlockingCollection for the test thread to take.
            var alarms = new BlockingCollection<RecorderAlarmEventArgs>();
            driver.OnAlarmOccurred += (sender, alarm) => alarms.Add(alarm);
            Assert.True(Listen(driver));
            Recorder.PushAlarm(4, (int)Enum_EventType.Recording_Stopped, false);
            AssertAlarm(alarms, 4, 126);
        }

        [Fact]
        public void DroppedLinkIsReportedAndEndsTheConnection()
        {
            var states = new BlockingCollection<bool>();
            driver.OnConnectionStateChanged += (sender, connected) => states.Add(connected);
            Assert.True(Listen(driver));
            Assert.True(Take(states));
            Recorder.DropAll();
            // This passes only when the next state reported is false and ConnectionStatus is also
            // false.
            Assert.False(Take(states) || driver.ConnectionStatus);
        }
    }
}
