using RentaZa.Comman;
using RentaZa.PlayBack;
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Db = RentaZa.DataBase.DataBase;

namespace RentaZa.Tests
{
    /// <summary>
    /// The client's screens from behind the licence gate, driven as a user drives them.
    /// </summary>
    public class ClientTests
    {
        public ClientTests()
        {
            TestDatabase.Ensure();
        }

        private static int AddRecorder(string name, int channels = 0)
        {
            int id = Db.InsertUpdateNVR(new Nvr { DeviceType = 1, Name = name, IPAddress = "127.0.0.1:1", Username = "admin", Password = "admin", UserId = 1 });
            for (int channel = 1; channel <= channels; channel++)
                Db.InsertUpdateNVR(new Nvr { DeviceType = 2, Name = name + "-ch" + channel, IPAddress = "127.0.0.1:1", Username = "admin", Password = "admin", ParentId = id, ChannelNo = channel.ToString(), UserId = 1 });
            return id;
        }

        [Fact]
        public void SignInAcceptsTheAdminAndRefusesAWrongPassword()
        {
            using (var boxes = new MessageBoxes())
            using (var login = new Form_Login())
            {
                login.Show();
                Ui.Find<TextBox>(login, "tb_UserName").Text = "admin";
                Ui.Find<TextBox>(login, "tb_Password").Text = "wrong";
                Ui.Find<Button>(login, "bt_Ok").PerformClick();
                Assert.Contains("Wrong user name or password.", boxes.Texts);
                Assert.True(login.Visible);

                Ui.Find<TextBox>(login, "tb_Password").Text = TestDatabase.AdminPassword;
                Ui.Find<Button>(login, "bt_Ok").PerformClick();
                Assert.Equal(DialogResult.OK, login.DialogResult);
                Assert.Equal(1, login.UserDetails.UserId);
            }
        }

        [Fact]
        public void TreeShowsRecordersWithTheirChannels()
        {
            AddRecorder("tree-nvr", 2);
            using (var client = new MainWindow())
            {
                TreeNode recorder = client.Node("tree-nvr");
                Assert.Null(recorder.Parent);
                Assert.Equal(new[] { "tree-nvr-ch1", "tree-nvr-ch2" }, recorder.Nodes.Cast<TreeNode>().Select(n => n.Text));
            }
        }

        [Fact]
        public void AddRecorderRefusesBadInputAndShowsTheSavedRecorder()
        {
            AddRecorder("add-existing");
            using (var boxes = new MessageBoxes())
            using (var client = new MainWindow())
            {
                MainWindow.OnDialog<FormAddDecices>(form =>
                {
                    Action<string, string> save = (name, address) =>
                    {
                        Ui.Find<TextBox>(form, "tb_DeviceName").Text = name;
                        Ui.Find<TextBox>(form, "tb_IpAddress").Text = address;
                        Ui.Find<TextBox>(form, "tb_UserName").Text = "admin";
                        Ui.Find<TextBox>(form, "tb_Password").Text = "admin";
                        Ui.Find<Button>(form, "bt_SaveNvrs").PerformClick();
                    };
                    save("", "127.0.0.1:37777");
                    save("add-new", "127.0.0.1");
                    save("add-existing", "127.0.0.1:37777");
                    save("add-new", "127.0.0.1:37777");
                });
                client.Command("bt_AddRecorder");

                Assert.Equal(new[] { "Please fill in all required fields.", "IP Address must be in format IP:Port (e.g., 192.168.1.10:554)", "Device already exists.", "Device saved successfully." }, boxes.Texts);
                Assert.NotNull(client.Node("add-new"));
                Assert.Equal("127.0.0.1:37777", ((Nvr)Db.GetDeviceByName("add-new")).IPAddress);
            }
        }

        [Fact]
        public void EditRecorderSavesTheChangesAndRenamesTheNode()
        {
            AddRecorder("edit-nvr");
            using (var boxes = new MessageBoxes())
            using (var client = new MainWindow())
            {
                client.Tree.SelectedNode = client.Node("edit-nvr");
                MainWindow.OnDialog<Form_EditHardware>(form =>
                {
                    Ui.Find<TextBox>(form, "tb_DeviceName").Text = "edit-renamed";
                    Ui.Find<TextBox>(form, "tb_IpAddress").Text = "127.0.0.1:8000";
                    Ui.Find<Button>(form, "bt_UpdateNvrs").PerformClick();
                });
                client.Command("bt_EditRecorder");

                Assert.NotNull(client.Node("edit-renamed"));
                Assert.Null(client.Node("edit-nvr"));
                Assert.Equal("127.0.0.1:8000", ((Nvr)Db.GetDeviceByName("edit-renamed")).IPAddress);
            }
        }

        [Fact]
        public void DeleteDeviceRemovesItAndItsUserMappings()
        {
            int id = AddRecorder("delete-nvr");
            Db.SaveDeviceMapping(1, new System.Collections.Generic.HashSet<int> { id });
            using (var client = new MainWindow())
            {
                client.Tree.SelectedNode = client.Node("delete-nvr");
                client.Command("bt_DeleteDevice");

                Assert.Null(client.Node("delete-nvr"));
                Assert.Null(Db.GetDeviceByName("delete-nvr"));
                Assert.DoesNotContain(id, Db.GetIdsUserMapping(1));
            }
        }

        [Fact]
        public void ModifyUserSavesTypeRightsPasswordAndDevices()
        {
            int recorder = AddRecorder("user-nvr", 1);
            UserDetails user = Db.InsertUpdateUserDetails(new UserDetails { userType = UserType.Admin, username = "user-modify", password = "Old@12345" });
            using (var boxes = new MessageBoxes())
            using (var client = new MainWindow())
            {
                MainWindow.OnDialog<ModifyUser>(form =>
                {
                    ComboBox users = Ui.Find<ComboBox>(form, "cbUsername");
                    users.SelectedItem = users.Items.Cast<UserDetails>().Single(u => u.username == "user-modify");
                    Ui.Find<ComboBox>(form, "cmbUserType").SelectedIndex = 1;
                    Ui.Find<CheckBox>(form, "chkLive").Checked = true;
                    Ui.Find<CheckBox>(form, "chkPTZ").Checked = true;
                    Ui.Find<TextBox>(form, "tB_ChangePassword").Text = "New@12345";
                    TreeView devices = Ui.Find<TreeView>(form, "treeView1");
                    devices.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "user-nvr").Nodes[0].Checked = true;
                    Ui.Find<Button>(form, "btnModfiy").PerformClick();
                    form.Close();
                });
                client.Command("bt_ModifyUser");

                Assert.Contains("User Updated Successfully ✅", boxes.Texts);
                UserDetails saved = Db.GetAllUser().Single(u => u.username == "user-modify");
                Assert.Equal("Operator New@12345 1 1 0", string.Join(" ", saved.userType, saved.password, saved.Live, saved.PTZ, saved.Playback));
                int channel = Db.GetChannelDetailsByNvrId(recorder).Single().ID;
                Assert.Equal(new[] { recorder, channel }, Db.GetIdsUserMapping(user.UserId).OrderBy(i => i));
            }
        }

        [Fact]
        public void DashboardShowsTheConfiguredPage()
        {
            using (var client = new MainWindow())
            {
                client.Command("bt_Dashboard");
                var web = Application.OpenForms.OfType<DashboardForm>().Single().Controls.OfType<Microsoft.Web.WebView2.WinForms.WebView2>().Single();
                Assert.True(Ui.WaitFor(() => web.Source != null));
                Assert.Equal(new Uri("http://localhost/dashboard"), web.Source);
                web.FindForm().Close();
            }
        }
    }
}
