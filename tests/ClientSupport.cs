/*
 * Opens the client's main window signed in as the admin on the shared test database, and lets
 * tests drive it: find tree nodes and panes, click toolbar commands, drop devices onto panes and
 * answer dialogs. Dispose kills each player process the panes started and clears the static player
 * dictionaries, so the next test starts with none. OnDialog has to be called before the code that
 * opens the dialog.
 */
using RentaZa.PlayBack;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace RentaZa.Tests
{
    /// <summary>
    /// The client as its start builds it behind the licence gate: signed in as the admin, with
    /// the main window open.
    /// </summary>
    public sealed class MainWindow : IDisposable
    {
        public readonly Form_Main Form;
        public readonly Ctrl_PlayBack PlayBack;

        public MainWindow()
        {
            // The database has to exist before Login reads its users.
            TestDatabase.Ensure();
            Form = new Form_Main(RentaZa.DataBase.DataBase.Login("admin", TestDatabase.AdminPassword));
            PlayBack = Form.ctrl_PlayBack1;
            Form.Show();
            // Lets the shown window handle its pending messages before a test touches its
            // controls.
            Application.DoEvents();
        }

        public TreeView Tree
        {
            get { return Ui.Find<TreeView>(Form, "tv_Devices"); }
        }

        public TreeNode Node(string name)
        {
            // Searches depth-first through every level and returns the first exact text match, or
            // null if none matches.
            return AllNodes(Tree.Nodes).FirstOrDefault(n => n.Text == name);
        }

        private static System.Collections.Generic.IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in AllNodes(node.Nodes))
                    yield return child;
            }
        }

        public void Command(string button)
        {
            ((ToolStripButton)Ui.Find<ToolStrip>(Form, "ts_Commands").Items[button]).PerformClick();
        }

        public MPlayer Pane(string name)
        {
            return Ui.Find<MPlayer>(Form, name);
        }

        /// <summary>
        /// Drops a device from the tree onto a pane, with the payload the tree drags.
        /// </summary>
        public MPlayer Drop(string pane, int recorderId, int deviceId)
        {
            MPlayer player = Pane(pane);
            // Recorder 3 with device 12 gives the payload "x,3,12".
            var data = new DataObject(DataFormats.StringFormat, "x," + recorderId + "," + deviceId);
            // OnDragDrop is protected, so reflection calls it on the pane's view panel, with no
            // real mouse drag.
            typeof(Control).GetMethod("OnDragDrop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(player.viewPanel, new object[] { new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
            Ui.WaitFor(() => player.nvrDevice != null && player.nvrDevice.ID == deviceId);
            return player;
        }

        public void Dispose()
        {
            // The values are copied first because Remove_DictionaryChannel changes the dictionary
            // inside the loop.
            foreach (MPlayer pane in MPlayer.dic_DroppedNvrChannel.Values.ToList())
            {
                // Either exception means the player process has already gone: no process has that
                // id, or it has exited.
                try
                {
                    Process.GetProcessById(pane._Process_ID).Kill();
                }
                catch (ArgumentException)
                {
                    // The player has gone already.
                }
                catch (InvalidOperationException)
                {
                }
                MPlayer.Remove_DictionaryChannel(pane._Process_ID);
            }
            Ctrl_PlayBack.dic_MediaPlayer.Clear();
            Form.Close();
            Form.Dispose();
        }

        /// <summary>
        /// Drives the next dialog of type T once it shows, on its own UI thread, while the test
        /// thread waits in the code that opened it.
        /// </summary>
        public static void OnDialog<T>(Action<T> drive) where T : Form
        {
            new Thread(() =>
            {
                DateTime end = DateTime.Now.AddSeconds(20);
                while (DateTime.Now < end)
                {
                    try
                    {
                        // Reading OpenForms while another thread opens or closes a form can throw;
                        // the loop then tries again after 50 ms.
                        T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                        if (dialog != null)
                        {
                            // BeginInvoke queues drive on the dialog's thread and returns at once,
                            // so this thread does not wait on the dialog.
                            dialog.BeginInvoke((MethodInvoker)(() => drive(dialog)));
                            return;
                        }
                    }
                    catch (InvalidOperationException)
                    {
                    }
                    Thread.Sleep(50);
                }
            }) { IsBackground = true }.Start();
        }
    }
}
