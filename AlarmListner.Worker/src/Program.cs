using Mono.Unix;
using Mono.Unix.Native;
using System.Threading;

namespace AlarmListner.Worker
{
    public static class Program
    {
        /// <summary>
        /// Runs the worker until Ctrl+C or SIGTERM; Stop disconnects the recorders, and the
        /// worker then ends the process.
        /// </summary>
        public static void Main()
        {
            IntegrationServiceWorker.Instance.Start();
            UnixSignal.WaitAny(new[] { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) });
            IntegrationServiceWorker.Instance.Stop();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
