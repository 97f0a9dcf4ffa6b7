using System;
using System.Threading;
using System.Windows.Forms;
using Xunit.Runners;

namespace RentaZa.Tests
{
    /// <summary>
    /// Runs the tests inside this program, so Application.StartupPath is this folder as it is for
    /// the client, and prints a closing line "N passed, N failed".
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            // Windows Forms starts on this thread before any test runs on another.
            new Control().Dispose();
            // Each player a pane starts keeps a pool thread waiting for the player's window handle,
            // which Mono never gives; enough threads keep the rest of the work going.
            ThreadPool.SetMinThreads(64, 64);
            int passed = 0, failed = 0;
            var done = new ManualResetEvent(false);
            using (var runner = AssemblyRunner.WithoutAppDomain(typeof(Program).Assembly.Location))
            {
                runner.OnTestPassed = info => { Interlocked.Increment(ref passed); Console.WriteLine("PASS " + info.TestDisplayName); };
                runner.OnTestFailed = info =>
                {
                    Interlocked.Increment(ref failed);
                    Console.WriteLine("FAIL " + info.TestDisplayName + Environment.NewLine + info.ExceptionMessage + Environment.NewLine + info.ExceptionStackTrace);
                };
                runner.OnExecutionComplete = info => done.Set();
                // One worker thread runs every test, as one UI thread runs the client.
                runner.Start(args.Length > 0 ? args[0] : null, parallel: false, maxParallelThreads: 1);
                done.WaitOne();
                while (runner.Status != AssemblyRunnerStatus.Idle)
                    Thread.Sleep(100);
            }
            Console.WriteLine("{0} passed, {1} failed", passed, failed);
            // Listener threads of the code under test would keep the process alive.
            Environment.Exit(failed == 0 && passed > 0 ? 0 : 1);
            return 1;
        }
    }
}
