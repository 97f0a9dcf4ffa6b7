/*
 * Shows an empty window: the constructor only runs InitializeComponent, which sets a 383 by 450
 * client area, the icon from Theams.GetButtonIcon and the title text.
 */
using RentaZa.Comman;
using System.Windows.Forms;

namespace RentaZa.PlayBack
{
    /// <summary>
    /// Fixed-size pop-up with no minimize or maximize buttons. It holds no controls, and its fields
    /// are never read in the code here.
    /// </summary>
    public class Form_PopupEventFilter : Form
    {
        private System.Drawing.Point offset;
        private System.Drawing.Size _normalWindowSize;
        public System.Drawing.Point _startLocation;
        private bool isTopPanelDragged = false;
        private bool isWindowMaximized = false;
        /// <summary>
        /// Starts as Point.Empty, which is (0, 0); the other fields start at their defaults, false
        /// or empty.
        /// </summary>
        private System.Drawing.Point _normalWindowLocation = System.Drawing.Point.Empty;
        private bool isSimpleForm = false;
        private System.ComponentModel.IContainer components = null;

        public Form_PopupEventFilter()
        {
            this.InitializeComponent();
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
            // Form_PopupEventFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(383, 450);
            this.Icon = Theams.GetButtonIcon("MainIcon.ico");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_PopupEventFilter";
            this.Text = "Fillter";
            this.ResumeLayout(false);
        }
    }
}
