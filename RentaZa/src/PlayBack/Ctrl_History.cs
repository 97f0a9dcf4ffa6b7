using RentaZa.Comman;
using System;
using System.Windows.Forms;

namespace RentaZa.PlayBack
{
    /// <summary>
    /// The event screen's history tab: today's incidents from the database.
    /// </summary>
    public class Ctrl_History : UserControl
    {
        public DataGridView dgView_HistoryEvents;
        private System.ComponentModel.IContainer components = null;

        public Ctrl_History()
        {
            InitializeComponent();
        }

        private void Ctrl_History_Load(object sender, EventArgs e)
        {
            try
            {
                dgView_HistoryEvents.AutoGenerateColumns = true;
                dgView_HistoryEvents.DataSource = RentaZa.DataBase.DataBase.GetIncidentEvents(DateTime.Today, DateTime.Today.AddDays(1));
                ctrl_EventScreen.ShowColumns(dgView_HistoryEvents, UserConfig.XML_VISIBLE_EVENT_HISTORY_COLUMNS);
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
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
            this.dgView_HistoryEvents = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dgView_HistoryEvents)).BeginInit();
            this.SuspendLayout();
            // 
            // dgView_HistoryEvents
            // 
            this.dgView_HistoryEvents.AllowUserToAddRows = false;
            this.dgView_HistoryEvents.AllowUserToDeleteRows = false;
            this.dgView_HistoryEvents.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgView_HistoryEvents.BackgroundColor = System.Drawing.Color.White;
            this.dgView_HistoryEvents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgView_HistoryEvents.Location = new System.Drawing.Point(0, 0);
            this.dgView_HistoryEvents.Name = "dgView_HistoryEvents";
            this.dgView_HistoryEvents.ReadOnly = true;
            this.dgView_HistoryEvents.RowHeadersVisible = false;
            this.dgView_HistoryEvents.RowsDefaultCellStyle.ForeColor = System.Drawing.Color.Black;
            this.dgView_HistoryEvents.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgView_HistoryEvents.Size = new System.Drawing.Size(800, 300);
            this.dgView_HistoryEvents.TabIndex = 0;
            // 
            // Ctrl_History
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgView_HistoryEvents);
            this.Name = "Ctrl_History";
            this.Size = new System.Drawing.Size(800, 300);
            this.Load += new System.EventHandler(this.Ctrl_History_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgView_HistoryEvents)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
