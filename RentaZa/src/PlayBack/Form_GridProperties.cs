using RentaZa.Comman;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RentaZa.PlayBack
{
    /// <summary>
    /// Lists a grid's columns, each with a check box for showing it and its header text to edit.
    /// </summary>
    public class Form_GridProperties : Form
    {
        private static Form_GridProperties obj_Form_GridProperties;

        private DataGridView dgv_Columns;
        private DataGridViewCheckBoxColumn col_Visible;
        private DataGridViewTextBoxColumn col_Name;
        private DataGridViewTextBoxColumn col_DisplayText;
        private Button bt_Ok;
        private Button bt_Cancel;
        private System.ComponentModel.IContainer components = null;

        public Form_GridProperties()
        {
            this.InitializeComponent();
        }

        public static Form_GridProperties GetObject
        {
            get
            {
                if (obj_Form_GridProperties == null || obj_Form_GridProperties.IsDisposed)
                    obj_Form_GridProperties = new Form_GridProperties();
                return obj_Form_GridProperties;
            }
        }

        /// <summary>
        /// Returns the checked columns with their header texts, or null when the dialog is
        /// cancelled.
        /// </summary>
        public List<GridColumnInfo> ShowDialog(DataGridView dataGridView, Enum_EventScreenSelectedTab selectedTab)
        {
            this.Text = "Show/hide columns - " + selectedTab;
            dgv_Columns.Rows.Clear();
            foreach (DataGridViewColumn column in dataGridView.Columns)
                dgv_Columns.Rows.Add(column.Visible, column.Name, column.HeaderText);

            if (base.ShowDialog() != DialogResult.OK)
                return null;

            dgv_Columns.EndEdit();
            List<GridColumnInfo> columns = new List<GridColumnInfo>();
            foreach (DataGridViewRow row in dgv_Columns.Rows)
            {
                if (true.Equals(row.Cells[0].Value))
                    columns.Add(new GridColumnInfo { Name = (string)row.Cells[1].Value, DisplayText = (string)row.Cells[2].Value });
            }
            return columns;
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
            this.dgv_Columns = new System.Windows.Forms.DataGridView();
            this.col_Visible = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.col_Name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_DisplayText = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bt_Ok = new System.Windows.Forms.Button();
            this.bt_Cancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_Columns)).BeginInit();
            this.SuspendLayout();
            // 
            // dgv_Columns
            // 
            this.dgv_Columns.AllowUserToAddRows = false;
            this.dgv_Columns.AllowUserToDeleteRows = false;
            this.dgv_Columns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgv_Columns.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgv_Columns.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.col_Visible,
            this.col_Name,
            this.col_DisplayText});
            this.dgv_Columns.Location = new System.Drawing.Point(12, 12);
            this.dgv_Columns.Name = "dgv_Columns";
            this.dgv_Columns.RowHeadersVisible = false;
            this.dgv_Columns.Size = new System.Drawing.Size(360, 300);
            this.dgv_Columns.TabIndex = 0;
            // 
            // col_Visible
            // 
            this.col_Visible.FillWeight = 20F;
            this.col_Visible.HeaderText = "Show";
            this.col_Visible.Name = "col_Visible";
            // 
            // col_Name
            // 
            this.col_Name.HeaderText = "Column";
            this.col_Name.Name = "col_Name";
            this.col_Name.ReadOnly = true;
            // 
            // col_DisplayText
            // 
            this.col_DisplayText.HeaderText = "Header Text";
            this.col_DisplayText.Name = "col_DisplayText";
            // 
            // bt_Ok
            // 
            this.bt_Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bt_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bt_Ok.Location = new System.Drawing.Point(216, 322);
            this.bt_Ok.Name = "bt_Ok";
            this.bt_Ok.Size = new System.Drawing.Size(75, 23);
            this.bt_Ok.TabIndex = 1;
            this.bt_Ok.Text = "OK";
            this.bt_Ok.UseVisualStyleBackColor = true;
            // 
            // bt_Cancel
            // 
            this.bt_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bt_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bt_Cancel.Location = new System.Drawing.Point(297, 322);
            this.bt_Cancel.Name = "bt_Cancel";
            this.bt_Cancel.Size = new System.Drawing.Size(75, 23);
            this.bt_Cancel.TabIndex = 2;
            this.bt_Cancel.Text = "Cancel";
            this.bt_Cancel.UseVisualStyleBackColor = true;
            // 
            // Form_GridProperties
            // 
            this.AcceptButton = this.bt_Ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bt_Cancel;
            this.ClientSize = new System.Drawing.Size(384, 357);
            this.Controls.Add(this.bt_Cancel);
            this.Controls.Add(this.bt_Ok);
            this.Controls.Add(this.dgv_Columns);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_GridProperties";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Show/hide columns";
            ((System.ComponentModel.ISupportInitialize)(this.dgv_Columns)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
