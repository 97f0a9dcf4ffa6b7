/*
 * Edits one NVR record in a dialog. The constructor copies the given Nvr's name, IP address, user
 * name and password into four text boxes and keeps that same object as SavedDevice. Update trims
 * each box, writes the values onto that object, then passes it to DataBase.Update. Because the
 * fields are assigned before the save, a failed or throwing save still leaves the caller's object
 * holding the edited values.
 */
using RentaZa.Comman;
using RentaZa.DataBase;
using System;
using System.Windows.Forms;

namespace RentaZa.PlayBack
{
    public class Form_EditHardware : Form
    {
        private Label lblDeviceName;
        private TextBox tb_DeviceName;
        private Panel panel1_Nvr;
        private Button bt_ClearNvrs;
        private TextBox tb_Password;
        private Button bt_UpdateNvrs;
        private Label lblPassword;
        private TextBox tb_UserName;
        private Label lblUserName;
        private Label lblIpAddress;
        private TextBox tb_IpAddress;
        /// <summary>
        /// Typed as the base Devices but set only by the constructor, so it always holds the Nvr
        /// that was passed in; after Update the caller sees the edited values through it.
        /// </summary>
        public Devices SavedDevice { get; private set; }
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The NVR is kept as SavedDevice and its current name, address and login are copied into
        /// the boxes.
        /// </summary>
        public Form_EditHardware(Nvr device)
        {
                    // With a null device, SavedDevice is set to null and the first property read
                    // below throws, after the controls are already built.
                    this.InitializeComponent();
            this.SavedDevice = device;
            this.tb_DeviceName.Text = device.Name;
            this.tb_IpAddress.Text = device.IPAddress;
            this.tb_UserName.Text = device.Username;
            this.tb_Password.Text = device.Password;
        }

        private void bt_UpdateNvrs_Click(object sender, EventArgs e)
        {
            try
            {
                // The cast holds because the constructor only ever stores an Nvr.
                Nvr device = (Nvr)SavedDevice;
                // Trimmed values are written onto the same object the caller passed in, before the
                // save runs.
                device.Name = tb_DeviceName.Text.Trim();
                device.IPAddress = tb_IpAddress.Text.Trim();
                device.Username = tb_UserName.Text.Trim();
                device.Password = tb_Password.Text.Trim();

                bool save = DataBase.DataBase.Update(device);

                if (save)
                {
                    MessageBox.Show("Device Updated Successfully", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);

                    // The dialog returns OK only when Update reports success; a failure or
                    // exception leaves the form open for another try.
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
                else
                {
                    MessageBox.Show("Failed To Update Device" , "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                }
            }
            catch (Exception ex)
            {
                // Shows only the exception text, with no title or icon; DialogResult is not set,
                // so the form stays open.
                MessageBox.Show(ex.Message);

            }
        }

        private void bt_ClearNvrs_Click(object sender, EventArgs e)
        {
            // Only the text boxes are emptied; SavedDevice is unchanged until Update is pressed.
            tb_DeviceName.Clear();
            tb_IpAddress.Clear();
            tb_UserName.Clear();
            tb_Password.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Input is capped at 200 characters for the name, 50 for the IP address and 100 each for
        /// user name and password, and the password box masks with '*'. Tab order runs name, IP,
        /// user, password, Update, Clear.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDeviceName = new System.Windows.Forms.Label();
            this.tb_DeviceName = new System.Windows.Forms.TextBox();
            this.panel1_Nvr = new System.Windows.Forms.Panel();
            this.bt_ClearNvrs = new System.Windows.Forms.Button();
            this.tb_Password = new System.Windows.Forms.TextBox();
            this.bt_UpdateNvrs = new System.Windows.Forms.Button();
            this.lblPassword = new System.Windows.Forms.Label();
            this.tb_UserName = new System.Windows.Forms.TextBox();
            this.lblUserName = new System.Windows.Forms.Label();
            this.lblIpAddress = new System.Windows.Forms.Label();
            this.tb_IpAddress = new System.Windows.Forms.TextBox();
            this.panel1_Nvr.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDeviceName
            // 
            this.lblDeviceName.AutoSize = true;
            this.lblDeviceName.BackColor = System.Drawing.Color.Transparent;
            this.lblDeviceName.Location = new System.Drawing.Point(31, 23);
            this.lblDeviceName.Name = "lblDeviceName";
            this.lblDeviceName.Size = new System.Drawing.Size(90, 16);
            this.lblDeviceName.TabIndex = 0;
            this.lblDeviceName.Text = "Device Name";
            // 
            // tb_DeviceName
            // 
            this.tb_DeviceName.Location = new System.Drawing.Point(140, 20);
            this.tb_DeviceName.MaxLength = 200;
            this.tb_DeviceName.Name = "tb_DeviceName";
            this.tb_DeviceName.Size = new System.Drawing.Size(250, 22);
            this.tb_DeviceName.TabIndex = 1;
            // 
            // panel1_Nvr
            // 
            this.panel1_Nvr.Controls.Add(this.lblDeviceName);
            this.panel1_Nvr.Controls.Add(this.bt_ClearNvrs);
            this.panel1_Nvr.Controls.Add(this.tb_Password);
            this.panel1_Nvr.Controls.Add(this.bt_UpdateNvrs);
            this.panel1_Nvr.Controls.Add(this.lblPassword);
            this.panel1_Nvr.Controls.Add(this.tb_UserName);
            this.panel1_Nvr.Controls.Add(this.tb_DeviceName);
            this.panel1_Nvr.Controls.Add(this.lblUserName);
            this.panel1_Nvr.Controls.Add(this.lblIpAddress);
            this.panel1_Nvr.Controls.Add(this.tb_IpAddress);
            this.panel1_Nvr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1_Nvr.Location = new System.Drawing.Point(0, 0);
            this.panel1_Nvr.Name = "panel1_Nvr";
            this.panel1_Nvr.Size = new System.Drawing.Size(463, 232);
            this.panel1_Nvr.TabIndex = 1;
            // 
            // bt_ClearNvrs
            // 
            this.bt_ClearNvrs.AutoSize = true;
            this.bt_ClearNvrs.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.bt_ClearNvrs.Location = new System.Drawing.Point(341, 157);
            this.bt_ClearNvrs.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.bt_ClearNvrs.Name = "bt_ClearNvrs";
            this.bt_ClearNvrs.Size = new System.Drawing.Size(49, 26);
            this.bt_ClearNvrs.TabIndex = 19;
            this.bt_ClearNvrs.Text = "Clear";
            this.bt_ClearNvrs.UseVisualStyleBackColor = true;
            this.bt_ClearNvrs.Click += new System.EventHandler(this.bt_ClearNvrs_Click);
            // 
            // tb_Password
            // 
            this.tb_Password.Location = new System.Drawing.Point(140, 125);
            this.tb_Password.MaxLength = 100;
            this.tb_Password.Name = "tb_Password";
            this.tb_Password.PasswordChar = '*';
            this.tb_Password.Size = new System.Drawing.Size(250, 22);
            this.tb_Password.TabIndex = 7;
            // 
            // bt_UpdateNvrs
            // 
            this.bt_UpdateNvrs.AutoSize = true;
            this.bt_UpdateNvrs.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.bt_UpdateNvrs.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.bt_UpdateNvrs.Location = new System.Drawing.Point(267, 157);
            this.bt_UpdateNvrs.Name = "bt_UpdateNvrs";
            this.bt_UpdateNvrs.Size = new System.Drawing.Size(62, 26);
            this.bt_UpdateNvrs.TabIndex = 18;
            this.bt_UpdateNvrs.Text = "Update";
            this.bt_UpdateNvrs.UseVisualStyleBackColor = true;
            this.bt_UpdateNvrs.Click += new System.EventHandler(this.bt_UpdateNvrs_Click);
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.BackColor = System.Drawing.Color.Transparent;
            this.lblPassword.Location = new System.Drawing.Point(50, 128);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(67, 16);
            this.lblPassword.TabIndex = 6;
            this.lblPassword.Text = "Password";
            // 
            // tb_UserName
            // 
            this.tb_UserName.Location = new System.Drawing.Point(140, 90);
            this.tb_UserName.MaxLength = 100;
            this.tb_UserName.Name = "tb_UserName";
            this.tb_UserName.Size = new System.Drawing.Size(250, 22);
            this.tb_UserName.TabIndex = 5;
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.BackColor = System.Drawing.Color.Transparent;
            this.lblUserName.Location = new System.Drawing.Point(43, 93);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(76, 16);
            this.lblUserName.TabIndex = 4;
            this.lblUserName.Text = "User Name";
            // 
            // lblIpAddress
            // 
            this.lblIpAddress.AutoSize = true;
            this.lblIpAddress.BackColor = System.Drawing.Color.Transparent;
            this.lblIpAddress.Location = new System.Drawing.Point(45, 58);
            this.lblIpAddress.Name = "lblIpAddress";
            this.lblIpAddress.Size = new System.Drawing.Size(73, 16);
            this.lblIpAddress.TabIndex = 2;
            this.lblIpAddress.Text = "IP Address";
            // 
            // tb_IpAddress
            // 
            this.tb_IpAddress.Location = new System.Drawing.Point(140, 55);
            this.tb_IpAddress.MaxLength = 50;
            this.tb_IpAddress.Name = "tb_IpAddress";
            this.tb_IpAddress.Size = new System.Drawing.Size(250, 22);
            this.tb_IpAddress.TabIndex = 3;
            // 
            // Form_EditHardware
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(463, 232);
            this.Icon = Theams.GetButtonIcon("MainIcon.ico");
            this.Controls.Add(this.panel1_Nvr);
            this.Name = "Form_EditHardware";
            this.Text = "Form_EditHardware";
            this.panel1_Nvr.ResumeLayout(false);
            this.panel1_Nvr.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
