using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace RentaZa.Tests
{
    /// <summary>
    /// One fresh database for the whole test run, made as the program makes one. The first
    /// Ensure() saves tests/bin/DBString.json (which DataBase reads beside Tests.exe) pointing at a
    /// new folder under tests/bin/TestDatabases, and runs DataBase.CreateDatabase with the shipped
    /// DbCreator.sql there; later calls return at once. Call it first in every test that uses the
    /// database. ConnectionString (an absolute folder) serves another process too, e.g. the
    /// worker's DBString.json; the stand-in lets both use the file at once.
    /// </summary>
    public static class TestDatabase
    {
        public const string Name = "JALSALIX";
        public const string AdminPassword = "Admin@123";

        public static string ConnectionString { get; private set; }

        public static void Ensure()
        {
            lock (typeof(TestDatabase))
            {
                if (ConnectionString != null)
                    return;
                string folder = Path.Combine(Application.StartupPath, "TestDatabases", DateTime.Now.ToString("yyyyMMdd-HHmmss-fff"));
                Directory.CreateDirectory(folder);
                string connection = "Data Source=" + folder + ";Initial Catalog=" + Name;
                using (var boxes = new MessageBoxes())
                {
                    DataBase.DataBase.SaveConnection(connection, Name);
                    DataBase.DataBase.LoadConnection();
                    // A connection that DataBase opened before this (on the shipped settings) is dropped.
                    typeof(DataBase.DataBase).GetField("_connection", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                    DataBase.DataBase.CreateDatabase(connection, Name);
                    if (!boxes.Texts.Contains("Database & Tables created successfully 🚀"))
                        throw new InvalidOperationException("CreateDatabase failed: " + string.Join(" | ", boxes.Texts));
                }
                ConnectionString = connection;
            }
        }

        /// <summary>
        /// The stand-in's SqlClient types share their names with System.Data's, so tests reach
        /// them by reflection: New("SqlCommand", ...), Invoke(target, method or property, ...).
        /// </summary>
        public static object New(string type, params object[] args)
        {
            return Activator.CreateInstance(typeof(DataBase.DataBase).Assembly.GetType("System.Data.SqlClient." + type), args);
        }

        public static object Invoke(object target, string member, params object[] args)
        {
            try
            {
                return target.GetType().InvokeMember(member, BindingFlags.InvokeMethod | BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance, null, target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// A command on the run's database connection, with parameters given as name, value, ...
        /// </summary>
        public static object Command(string sql, params object[] namesAndValues)
        {
            Ensure();
            object command = New("SqlCommand", sql, DataBase.DataBase.GetConnection());
            for (int i = 0; i < namesAndValues.Length; i += 2)
                Invoke(Invoke(command, "Parameters"), "AddWithValue", namesAndValues[i], namesAndValues[i + 1]);
            return command;
        }

        public static DataTable Query(string sql, params object[] namesAndValues)
        {
            var table = new DataTable();
            Invoke(New("SqlDataAdapter", Command(sql, namesAndValues)), "Fill", table);
            return table;
        }
    }
}
