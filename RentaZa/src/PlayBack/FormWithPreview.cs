/*
 * A form made for embedding inside another control, with an overridable preview that outlines the
 * given bounds in dark gray.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RentaZa.PlayBack
{
  public class FormWithPreview : Form
  {
    public FormWithPreview()
    {
      InitializeComponent();
      TopLevel = false;
    }

    public virtual void DrawPreview(Rectangle bounds, Graphics graphics)
    {
      // Subtracting one keeps the outline inside bounds, because DrawRectangle covers one extra
      // pixel in each direction.
      graphics.DrawRectangle(Pens.DarkGray, bounds.Left, bounds.Top, bounds.Width - 1, bounds.Height - 1);
    }

    private void InitializeComponent()
    {
      SuspendLayout();
      AutoScaleMode = AutoScaleMode.None;
      ClientSize = new Size(294, 269);

      FormBorderStyle = FormBorderStyle.SizableToolWindow;
      Name = "FormWithPreview";
      ShowInTaskbar = false;
      ResumeLayout(false);
    }
  }
}
