using RentaZa.Comman;
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace SolneVik
{
    public static class Entry_Point
    {
        private static FormVideoPlayer obj_FormVideoPlayer;

        public static SynchronizationContext UISyncContext { get; set; }

        [STAThread]
        static void Main(string[] args)
        {

            // The uninstall switch is checked first; when present, the installer is started and no
            // player window is created.
            if (isUnInstall())
                return;

            try
            {
                // Without an argument the player shows with an empty stream.
                obj_FormVideoPlayer = new FormVideoPlayer(args.Length > 0 ? args[0] : "{}");
                if (args.Length > 0)
                {
                    ExceptionHandler.handleException("Before connect server");
                    ExceptionHandler.handleException(args[0]);
                    // Sizing happens here so the form already has its bounds when Application.Run
                    // shows it.
                    obj_FormVideoPlayer.SetBound();
                }
                Application.Run(obj_FormVideoPlayer);
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
            finally
            {
                // Ends the process on every path, normal close or caught exception.
                Process.GetCurrentProcess().Kill();
            }
        }

        private static bool isUnInstall()
        {
            string[] cmd = Environment.GetCommandLineArgs();
            foreach (string item in cmd)
            {

                // Only the text before '=' is compared, ignoring case, so "/U=pkg" also matches.
                if (item.Split('=')[0].ToLower() == "/u")
                {
                    string msipath = item.Split('=')[1];
                    string sysfolder =
                                   Environment.GetFolderPath(Environment.SpecialFolder.System);
                    // Quotes are removed from the path before it is wrapped in one pair of quotes
                    // for msiexec.
                    ProcessStartInfo processInfo =
                    new ProcessStartInfo(sysfolder + "\\msiexec.exe", "/i \"" + msipath.Replace("\"", "") + "\"");
                    Process.Start(processInfo);
                    Application.Exit();
                    return true;
                }

            }

            return false;
        }
    }
}
