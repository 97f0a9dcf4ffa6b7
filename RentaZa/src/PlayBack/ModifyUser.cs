/*
 * Shows a form for editing an existing user's password, user type, permission flags and device
 * access, then writes the changes to the database. The constructor builds a checkbox tree of
 * devices from Ctrl_PlayBack.dic_CameraIds and binds the user list to a combo box. Each change of
 * the selected user reloads that user's fields and stored device IDs, and ticks the matching tree
 * nodes. On Modify, the user row is saved first, and the id it returns is used to replace that
 * user's device mapping with the IDs gathered from the tree.
 */
using RentaZa.Comman;
using RentaZa.DataBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RentaZa.PlayBack
{
    public class ModifyUser : Form
    {
        private GroupBox gB_P_Tree;
        private TreeView treeView1;
        private Button bt_Cancel;
        private Label lblTitle;
        private Label lblUsername;
        private ComboBox cbUsername;
        private Label lblPassword;
        private TextBox txtPassword;
        private Label lblUserType;
        private ComboBox cmbUserType;
        private GroupBox grpPermissions;
        private CheckBox chkModifyDevice;
        private CheckBox chkLive;
        private CheckBox chkPTZ;
        private CheckBox chkPlayback;
        private CheckBox chkExport;
        private Button btnModify;
        private Label lblMessage;
        /// <summary>
        /// Users bound to cbUsername; the combo's items are these same objects, so SelectedItem can
        /// be cast back to UserDetails.
        /// </summary>
        List<UserDetails> mlistUsers = null;
        /// <summary>
        /// Device IDs last loaded for the selected user; GetDeviceIdByUserId fills this field and
        /// SetTree reads it.
        /// </summary>
        List<int> listDeviceId = null;
        /// <summary>
        /// Set only when a user is chosen in the combo; btnModify_Click refuses to save while it is
        /// null.
        /// </summary>
        UserDetails selectedUser = null;
        private Label label1;
        private TextBox tB_ChangePassword;
        private ImageList imageList1;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The list must hold at least one user, because SelectedIndex is set to 0. Binding it
        /// after the tree is built means the selection-changed handler that ticks nodes finds the
        /// tree already filled.
        /// </summary>
        public ModifyUser(List<UserDetails> userDetails)
        {
            InitializeComponent();
            treeView1.ImageList = imageList1;
            PopulateTreeView(treeView1);
            mlistUsers = userDetails;
            cbUsername.DataSource = mlistUsers;
            cbUsername.DisplayMember = "username";
            cbUsername.ValueMember = "UserId";
            cbUsername.SelectedIndex = 0;
        }
        private void PopulateTreeView(TreeView t_DeviceTree)
        {
            t_DeviceTree.Nodes.Clear();
            // Subscribing here ties the cascade to the single call made from the constructor.
            t_DeviceTree.AfterCheck += T_DeviceTree_AfterCheck;
            TreeNode serverNode = BuildTree();
            t_DeviceTree.Nodes.Add(serverNode);
            t_DeviceTree.ExpandAll();
        }
        /// <summary>
        /// Setting a child's Checked raises AfterCheck again for that child, so a tick or untick
        /// spreads to every descendant, not just the direct children.
        /// </summary>
        private void T_DeviceTree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            foreach (TreeNode node in e.Node.Nodes)
            {
                node.Checked = e.Node.Checked;
            }
        }
        /// <summary>
        /// Builds the tree in two passes: the first creates one node per device keyed by ID, and
        /// the second attaches each node to its parent's node. Because of this, parents do not have
        /// to come before children in the dictionary. A device with ParentId 0 or less, or with a
        /// parent that is not in the map, sits directly under the root.
        /// </summary>
        public TreeNode BuildTree()
        {
            TreeNode serverNode = new TreeNode("Sites Hardware")
            {
                ImageKey = "server.png",
                SelectedImageKey = "server.png"
            };

            var nodeMap = new Dictionary<int, TreeNode>();

            // Create nodes
            foreach (Devices cam in Ctrl_PlayBack.dic_CameraIds.Values)
            {
                TreeNode camNode = new TreeNode(cam.Name)
                {
                    Tag = cam
                };
                Nvr d = cam as Nvr;

                // Device types whose enum name contains "CHANNEL" get the camera image; every
                // other type gets the server image.
                FormAddDevices.DeviceType deviceType = (FormAddDevices.DeviceType)d.DeviceType;
                // Assign images based on DeviceType
                if (!deviceType.ToString().Contains("CHANNEL"))
                {
                    camNode.ImageKey = "server.png";
                    camNode.SelectedImageKey = "server.png";
                }
                else if (deviceType.ToString().Contains("CHANNEL"))
                {
                    camNode.ImageKey = "camera.png";
                    camNode.SelectedImageKey = "camera.png";
                }

                nodeMap[cam.ID] = camNode;
            }

            // Build hierarchy
            foreach (Devices cam in Ctrl_PlayBack.dic_CameraIds.Values)
            {
                TreeNode node = nodeMap[cam.ID];

                if (cam.ParentId > 0 && nodeMap.ContainsKey(cam.ParentId))
                    nodeMap[cam.ParentId].Nodes.Add(node);
                else
                    serverNode.Nodes.Add(node);
            }

            return serverNode;
        }
        /// <summary>
        /// Unticks every device not in the list, so a null or empty list leaves the whole tree
        /// clear.
        /// </summary>
        private void SetTree(List<int> selectedDeviceIDs)
        {
            if (selectedDeviceIDs == null)
                selectedDeviceIDs = new List<int>();

            // Convert to HashSet for fast lookup
            HashSet<int> selectedSet = new HashSet<int>(selectedDeviceIDs);

            foreach (TreeNode serverNode in treeView1.Nodes)
            {
                CheckNodesRecursive(serverNode, selectedSet);
            }

        }
        /// <summary>
        /// Works parent first: setting a parent cascades to its children through AfterCheck, but
        /// the recursion then sets each child from the set. The child's own membership therefore
        /// wins, e.g. parent 5 absent and child 6 present leaves 5 unticked and 6 ticked.
        /// </summary>
        private void CheckNodesRecursive(TreeNode node, HashSet<int> selectedSet)
        {
            // The root node has no Tag, so its own state is left alone and only its descendants
            // are set.
            if (node.Tag is Devices device)
            {
                if (selectedSet.Contains(device.ID))
                {
                    node.Checked = true;
                }
                else
                    node.Checked = false;
            }

            foreach (TreeNode child in node.Nodes)
            {
                CheckNodesRecursive(child, selectedSet);
            }
        }
        /// <summary>
        /// The user-type items are rebuilt on every call in the fixed order Admin then Operator;
        /// btnModify_Click maps index 0 to Admin and any other index to Operator. The userType text
        /// is compared without regard to case, so anything other than "admin" selects Operator.
        /// </summary>
        private void SetAllDetails(UserDetails userDetails)
        {
            cmbUserType.Items.Clear();
            cmbUserType.Items.Add("Admin");
            cmbUserType.Items.Add("Operator");
            cmbUserType.SelectedIndex = 0;

            chkModifyDevice.Checked = Convert.ToBoolean(userDetails.DeviceModification);
            chkLive.Checked = Convert.ToBoolean(userDetails.Live);
            chkPTZ.Checked = Convert.ToBoolean(userDetails.PTZ);
            chkPlayback.Checked = Convert.ToBoolean(userDetails.Playback);
            chkExport.Checked = Convert.ToBoolean(userDetails.Export);
            txtPassword.Text = userDetails.password;
            if (userDetails.userType.ToString().ToLower() == "admin")
                cmbUserType.SelectedIndex = 0;
            else
                cmbUserType.SelectedIndex = 1;
        }

        private void cbUsername_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selectedItem = cbUsername.SelectedItem as UserDetails;
            if (selectedItem != null)
            {
                int id = selectedItem.UserId;
                selectedUser = selectedItem;
                SetAllDetails(selectedItem);

                // The returned list is not used; the call matters because it sets listDeviceId,
                // which the next line passes to SetTree.
                GetDeviceIdByUserId(id);
                SetTree(listDeviceId);
            }

        }
        private List<int> GetDeviceIdByUserId(int userID)
        {
            listDeviceId = DataBase.DataBase.GetIdsUserMapping(userID);
            return listDeviceId;
        }

        private void btnModify_Click(object sender, EventArgs e)
        {
            try
            {
                if (selectedUser == null)
                {
                    MessageBox.Show("Select user first");
                    return;
                }
                int userid = selectedUser.UserId;
                string Username = selectedUser.username;

                string Password = txtPassword.Text;
                // A non-blank entry in the change box replaces the password; otherwise the text
                // shown in txtPassword is saved again.
                if (!string.IsNullOrWhiteSpace(tB_ChangePassword.Text))
                {
                    Password = tB_ChangePassword.Text;
                }

                int UserType = (int)((cmbUserType.SelectedIndex == 0) ? Comman.UserType.Admin : Comman.UserType.Operator);
                bool DeviceModification = chkModifyDevice.Checked;
                bool Live = chkLive.Checked;
                bool PTZ = chkPTZ.Checked;
                bool Playback = chkPlayback.Checked;
                bool Export = chkExport.Checked;
                // The id returned here, not selectedUser.UserId, keys the mapping rows written
                // below.
                int dbUserId = DataBase.DataBase.SaveUser(userid, UserType, Username, Password, DeviceModification, Live, PTZ, Playback, Export);
                HashSet<int> selectedSet = new HashSet<int>();

                // Only top-level nodes under the root and their direct children are read; deeper
                // nodes, and top-level nodes whose Tag is not an Nvr, add nothing. A ticked
                // top-level node adds only its own ID. An unticked one adds the IDs of its ticked
                // Nvr children plus its own. For example, unticked 5 with children 6 ticked and 7
                // unticked gives {6, 5}.
                foreach (TreeNode serverNode in treeView1.Nodes)
                {
                    foreach (TreeNode cameraNode in serverNode.Nodes)
                    {
                        if (!(cameraNode.Tag is Nvr cameraDevice))
                            continue;

                        bool shouldMap = cameraNode.Checked;

                        // If parent is not checked, check children
                        if (!shouldMap)
                        {
                            foreach (TreeNode childNode in cameraNode.Nodes)
                            {
                                if (childNode.Checked)
                                {
                                    shouldMap = true;

                                    if (childNode.Tag is Nvr childDevice)
                                    {
                                        selectedSet.Add(childDevice.ID);
                                    }
                                }
                            }
                        }

                        if (shouldMap)
                        {
                            selectedSet.Add(cameraDevice.ID);
                        }
                    }
                }

                // Existing mappings are deleted before the new set is saved, so the result
                // replaces the old mapping rather than adding to it.
                DataBase.DataBase.DeleteUserDeviceMapping(dbUserId);
                DataBase.DataBase.SaveDeviceMapping(dbUserId, selectedSet);
                MessageBox.Show("User Updated Successfully ✅");
            }
            catch (Exception ex)
            {
                // Any failure, including one partway through saving, is passed to ExceptionHandler
                // instead of being shown as a success.
                ExceptionHandler.handleException(ex);
            }
        }
        private void bt_Cancel_Click(object sender, EventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception x)
            {
                ExceptionHandler.handleException(x);
            }

        }

        private void ModifyUser_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which owns imageList1, before the base form cleans
            // up its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            gB_P_Tree = new GroupBox();
            treeView1 = new TreeView();
            bt_Cancel = new Button();
            lblTitle = new Label();
            lblUsername = new Label();
            cbUsername = new ComboBox();
            lblPassword = new Label();
            txtPassword = new TextBox();
            lblUserType = new Label();
            cmbUserType = new ComboBox();
            grpPermissions = new GroupBox();
            chkModifyDevice = new CheckBox();
            chkLive = new CheckBox();
            chkPTZ = new CheckBox();
            chkPlayback = new CheckBox();
            chkExport = new CheckBox();
            btnModify = new Button();
            lblMessage = new Label();
            label1 = new Label();
            tB_ChangePassword = new TextBox();
            imageList1 = new ImageList(components);
            gB_P_Tree.SuspendLayout();
            grpPermissions.SuspendLayout();
            SuspendLayout();
            // 
            // gB_P_Tree
            // 
            gB_P_Tree.Controls.Add(treeView1);
            gB_P_Tree.Location = new System.Drawing.Point(73, 368);
            gB_P_Tree.Name = "gB_P_Tree";
            gB_P_Tree.Size = new System.Drawing.Size(300, 262);
            gB_P_Tree.TabIndex = 23;
            gB_P_Tree.TabStop = false;
            gB_P_Tree.Text = "Select device";
            // 
            // treeView1
            // 
            treeView1.CheckBoxes = true;
            treeView1.Dock = DockStyle.Fill;
            treeView1.Location = new System.Drawing.Point(3, 16);
            treeView1.Name = "treeView1";
            treeView1.Size = new System.Drawing.Size(294, 243);
            treeView1.TabIndex = 0;
            // 
            // bt_Cancel
            // 
            bt_Cancel.BackColor = System.Drawing.Color.DodgerBlue;
            bt_Cancel.FlatStyle = FlatStyle.Flat;
            bt_Cancel.ForeColor = System.Drawing.Color.White;
            bt_Cancel.Location = new System.Drawing.Point(16, 636);
            bt_Cancel.Name = "bt_Cancel";
            bt_Cancel.Size = new System.Drawing.Size(120, 35);
            bt_Cancel.TabIndex = 22;
            bt_Cancel.Text = "Cancel";
            bt_Cancel.UseVisualStyleBackColor = false;
            bt_Cancel.Click += bt_Cancel_Click;
            // 
            // imageList1
            // 
            imageList1.ColorDepth = ColorDepth.Depth8Bit;
            imageList1.ImageSize = new System.Drawing.Size(16, 16);
            imageList1.TransparentColor = System.Drawing.Color.Transparent;

            // 
            // lblTitle
            // 
            lblTitle.AutoSize = true;
            lblTitle.Font = new System.Drawing.Font("Segoe UI", 16F, System.Drawing.FontStyle.Bold);
            lblTitle.Location = new System.Drawing.Point(127, -3);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new System.Drawing.Size(140, 30);
            lblTitle.TabIndex = 12;
            lblTitle.Text = "Modify User";
            // 
            // lblUsername
            // 
            lblUsername.Location = new System.Drawing.Point(23, 47);
            lblUsername.Name = "lblUsername";
            lblUsername.Size = new System.Drawing.Size(100, 23);
            lblUsername.TabIndex = 13;
            lblUsername.Text = "Select Name:";
            // 
            // cbUsername
            // 
            cbUsername.Location = new System.Drawing.Point(173, 42);
            cbUsername.Name = "cbUsername";
            cbUsername.Size = new System.Drawing.Size(200, 21);
            cbUsername.TabIndex = 14;
            cbUsername.SelectedIndexChanged += cbUsername_SelectedIndexChanged;
            // 
            // lblPassword
            // 
            lblPassword.Location = new System.Drawing.Point(23, 88);
            lblPassword.Name = "lblPassword";
            lblPassword.Size = new System.Drawing.Size(100, 23);
            lblPassword.TabIndex = 15;
            lblPassword.Text = "Password:";
            // 
            // txtPassword
            // 
            txtPassword.Location = new System.Drawing.Point(173, 83);
            txtPassword.Name = "txtPassword";
            txtPassword.Size = new System.Drawing.Size(200, 20);
            txtPassword.TabIndex = 16;
            txtPassword.UseSystemPasswordChar = true;
            // 
            // lblUserType
            // 
            lblUserType.Location = new System.Drawing.Point(23, 163);
            lblUserType.Name = "lblUserType";
            lblUserType.Size = new System.Drawing.Size(100, 23);
            lblUserType.TabIndex = 17;
            lblUserType.Text = "User Type:";
            // 
            // cmbUserType
            // 
            cmbUserType.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbUserType.Location = new System.Drawing.Point(173, 158);
            cmbUserType.Name = "cmbUserType";
            cmbUserType.Size = new System.Drawing.Size(200, 21);
            cmbUserType.TabIndex = 18;
            // 
            // grpPermissions
            // 
            grpPermissions.Controls.Add(chkModifyDevice);
            grpPermissions.Controls.Add(chkLive);
            grpPermissions.Controls.Add(chkPTZ);
            grpPermissions.Controls.Add(chkPlayback);
            grpPermissions.Controls.Add(chkExport);
            grpPermissions.Location = new System.Drawing.Point(73, 189);
            grpPermissions.Name = "grpPermissions";
            grpPermissions.Size = new System.Drawing.Size(300, 160);
            grpPermissions.TabIndex = 19;
            grpPermissions.TabStop = false;
            grpPermissions.Text = "Permissions";
            // 
            // chkModifyDevice
            // 
            chkModifyDevice.Location = new System.Drawing.Point(20, 30);
            chkModifyDevice.Name = "chkModifyDevice";
            chkModifyDevice.Size = new System.Drawing.Size(104, 24);
            chkModifyDevice.TabIndex = 0;
            chkModifyDevice.Text = "Modify Device";
            // 
            // chkLive
            // 
            chkLive.Location = new System.Drawing.Point(20, 55);
            chkLive.Name = "chkLive";
            chkLive.Size = new System.Drawing.Size(104, 24);
            chkLive.TabIndex = 1;
            chkLive.Text = "Live";
            // 
            // chkPTZ
            // 
            chkPTZ.Location = new System.Drawing.Point(20, 80);
            chkPTZ.Name = "chkPTZ";
            chkPTZ.Size = new System.Drawing.Size(104, 24);
            chkPTZ.TabIndex = 2;
            chkPTZ.Text = "PTZ";
            // 
            // chkPlayback
            // 
            chkPlayback.Location = new System.Drawing.Point(150, 30);
            chkPlayback.Name = "chkPlayback";
            chkPlayback.Size = new System.Drawing.Size(104, 24);
            chkPlayback.TabIndex = 3;
            chkPlayback.Text = "Playback";
            // 
            // chkExport
            // 
            chkExport.Location = new System.Drawing.Point(150, 55);
            chkExport.Name = "chkExport";
            chkExport.Size = new System.Drawing.Size(104, 24);
            chkExport.TabIndex = 4;
            chkExport.Text = "Export";
            // 
            // btnModify
            // 
            btnModify.BackColor = System.Drawing.Color.DodgerBlue;
            btnModify.FlatStyle = FlatStyle.Flat;
            btnModify.ForeColor = System.Drawing.Color.White;
            btnModify.Location = new System.Drawing.Point(341, 636);
            btnModify.Name = "btnModify";
            btnModify.Size = new System.Drawing.Size(120, 35);
            btnModify.TabIndex = 20;
            btnModify.Text = "Modify User";
            btnModify.UseVisualStyleBackColor = false;
            btnModify.Click += btnModify_Click;
            // 
            // lblMessage
            // 
            lblMessage.AutoSize = true;
            lblMessage.ForeColor = System.Drawing.Color.Red;
            lblMessage.Location = new System.Drawing.Point(293, 435);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new System.Drawing.Size(0, 13);
            lblMessage.TabIndex = 21;
            // 
            // label1
            // 
            label1.Location = new System.Drawing.Point(23, 123);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(100, 23);
            label1.TabIndex = 24;
            label1.Text = "Change Password:";
            // 
            // tB_ChangePassword
            // 
            tB_ChangePassword.Location = new System.Drawing.Point(173, 118);
            tB_ChangePassword.Name = "tB_ChangePassword";
            tB_ChangePassword.Size = new System.Drawing.Size(200, 20);
            tB_ChangePassword.TabIndex = 25;
            tB_ChangePassword.UseSystemPasswordChar = true;
            // 
            // ModifyUser
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(487, 689);
            Controls.Add(label1);
            Controls.Add(gB_P_Tree);
            Controls.Add(bt_Cancel);
            Controls.Add(tB_ChangePassword);
            Controls.Add(lblTitle);
            Controls.Add(lblUsername);
            Controls.Add(cbUsername);
            Controls.Add(lblPassword);
            Controls.Add(txtPassword);
            Controls.Add(lblUserType);
            Controls.Add(cmbUserType);
            Controls.Add(grpPermissions);
            Controls.Add(btnModify);
            Controls.Add(lblMessage);
            Name = "ModifyUser";
            Text = "ModifyUser";
            Icon = Theams.GetButtonIcon("MainIcon.ico");
            Load += ModifyUser_Load;
            gB_P_Tree.ResumeLayout(false);
            grpPermissions.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
