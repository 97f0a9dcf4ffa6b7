/*
 * Exercises DataBase's static calls against one shared test database, which the constructor
 * prepares before every test. It covers connection settings, users, recorders and channels,
 * operator device mappings, raw SQL, layouts with their panes, incident events and alarms, and
 * status counts on the dashboard. Each test gives its rows names with a prefix of its own, because
 * the tests share the database and most of what they add stays there. The procedure test renames a
 * stored procedure and restores it in finally, so later tests still find it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RentaZa.Comman;
using RentaZa.PlayBack;
using Xunit;
using Db = RentaZa.DataBase.DataBase;

namespace RentaZa.Tests
{
    /// <summary>
    /// DataBase's calls that no screen makes, grouped by what they serve, on the run's database.
    /// </summary>
    public class DataBaseTests
    {
        public DataBaseTests()
        {
            // xUnit builds a new instance for every test, so Ensure runs before each test's first
            // Db call.
            TestDatabase.Ensure();
        }

        [Fact]
        public void SavedConnectionIsLoadedBack()
        {
            // The saved settings are read back and compared with the connection string
            // TestDatabase holds and the name they were saved under.
            DataBase.DBStringJson saved = Db.LoadConnectionCreate();
            Assert.Equal(TestDatabase.ConnectionString, saved.DBString);
            Assert.Equal("JALSALIX", saved.DBName);
        }

        [Fact]
        public void UsersAreAddedOnceAndValidatedByPassword()
        {
            // InsertUpdateUserDetails returns the saved user with the id the database gave it.
            // Requiring an id above 1 keeps it apart from user 1, which the other tests give as
            // owner of their devices.
            UserDetails user = Db.InsertUpdateUserDetails(new UserDetails { userType = UserType.Operator, username = "usr-op", password = "Op@12345", Live = 1 });
            Assert.True(user.UserId > 1);
            // Both the name check and the password check are tried both ways, so a call that
            // always answered true would fail.
            Assert.True(Db.IsUserNameAlreadyInDB("usr-op"));
            Assert.False(Db.IsUserNameAlreadyInDB("usr-none"));
            Assert.True(Db.ValidateUser("usr-op", "Op@12345"));
            Assert.False(Db.ValidateUser("usr-op", "wrong"));
        }

        [Fact]
        public void ChannelsAreFoundByRecorderAndAnOperatorGetsOnlyMappedDevices()
        {
            // The DeviceType 1 row is the recorder and the DeviceType 2 row is its channel, tied
            // to it through ParentId and ChannelNo. InsertUpdateNVR returns the new row id for
            // each.
            int recorder = Db.InsertUpdateNVR(new Nvr { DeviceType = 1, Name = "dev-nvr", IPAddress = "recorder:37777", Username = "u", Password = "p", UserId = 1 });
            int channel = Db.InsertUpdateNVR(new Nvr { DeviceType = 2, Name = "dev-ch1", IPAddress = "recorder:37777", Username = "u", Password = "p", ParentId = recorder, ChannelNo = "1", UserId = 1 });
            Assert.Equal(channel, Db.GetChannelDetailsByNvrId(recorder).Single().ID);
            // ChannelNo is saved as the string "1" but looked up with the integer 1.
            Assert.Equal(channel, Db.GetChannelDetailsByNvrIdAndChannelNo(recorder, 1).ID);

            UserDetails operatorUser = Db.InsertUpdateUserDetails(new UserDetails { userType = UserType.Operator, username = "dev-op", password = "Op@12345" });
            Db.SaveDeviceMapping(operatorUser.UserId, new HashSet<int> { recorder });
            // dic_CameraIds is static and GetDevices fills it. Clearing it before the call leaves
            // only this call's keys. Clearing it after leaves nothing behind for other tests.
            Ctrl_PlayBack.dic_CameraIds.Clear();
            Assert.True(Db.GetDevices(operatorUser));
            // Only the recorder mapped to this operator appears, although devices from other tests
            // share the database.
            Assert.Equal(new[] { recorder }, Ctrl_PlayBack.dic_CameraIds.Keys);
            Ctrl_PlayBack.dic_CameraIds.Clear();
        }

        [Fact]
        public void ExecSqlRunsAStatementAndReportsAFailure()
        {
            Db.InsertUpdateNVR(new Nvr { DeviceType = 1, Name = "exec-nvr", IPAddress = "recorder:37777", Username = "u", Password = "p", UserId = 1 });
            // ExecSql reports success as true and a failing statement, here one on a table that
            // does not exist, as false rather than throwing.
            Assert.True(Db.ExecSql("UPDATE Devices SET Name = 'exec-renamed' WHERE Name = 'exec-nvr'"));
            Assert.NotNull(Db.GetDeviceByName("exec-renamed"));
            Assert.False(Db.ExecSql("UPDATE NoSuchTable SET Live = 1"));
        }

        /// <summary>
        /// An error that names the recorders' procedure is tried once more, then reported.
        /// </summary>
        [Fact]
        public void SavingARecorderWithoutItsProcedureFailsAfterOneMoreTry()
        {
            // The stand-in keeps its procedures by name in sys_procedures.
            Assert.True(Db.ExecSql("UPDATE sys_procedures SET name = 'In_InsertNVR_away' WHERE name = 'In_InsertNVR'"));
            // The finally restores the name even when the assertion fails, since every later test
            // that saves a device goes through that procedure.
            try
            {
                // InsertUpdateNVR gives -1 once the second try fails as well.
                Assert.Equal(-1, Db.InsertUpdateNVR(new Nvr { DeviceType = 1, Name = "proc-nvr", IPAddress = "recorder:37777", Username = "u", Password = "p", UserId = 1 }));
            }
            finally
            {
                Db.ExecSql("UPDATE sys_procedures SET name = 'In_InsertNVR' WHERE name = 'In_InsertNVR_away'");
            }
        }

        [Fact]
        public void LayoutsAreSavedWithTheirPanesAndDeleted()
        {
            // The arguments are name, description, user id, pane layout and default flag. The call
            // returns the new layout id.
            int id = Db.AddLayout("lay-1", "two panes", 1, "4", 1);
            Db.AddDeviceMapping(id, "1", 11);
            Db.AddDeviceMapping(id, "2", 12);
            ScreenLayoutDetails layout = Db.GetLayoutById(id).Single();
            // Comparing object arrays checks all five fields and their types at once, so 1 must
            // come back as an int and "4" as a string.
            Assert.Equal(new object[] { "lay-1", "two panes", 1, "4", 1 }, new object[] { layout.ScreenName, layout.ScreenDescription, layout.UserId, layout.PanelLayout, layout.DefaultLayout });
            Assert.Contains(Db.GetLayouts(1), l => l.LayoutId == id);

            // DeleteMapping removes only pane 1. The remaining mapping is printed as panel:device,
            // giving "2:12".
            Db.DeleteMapping(id, 1);
            Assert.Equal("2:12", string.Join(",", Db.GetDeviceMappings(id).Select(m => m.PanelId + ":" + m.DeviceId)));
            // Deleting the layout also removes its pane mappings, as the empty GetDeviceMappings
            // below shows.
            Db.DeleteLayout(id);
            Assert.Empty(Db.GetLayoutById(id));
            Assert.Empty(Db.GetDeviceMappings(id));
        }

        [Fact]
        public void IncidentsAreStoredListedByTimeAndDeleted()
        {
            // start is taken before the inserts, so the window from start to now holds all of
            // them.
            DateTime start = DateTime.Now;
            int id = 0;
            // i runs from 0 to 50, which makes 51 rows. id keeps the last one, the row named
            // inc-50.
            for (int i = 0; i <= 50; i++)
                id = Db.InsertIncidentEvent(new EventInfo { Device_ID = 7, Device_Type = 1, Device_Name = "inc-" + i, Message = "m", Incident_Category = "Connected", EventId = 328, OWNER = "0", serverid = 3 });
            List<EventInfo> events = Db.GetIncidentEvents(start, DateTime.Now);
            Assert.Equal(51, events.Count);
            // The events come newest first, so index 0 is the last insert.
            EventInfo newest = events[0];
            Assert.Equal(id, newest.ID);
            // Incident_State reads Active although none was given, and S_Para1 holds Device_ID 7
            // as text.
            Assert.Equal(("inc-50", 328, "Active", 3, "7"), (newest.Device_Name, newest.EventId, newest.Incident_State, newest.serverid, newest.S_Para1));
            // A window that ends a day before start returns no rows.
            Assert.Empty(Db.GetIncidentEvents(start.AddDays(-2), start.AddDays(-1)));

            var alarms = new DataTable();
            // LoadAlarms returns an adapter that fills the table. It gives 50 of the 51 rows just
            // written, with the newest first.
            Db.LoadAlarms().Fill(alarms);
            Assert.Equal(50, alarms.Rows.Count);
            Assert.Equal("inc-50", alarms.Rows[0]["Device_Name"]);

            // Deleting returns true for an existing row and false when the id is already gone.
            Assert.True(Db.DeleteIncidentEvent(newest.ID));
            Assert.False(Db.DeleteIncidentEvent(newest.ID));
        }

        [Fact]
        public void StatusesAreWrittenAndCountedOnTheDashboard()
        {
            int id = Db.InsertUpdateNVR(new Nvr { DeviceType = 1, Name = "st-nvr", IPAddress = "recorder:37777", Username = "u", Password = "p", UserId = 1 });
            // Other tests add devices to the same database, so the dashboard counts are compared
            // as differences from this first reading.
            DataRow before = Db.LoadDashboard().Rows[0];
            Db.UpdateDeviceConnectionStatus(id, 1);
            Db.UpdateDeviceRecStatus(id, 1);
            // The result is cast to Nvr to read the two flags the updates wrote.
            var nvr = (Nvr)Db.GetDeviceByName("st-nvr");
            Assert.Equal((1, 1), (nvr.IsConnected, nvr.Recording_Status));

            DataRow after = Db.LoadDashboard().Rows[0];
            // Traced: the new device was already counted, so TotalDevices changes by 0. It then
            // moves from offline to online for both connection and recording, so each online count
            // rises by 1 and each offline count falls by 1.
            foreach (var change in new[] { ("TotalDevices", 0), ("OnlineDevices", 1), ("OfflineDevices", -1), ("OnlineRecording", 1), ("OfflineRecording", -1) })
                Assert.Equal((int)before[change.Item1] + change.Item2, (int)after[change.Item1]);
        }
    }
}
