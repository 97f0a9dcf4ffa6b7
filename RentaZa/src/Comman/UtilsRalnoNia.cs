/*
 * Builds two WinForms pieces. PTZControls lays out direction and zoom buttons; a press raises
 * OnCommand with a command string and a release raises the matching stop string. ScreenLayout is a
 * dialog that saves the current playback panel layout. It checks the name, the description and
 * that panels hold devices, inserts a layout record, then maps each pane to its device. When all
 * of that succeeds, it exposes the saved details and closes with DialogResult.OK.
 */
using Microsoft.Web.WebView2.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;




namespace RentaZa.Comman
{
	public class PTZControls : UserControl
	{
		/// <summary>
		/// Receives commands in press and release pairs: a direction, then "STOP", or
		/// "ZoomIn"/"ZoomOut", then the matching "...Stop".
		/// </summary>
		public event Action<string> OnCommand;
		private readonly ToolTip tip = new ToolTip();

		public PTZControls()
		{
			this.Size = new Size(170, 220);
			this.BackColor = Color.FromArgb(45, 60, 50);

			// Renderer that hosts the direction buttons.
			var panelRenderer = new PlayBack.PTZPanelRenderer();
			panelRenderer.Size = new Size(120, 120); // ×1 aspect
			panelRenderer.Location = new Point(20, 10);
			this.Controls.Add(panelRenderer);

			// Direction buttons on the renderer
			AddBtn(panelRenderer, "↑", "UP", 45, 9, 28);
			// Coordinates are inside the 120×120 renderer. For example, the RIGHT button at x 85
			// with size 28 ends at x 113.
			AddBtn(panelRenderer, "↓", "DOWN", 45, 82, 28);
			AddBtn(panelRenderer, "←", "LEFT", 5, 45, 28);
			AddBtn(panelRenderer, "→", "RIGHT", 85, 45, 28);
			AddBtn(panelRenderer, "⟳", "CENTER", 42, 42, 32);

			// Zoom In button
			var zoomInBtn = CreateZoomButton("Zoom-in.png", new Point(20, 150));
			// The zoom buttons use their own stop commands, unlike the direction buttons, which
			// all send "STOP".
			zoomInBtn.MouseDown += (s, e) => OnCommand?.Invoke("ZoomIn");
			zoomInBtn.MouseUp += (s, e) => OnCommand?.Invoke("ZoomInStop");
			
			// Zoom Out button
			var zoomOutBtn = CreateZoomButton("zoom-out.png", new Point(85, 150));
			zoomOutBtn.MouseDown += (s, e) => OnCommand?.Invoke("ZoomOut");
			zoomOutBtn.MouseUp += (s, e) => OnCommand?.Invoke("ZoomOutStop");

			this.Controls.Add(zoomInBtn);
			this.Controls.Add(zoomOutBtn);
		}


		private Button CreateZoomButton(string img, Point loc)
		{
			var b = new Button();
			b.Size = new Size(32, 32);
			b.Location = loc;
			b.FlatStyle = FlatStyle.Flat;
			b.FlatAppearance.BorderSize = 0;
			b.BackColor = Color.Transparent;
			// The image is looked up by file name through Theams.GetButtonImage.
			b.BackgroundImage = Theams.GetButtonImage(img);
			b.BackgroundImageLayout = ImageLayout.Stretch;
			return b;
		}
		/// <summary>
		/// The cmd string serves as the tooltip and as the press command; every release sends
		/// "STOP".
		/// </summary>
		private void AddBtn(Control parent, string text, string cmd, int x, int y, int size = 30)
		{
			var btn = new PlayBack.PTZButton();
			btn.Text = text;
			btn.Command = cmd;
			btn.Size = new Size(size, size);
			btn.Location = new Point(x, y);
			btn.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
			tip.SetToolTip(btn, cmd);
			btn.MouseDown += (s, e) => OnCommand?.Invoke(cmd);
			btn.MouseUp += (s, e) => OnCommand?.Invoke("STOP");
			parent.Controls.Add(btn);
		}
	}
	// ── Form wrappers for dialogs ─────────────────────────────────
	public class ScreenLayout : Form
	{
		/// <summary>
		/// 1 when the DefaultLayout check box is ticked at saving, else 0.
		/// </summary>
		private int defaultLayout = 0;
		/// <summary>
		/// Supplies the UserId stored with the layout.
		/// </summary>
		private UserDetails _userDetails = null;
		/// <summary>
		/// Stays null until a save succeeds. Callers read it after ShowDialog returns OK.
		/// </summary>
		public ScreenLayoutDetails ScreenLayoutDetails = null;

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button bt_SaveLayout;
		private System.Windows.Forms.CheckBox cB_DefaultLayout;
		private System.Windows.Forms.TextBox tb_layoutDescription;
		private System.Windows.Forms.TextBox tb_LayoutName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.IContainer components = null;

		public ScreenLayout(UserDetails userDetails)
		{
			this.InitializeComponent();
			_userDetails = userDetails;
		}

		/// <summary>
		/// The order matters: validate the inputs, insert the layout to get its id, then add one
		/// device mapping per pane under that id.
		/// </summary>
		private void bt_SaveLayout_Click(object sender, EventArgs e)
		{
			try
			{
				string screenName = tb_LayoutName.Text;
				string ScreenDescription = tb_layoutDescription.Text;
				string panelLayout = PlayBack.Ctrl_PlayBack.PanelLayout;
				// Only exact empty strings are rejected; text made of spaces passes.
				if (screenName == "" || ScreenDescription == "")
				{
					MessageBox.Show("Please Enter Layout Details");
					return;
				}
				// At least one media player must be placed in a panel before saving.
				if (PlayBack.Ctrl_PlayBack.dic_MediaPlayer.Count == 0)
				{
					MessageBox.Show("Befor Save Layout Drop Device in Panels");
					return;
				}
				// A ticked box gives 1 and an unticked one gives 0.
				defaultLayout = cB_DefaultLayout.Checked ? 1 : 0;
				int layoutId = RentaZa.DataBase.DataBase.AddLayout(screenName, ScreenDescription, _userDetails.UserId, panelLayout, defaultLayout);
				// An id of 0 from AddLayout counts as a failed insert, and no mappings are
				// written.
				if (layoutId == 0)
				{
					MessageBox.Show("Layout not save Please check logs for more details!");
					return;
				}
				// If a mapping throws partway through, the layout record is already stored and the
				// catch below only shows the message.
				foreach (KeyValuePair<string, PlayBack.MPlayer> item in PlayBack.Ctrl_PlayBack.dic_MediaPlayer)
				{
					string paneName = item.Key;
					PlayBack.MPlayer mPlayer = item.Value;
					RentaZa.DataBase.DataBase.AddDeviceMapping(layoutId, paneName, mPlayer.nvrDevice.ID);
				}
				ScreenLayoutDetails = new ScreenLayoutDetails
				{
					ScreenName = screenName,
					ScreenDescription = ScreenDescription,
					UserId = _userDetails.UserId,
					PanelLayout = panelLayout,
					LayoutId = layoutId,
					DefaultLayout = defaultLayout
				};
				MessageBox.Show("Layout Save Successfull !");
				// Setting OK before Close tells the caller that ScreenLayoutDetails is filled.
				this.DialogResult = System.Windows.Forms.DialogResult.OK;
				this.Close();


			}
			catch (Exception ex)
			{
				// Any exception is shown as a message and the dialog stays open.
				MessageBox.Show(ex.Message);
				return;
			}
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tb_LayoutName = new System.Windows.Forms.TextBox();
            this.tb_layoutDescription = new System.Windows.Forms.TextBox();
            this.cB_DefaultLayout = new System.Windows.Forms.CheckBox();
            this.bt_SaveLayout = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.bt_SaveLayout);
            this.panel1.Controls.Add(this.cB_DefaultLayout);
            this.panel1.Controls.Add(this.tb_layoutDescription);
            this.panel1.Controls.Add(this.tb_LayoutName);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(438, 272);
            this.panel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(65, 43);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Layout Name";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(66, 106);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(60, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Description";
            // 
            // tb_LayoutName
            // 
            this.tb_LayoutName.Location = new System.Drawing.Point(192, 40);
            this.tb_LayoutName.Name = "tb_LayoutName";
            this.tb_LayoutName.Size = new System.Drawing.Size(195, 20);
            this.tb_LayoutName.TabIndex = 2;
            // 
            // tb_layoutDescription
            // 
            this.tb_layoutDescription.Location = new System.Drawing.Point(192, 103);
            this.tb_layoutDescription.Name = "tb_layoutDescription";
            this.tb_layoutDescription.Size = new System.Drawing.Size(195, 20);
            this.tb_layoutDescription.TabIndex = 3;
            // 
            // cB_DefaultLayout
            // 
            this.cB_DefaultLayout.AutoSize = true;
            this.cB_DefaultLayout.Location = new System.Drawing.Point(291, 155);
            this.cB_DefaultLayout.Name = "cB_DefaultLayout";
            this.cB_DefaultLayout.Size = new System.Drawing.Size(92, 17);
            this.cB_DefaultLayout.TabIndex = 4;
            this.cB_DefaultLayout.Text = "DefaultLayout";
            this.cB_DefaultLayout.UseVisualStyleBackColor = true;
            // 
            // bt_SaveLayout
            // 
            this.bt_SaveLayout.Location = new System.Drawing.Point(312, 201);
            this.bt_SaveLayout.Name = "bt_SaveLayout";
            this.bt_SaveLayout.Size = new System.Drawing.Size(75, 23);
            this.bt_SaveLayout.TabIndex = 5;
            this.bt_SaveLayout.Text = "Save";
            this.bt_SaveLayout.UseVisualStyleBackColor = true;
            this.bt_SaveLayout.Click += new System.EventHandler(this.bt_SaveLayout_Click);
            // 
            // ScreenLayout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(438, 272);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScreenLayout";
            this.Text = "ScreenLayout";
            this.TopMost = true;
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion


	}
}
