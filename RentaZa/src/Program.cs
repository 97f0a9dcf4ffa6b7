using RentaZa.Comman;
using RentaZa.DataBase;
using RentaZa.PlayBack;
using System;
using System.Windows.Forms;

namespace RentaZa
{
    static class Program
    {
        /// <summary>
        /// The client starts behind the licence check: without a valid licence only the licence
        /// window opens. Then the database, the settings, the sign-in and the main window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            new IMEnvironmentManager();
            if (!LicenseManager.Verify(""))
            {
                Application.Run(new Form_LicenseUpdate());
            }

            DBStringJson dbConfig = RentaZa.DataBase.DataBase.LoadConnectionCreate();
            RentaZa.DataBase.DataBase.CreateDatabase(dbConfig.DBString, dbConfig.DBName);
            UserConfig.Load();

            using (Form_Login login = new Form_Login())
            {
                if (login.ShowDialog() != DialogResult.OK)
                    return;
                Application.Run(new Form_Main(login.UserDetails));
            }
        }
    }
}
