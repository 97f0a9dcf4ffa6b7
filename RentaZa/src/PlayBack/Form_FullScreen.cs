/*
 * Shows an MPlayer control full screen by moving it out of its current parent into this maximized,
 * topmost form, and puts it back when the form closes. The constructor saves the player's parent
 * and its index among that parent's controls. The closing handler uses those saved values to
 * restore it. The player must already have a parent when the form is built.
 */
using RentaZa.Comman;
using System;
using System.Windows.Forms;

namespace RentaZa.PlayBack
{
    public class Form_FullScreen : Form
    {
        private MPlayer mPlayer;
        private Control originalParent;
        private int originalIndex;
        private System.Windows.Forms.Panel pl_FullScreen;
        private System.ComponentModel.IContainer components = null;

        public Form_FullScreen(MPlayer player)
        {
            this.InitializeComponent();

            this.mPlayer = player;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Text = this.mPlayer.nvrDevice.Name;
            this.originalParent = player.Parent; // Store original parent
            // The index is read before Remove, while the player is still a child of the parent.
            this.originalIndex = this.originalParent.Controls.GetChildIndex(player); // Store index in parent's Controls collection
            this.originalParent.Controls.Remove(player);
            this.pl_FullScreen.Controls.Add(player);
            player.Dock = DockStyle.Fill;
        }

        private void Form_FullScreen_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.pl_FullScreen.Controls.Remove(this.mPlayer);
            this.originalParent.Controls.Add(this.mPlayer);
            // Add appends the player at the end, so the saved index is reapplied to restore its
            // stacking order among its siblings.
            this.originalParent.Controls.SetChildIndex(this.mPlayer, this.originalIndex);
            // Dock is always set to Fill on return, whatever it was before.
            this.mPlayer.Dock = DockStyle.Fill;
        }

        #region Themes Update 
        /// <summary>
        /// Runs whenever a native handle is created, so the attribute is set again if the handle is
        /// recreated.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {

            base.OnHandleCreated(e);

            int c = 0x3B4737;
            // Passes a 4-byte int, matching attrSize; the return code is ignored.
            DwmSetWindowAttribute(Handle, 35, ref c, 4);
        }
        [System.Runtime.InteropServices.DllImport("dwmapi.dll")]
        public static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);
        #endregion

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
            this.pl_FullScreen = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // pl_FullScreen
            // 
            this.pl_FullScreen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pl_FullScreen.Location = new System.Drawing.Point(0, 0);
            this.pl_FullScreen.Name = "pl_FullScreen";
            this.pl_FullScreen.Size = new System.Drawing.Size(800, 450);
            this.pl_FullScreen.TabIndex = 0;
            // 
            // Form_FullScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Icon = Theams.GetButtonIcon("MainIcon.ico");
            this.Controls.Add(this.pl_FullScreen);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_FullScreen";
            this.Text = "Form_FullScreen";
            this.TopMost = true;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_FullScreen_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
