/*
 * Hosts an event-screen control under a small toolbar of Sound, Show/hide columns, Remove Filter
 * and add-alert buttons. GetObject keeps one instance in a static field and adds and docks the
 * control when it builds that instance; disposeAll closes, disposes and clears the field. The
 * column button asks the control for the active grid and tab, and lets Form_GridProperties return
 * the columns to keep. Those columns are shown with their display text, the rest are hidden, and
 * the layout string goes into the UserConfig setting for that tab. Sound sets mute on the control,
 * and Remove Filter calls its filter handler directly.
 */
using RentaZa.Comman;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RentaZa.PlayBack
{
    /// <summary>
    /// Single-instance host for the event screen; GetObject builds it, and disposeAll tears it down
    /// so the next GetObject call builds a fresh one.
    /// </summary>
    public class Form_EventScreen : Form
    {
        private static Form_EventScreen obj_Form_EventScreen;
        /// <summary>
        /// The initializer runs on every construction, before InitializeComponent, so each new form
        /// gets whatever ctrl_EventScreen.GetObject(false) returns at that moment; only GetObject
        /// adds it to Controls.
        /// </summary>
        public ctrl_EventScreen ctrl_EventScreen1 = ctrl_EventScreen.GetObject(false);
        private Button btAddAlert;
        private MetroFramework.Controls.MetroButton btn_FilterRemove;
        private MetroFramework.Controls.MetroButton btnShowHideColumns;
        private CheckBox cB_Sound;
        private System.ComponentModel.IContainer components = null;

        public Form_EventScreen()
        {
                    this.InitializeComponent();
        }

        /// <summary>
        /// Acts on the static instance, not on this form. Close runs before Dispose, and clearing
        /// the field makes the next GetObject build a new form. Nothing happens when no instance
        /// exists or it is already disposed.
        /// </summary>
        public void disposeAll()
        {
            if (obj_Form_EventScreen != null && !obj_Form_EventScreen.IsDisposed)
            {
                obj_Form_EventScreen.Close();

                if (obj_Form_EventScreen != null)
                    obj_Form_EventScreen.Dispose();

                obj_Form_EventScreen = null;


            }
        }
        public static Form_EventScreen GetObject()
        {
            // A disposed instance counts as absent, so closing the window and then calling
            // GetObject yields a new form rather than a dead one.
            if (obj_Form_EventScreen == null || obj_Form_EventScreen.IsDisposed)
            {
                obj_Form_EventScreen = new Form_EventScreen();
                obj_Form_EventScreen.btAddAlert.Visible = true;
                // The event control is added here, after InitializeComponent, so it docks under
                // the toolbar buttons added by the designer.
                obj_Form_EventScreen.Controls.Add(obj_Form_EventScreen.ctrl_EventScreen1);
                obj_Form_EventScreen.ctrl_EventScreen1.Dock = System.Windows.Forms.DockStyle.Fill;
                obj_Form_EventScreen.ctrl_EventScreen1.Location = new System.Drawing.Point(0, 0);
                obj_Form_EventScreen.ctrl_EventScreen1.Name = "ctrl_EventScreen1";
                obj_Form_EventScreen.ctrl_EventScreen1.Size = new System.Drawing.Size(960, 147);
                obj_Form_EventScreen.ctrl_EventScreen1.TabIndex = 0;

            }
            return obj_Form_EventScreen;
        }

        private void btAddAlert_Click(object sender, EventArgs e)
        {
        }

        private void cB_Sound_CheckedChanged(object sender, EventArgs e)
        {
            // This writes to the static instance's control, not this form's field; the two are the
            // same form only when it was created through GetObject.
            obj_Form_EventScreen.ctrl_EventScreen1.SoundMute = this.cB_Sound.Checked;
        }

        public void ShowHideGridColumns()
        {
            List<GridColumnInfo> cols = new List<GridColumnInfo>();
            System.Windows.Forms.DataGridView dataGridView;
            // The control reports the selected tab and hands back its grid through the out
            // parameter; both go to the dialog and then to SetGridColumns.
            Enum_EventScreenSelectedTab Index = ctrl_EventScreen1.GridSelectedIndex(out dataGridView);

            // A null list from the dialog leaves the grid and the saved settings unchanged.
            cols = Form_GridProperties.GetObject.ShowDialog(dataGridView, Index);

            SetGridColumns(cols, dataGridView, Index);
        }

        private void SetGridColumns(List<GridColumnInfo> columns, System.Windows.Forms.DataGridView dataGridView, Enum_EventScreenSelectedTab Index)
        {
            // A null grid also skips the update, so UserConfig is left as it was.
            if (columns != null && dataGridView != null)
                ShowHideColumn(columns, dataGridView, Index);
        }

        /// <summary>
        /// Columns are matched by Name, and any column missing from the list is hidden, so an empty
        /// list hides them all and saves an empty string.
        /// </summary>
        public void ShowHideColumn(List<GridColumnInfo> incidentGridColumns, DataGridView gridView, Enum_EventScreenSelectedTab selectedTab)
        {
            string columnsIndex = string.Empty;
            foreach (DataGridViewColumn column in gridView.Columns)
            {
                // If the list holds two entries with the same Name, the first one supplies the
                // header text.
                GridColumnInfo lib = incidentGridColumns.FirstOrDefault(x => x.Name == column.Name);
                if (lib != null)
                {
                    gridView.Columns[column.Name].Visible = true;
                    gridView.Columns[column.Name].HeaderText = lib.DisplayText;
                    // The saved entry names the column's DataPropertyName, which ShowColumns reads,
                    // e.g. "0@Time,3@Device_Name," with a trailing comma.
                    columnsIndex += column.DisplayIndex.ToString() + "@" + column.DataPropertyName + ",";
                }
                else
                {
                    // Hidden columns add nothing to columnsIndex, so only visible columns appear
                    // in the saved string.
                    gridView.Columns[column.Name].Visible = false;
                }
            }
            // Only these four tabs persist a layout; any other value leaves every saved setting as
            // it was.
            switch (selectedTab)
            {
                case Enum_EventScreenSelectedTab.LiveEvent:
                    UserConfig.XML_VISIBLE_EVENTS_COLUMNS = columnsIndex;
                    break;
                case Enum_EventScreenSelectedTab.LiveIncident:
                    UserConfig.XML_VISIBLE_INCIDENTS_COLUMNS = columnsIndex;
                    break;
                case Enum_EventScreenSelectedTab.HistoryEvent:
                    UserConfig.XML_VISIBLE_EVENT_HISTORY_COLUMNS = columnsIndex;
                    break;
                case Enum_EventScreenSelectedTab.HistoryIncident:
                    UserConfig.XML_VISIBLE_INCIDENT_HISTORY_COLUMNS = columnsIndex;
                    break;
            }
        }
        private void btnShowHideColumns_Click(object sender, EventArgs e)
        {
            ShowHideGridColumns();
        }

        private void btn_FilterRemove_Click(object sender, EventArgs e)
        {
            RemoveFilter();
        }

        public void RemoveFilter()
        {
            // The filter-change handler is called directly, with this button as sender and null
            // event args.
            ctrl_EventScreen1.advancedDataGridView_main_FilterStringChanged(btn_FilterRemove, null);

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
        /// btn_FilterRemove starts hidden. cB_Sound is set Checked before its CheckedChanged
        /// handler is attached, so building the form does not run the handler, which reads the
        /// static instance that may not exist yet. As a result, the control's SoundMute is first
        /// set only when the box is toggled.
        /// </summary>
        private void InitializeComponent()
        {
            this.btAddAlert = new System.Windows.Forms.Button();
            this.btn_FilterRemove = new MetroFramework.Controls.MetroButton();
            this.btnShowHideColumns = new MetroFramework.Controls.MetroButton();
            this.cB_Sound = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // btAddAlert
            // 
            this.btAddAlert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btAddAlert.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btAddAlert.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btAddAlert.Image = global::RentaZa.Properties.Resources.add_alert;
            this.btAddAlert.Location = new System.Drawing.Point(1239, 1);
            this.btAddAlert.Name = "btAddAlert";
            this.btAddAlert.Size = new System.Drawing.Size(22, 22);
            this.btAddAlert.TabIndex = 9;
            this.btAddAlert.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btAddAlert.UseVisualStyleBackColor = true;
            this.btAddAlert.Click += new System.EventHandler(this.btAddAlert_Click);
            // 
            // btn_FilterRemove
            // 
            this.btn_FilterRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_FilterRemove.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btn_FilterRemove.Location = new System.Drawing.Point(940, -2);
            this.btn_FilterRemove.Name = "btn_FilterRemove";
            this.btn_FilterRemove.Size = new System.Drawing.Size(94, 22);
            this.btn_FilterRemove.TabIndex = 8;
            this.btn_FilterRemove.Text = "Remove Filter";
            this.btn_FilterRemove.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btn_FilterRemove.UseSelectable = true;
            this.btn_FilterRemove.Visible = false;
            this.btn_FilterRemove.Click += new System.EventHandler(this.btn_FilterRemove_Click);
            // 
            // btnShowHideColumns
            // 
            this.btnShowHideColumns.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnShowHideColumns.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnShowHideColumns.Location = new System.Drawing.Point(1040, -1);
            this.btnShowHideColumns.Name = "btnShowHideColumns";
            this.btnShowHideColumns.Size = new System.Drawing.Size(130, 22);
            this.btnShowHideColumns.TabIndex = 6;
            this.btnShowHideColumns.Text = "Show/hide columns";
            this.btnShowHideColumns.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnShowHideColumns.UseSelectable = true;
            this.btnShowHideColumns.Click += new System.EventHandler(this.btnShowHideColumns_Click);
            // 
            // cB_Sound
            // 
            this.cB_Sound.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cB_Sound.AutoSize = true;
            this.cB_Sound.Checked = true;
            this.cB_Sound.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cB_Sound.Location = new System.Drawing.Point(1176, 4);
            this.cB_Sound.Name = "cB_Sound";
            this.cB_Sound.Size = new System.Drawing.Size(57, 17);
            this.cB_Sound.TabIndex = 10;
            this.cB_Sound.Text = "Sound";
            this.cB_Sound.UseVisualStyleBackColor = true;
            this.cB_Sound.CheckedChanged += new System.EventHandler(this.cB_Sound_CheckedChanged);
            // 
            // Form_EventScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1263, 397);
            this.Icon = Theams.GetButtonIcon("MainIcon.ico");
            this.Controls.Add(this.cB_Sound);
            this.Controls.Add(this.btAddAlert);
            this.Controls.Add(this.btn_FilterRemove);
            this.Controls.Add(this.btnShowHideColumns);
            this.Name = "Form_EventScreen";
            this.Text = "Form_EventScreen";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
