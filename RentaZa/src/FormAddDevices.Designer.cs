namespace RentaZa
{
    partial class FormAddDevices
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAddDevices));
            this.tb_Password = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.tb_UserName = new System.Windows.Forms.TextBox();
            this.lblUserName = new System.Windows.Forms.Label();
            this.tb_IpAddress = new System.Windows.Forms.TextBox();
            this.lblIpAddress = new System.Windows.Forms.Label();
            this.tb_DeviceName = new System.Windows.Forms.TextBox();
            this.lblDeviceName = new System.Windows.Forms.Label();
            this.bt_SaveNvrs = new System.Windows.Forms.Button();
            this.bt_ClearNvrs = new System.Windows.Forms.Button();
            this.tabPage1Nvr = new System.Windows.Forms.TabPage();
            this.panel1_Nvr = new System.Windows.Forms.Panel();
            this.cB_DeviceType = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.Devices = new System.Windows.Forms.TabControl();
            
            
            this.tabPage1Nvr.SuspendLayout();
            this.panel1_Nvr.SuspendLayout();
            
            this.Devices.SuspendLayout();
            this.SuspendLayout();
            // 
            // tb_Password
            // 
            this.tb_Password.Location = new System.Drawing.Point(176, 152);
            this.tb_Password.MaxLength = 100;
            this.tb_Password.Name = "tb_Password";
            this.tb_Password.PasswordChar = '*';
            this.tb_Password.Size = new System.Drawing.Size(250, 20);
            this.tb_Password.TabIndex = 7;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.BackColor = System.Drawing.Color.Transparent;
            this.lblPassword.Location = new System.Drawing.Point(86, 155);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(53, 13);
            this.lblPassword.TabIndex = 6;
            this.lblPassword.Text = "Password";
            // 
            // tb_UserName
            // 
            this.tb_UserName.Location = new System.Drawing.Point(176, 117);
            this.tb_UserName.MaxLength = 100;
            this.tb_UserName.Name = "tb_UserName";
            this.tb_UserName.Size = new System.Drawing.Size(250, 20);
            this.tb_UserName.TabIndex = 5;
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.BackColor = System.Drawing.Color.Transparent;
            this.lblUserName.Location = new System.Drawing.Point(79, 120);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(60, 13);
            this.lblUserName.TabIndex = 4;
            this.lblUserName.Text = "User Name";
            // 
            // tb_IpAddress
            // 
            this.tb_IpAddress.Location = new System.Drawing.Point(176, 82);
            this.tb_IpAddress.MaxLength = 50;
            this.tb_IpAddress.Name = "tb_IpAddress";
            this.tb_IpAddress.Size = new System.Drawing.Size(250, 20);
            this.tb_IpAddress.TabIndex = 3;
            // 
            // lblIpAddress
            // 
            this.lblIpAddress.AutoSize = true;
            this.lblIpAddress.BackColor = System.Drawing.Color.Transparent;
            this.lblIpAddress.Location = new System.Drawing.Point(81, 85);
            this.lblIpAddress.Name = "lblIpAddress";
            this.lblIpAddress.Size = new System.Drawing.Size(58, 13);
            this.lblIpAddress.TabIndex = 2;
            this.lblIpAddress.Text = "IP Address";
            // 
            // tb_DeviceName
            // 
            this.tb_DeviceName.Location = new System.Drawing.Point(176, 47);
            this.tb_DeviceName.MaxLength = 200;
            this.tb_DeviceName.Name = "tb_DeviceName";
            this.tb_DeviceName.Size = new System.Drawing.Size(250, 20);
            this.tb_DeviceName.TabIndex = 1;
            // 
            // lblDeviceName
            // 
            this.lblDeviceName.AutoSize = true;
            this.lblDeviceName.BackColor = System.Drawing.Color.Transparent;
            this.lblDeviceName.Location = new System.Drawing.Point(67, 50);
            this.lblDeviceName.Name = "lblDeviceName";
            this.lblDeviceName.Size = new System.Drawing.Size(72, 13);
            this.lblDeviceName.TabIndex = 0;
            this.lblDeviceName.Text = "Device Name";
            // 
            // bt_SaveNvrs
            // 
            this.bt_SaveNvrs.AutoSize = true;
            this.bt_SaveNvrs.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.bt_SaveNvrs.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.bt_SaveNvrs.Location = new System.Drawing.Point(306, 180);
            this.bt_SaveNvrs.Name = "bt_SaveNvrs";
            this.bt_SaveNvrs.Size = new System.Drawing.Size(42, 23);
            this.bt_SaveNvrs.TabIndex = 18;
            this.bt_SaveNvrs.Text = "Save";
            this.bt_SaveNvrs.UseVisualStyleBackColor = true;
            this.bt_SaveNvrs.Click += new System.EventHandler(this.bt_SaveDevice_Click);
            // 
            // bt_ClearNvrs
            // 
            this.bt_ClearNvrs.AutoSize = true;
            this.bt_ClearNvrs.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.bt_ClearNvrs.Location = new System.Drawing.Point(372, 180);
            this.bt_ClearNvrs.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.bt_ClearNvrs.Name = "bt_ClearNvrs";
            this.bt_ClearNvrs.Size = new System.Drawing.Size(41, 23);
            this.bt_ClearNvrs.TabIndex = 19;
            this.bt_ClearNvrs.Text = "Clear";
            this.bt_ClearNvrs.UseVisualStyleBackColor = true;
            this.bt_ClearNvrs.Click += new System.EventHandler(this.bt_Clear_Click);
            // 
            // tabPage1Nvr
            // 
            this.tabPage1Nvr.Controls.Add(this.panel1_Nvr);
            this.tabPage1Nvr.Location = new System.Drawing.Point(4, 22);
            this.tabPage1Nvr.Name = "tabPage1Nvr";
            this.tabPage1Nvr.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1Nvr.Size = new System.Drawing.Size(484, 241);
            this.tabPage1Nvr.TabIndex = 0;
            this.tabPage1Nvr.Text = "NVR";
            this.tabPage1Nvr.UseVisualStyleBackColor = true;
            // 
            // panel1_Nvr
            // 
            this.panel1_Nvr.Controls.Add(this.cB_DeviceType);
            this.panel1_Nvr.Controls.Add(this.label2);
            this.panel1_Nvr.Controls.Add(this.lblDeviceName);
            this.panel1_Nvr.Controls.Add(this.bt_ClearNvrs);
            this.panel1_Nvr.Controls.Add(this.tb_Password);
            this.panel1_Nvr.Controls.Add(this.bt_SaveNvrs);
            this.panel1_Nvr.Controls.Add(this.lblPassword);
            this.panel1_Nvr.Controls.Add(this.tb_UserName);
            this.panel1_Nvr.Controls.Add(this.tb_DeviceName);
            this.panel1_Nvr.Controls.Add(this.lblUserName);
            this.panel1_Nvr.Controls.Add(this.lblIpAddress);
            this.panel1_Nvr.Controls.Add(this.tb_IpAddress);
            this.panel1_Nvr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1_Nvr.Location = new System.Drawing.Point(3, 3);
            this.panel1_Nvr.Name = "panel1_Nvr";
            this.panel1_Nvr.Size = new System.Drawing.Size(478, 235);
            this.panel1_Nvr.TabIndex = 0;
            // 
            // cB_DeviceType
            // 
            this.cB_DeviceType.FormattingEnabled = true;
            this.cB_DeviceType.Location = new System.Drawing.Point(176, 14);
            this.cB_DeviceType.Name = "cB_DeviceType";
            this.cB_DeviceType.Size = new System.Drawing.Size(250, 21);
            this.cB_DeviceType.TabIndex = 21;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(71, 14);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(68, 13);
            this.label2.TabIndex = 20;
            this.label2.Text = "Device Type";
            // 
            // Devices
            // 
            this.Devices.Controls.Add(this.tabPage1Nvr);
            this.Devices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Devices.Location = new System.Drawing.Point(0, 0);
            this.Devices.Name = "Devices";
            this.Devices.SelectedIndex = 0;
            this.Devices.Size = new System.Drawing.Size(492, 267);
            this.Devices.TabIndex = 20;
            this.Devices.SelectedIndexChanged += new System.EventHandler(this.Devices_SelectedIndexChanged);
            // 
            // FormAddDevices
            // 
            this.ClientSize = new System.Drawing.Size(492, 267);
            this.Controls.Add(this.Devices);
            this.Icon = Comman.Theams.GetButtonIcon("MainIcon.ico");
            this.MaximumSize = new System.Drawing.Size(538, 705);
            this.Name = "FormAddDevices";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Device Configuration";
            this.Load += new System.EventHandler(this.FormAddDevices_Load);
            this.tabPage1Nvr.ResumeLayout(false);
            this.panel1_Nvr.ResumeLayout(false);
            this.panel1_Nvr.PerformLayout();
            
            this.Devices.ResumeLayout(false);
            this.ResumeLayout(false);
            
        }

        #endregion
        private System.Windows.Forms.TextBox tb_Password;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox tb_UserName;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.TextBox tb_IpAddress;
        private System.Windows.Forms.Label lblIpAddress;
        private System.Windows.Forms.TextBox tb_DeviceName;
        private System.Windows.Forms.Label lblDeviceName;
        private System.Windows.Forms.Button bt_SaveNvrs;
        private System.Windows.Forms.Button bt_ClearNvrs;

        private System.Windows.Forms.Button Matbt_ClearChannels;
        private System.Windows.Forms.TabPage tabPage1Nvr;
        private System.Windows.Forms.Panel panel1_Nvr;
      
        private System.Windows.Forms.TabControl Devices;
        private System.Windows.Forms.ComboBox cB_DeviceType;
        private System.Windows.Forms.Label label2;
    }
}
