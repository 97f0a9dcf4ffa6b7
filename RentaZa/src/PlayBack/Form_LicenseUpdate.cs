/*
 * Collects a license key and will not close until one is accepted. The Generate button shows the
 * machine id. The Save button passes the entered text to LicenseManager.SaveLicense. The
 * isLicenseSaved flag links the save handler and the FormClosing handler. The flag starts false,
 * so any close is cancelled until a save succeeds.
 */
using RentaZa.Comman;
using System.Windows.Forms;

namespace RentaZa.PlayBack
{
    public class Form_LicenseUpdate : Form
    {

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button bt_SaveKey;
        private System.Windows.Forms.Button bt_GernaterKey;
        private System.Windows.Forms.TextBox tb_LicenseKey;
        private System.Windows.Forms.TextBox tb_GernaterKey;

        private bool isLicenseSaved = false;  // Variable to check if license is saved
        private System.ComponentModel.IContainer components = null;

        public Form_LicenseUpdate()
        {
            this.InitializeComponent();
            this.TopMost = true;
        }

        private void bt_GernaterKey_Click(object sender, System.EventArgs e)
        {
            // Only shows the id in the text box; nothing is stored here.
            string machineId = Generate.GetMachineId();

            this.tb_GernaterKey.Text = machineId;

        }

        private void bt_SaveKey_Click(object sender, System.EventArgs e)
        {
            // Try to save the license
            if (LicenseManager.SaveLicense(this.tb_LicenseKey.Text))
            {
                // Must be set before Close, because Close raises FormClosing and that handler
                // cancels while the flag is false.
                isLicenseSaved = true;
                MessageBox.Show("License saved successfully!");
                Close(); // Close the form if license is saved
            }
            else
            {
                MessageBox.Show("Invalid License Key!");
                // Resetting the flag keeps later close attempts blocked after a failed save.
                isLicenseSaved = false; // Ensure form stays open if license is invalid
            }
        }

        private void Form_LicenseUpdate_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Prevent the form from closing if the license is not saved
            if (!isLicenseSaved)
            {
                MessageBox.Show("Please save a valid license key before closing!");
                // Cancelling here refuses the title-bar close button and any Close call alike, so
                // the form stays up until a key is accepted.
                e.Cancel = true; // Cancel the form closing if license is not saved
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tb_GernaterKey = new System.Windows.Forms.TextBox();
            this.tb_LicenseKey = new System.Windows.Forms.TextBox();
            this.bt_GernaterKey = new System.Windows.Forms.Button();
            this.bt_SaveKey = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(720, 357);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.bt_SaveKey);
            this.panel1.Controls.Add(this.bt_GernaterKey);
            this.panel1.Controls.Add(this.tb_LicenseKey);
            this.panel1.Controls.Add(this.tb_GernaterKey);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(714, 351);
            this.panel1.TabIndex = 0;
            // 
            // tb_GernaterKey
            // 
            this.tb_GernaterKey.Location = new System.Drawing.Point(39, 46);
            this.tb_GernaterKey.Name = "tb_GernaterKey";
            this.tb_GernaterKey.Size = new System.Drawing.Size(624, 20);
            this.tb_GernaterKey.TabIndex = 0;
            // 
            // tb_LicenseKey
            // 
            this.tb_LicenseKey.Location = new System.Drawing.Point(39, 179);
            this.tb_LicenseKey.Name = "tb_LicenseKey";
            this.tb_LicenseKey.Size = new System.Drawing.Size(624, 20);
            this.tb_LicenseKey.TabIndex = 1;
            // 
            // bt_GernaterKey
            // 
            this.bt_GernaterKey.Location = new System.Drawing.Point(552, 102);
            this.bt_GernaterKey.Name = "bt_GernaterKey";
            this.bt_GernaterKey.Size = new System.Drawing.Size(111, 23);
            this.bt_GernaterKey.TabIndex = 2;
            this.bt_GernaterKey.Text = "Gernate Key";
            this.bt_GernaterKey.UseVisualStyleBackColor = true;
            this.bt_GernaterKey.Click += new System.EventHandler(this.bt_GernaterKey_Click);
            // 
            // bt_SaveKey
            // 
            this.bt_SaveKey.Location = new System.Drawing.Point(552, 243);
            this.bt_SaveKey.Name = "bt_SaveKey";
            this.bt_SaveKey.Size = new System.Drawing.Size(111, 23);
            this.bt_SaveKey.TabIndex = 3;
            this.bt_SaveKey.Text = "Save Key";
            this.bt_SaveKey.UseVisualStyleBackColor = true;
            this.bt_SaveKey.Click += new System.EventHandler(this.bt_SaveKey_Click);
            // 
            // Form_LicenseUpdate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(720, 357);
            this.Icon = Theams.GetButtonIcon("MainIcon.ico");
            this.Controls.Add(this.tableLayoutPanel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_LicenseUpdate";
            this.Text = "LicenseUpdate";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_LicenseUpdate_FormClosing);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
