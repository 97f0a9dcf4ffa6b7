using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RentaZa.Tests
{
    /// <summary>
    /// Answers every message box that opens while it lives and keeps the texts, so code that
    /// shows one does not block the test.
    /// </summary>
    public sealed class MessageBoxes : IDisposable
    {
        private readonly List<string> texts = new List<string>();
        private readonly HashSet<Form> answered = new HashSet<Form>();
        private readonly System.Threading.Timer timer;

        public MessageBoxes()
        {
            timer = new System.Threading.Timer(_ => AnswerOpen(), null, 100, 100);
        }

        public List<string> Texts
        {
            get { lock (texts) return texts.ToList(); }
        }

        private void AnswerOpen()
        {
            try
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (form.GetType().Name != "MessageBoxForm" || !answered.Add(form))
                        continue;
                    string text = (string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                    lock (texts) texts.Add(text);
                    form.BeginInvoke((MethodInvoker)form.Close);
                }
            }
            catch (InvalidOperationException)
            {
                // The form list changed while it was read; the next tick reads it again.
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }

    public static class Ui
    {
        /// <summary>
        /// Pumps the message loop until the condition holds or the time is up.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            // What the loop runs may start async void work that never ends here (a pane waits for
            // its player's window handle, which Mono never gives), so the test framework's context,
            // which waits for such work, is set aside meanwhile.
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
                while (!condition())
                {
                    if (DateTime.Now > end)
                        return false;
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                return true;
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Raises a mouse event on a control as a press or release of the left button would.
        /// </summary>
        public static void Mouse(Control control, string handler, int x = 1, int y = 1)
        {
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
