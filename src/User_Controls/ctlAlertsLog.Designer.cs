namespace GALNOTIA.User_Controls
{
    partial class ctlAlertsLog
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel headerPanel;
        private System.Windows.Forms.Button btnClear;
        internal System.Windows.Forms.DataGridView dgvAlertsLog;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSymbol;
        private System.Windows.Forms.DataGridViewTextBoxColumn colExchange;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCondition;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLTP;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMessage;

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
            this.headerPanel = new System.Windows.Forms.Panel();
            this.btnClear = new System.Windows.Forms.Button();
            this.dgvAlertsLog = new System.Windows.Forms.DataGridView();
            this.colTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSymbol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colExchange = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCondition = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colLTP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMessage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.headerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAlertsLog)).BeginInit();
            this.SuspendLayout();
            this.headerPanel.Controls.Add(this.btnClear);
            this.headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerPanel.Location = new System.Drawing.Point(0, 0);
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Size = new System.Drawing.Size(720, 36);
            this.headerPanel.TabIndex = 0;
            this.btnClear.Location = new System.Drawing.Point(6, 5);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(110, 26);
            this.btnClear.TabIndex = 0;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            this.dgvAlertsLog.AllowUserToAddRows = false;
            this.dgvAlertsLog.AllowUserToDeleteRows = false;
            this.dgvAlertsLog.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvAlertsLog.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colTime,
            this.colSymbol,
            this.colExchange,
            this.colCondition,
            this.colLTP,
            this.colMessage});
            this.dgvAlertsLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvAlertsLog.Location = new System.Drawing.Point(0, 36);
            this.dgvAlertsLog.Name = "dgvAlertsLog";
            this.dgvAlertsLog.ReadOnly = true;
            this.dgvAlertsLog.RowHeadersVisible = false;
            this.dgvAlertsLog.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvAlertsLog.Size = new System.Drawing.Size(720, 364);
            this.dgvAlertsLog.TabIndex = 1;
            this.colTime.FillWeight = 60F;
            this.colTime.HeaderText = "Time";
            this.colTime.Name = "colTime";
            this.colTime.ReadOnly = true;
            this.colSymbol.FillWeight = 50F;
            this.colSymbol.HeaderText = "Symbol";
            this.colSymbol.Name = "colSymbol";
            this.colSymbol.ReadOnly = true;
            this.colExchange.FillWeight = 30F;
            this.colExchange.HeaderText = "Exchange";
            this.colExchange.Name = "colExchange";
            this.colExchange.ReadOnly = true;
            this.colCondition.FillWeight = 50F;
            this.colCondition.HeaderText = "Condition";
            this.colCondition.Name = "colCondition";
            this.colCondition.ReadOnly = true;
            this.colLTP.FillWeight = 40F;
            this.colLTP.HeaderText = "LTP";
            this.colLTP.Name = "colLTP";
            this.colLTP.ReadOnly = true;
            this.colMessage.HeaderText = "Message";
            this.colMessage.Name = "colMessage";
            this.colMessage.ReadOnly = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvAlertsLog);
            this.Controls.Add(this.headerPanel);
            this.Name = "ctlAlertsLog";
            this.Size = new System.Drawing.Size(720, 400);
            this.headerPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvAlertsLog)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
