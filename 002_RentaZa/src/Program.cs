using RentaZa.Comman;
using RentaZa.PlayBack;
using System;
using System.Windows.Forms;

namespace RentaZa
{
    static class Program
    {
        /// <summary>
        /// The client starts behind the licence check: without a valid licence only the licence
        /// window opens.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            if (!LicenseManager.Verify(""))
            {
                Application.Run(new Form_LicenseUpdate());
            }
        }
    }
}
