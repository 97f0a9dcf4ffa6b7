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
    /// Each job group of DataBase, called as the program calls it, on the run's database.
    /// </summary>
    public class DataBaseTests
    {
        public DataBaseTests()
        {
            TestDatabase.Ensure();
        }

        [Fact]
        public void SetupSavesTheConnectionAndCreatesADatabaseFromDbCreator()
        {
            DataBase.DBStringJson saved = Db.LoadConnectionCreate();
            Assert.Equal(TestDatabase.ConnectionString, saved.DBString);
            Assert.Equal("JALSALIX", saved.DBName);

            string second = TestDatabase.ConnectionString.Replace("Initial Catalog=JALSALIX", "Initial Catalog=SECOND");
            using (var boxes = new MessageBoxes())
            {
                Db.CreateDatabase(second, "SECOND");
                Assert.Contains("Database & Tables created successfully 🚀", boxes.Texts);
            }
            object connection = TestDatabase.New("SqlConnection", second);
            TestDatabase.Invoke(connection, "Open");
            Assert.Equal("admin", TestDatabase.Invoke(TestDatabase.New("SqlCommand", "SELECT Username FROM Users WHERE Id = 1", connection), "ExecuteScalar"));
            TestDatabase.Invoke(connection, "Dispose");
        }

        [Fact]
        public void SignInTakesTheAdminAndRefusesAWrongPassword()
        {
            UserDetails admin = Db.Login("admin", TestDatabase.AdminPassword);
            Assert.Equal(1, admin.UserId);
            Assert.Equal(UserType.Admin, admin.userType);
            Assert.Equal(5, admin.Live + admin.PTZ + admin.Playback + admin.Export + admin.DeviceModification);
            Assert.Null(Db.Login("admin", "wrong"));
            Assert.True(Db.ValidateUser("admin", TestDatabase.AdminPassword));
            Assert.False(Db.ValidateUser("admin", "wrong"));
        }

        [Fact]
        public void UsersAreSavedWithRightsAndDeviceMappings()
        {
            UserDetails user = Db.InsertUpdateUserDetails(new UserDetails { userType = UserType.Operator, username = "usr-op", password = "Op@12345", Live = 1 });
            Assert.True(user.UserId > 1);
            Assert.True(Db.IsUserNameAlreayInDB("usr-op"));
            Assert.False(Db.IsUserNameAlreayInDB("usr-none"));

            // ModifyUser's save: another password and rights, then the devices the user may see.
            Assert.Equal(user.UserId, Db.SaveUser(user.UserId, 2, "usr-op", "New@12345", false, false, true, true, false));
            Db.SaveDeviceMapping(user.UserId, new HashSet<int> { 5, 6 });
            Db.DeleteUserDeviceMapping(user.UserId);
            Db.SaveDeviceMapping(user.UserId, new HashSet<int> { 7 });

            List<UserDetails> users = Db.GetAllUser();
            Assert.DoesNotContain(users, u => u.username == "admin");
            UserDetails saved = users.Single(u => u.username == "usr-op");
            Assert.Equal("New@12345 0 0 1 1 0", string.Join(" ", saved.password, saved.DeviceModification, saved.Live, saved.PTZ, saved.Playback, saved.Export));
            Assert.Equal(new[] { 7 }, Db.GetIdsUserMapping(user.UserId));
        }

        [Fact]
        public void DevicesAreSavedEditedListedPerUserAndDeleted()
        {
            var recorder = new Nvr { DeviceType = 1, Name = "dev-nvr", IPAddress = "recorder:37777", Username = "u", Password = "p", UserId = 1, IsPTZ = true };
            recorder.ID = Db.InsertUpdateNVR(recorder);
            int channel = Db.InsertUpdateNVR(new Nvr { DeviceType = 2, Name = "dev-ch1", IPAddress = "recorder:37777", Username = "u", Password = "p", ParentId = recorder.ID, ChannelNo = "1", UserId = 1 });
            Assert.True(recorder.ID > 0 && channel > recorder.ID);
            recorder.Name = "dev-nvr2";
            Assert.Equal(recorder.ID, Db.InsertUpdateNVR(recorder));

            var saved = (Nvr)Db.GetDeviceByName("dev-nvr2");
            Assert.True(saved.IsPTZ);
            saved.IPAddress = "other:37777";
            Assert.True(Db.Update(saved));
            Assert.Equal("other:37777", ((Nvr)Db.GetDeviceByName("dev-nvr2")).IPAddress);
            Assert.Equal(channel, Db.GetChannelDetailsByNvrId(recorder.ID).Single().ID);
            Assert.Equal(channel, Db.GetChannelDetailsByNvrIdOrCahnnelNO(recorder.ID, 1).ID);

            // An operator sees the mapped devices, the admin every device.
            UserDetails operatorUser = Db.InsertUpdateUserDetails(new UserDetails { userType = UserType.Operator, username = "dev-op", password = "Op@12345" });
            Db.SaveDeviceMapping(operatorUser.UserId, new HashSet<int> { recorder.ID });
            Ctrl_PlayBack.dic_CameraIds.Clear();
            Assert.True(Db.GetDevices(operatorUser));
            Assert.Equal(new[] { recorder.ID }, Ctrl_PlayBack.dic_CameraIds.Keys);
            Assert.True(Db.GetDevices(Db.Login("admin", TestDatabase.AdminPassword)));
            Assert.Contains(channel, Ctrl_PlayBack.dic_CameraIds.Keys);
            Ctrl_PlayBack.dic_CameraIds.Clear();

            Assert.True(Db.Delete(saved));
            Assert.Null(Db.GetDeviceByName("dev-nvr2"));
            Assert.Empty(Db.GetIdsUserMapping(operatorUser.UserId));
        }

        [Fact]
        public void LayoutsAreSavedWithTheirPanesAndDeleted()
        {
            int id = Db.AddLayout("lay-1", "two panes", 1, "4", 1);
            Db.AddDeviceMapping(id, "1", 11);
            Db.AddDeviceMapping(id, "2", 12);
            ScreenLayoutDetails layout = Db.GetLayoutById(id).Single();
            Assert.Equal(new object[] { "lay-1", "two panes", 1, "4", 1 }, new object[] { layout.ScreenName, layout.ScreenDescription, layout.UserId, layout.PanelLayout, layout.DelaultLayout });
            Assert.Contains(Db.GetLayouts(1), l => l.LayoutId == id);

            Db.DeleteMapping(id, 1);
            Assert.Equal("2:12", string.Join(",", Db.GetDeviceMappings(id).Select(m => m.PanelId + ":" + m.DeviceId)));
            Db.DeleteLayout(id);
            Assert.Empty(Db.GetLayoutById(id));
            Assert.Empty(Db.GetDeviceMappings(id));
        }

        [Fact]
        public void IncidentsAreStoredListedByTimeAndDeleted()
        {
            DateTime start = DateTime.Now;
            for (int i = 0; i <= 50; i++)
                Db.InsertIncidentEvent(new EventInfo { Device_ID = 7, Device_Type = 1, Device_Name = "inc-" + i, Message = "m", Incident_Category = "Connected", EventId = 328, OWNER = "0", serverid = 3 });
            List<EventInfo> events = Db.GetIncidentEvents(start, DateTime.Now);
            Assert.Equal(51, events.Count);
            EventInfo newest = events[0];
            Assert.Equal(("inc-50", 328, "Active", 3, "7"), (newest.Device_Name, newest.EventId, newest.Incident_State, newest.serverid, newest.S_Para1));
            Assert.Empty(Db.GetIncidentEvents(start.AddDays(-2), start.AddDays(-1)));

            var alarms = new DataTable();
            Db.LoadAlarms().Fill(alarms);
            Assert.Equal(50, alarms.Rows.Count);
            Assert.Equal("inc-50", alarms.Rows[0]["Device_Name"]);

            Assert.True(Db.DeleteIncidentEvent(newest.ID));
            Assert.False(Db.DeleteIncidentEvent(newest.ID));
        }

        [Fact]
        public void StatusesAreWrittenAndCountedOnTheDashboard()
        {
            int id = Db.InsertUpdateNVR(new Nvr { DeviceType = 1, Name = "st-nvr", IPAddress = "recorder:37777", Username = "u", Password = "p", UserId = 1 });
            DataRow before = Db.LoadDashboard().Rows[0];
            Db.UpdateDeviceConnectionStatus(id, 1);
            Db.UpdateDeviceRecStatus(id, 1);
            var nvr = (Nvr)Db.GetDeviceByName("st-nvr");
            Assert.Equal((1, 1), (nvr.IsConnected, nvr.Recording_Status));

            DataRow after = Db.LoadDashboard().Rows[0];
            foreach (var change in new[] { ("TotalDevices", 0), ("OnlineDevices", 1), ("OfflineDevices", -1), ("OnlineRecording", 1), ("OfflineRecording", -1) })
                Assert.Equal((int)before[change.Item1] + change.Item2, (int)after[change.Item1]);
        }
    }
}
