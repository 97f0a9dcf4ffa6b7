/*
 * Saves and loads the SQL Server connection settings from a JSON file beside the executable,
 * creates the database from a script, and wraps every table and stored-procedure call the program
 * makes. These calls cover devices and their channels, users and their permissions, user-to-device
 * and layout-to-panel mappings, layouts, dashboard counts and incident events. A static
 * constructor loads the settings once. After that, every data method gets the one shared, lazily
 * opened connection from GetConnection. Many methods catch errors, pass them to the exception
 * handler or a message box, and return a fallback (null, false, -1 or an empty or partial list);
 * the layout, mapping-delete, user-save, dashboard and incident methods let exceptions reach the
 * caller.
 */
using RentaZa.Comman;
using RentaZa.PlayBack;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using VideoOS.Platform;

namespace RentaZa.DataBase
{
    /// <summary>
    /// All state is static, so every caller in the process shares the same settings and the same
    /// connection object.
    /// </summary>
    public static class DataBase
    {
        /// <summary>
        /// The single connection handed out by GetConnection. It is created on first use and
        /// reopened there whenever it is not in the Open state. No method here disposes it.
        /// </summary>
        private static SqlConnection _connection;
        /// <summary>
        /// Guards the check, load, create and open sequence in GetConnection, so two threads cannot
        /// both create a connection object.
        /// </summary>
        private static readonly object _lock = new object();
        /// <summary>
        /// Filled from the DBString entry of DBString.json by LoadConnection. Empty means no
        /// settings are held yet, and GetConnection will try loading again.
        /// </summary>
        private static string ConnectionString = "";

        /// <summary>
        /// Filled by LoadConnection from the DBName entry of the same file.
        /// </summary>
        private static string DataBaseName = "";

        /// <summary>
        /// Runs once, before any member is first used, so the settings file is read before any
        /// query. If the file is missing, the error is reported, the fields stay empty and
        /// GetConnection retries later.
        /// </summary>
        static DataBase()
        {
            LoadConnection();
        }

        /// <summary>
        /// Overwrites DBString.json with both values as indented JSON and confirms with a message
        /// box. It does not touch the in-memory ConnectionString, and GetConnection reloads only
        /// while that string is empty, so an already loaded connection keeps its old settings.
        /// </summary>
        public static void SaveConnection(string connString, string dbName)
        {
            try
            {
                string path = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), @"DBString.json");
                DBStringJson dbConfig = new DBStringJson { DBString = connString, DBName = dbName };
                string json = JsonConvert.SerializeObject(dbConfig, Formatting.Indented);
                File.WriteAllText(path, json);
                // Shown only after the write has succeeded. A failed write goes to the catch, and
                // no confirmation appears.
                MessageBox.Show("Connection saved successfully ✅");

            }
            catch(Exception ex)
            {
                Comman.ExceptionHandler.handleException("SaveConnection Error : " + ex);
            }
           

        }

        /// <summary>
        /// Works in two phases on two private connections. The first runs against master and
        /// creates the database if it is absent. The second runs against the target database and
        /// executes every batch of DbCreator.sql. A failure at any step is reported through the
        /// exception handler, and the steps already done stay in place.
        /// </summary>
        public static void CreateDatabase(string connString, string dbName)
        {
            try
            {
                // Points the connection at master by plain text replacement, so this only works
                // when connString contains exactly "Initial Catalog=" followed by dbName. For
                // "Server=.;Initial Catalog=Shop;..." and dbName "Shop" the result holds "Initial
                // Catalog=master". A string spelled with "Database=" or with different spacing is
                // left unchanged.
                string masterConn = connString.Replace("Initial Catalog=" + dbName, "Initial Catalog=master");

                using (SqlConnection conn = new SqlConnection(masterConn))
                {
                    conn.Open();

                    // The name travels as a parameter and is wrapped by QUOTENAME inside dynamic
                    // SQL, because CREATE DATABASE cannot take a variable directly. The IF NOT
                    // EXISTS check makes the call do nothing when the database already exists.
                    string query = @"
            IF NOT EXISTS (SELECT * FROM sys.databases WHERE name = @DbName)
            BEGIN
                DECLARE @sql NVARCHAR(MAX) = N'CREATE DATABASE ' + QUOTENAME(@DbName);
                EXEC(@sql)
            END";

                    SqlCommand cmd = new SqlCommand(query, conn);
                    cmd.Parameters.AddWithValue("@DbName", (object)dbName ?? DBNull.Value);
                    cmd.ExecuteNonQuery();
                }

                // This connection uses the caller's original string, so the script runs inside the
                // database that was just created.
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    conn.Open();

                    string file = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DbCreator.sql");

                    // A missing script ends the method after the database itself has been created,
                    // which leaves that database without the script's objects.
                    if (!File.Exists(file))
                    {
                        MessageBox.Show("DbCreator.sql file not found ❌");
                        return;
                    }

                    string script = File.ReadAllText(file);

                    // Splits the script on lines that hold only GO, in any case and with optional
                    // whitespace around it, because GO is a batch separator for client tools, not
                    // a statement the server accepts. "CREATE TABLE A(...)\nGO\nCREATE TABLE
                    // B(...)" yields two batches, and the GO lines themselves are dropped.
                    string[] commands = System.Text.RegularExpressions.Regex.Split(
                        script,
                        @"^\s*GO\s*$",
                        System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.IgnoreCase
                    );

                    foreach (string cmdText in commands)
                    {
                        Console.WriteLine(cmdText);
                        // A trailing GO or two GO lines in a row leave empty or whitespace-only
                        // pieces, which are skipped rather than sent.
                        if (string.IsNullOrWhiteSpace(cmdText))
                            continue;

                        // Batches run in file order, so a later batch can rely on objects made by
                        // earlier ones. The first failing batch ends the loop through the catch,
                        // and the batches before it stay applied.
                        SqlCommand cmd = new SqlCommand(cmdText, conn);
                        cmd.ExecuteNonQuery();
                    }

                    MessageBox.Show("Database & Tables created successfully 🚀");
                }
            }
            catch (Exception ex)
            {    
                Comman.ExceptionHandler.handleException("CreateDatabase Error : " + ex);
            }
        }

        /// <summary>
        /// Returns the saved settings. If the file does not exist yet, it first creates one with an
        /// empty connection string and a default database name. It does not set ConnectionString or
        /// DataBaseName, and it returns null if reading, parsing or writing fails.
        /// </summary>
        public static DBStringJson LoadConnectionCreate()
        {
            try
            {
                string path = Path.Combine(
                Path.GetDirectoryName(Application.ExecutablePath),
                "DBString.json"
            );
                if (!File.Exists(path))
                {
                    DBStringJson dbConfig = new DBStringJson { DBString = "", DBName = "JALSALIX" };
                    string json = JsonConvert.SerializeObject(dbConfig, Formatting.Indented);
                    File.WriteAllText(path, json);
                    // The freshly written defaults are returned directly, so the caller sees the
                    // same values that are now on disk.
                    return dbConfig;
                }
                else
                {
                    string json = File.ReadAllText(path);
                    DBStringJson dbConfig = JsonConvert.DeserializeObject<DBStringJson>(json);
                    return dbConfig;
                }
            }
            catch(Exception ex)
            {
                // Callers get null here rather than a settings object, and must check for it.
                Comman.ExceptionHandler.handleException("LoadConnection Error : " + ex);
                return null;
            }




        }

        /// <summary>
        /// Reads DBString.json into the two static fields. If the file is missing or unreadable,
        /// the error is reported and the fields keep their previous values. Unlike
        /// LoadConnectionCreate, it creates nothing.
        /// </summary>
        public static void LoadConnection()
        {
            try
            {
                string path = Path.Combine(
                    Path.GetDirectoryName(Application.ExecutablePath),
                    "DBString.json"
                );

                string json = File.ReadAllText(path);
                DBStringJson dbConfig = JsonConvert.DeserializeObject<DBStringJson>(json);

                ConnectionString = dbConfig.DBString;
                DataBaseName = dbConfig.DBName;
            }
            catch(Exception ex)
            {
                Comman.ExceptionHandler.handleException("LoadConnection Error : " + ex);
            }
        }

        /// <summary>
        /// Every data method in this class calls this to get the one shared connection. Under the
        /// lock it loads settings if none are held, creates the connection object once, and opens
        /// it whenever its state is not Open. Any failure, including an empty connection string
        /// after reloading, is reported and null is returned, so callers can receive a null
        /// connection.
        /// </summary>
        public static SqlConnection GetConnection()
        {
            try
            {
                lock (_lock)
                {
                    // The static constructor may have failed to load settings, so an empty string
                    // triggers one more attempt before giving up.
                    if (string.IsNullOrEmpty(ConnectionString))
                    {
                        LoadConnection();
                    }
                    if (string.IsNullOrEmpty(ConnectionString))
                        throw new Exception("Connection string not initialized!");

                    // The object is created only once, and later calls reuse it even if the
                    // settings file has changed since.
                    if (_connection == null)
                    {
                        _connection = new SqlConnection(ConnectionString);
                    }

                    // Reopens the shared connection if it was closed after the last call, so
                    // callers always receive it open when no error occurred.
                    if (_connection.State != ConnectionState.Open)
                        _connection.Open();

                    return _connection;
                }
            }
            catch(Exception ex)
            {
                Comman.ExceptionHandler.handleException("GetConnection Error : " + ex);
                return null;
            }
        }

        /// <summary>
        /// Runs any SQL text as a non-query on the shared connection. True means it ran without an
        /// exception, not that any rows changed.
        /// </summary>
        public static bool ExecSql(string sql)
        {
            try
            {
                using (SqlCommand cmd = new SqlCommand(sql, GetConnection()))
                {
                    cmd.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception ex)
            {
                Comman.ExceptionHandler.handleException("ExecSql Error : " + ex);
                return false;
            }
        }

        /// <summary>
        /// Looks up a device by its exact name and returns the first row read, built as an Nvr. It
        /// returns null when no row matches or on error. Unlike the other device readers, it does
        /// not fill ParentId.
        /// </summary>
        public static Devices GetDeviceByName(string name)
        {
            try
            {
                using (SqlCommand cmd = new SqlCommand("SELECT * FROM Devices WHERE Name=@Name", GetConnection()))
                {
                    cmd.Parameters.AddWithValue("@Name", name);

                    using (SqlDataReader r = cmd.ExecuteReader())
                    {
                        // Returning from inside the using blocks still disposes the reader and the
                        // command.
                        if (!r.Read()) return null;

                        // Status and RecStatus may be NULL in the table, and NULL is read as 0
                        // here and in the other device readers. ID, DeviceType, UserId and IsPTZ
                        // must be non-NULL here, because Convert cannot turn DBNull into a number
                        // or bool.
                        return new Nvr
                        {
                            ID = Convert.ToInt32(r["ID"]),
                            DeviceType = Convert.ToInt32(r["DeviceType"]),
                            Name = r["Name"].ToString(),
                            Username = r["Username"].ToString(),
                            Password = r["Password"].ToString(),
                            IPAddress = r["IPAddress"].ToString(),
                            ChannelNo = r["ChannelNo"].ToString(),
                            UserId = Convert.ToInt32(r["UserId"]),
                            IsPTZ = Convert.ToBoolean(r["IsPTZ"]),
                            IsConnected = r["Status"] == DBNull.Value ? 0 : Convert.ToInt32(r["Status"]),
                            Recording_Status = r["RecStatus"] == DBNull.Value ? 0 : Convert.ToInt32(r["RecStatus"])
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                Comman.ExceptionHandler.handleException("GetDeviceByName Error : " + ex);
                return null;
            }
        }
        public static int InsertUpdateNVR(Nvr nvr, bool retried = false)
        {
            try
            {
                using (SqlCommand cmd = new SqlCommand("In_InsertNVR", GetConnection()))
                {
                    cmd.CommandType = CommandType.StoredProcedure;

                    // Output parameter
                    var outputId = new SqlParameter("@ID", SqlDbType.Int)
                    {
                        Direction = ParameterDirection.InputOutput,
                        Value = (object)nvr.ID ?? DBNull.Value
                    };

                    cmd.Parameters.Add(outputId);

                    cmd.Parameters.AddWithValue("@DeviceType", nvr.DeviceType);
                    cmd.Parameters.AddWithValue("@Name", nvr.Name);
                    cmd.Parameters.AddWithValue("@Username", nvr.Username);
                    cmd.Parameters.AddWithValue("@Password", nvr.Password);
                    cmd.Parameters.AddWithValue("@IPAddress", nvr.IPAddress);
                    // A null ChannelNo is replaced with "-1" on the caller's own object, so the
                    // object still carries that value after the call.
                    if (nvr.ChannelNo == null)
                        nvr.ChannelNo = "-1";
                    cmd.Parameters.AddWithValue("@ChannelNo", nvr.ChannelNo);
                    // ParentId is stored in the Frk column. The readers map Frk back to ParentId,
                    // and GetChannelDetailsByNvrId filters on it.
                    cmd.Parameters.AddWithValue("@Frk", nvr.ParentId);
                    cmd.Parameters.AddWithValue("@UserId", nvr.UserId);
                    cmd.Parameters.AddWithValue("IsPTZ", nvr.IsPTZ);
                    cmd.Parameters.AddWithValue("Status", nvr.IsConnected);
                    cmd.Parameters.AddWithValue("RecStatus", nvr.Recording_Status);

                    cmd.ExecuteNonQuery();

                    // Read only after ExecuteNonQuery, once the procedure has written @ID. Sending
                    // ID 0 and getting 17 back returns 17.
                    return Convert.ToInt32(outputId.Value);
                }
            }
            catch (Exception ex)
            {
                // An error that names the procedure is tried once more.
                if (!retried && ex.Message.Contains("In_InsertNVR"))
                {
                    // The retried flag limits this to one extra attempt. The second call builds a
                    // new command and asks GetConnection again, which reopens the shared
                    // connection if it was closed.
                    return InsertUpdateNVR(nvr, true);
                }
                Comman.ExceptionHandler.handleException("InsertUpdateNVR Error : " + ex);
                // -1 tells the caller the save failed.
                return -1;
            }
        }

        /// <summary>
        /// Finds a user whose username and password both match the given values and returns their
        /// details, with each permission column as an int. It returns null when nothing matches or
        /// on error.
        /// </summary>
        public static Comman.UserDetails Login(string username, string password)
        {
            try
            {
                string query = @"SELECT 
                                Id,
                                UserTypeId,
                                Username,
                                Password,
                                Live,
                                PTZ,
                                Playback,
                                Export,
                                DeviceModification
                             FROM Users
                             WHERE Username = @Username AND Password = @Password";

                using (SqlCommand cmd = new SqlCommand(query, GetConnection()))
                {
                    cmd.Parameters.AddWithValue("@Username", username);
                    cmd.Parameters.AddWithValue("@Password", password);

                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        // If several rows share the same credentials, only the first one read is
                        // used.
                        if (dr.Read())
                        {
                            UserDetails user = new UserDetails
                            {
                                UserId = Convert.ToInt32(dr["Id"]),
                                username = dr["Username"].ToString(),
                                password = dr["Password"].ToString(),
                                userType = (UserType)Convert.ToInt32(dr["UserTypeId"]),
                                Live = Convert.ToInt32(dr["Live"]),
                                PTZ = Convert.ToInt32(dr["PTZ"]),
                                Playback = Convert.ToInt32(dr["Playback"]),
                                Export = Convert.ToInt32(dr["Export"]),
                                DeviceModification = Convert.ToInt32(dr["DeviceModification"])
                            };

                            return user;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Comman.ExceptionHandler.handleException("Login Error: " + ex);
            }

            return null;
        }

        /// <summary>
        /// Saves the user through InsUpd_User, writes the id the procedure returns back into the
        /// same object, and returns that object. It returns null on error, and the passed object
        /// then keeps its old UserId.
        /// </summary>
        public static UserDetails InsertUpdateUserDetails(Comman.UserDetails userDetails)
        {
            try
            {
                using (SqlCommand cmd = new SqlCommand("InsUpd_User", GetConnection()))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    var outputId = new SqlParameter("@ID", SqlDbType.Int)
                    {
                        Direction = ParameterDirection.InputOutput,
                        Value = (object)userDetails.UserId ?? DBNull.Value
                    };
                    cmd.Parameters.Add(outputId);
                    cmd.Parameters.AddWithValue("@UserTypeId", (int)userDetails.userType);
                    cmd.Parameters.AddWithValue("@Username", userDetails.username);
                    cmd.Parameters.AddWithValue("@Password", userDetails.password);
                    cmd.Parameters.AddWithValue("@DeviceModification", userDetails.DeviceModification);
                    cmd.Parameters.AddWithValue("@Live", userDetails.Live);
                    cmd.Parameters.AddWithValue("@PTZ", userDetails.PTZ);
                    cmd.Parameters.AddWithValue("@Playback", userDetails.Playback);
                    cmd.Parameters.AddWithValue("@Export", userDetails.Export);
                    cmd.ExecuteNonQuery();
                    // Taken from the InputOutput parameter after execution, so the returned object
                    // carries whatever id the procedure left there.
                    userDetails.UserId = Convert.ToInt32(outputId.Value);
                    return userDetails;
                }
            }
            catch (Exception ex)
            {
                Comman.ExceptionHandler.handleException("InsertUpdateUser Error : " + ex);
                return null;
            }
        }

        /// <summary>
        /// Lists every user in id order, except any whose username is "admin" in any letter case.
        /// An error is shown in a message box, and the users read up to that point are still
        /// returned.
        /// </summary>
        public static List<UserDetails> GetAllUser()
        {
            List<UserDetails> users = new List<UserDetails>();
            try
            {
                SqlConnection conn = GetConnection();
                using (SqlCommand cmd = new SqlCommand("SELECT * FROM Users ORDER BY Id", conn))
                {
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            UserDetails user = new UserDetails
                            {
                                UserId = Convert.ToInt32(dr["Id"]),
                                username = dr["Username"].ToString(),
                                password = dr["Password"].ToString(),
                                userType = (UserType)Convert.ToInt32(dr["UserTypeId"]),
                                Live = Convert.ToInt32(dr["Live"]),
                                PTZ = Convert.ToInt32(dr["PTZ"]),
                                Playback = Convert.ToInt32(dr["Playback"]),
                                Export = Convert.ToInt32(dr["Export"]),
                                DeviceModification = Convert.ToInt32(dr["DeviceModification"])
                            };
                            // ToLower means "Admin" and "ADMIN" are left out too. GetDevices uses
                            // the same name test to give that user the full device list.
                            if (user.username.ToLower() != "admin")
                                users.Add(user);
                        }
                    }
                }
            }
            catch(Exception ex) 
            {
                // The error is only displayed, so a caller cannot tell a failed read from a short
                // list.
                MessageBox.Show(ex.Message);
            }
            return users;
        }

        /// <summary>
        /// True when at least one row has this username. An error is shown in a message box and
        /// then reported as false, the same as "not in use".
        /// </summary>
        public static bool IsUserNameAlreadyInDB(string username)
        {
            bool exists = false;
            try
            {
                SqlConnection conn = GetConnection();
                using (SqlCommand cmd = new SqlCommand("SELECT COUNT(1) FROM Users WHERE Username = @username", conn))
                {
                    cmd.Parameters.AddWithValue("@username", username);
                    int count = Convert.ToInt32(cmd.ExecuteScalar());
                    exists = count > 0;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return exists;
        }

        /// <summary>
        /// Reads devices from the GetDevicesByUser procedure for the given user id and type; which
        /// devices come back is decided in the procedure. Errors are reported, and whatever rows
        /// were read before the failure are returned.
        /// </summary>
        public static List<Nvr> GetDevicesByUser(int userId, int userTypeId)
        {
            List<Nvr> devices = new List<Nvr>();

            try
            {
                SqlConnection conn = GetConnection();
                SqlCommand cmd = new SqlCommand("GetDevicesByUser", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@UserId", userId);
                cmd.Parameters.AddWithValue("@UserTypeId", userTypeId);

                // The procedure's result set must include every column read below, including Frk
                // for the parent id.
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        devices.Add(new Nvr
                        {
                            ID = Convert.ToInt32(dr["ID"]),
                            DeviceType = Convert.ToInt32(dr["DeviceType"]),
                            Name = dr["Name"].ToString(),
                            Username = dr["Username"].ToString(),
                            Password = dr["Password"].ToString(),
                            IPAddress = dr["IPAddress"].ToString(),
                            ParentId = Convert.ToInt32(dr["Frk"]),
                            ChannelNo = dr["ChannelNo"].ToString(),
                            UserId = dr["UserId"] == DBNull.Value ? 0 : Convert.ToInt32(dr["UserId"]),
                            IsPTZ = Convert.ToBoolean(dr["IsPTZ"]),
                            IsConnected = dr["Status"] == DBNull.Value ? 0 : Convert.ToInt32(dr["Status"]),
                            Recording_Status = dr["RecStatus"] == DBNull.Value ? 0 : Convert.ToInt32(dr["RecStatus"])
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Comman.ExceptionHandler.handleException("GetDevicesByUser Error : " + ex);
            }

            return devices;
        }

        /// <summary>
        /// Returns every device whose Frk equals the given id, that is, the rows pointing at that
        /// parent. The list is empty when none match or on error.
        /// </summary>
        public static List<Nvr> GetChannelDetailsByNvrId(int id)
        {
            List<Nvr> devices = new List<Nvr>();
            try
            {
                using (SqlCommand cmd = new SqlCommand("SELECT * FROM Devices WHERE Frk=@ID", GetConnection()))
                {
                    cmd.Parameters.AddWithValue("@ID", id);

                    using (SqlDataReader r = cmd.ExecuteReader())
                    {
                        while (r.Read())
                        {
                            devices.Add(new Nvr
                            {
                                ID = Convert.ToInt32(r["ID"]),
                                DeviceType = Convert.ToInt32(r["DeviceType"]),
                                Name = r["Name"].ToString(),
                                Username = r["Username"].ToString(),
                                Password = r["Password"].ToString(),
                                IPAddress = r["IPAddress"].ToString(),
                                ParentId = Convert.ToInt32(r["Frk"]),
                                ChannelNo = r["ChannelNo"].ToString(),
                                IsPTZ = Convert.ToBoolean(r["IsPTZ"]),
                                UserId = r["UserId"] == DBNull.Value ? 0 : Convert.ToInt32(r["UserId"]),
                                IsConnected = r["Status"] == DBNull.Value ? 0 : Convert.ToInt32(r["Status"]),
                                Recording_Status = r["RecStatus"] == DBNull.Value ? 0 : Convert.ToInt32(r["RecStatus"])
                            });
                        }

                    }
                }
            }
            catch(Exception ex)
            {
                Comman.ExceptionHandler.handleException("GetChannelDetailsByNvrId Error : " + ex);
            }
            return devices;
        }

        /// <summary>
        /// Returns the first device with the given parent id and channel number, or null when there
        /// is none or the query fails. The error text reuses the GetChannelDetailsByNvrId label.
        /// </summary>
        public static Nvr GetChannelDetailsByNvrIdAndChannelNo(int id, int chNo)
        {
            try
            {
                using (SqlCommand cmd = new SqlCommand("SELECT * FROM Devices WHERE Frk=@ID and ChannelNo=@ChannelNo", GetConnection()))
                {
                    cmd.Parameters.AddWithValue("@ID", id);
                    cmd.Parameters.AddWithValue("@ChannelNo", chNo);

                    using (SqlDataReader r = cmd.ExecuteReader())
                    {
                        // The loop body returns on its first pass, so at most one row is ever
                        // read.
                        while (r.Read())
                        {
                            return new Nvr
                            {
                                ID = Convert.ToInt32(r["ID"]),
                                DeviceType = Convert.ToInt32(r["DeviceType"]),
                                Name = r["Name"].ToString(),
                                Username = r["Username"].ToString(),
                                Password = r["Password"].ToString(),
                                IPAddress = r["IPAddress"].ToString(),
                                ParentId = Convert.ToInt32(r["Frk"]),
                                ChannelNo = r["ChannelNo"].ToString(),
                                IsPTZ = Convert.ToBoolean(r["IsPTZ"]),
                                UserId = r["UserId"] == DBNull.Value ? 0 : Convert.ToInt32(r["UserId"]),
                                IsConnected = r["Status"] == DBNull.Value ? 0 : Convert.ToInt32(r["Status"]),
                                Recording_Status = r["RecStatus"] == DBNull.Value ? 0 : Convert.ToInt32(r["RecStatus"])
                            };
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Comman.ExceptionHandler.handleException("GetChannelDetailsByNvrId Error : " + ex);
            }
            return null;
        }

        /// <summary>
        /// Removes the device's user mappings, then the device row, and returns false if either
        /// step throws. The two steps are separate statements, so if the second one fails, the
        /// mappings are already gone.
        /// </summary>
        public static bool Delete(Devices dev)
        {
            try
            {
                // Mappings go first, so no DeviceUserMapping row is left naming an id that no
                // longer exists.
                DeleteDeviceMapping(dev.ID);
                string query = "DELETE FROM Devices WHERE ID=@ID";
                using (SqlCommand cmd = new SqlCommand(query, GetConnection()))
                {
                    cmd.Parameters.AddWithValue("@ID", dev.ID);
                    cmd.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception ex)
            {
                Comman.ExceptionHandler.handleException("Delete Error : " + ex);
                return false;
            }
        }

        /// <summary>
        /// Changes only the name, username, password and IP address of the row with this ID. Type,
        /// channel, parent, owner and statuses stay as stored. True means no exception was thrown,
        /// even if no row had that ID.
        /// </summary>
        public static bool Update(Nvr dev)
        {
            try
            {
                string query = @"
        UPDATE Devices
        SET
            Name = @Name,
            Username = @Username,
            Password = @Password,
            IPAddress = @IPAddress
        WHERE ID = @ID";
                using (SqlCommand cmd = new SqlCommand(query, GetConnection()))
                {
                    cmd.Parameters.AddWithValue("@ID", dev.ID);
                    cmd.Parameters.AddWithValue("@Name", dev.Name);
                    cmd.Parameters.AddWithValue("@Username", dev.Username);
                    cmd.Parameters.AddWithValue("@Password", dev.Password);
                    cmd.Parameters.AddWithValue("@IPAddress", dev.IPAddress);

                    cmd.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception ex)
            {
                Comman.ExceptionHandler.handleException("Update Error : " + ex);
                return false;
            }
        }

        /// <summary>
        /// Uses the same matching rule as Login but only reports whether such a row exists. Errors
        /// count as invalid.
        /// </summary>
        public static bool ValidateUser(string username, string password)
        {
            try
            {
                using (SqlCommand cmd = new SqlCommand("SELECT COUNT(1) FROM Users WHERE Username=@u AND Password=@p", GetConnection()))
                {
                    cmd.Parameters.AddWithValue("@u", username);
                    cmd.Parameters.AddWithValue("@p", password);
                    int count = Convert.ToInt32(cmd.ExecuteScalar());
                    return count > 0;
                }
            }
            catch (Exception ex)
            {
                Comman.ExceptionHandler.handleException("ValidateUser Error : " + ex);
                return false;
            }
        }

        /// <summary>
        /// Formats as year-month-day with 24-hour time and the seconds always written as 00, so
        /// 14:37:52 comes out as 14:37:00. The fallback returns the current time in the default
        /// format.
        /// </summary>
        public static string ChangeDateTimeFormat(DateTime dt)
        {
            try
            {
                return dt.ToString("yyyy-MM-dd HH:mm:00");
            }
            catch(Exception ex)
            {
                Comman.ExceptionHandler.handleException("ChangeDateTimeFormat Error : " + ex);
                return DateTime.Now.ToString();
            }
        }

        /// <summary>
        /// Fills Ctrl_PlayBack.dic_CameraIds with the devices this user may see. A user named admin
        /// (any case) gets the GetDevicesByUser result, and anyone else gets the devices listed for
        /// them in DeviceUserMapping. It returns true after filling, even when nothing was added,
        /// and false on error.
        /// </summary>
        public static bool GetDevices(Comman.UserDetails userDetails)
        {
            try
            {
                
                List<Nvr> devices = new List<Nvr>();
                if(userDetails.username.ToLower() == "admin")
                    devices = GetDevicesByUser(userDetails.UserId, (int)userDetails.userType);
                else
                {
                    List<int> lst_id = GetIdsUserMapping(userDetails.UserId);
                    // A user with no mappings skips the device query and keeps the empty list.
                    if (lst_id.Count > 0)
                    {
                        devices = GetDeviceByDeviceIdList_OrderBy(lst_id);
                    }
                }
                if (devices == null) return false;
                // Entries already present are kept, so a device loaded earlier is not replaced by
                // a newer copy. Repeated calls only add ids that are missing.
                foreach (var device in devices)
                {
                    if (!Ctrl_PlayBack.dic_CameraIds.ContainsKey(device.ID))
                        Ctrl_PlayBack.dic_CameraIds.TryAdd(device.ID, device);
                }

                return true;
            }
            catch(Exception ex)
            {
                Comman.ExceptionHandler.handleException("GetDevices Error : " + ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the device ids mapped to the user, in the order the server returns them. Errors
        /// show a message box, and the ids read so far are returned.
        /// </summary>
        public static List<int> GetIdsUserMapping(int userId)
        {
            List<int> lst_ids = new List<int>();
            try
            {
                SqlConnection conn = GetConnection();

                using (SqlCommand cmd = new SqlCommand(@"SELECT DeviceId FROM DeviceUserMapping WHERE UserId = @uid", conn))
                {
                    cmd.Parameters.AddWithValue("@uid", userId);

                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            lst_ids.Add(Convert.ToInt32(dr["DeviceId"]));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.Message);
            }
            return lst_ids;
        }

        /// <summary>
        /// Loads the devices whose ids are in the list, sorted by id, using one SQL parameter per
        /// id. Null or empty input returns an empty list without touching the database, and errors
        /// show a message box.
        /// </summary>
        public static List<Nvr> GetDeviceByDeviceIdList_OrderBy(List<int> deviceIds)
        {
            List<Nvr> _list_Nvr = new List<Nvr>();
            try
            {
                if (deviceIds == null || deviceIds.Count == 0)
                    return _list_Nvr;

                SqlConnection conn = GetConnection();

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;

                    // Build IN () list: @id0, @id1, @id2,...
                    List<string> paramNames = new List<string>();

                    // For ids [5, 9, 12] this adds @id0=5, @id1=9 and @id2=12, and the clause
                    // becomes "Id IN (@id0,@id1,@id2)". A repeated id adds a repeated parameter,
                    // but each matching row still comes back only once.
                    for (int i = 0; i < deviceIds.Count; i++)
                    {
                        string pName = "@id" + i;
                        paramNames.Add(pName);
                        cmd.Parameters.AddWithValue(pName, deviceIds[i]);
                    }

                    cmd.CommandText = @"
                    SELECT *
                    FROM Devices
                    WHERE Id IN (" + string.Join(",", paramNames) + @")
                    ORDER BY Id";

                    // Because of ORDER BY Id, the result follows id order, not the order of the
                    // input list.
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            _list_Nvr.Add(new Nvr
                            {
                                ID = Convert.ToInt32(dr["ID"]),
                                DeviceType = Convert.ToInt32(dr["DeviceType"]),
                                Name = dr["Name"].ToString(),
                                Username = dr["Username"].ToString(),
                                Password = dr["Password"].ToString(),
                                IPAddress = dr["IPAddress"].ToString(),
                                ParentId = Convert.ToInt32(dr["Frk"]),
                                ChannelNo = dr["ChannelNo"].ToString(),
                                UserId = dr["UserId"] == DBNull.Value ? 0 : Convert.ToInt32(dr["UserId"]),
                                IsPTZ = Convert.ToBoolean(dr["IsPTZ"]),
                                IsConnected = dr["Status"] == DBNull.Value ? 0 : Convert.ToInt32(dr["Status"]),
                                Recording_Status = dr["RecStatus"] == DBNull.Value ? 0 : Convert.ToInt32(dr["RecStatus"])
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return _list_Nvr;
        }


        public static int SaveUser(int? id, int userTypeId, string username, string password, bool deviceModification, bool live, bool ptz, bool playback, bool export)
        {


            int output = 0;
            SqlConnection conn = GetConnection();

            using (SqlCommand cmd = new SqlCommand("InsUpd_User", conn))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                var outputId = new SqlParameter("@Id", SqlDbType.Int)
                {
                    Direction = ParameterDirection.InputOutput,
                    Value = (object)id ?? DBNull.Value
                };
                cmd.Parameters.Add(outputId);

                
                
                cmd.Parameters.AddWithValue("@UserTypeId", userTypeId);
                cmd.Parameters.AddWithValue("@Username", username);
                cmd.Parameters.AddWithValue("@Password", password);
                // Typed as Bit so the bools arrive as 1 or 0. InsertUpdateUserDetails sends the
                // same permissions as ints.
                cmd.Parameters.Add("@DeviceModification", SqlDbType.Bit).Value = deviceModification;
                cmd.Parameters.Add("@Live", SqlDbType.Bit).Value = live;
                cmd.Parameters.Add("@PTZ", SqlDbType.Bit).Value = ptz;
                cmd.Parameters.Add("@Playback", SqlDbType.Bit).Value = playback;
                cmd.Parameters.Add("@Export", SqlDbType.Bit).Value = export;

                cmd.ExecuteNonQuery();
                // Read by name from the collection; this is the same parameter object as outputId.
                output = Convert.ToInt32(cmd.Parameters["@Id"].Value);
            }
            return output;
        }

        /// <summary>
        /// Removes every device mapping of one user. Exceptions are not caught here.
        /// </summary>
        public static void DeleteUserDeviceMapping(int userId)
        {
            SqlConnection conn = GetConnection();
            var cmd = new SqlCommand("DELETE FROM DeviceUserMapping WHERE UserId=@uid", conn);
            cmd.Parameters.AddWithValue("@uid", userId);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes every user mapping of one device. Delete calls this first, so its exceptions end
        /// up in Delete's catch.
        /// </summary>
        public static void DeleteDeviceMapping(int DeviceId)
        {
            SqlConnection conn = GetConnection();
            var cmd = new SqlCommand("DELETE FROM DeviceUserMapping WHERE DeviceId=@uid", conn);
            cmd.Parameters.AddWithValue("@uid", DeviceId);
            cmd.ExecuteNonQuery();
        }


        // For Nvr Status
        public static void UpdateDeviceConnectionStatus(int DeviceId, int status)
        {
            try
            {
                SqlConnection conn = GetConnection();


                // Writes the device's Status. LoadDashboard counts 1 as online and 0 as offline,
                // and any other value falls in neither count. Errors go to the handler.
                var cmd = new SqlCommand("UPDATE Devices SET Status = @Status WHERE ID = @ID", conn);
                cmd.Parameters.AddWithValue("@ID", DeviceId);
                cmd.Parameters.AddWithValue("@Status", status);

                cmd.ExecuteNonQuery();
            }
            catch(Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        // For Rec Status
        public static void UpdateDeviceRecStatus(int DeviceId, int RecStatus)
        {
            try
            {
                SqlConnection conn = GetConnection();
                // Writes the device's RecStatus. LoadDashboard counts 1 as recording online and 0
                // as recording offline.
                var cmd = new SqlCommand("UPDATE Devices SET RecStatus = @RecStatus WHERE ID = @ID", conn);
                cmd.Parameters.AddWithValue("@ID", DeviceId);
                cmd.Parameters.AddWithValue("@RecStatus", RecStatus);

                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
            }
        }

        /// <summary>
        /// Inserts one DeviceUserMapping row per device id for the user, on top of any rows that
        /// already exist. The HashSet keeps ids unique within one call, but each insert is
        /// separate, so a failure partway leaves the earlier rows in place and returns false.
        /// </summary>
        public static bool SaveDeviceMapping(int userId, HashSet<int> listDevc)
        {
            try
            {
                SqlConnection conn = GetConnection();

                foreach (var deviceId in listDevc)
                {
                    // All inserts share the connection fetched once above.
                    InsertMapping(conn, userId, deviceId);
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
                return false;
            }
        }

        /// <summary>
        /// Adds one user and device pair on the given connection. Exceptions go to the caller.
        /// </summary>
        private static void InsertMapping(SqlConnection con, int userId, int deviceId)
        {
            var cmd = new SqlCommand("INSERT INTO DeviceUserMapping (UserId, DeviceId) VALUES (@uid,@did)", con);
            cmd.Parameters.AddWithValue("@uid", userId);
            cmd.Parameters.AddWithValue("@did", deviceId);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Inserts a layout and returns the LayoutId the database generates, read through OUTPUT
        /// INSERTED.LayoutId. totalScreens is stored as text in TotalScreens, which GetLayouts
        /// reads back as PanelLayout. Exceptions are not caught.
        /// </summary>
        public static int AddLayout(string name, string description, int userId, string totalScreens,int DefaultLayout)
        {
            int id = 0;
            SqlConnection conn = GetConnection();
            string q = @"INSERT INTO Layouts 
                        (LayoutName, LayoutDescription, UserID, TotalScreens ,DefaultLayout)
                        OUTPUT INSERTED.LayoutId
                        VALUES (@Name, @Desc, @UserId, @TotalScreens,@DefaultLayout)";

            using (SqlCommand cmd = new SqlCommand(q, conn))
            {
                cmd.Parameters.AddWithValue("@Name", name);
                cmd.Parameters.AddWithValue("@Desc", description);
                cmd.Parameters.AddWithValue("@UserId", userId);
                cmd.Parameters.AddWithValue("@TotalScreens", totalScreens);
                cmd.Parameters.AddWithValue("@DefaultLayout", DefaultLayout);

                // The direct cast requires LayoutId to come back as an int; any other type throws.
                id = (int)cmd.ExecuteScalar();
            }

            return id;
        }

        /// <summary>
        /// Returns every layout owned by the user. Values are read by position, so the SELECT list
        /// must stay in step with the indexes below. All six columns must be non-NULL, because the
        /// typed getters cannot read NULL.
        /// </summary>
        public static List<ScreenLayoutDetails> GetLayouts(int userId)
        {
            List<Comman.ScreenLayoutDetails> layouts = new List<ScreenLayoutDetails>();

            SqlConnection conn = GetConnection();

            string q = @"SELECT LayoutId, LayoutName, LayoutDescription, 
                                UserID, TotalScreens, DefaultLayout
                         FROM Layouts
                         WHERE UserID = @UserId";

            using (SqlCommand cmd = new SqlCommand(q, conn))
            {
                cmd.Parameters.AddWithValue("@UserId", userId);

                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        // TotalScreens becomes PanelLayout, and the bit DefaultLayout becomes 1 or
                        // 0.
                        Comman.ScreenLayoutDetails layout = new Comman.ScreenLayoutDetails
                        {
                            LayoutId = dr.GetInt32(0),
                            ScreenName = dr.GetString(1),
                            ScreenDescription = dr.GetString(2),
                            UserId = dr.GetInt32(3),
                            PanelLayout = dr.GetString(4),
                            DefaultLayout = dr.GetBoolean(5) == true ? 1 : 0
                        };

                        layouts.Add(layout);
                    }
                }
            }

            return layouts;
        }

        /// <summary>
        /// Uses the same mapping as GetLayouts for a single layout id. It returns a list with one
        /// element, or an empty list when no layout has that id.
        /// </summary>
        public static List<ScreenLayoutDetails> GetLayoutById(int layoutId)
        {
            List<Comman.ScreenLayoutDetails> layouts = new List<ScreenLayoutDetails>();

            SqlConnection conn = GetConnection();

            string q = @"SELECT LayoutId, LayoutName, LayoutDescription, 
                                UserID, TotalScreens, DefaultLayout
                         FROM Layouts
                         WHERE LayoutId = @LayoutId";

            using (SqlCommand cmd = new SqlCommand(q, conn))
            {
                cmd.Parameters.AddWithValue("@LayoutId", layoutId);

                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        Comman.ScreenLayoutDetails layout = new Comman.ScreenLayoutDetails
                        {
                            LayoutId = dr.GetInt32(0),
                            ScreenName = dr.GetString(1),
                            ScreenDescription = dr.GetString(2),
                            UserId = dr.GetInt32(3),
                            PanelLayout = dr.GetString(4),
                            DefaultLayout = dr.GetBoolean(5) == true ? 1 : 0
                        };
                        layouts.Add(layout);
                    }
                }
            }

            return layouts;
        }

        /// <summary>
        /// Places a device in one panel of a layout. panelId is stored as text, which matches
        /// GetDeviceMappings reading it back with GetString. Exceptions reach the caller.
        /// </summary>
        public static void AddDeviceMapping(int layoutId, string panelId, int deviceId)
        {
            SqlConnection conn = GetConnection();

            string q = @"INSERT INTO DeviceLayoutMapping 
                        (LayoutID, PanelId, DeviceId)
                        VALUES (@LayoutID, @PanelId, @DeviceId)";

            using (SqlCommand cmd = new SqlCommand(q, conn))
            {
                cmd.Parameters.AddWithValue("@LayoutID", layoutId);
                cmd.Parameters.AddWithValue("@PanelId", panelId);
                cmd.Parameters.AddWithValue("@DeviceId", deviceId);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes a layout's panel mappings and then the layout itself inside one transaction, so
        /// either both are removed or neither is. After a rollback the error is rethrown to the
        /// caller.
        /// </summary>
        public static void DeleteLayout(int layoutId)
        {
            SqlConnection conn = GetConnection();

            using (SqlTransaction tran = conn.BeginTransaction())
            {
                try
                {
                    // Each command is given the transaction, because the connection refuses
                    // commands without it while a local transaction is open. Mappings are removed
                    // before the layout they point to.
                    SqlCommand cmd1 = new SqlCommand(
                        "DELETE FROM DeviceLayoutMapping WHERE LayoutID=@LayoutID",
                        conn, tran);
                    cmd1.Parameters.AddWithValue("@LayoutID", layoutId);
                    cmd1.ExecuteNonQuery();

                    SqlCommand cmd2 = new SqlCommand(
                        "DELETE FROM Layouts WHERE LayoutId=@LayoutID",
                        conn, tran);
                    cmd2.Parameters.AddWithValue("@LayoutID", layoutId);
                    cmd2.ExecuteNonQuery();

                    // Commit runs only after both deletes have succeeded.
                    tran.Commit();
                }
                catch
                {
                    tran.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Removes the mapping for one panel of one layout. Exceptions reach the caller.
        /// </summary>
        public static void DeleteMapping(int layoutId, int panelId)
        {
            SqlConnection conn = GetConnection();
            string q = @"DELETE FROM DeviceLayoutMapping 
                         WHERE LayoutID=@LayoutID AND PanelId=@PanelId";

            using (SqlCommand cmd = new SqlCommand(q, conn))
            {
                cmd.Parameters.AddWithValue("@LayoutID", layoutId);
                cmd.Parameters.AddWithValue("@PanelId", panelId);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns a one-row table with the total device count and the number of devices with
        /// Status, and with RecStatus, equal to 1 or to 0. For statuses 1, 1, 0 and NULL it gives
        /// total 4, online 2 and offline 1. With no devices at all, TotalDevices is 0 and each SUM
        /// is NULL, so the other four cells hold DBNull.
        /// </summary>
        public static DataTable LoadDashboard()
        {
            DataTable dt = new DataTable();

            SqlConnection conn = GetConnection();

            string q = @"
        SELECT 
            COUNT(*) AS TotalDevices,
            SUM(CASE WHEN Status = 1 THEN 1 ELSE 0 END) AS OnlineDevices,
            SUM(CASE WHEN Status = 0 THEN 1 ELSE 0 END) AS OfflineDevices,
            SUM(CASE WHEN RecStatus = 1 THEN 1 ELSE 0 END) AS OnlineRecording,
            SUM(CASE WHEN RecStatus = 0 THEN 1 ELSE 0 END) AS OfflineRecording
        FROM Devices";


            using (SqlCommand cmd = new SqlCommand(q, conn))
            using (SqlDataAdapter da = new SqlDataAdapter(cmd))
            {
                // Fill uses the shared connection as it is. GetConnection has already opened it,
                // so Fill leaves it open afterwards.
                da.Fill(dt);
            }

            return dt;
        }

        /// <summary>
        /// Queries the 50 newest incident events by Time and returns the adapter, built on the
        /// shared connection. The table filled here is not returned; the caller fills its own table
        /// from the adapter's query.
        /// </summary>
        public static SqlDataAdapter LoadAlarms()
        {
            SqlConnection conn = GetConnection();
            string q = @"
            SELECT TOP 50
                ID,
                Time,
                Device_Name,
                Message,
                Incident_Category,
                Incident_State
            FROM IncidentEvents
            ORDER BY Time DESC";

            SqlDataAdapter da = new SqlDataAdapter(q, conn);
            DataTable dt = new DataTable();
            da.Fill(dt);

            return da;
        }

        /// <summary>
        /// Returns all panel-to-device pairs of one layout. PanelId must be text and no column may
        /// be NULL, because the typed getters read them by position.
        /// </summary>
        public static List<DeviceLayoutMappingModel> GetDeviceMappings(int layoutId)
        {
            List<Comman.DeviceLayoutMappingModel> mappings = new List<DeviceLayoutMappingModel>();

            SqlConnection conn = GetConnection();

            string q = @"SELECT LayoutID, PanelId, DeviceId 
                         FROM DeviceLayoutMapping
                         WHERE LayoutID = @LayoutID";

            using (SqlCommand cmd = new SqlCommand(q, conn))
            {
                cmd.Parameters.AddWithValue("@LayoutID", layoutId);

                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        mappings.Add(new Comman.DeviceLayoutMappingModel
                        {
                            LayoutId = dr.GetInt32(0),
                            PanelId = dr.GetString(1),
                            DeviceId = dr.GetInt32(2)
                        });
                    }
                }
            }

            return mappings;
        }

        /// <summary>
        /// Stores an event and returns the ID the database generates, read through OUTPUT
        /// INSERTED.ID. Only the device fields, message, category, event id, owner and server id
        /// come from evt. Everything else is fixed: state Active, alarm_Status 1, Rec_No 1, with
        /// empty strings and zeros elsewhere. Exceptions reach the caller.
        /// </summary>
        public static int InsertIncidentEvent(PlayBack.EventInfo evt)
        {
            string query = @"
    INSERT INTO IncidentEvents
    (
        [Time],[Device_ID],[Device_Type],[Device_Name],[Message],
        [Incident_Category],[Incident_SubCategory],[Site],[Area],
        [Zone_or_Building],[Incident_State],[Event_Type],[Zone_ID],
        [OWNER],[S_Para1],[S_Para2],[S_Para3],[S_Para4],[S_Para5],
        [N_Para1],[N_Para2],[N_Para3],[N_Para4],[N_Para5],
        [T_Para1],[T_Para2],[T_Para3],[Alerts_Sent],
        [Recording_IDs],[Rec_No],[serverid],[alarm_Status],
        [Action_Result_Message],[Event_Time]
    )
    OUTPUT INSERTED.ID
    VALUES
    (
        @Time,@Device_ID,@Device_Type,@Device_Name,@Message,
        @Incident_Category,@Incident_SubCategory,@Site,@Area,
        @Zone_or_Building,@Incident_State,@Event_Type,@Zone_ID,
        @OWNER,@S_Para1,@S_Para2,@S_Para3,@S_Para4,@S_Para5,
        @N_Para1,@N_Para2,@N_Para3,@N_Para4,@N_Para5,
        @T_Para1,@T_Para2,@T_Para3,@Alerts_Sent,
        @Recording_IDs,@Rec_No,@serverid,@alarm_Status,
        @Action_Result_Message,@Event_Time
    )";

            SqlConnection conn = GetConnection();

            using (SqlCommand cmd = new SqlCommand(query, conn))
            {
                // Time, T_Para1 and Event_Time each call DateTime.Now separately, so they can
                // differ by the time it takes to run the lines between them.
                cmd.Parameters.AddWithValue("@Time", DateTime.Now);
                cmd.Parameters.AddWithValue("@Device_ID", evt.Device_ID);
                cmd.Parameters.AddWithValue("@Device_Type", evt.Device_Type);
                cmd.Parameters.AddWithValue("@Device_Name", evt.Device_Name);
                // A null message is stored as an empty string. The other evt values are passed as
                // they are.
                cmd.Parameters.AddWithValue("@Message", evt.Message ?? "");
                cmd.Parameters.AddWithValue("@Incident_Category", evt.Incident_Category);
                cmd.Parameters.AddWithValue("@Incident_SubCategory", "");
                cmd.Parameters.AddWithValue("@Site", "");
                cmd.Parameters.AddWithValue("@Area", "");
                cmd.Parameters.AddWithValue("@Zone_or_Building", "");
                cmd.Parameters.AddWithValue("@Incident_State", "Active");
                // EventId is stored in Event_Type, and GetIncidentEvents maps Event_Type back to
                // EventId.
                cmd.Parameters.AddWithValue("@Event_Type", evt.EventId);
                cmd.Parameters.AddWithValue("@Zone_ID", 0);
                cmd.Parameters.AddWithValue("@OWNER", evt.OWNER);

                // S_Para1 repeats the device id.
                cmd.Parameters.AddWithValue("@S_Para1", evt.Device_ID);
                cmd.Parameters.AddWithValue("@S_Para2", "");
                cmd.Parameters.AddWithValue("@S_Para3", "");
                cmd.Parameters.AddWithValue("@S_Para4", "");
                cmd.Parameters.AddWithValue("@S_Para5", "");

                cmd.Parameters.AddWithValue("@N_Para1", 0);
                cmd.Parameters.AddWithValue("@N_Para2", 0);
                cmd.Parameters.AddWithValue("@N_Para3", 0);
                cmd.Parameters.AddWithValue("@N_Para4", 0);
                cmd.Parameters.AddWithValue("@N_Para5", 0);

                cmd.Parameters.AddWithValue("@T_Para1", DateTime.Now);
                cmd.Parameters.AddWithValue("@T_Para2", DBNull.Value);
                cmd.Parameters.AddWithValue("@T_Para3", DBNull.Value);

                cmd.Parameters.AddWithValue("@Alerts_Sent", 0);
                cmd.Parameters.AddWithValue("@Recording_IDs", "");
                cmd.Parameters.AddWithValue("@Rec_No", 1);

                cmd.Parameters.AddWithValue("@serverid", evt.serverid);
                cmd.Parameters.AddWithValue("@alarm_Status", 1);

                cmd.Parameters.AddWithValue("@Action_Result_Message", "Inserted from App");
                cmd.Parameters.AddWithValue("@Event_Time", DateTime.Now);
                int generatedId = Convert.ToInt32(cmd.ExecuteScalar());
                return generatedId;
            }
        }

        /// <summary>
        /// Deletes one event by ID. It returns true when a row was removed and false when no row
        /// had that ID. Exceptions reach the caller.
        /// </summary>
        public static bool DeleteIncidentEvent(int id)
        {
            string query = "DELETE FROM IncidentEvents WHERE ID = @ID";
            SqlConnection conn = GetConnection();

            using (SqlCommand cmd = new SqlCommand(query, conn))
            {
                cmd.Parameters.AddWithValue("@ID", id);
                // GetConnection normally returns the connection open; this check matters only if
                // it was closed in between.
                if (conn.State != ConnectionState.Open)
                    conn.Open();
                int rows = cmd.ExecuteNonQuery();
                return rows > 0;
            }
        }

        /// <summary>
        /// Returns the events whose Time lies between the two bounds, newest first. BETWEEN
        /// includes both ends, so an event stamped exactly at endTime is included.
        /// </summary>
        public static List<PlayBack.EventInfo> GetIncidentEvents(DateTime startTime, DateTime endTime)
        {
            List<PlayBack.EventInfo> list = new List<PlayBack.EventInfo>();

            string query = @"
    SELECT 
        ID,
        [Time],
        Device_ID,
        Device_Type,
        Device_Name,
        Message,
        Incident_Category,
        Incident_SubCategory,
        Site,
        Area,
        Zone_or_Building,
        Incident_State,
        Event_Type,
        Zone_ID,
        OWNER,
        S_Para1,
        S_Para2,
        S_Para3,
        S_Para4,
        S_Para5,
        N_Para1,
        N_Para2,
        N_Para3,
        N_Para4,
        N_Para5,
        T_Para1,
        T_Para2,
        T_Para3,
        Alerts_Sent,
        Recording_IDs,
        Rec_No,
        serverid,
        alarm_Status,
        Action_Result_Message,
        Event_Time
    FROM IncidentEvents
    WHERE [Time] BETWEEN @StartTime AND @EndTime
    ORDER BY [Time] DESC";

            SqlConnection conn = GetConnection();

            using (SqlCommand cmd = new SqlCommand(query, conn))
            {
                cmd.Parameters.AddWithValue("@StartTime", startTime);
                cmd.Parameters.AddWithValue("@EndTime", endTime);

                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        // Every column goes through GetString, GetInt or GetDate, so NULL becomes
                        // "", 0 or DateTime.MinValue instead of throwing. The N_Para numbers, the
                        // T_Para times, Alerts_Sent and alarm_Status are kept as text.
                        var evt = new PlayBack.EventInfo();

                        evt.ID = GetInt(dr["ID"]);
                        evt.Time = GetDate(dr["Time"]);
                        evt.Device_ID = GetInt(dr["Device_ID"]);
                        evt.Device_Type = GetInt(dr["Device_Type"]);
                        evt.Device_Name = GetString(dr["Device_Name"]);
                        evt.Message = GetString(dr["Message"]);

                        evt.Incident_Category = GetString(dr["Incident_Category"]);
                        evt.Incident_SubCategory = GetString(dr["Incident_SubCategory"]);
                        evt.Site = GetString(dr["Site"]);
                        evt.Area = GetString(dr["Area"]);
                        evt.Zone_or_Building = GetString(dr["Zone_or_Building"]);
                        evt.Incident_State = GetString(dr["Incident_State"]);

                        evt.EventId = GetInt(dr["Event_Type"]);
                        evt.Zone_ID = GetInt(dr["Zone_ID"]);
                        evt.OWNER = GetString(dr["OWNER"]);

                        evt.S_Para1 = GetString(dr["S_Para1"]);
                        evt.S_Para2 = GetString(dr["S_Para2"]);
                        evt.S_Para3 = GetString(dr["S_Para3"]);
                        evt.S_Para4 = GetString(dr["S_Para4"]);
                        evt.S_Para5 = GetString(dr["S_Para5"]);

                        evt.N_Para1 = GetString(dr["N_Para1"]);
                        evt.N_Para2 = GetString(dr["N_Para2"]);
                        evt.N_Para3 = GetString(dr["N_Para3"]);
                        evt.N_Para4 = GetString(dr["N_Para4"]);
                        evt.N_Para5 = GetString(dr["N_Para5"]);

                        evt.T_Para1 = GetString(dr["T_Para1"]);
                        evt.T_Para2 = GetString(dr["T_Para2"]);
                        evt.T_Para3 = GetString(dr["T_Para3"]);

                        evt.Alerts_Sent = GetString(dr["Alerts_Sent"]);
                        // Recording_IDs is not read from the row, so every returned event carries
                        // 0.
                        evt.Recording_IDs = 0;
                        evt.Rec_No = GetInt(dr["Rec_No"]);

                        evt.serverid = GetInt(dr["serverid"]);
                        evt.alarm_Status = GetString(dr["alarm_Status"]);

                        evt.Action_Result_Message = GetString(dr["Action_Result_Message"]);
                        evt.Event_Time = GetDate(dr["Event_Time"]);

                        list.Add(evt);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// NULL becomes an empty string, and any other value becomes its ToString text.
        /// </summary>
        private static string GetString(object val)
        {
            try
            {
                return val == DBNull.Value ? "" : val.ToString();
            }
            catch(Exception ex)
            {
                ExceptionHandler.handleException(ex);
                return "";
            }
        }

        /// <summary>
        /// NULL becomes 0. A value Convert cannot turn into an int, such as "abc" or a number
        /// beyond int range, is reported and also gives 0.
        /// </summary>
        private static int GetInt(object val)
        {
            try
            {
                return val == DBNull.Value ? 0 : Convert.ToInt32(val);
            }
            catch(Exception ex)
            {
                ExceptionHandler.handleException(ex);
                return 0;
            }
        }

        /// <summary>
        /// NULL becomes DateTime.MinValue, so callers can test for that value to mean "no date".
        /// Values that cannot be converted are reported and give the same result.
        /// </summary>
        private static DateTime GetDate(object val)
        {
            try
            {
                return val == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(val);
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
                return DateTime.MinValue;
            }
        }
    }
}
