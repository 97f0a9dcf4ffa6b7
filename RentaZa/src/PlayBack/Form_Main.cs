using RentaZa.Comman;
using System.Windows.Forms;

namespace RentaZa.PlayBack
{
    /// <summary>
    /// The client's main window; its content is Ctrl_PlayBack.
    /// </summary>
    public class Form_Main : Form
    {
        public Ctrl_PlayBack ctrl_PlayBack1;
        private System.ComponentModel.IContainer components = null;

        public Form_Main(UserDetails userDetails)
        {
            this.ctrl_PlayBack1 = new Ctrl_PlayBack(userDetails);
            this.InitializeComponent();
            this.Text = "RentaZa - " + userDetails.username;
        }

        private void Form_Main_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.ctrl_PlayBack1.StopServices();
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
            this.SuspendLayout();
            // 
            // ctrl_PlayBack1
            // 
            this.ctrl_PlayBack1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctrl_PlayBack1.Location = new System.Drawing.Point(0, 0);
            this.ctrl_PlayBack1.Name = "ctrl_PlayBack1";
            this.ctrl_PlayBack1.TabIndex = 0;
            // 
            // Form_Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1200, 800);
            this.Controls.Add(this.ctrl_PlayBack1);
            this.Icon = Theams.GetButtonIcon("MainIcon.ico");
            this.Name = "Form_Main";
            this.Text = "RentaZa";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form_Main_FormClosed);
            this.ResumeLayout(false);

        }
    }
}
