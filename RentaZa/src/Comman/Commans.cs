/*
 * Shared helpers: a title-casing string extension, a helper that runs a delegate on a control's UI
 * thread, and Theams, which loads images and icons from a Resources folder next to the executing
 * assembly. Theams stores that folder in PathTheam on first use. It logs load errors through
 * ExceptionHandler and returns null instead of throwing.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows.Forms;
using VideoOS.Platform;

namespace RentaZa.Comman
{
    public static class StringExtensions
    {
        /// <summary>
        /// Lowercasing first matters because TextInfo.ToTitleCase leaves words that are entirely
        /// uppercase unchanged. With it, "NEW CAMERA" becomes "New Camera". A null string throws.
        /// </summary>
        public static string ToTitleCase(this string s)
        {
            return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(s.ToLower());
        }
    }

    public static class ControlGeneric
    {
        /// <summary>
        /// Invoke is synchronous, so a call from a worker thread blocks until the UI thread has run
        /// the action.
        /// </summary>
        public static void InvokeIfRequired(this Control control, MethodInvoker action)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(action);
            }
            else
            {
                action();
            }
        }
    }

    public static class Theams
    {
        public static string PathTheam { get; set; }
        public static Image GetButtonImage(string buttonImage)
        {
            try
            {
                // A caller may set PathTheam beforehand to point at another folder; only a null
                // value triggers the assembly directory lookup.
                if (PathTheam == null) GetDllPath();
                string fileName = System.IO.Path.Combine(PathTheam, "Resources\\" + buttonImage);
                // A missing file gives null rather than an exception, so callers must accept a
                // null image.
                if (System.IO.File.Exists(fileName))
                {
                    return Image.FromFile(fileName);
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
                return null;
            }
        }

        public static Icon GetButtonIcon(string buttonIcon)
        {
            try
            {
                if (PathTheam == null) GetDllPath();
                string fileName = System.IO.Path.Combine(PathTheam, "Resources\\" + buttonIcon);
                if (System.IO.File.Exists(fileName))
                {
                    return new Icon(fileName);
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
                return null;
            }
        }

        /// <summary>
        /// Sets PathTheam as a side effect, so later image and icon loads reuse this folder.
        /// </summary>
        public static string GetDllPath()
        {
            PathTheam = System.IO.Path.GetDirectoryName(
                            Assembly.GetExecutingAssembly().Location
                        );
            return PathTheam;
        }
    }


}
