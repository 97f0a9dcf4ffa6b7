/*
 * Appends error text to a daily log file under ExceptionLogs in the application's startup folder,
 * and checks password strength. Each handleException overload builds a block of a separator, the
 * current time, another separator and the details. It appends the block while holding thisLock, so
 * concurrent writes within this process don't interleave, and any failure while logging is
 * swallowed.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using VideoOS.Platform;

namespace RentaZa.Comman
{
    public class ExceptionHandler
    {
        private static object thisLock = new object();
        private static object _MessageLock = new object();
        public static void handleException(Exception ex)
        {
            lock (thisLock)
            {
                try
                {
                    string s = System.Environment.NewLine + "=====" + System.Environment.NewLine + System.DateTime.Now.ToString() + System.Environment.NewLine + "=====" + System.Environment.NewLine + ex.Source + ex.ToString();
                    File.AppendAllText(GenerateDefaultLogFileName(), s);
                }
                catch
                {//Exceptions
                }
            }
        }

        public static void handleException(string message)
        {
            lock (thisLock)
            {
                try
                {
                    string s = System.Environment.NewLine + "=====" + System.Environment.NewLine + System.DateTime.Now.ToString() + System.Environment.NewLine + "=====" + System.Environment.NewLine + message;
                    File.AppendAllText(GenerateDefaultLogFileName(), s);
                    // Only this overload also writes the text to the console.
                    Console.WriteLine(s);
                }
                catch
                {//exceptions
                }
            }
        }

        public static void handleException(Exception ex, bool showMessageBox)
        {
            lock (thisLock)
            {
                try
                {

                    string s = System.Environment.NewLine + "=====" + System.Environment.NewLine + System.DateTime.Now.ToString() + System.Environment.NewLine + "=====" + System.Environment.NewLine + ex.Source + ex.ToString();
                    File.AppendAllText(GenerateDefaultLogFileName(), s);
                    // The box is shown while thisLock is held, so other threads that log wait
                    // until it is closed.
                    if (showMessageBox)
                        MessageBox.Show(s, "Exception !!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch
                {//Exceptions
                }
            }
        }

        /// <summary>
        /// Method to generate default log file
        /// </summary>
        /// <returns>log file</returns>
        private static string GenerateDefaultLogFileName()
        {
            // CreateDirectory does nothing if the folder exists. The file name is month_day_year
            // without leading zeros, so a new file starts each day.
            Directory.CreateDirectory(Application.StartupPath + "\\ExceptionLogs");
            string logFolder = Application.StartupPath + "\\ExceptionLogs";
            return logFolder + "\\" + System.DateTime.Now.Month.ToString() + "_" + System.DateTime.Now.Day.ToString() + "_" + System.DateTime.Now.Year.ToString() + ".log";


        }

        /// <summary>
        /// Requires at least eight characters, including a lowercase letter, an uppercase letter, a
        /// digit and one of @$!%*?&amp;. For example, "Abcdef1!" passes, while "abcdef1!" fails for
        /// lack of an uppercase letter. A null password throws.
        /// </summary>
        public static bool IsStrongPassword(string password)
        {
            // Regular expression pattern
            var regex = new Regex(@"^(?=.*[a-z])(?=.*[A-Z])(?=.*\d)(?=.*[@$!%*?&]).{8,}$");
            return regex.IsMatch(password);
        } 
    }
}
