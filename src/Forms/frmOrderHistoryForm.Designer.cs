namespace GALNOTIA.Forms
{
    partial class frmOrderHistoryForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblOrderNo;
        private System.Windows.Forms.Label lblSymbol;
        private System.Windows.Forms.Label lblRejReason;
        private System.Windows.Forms.DataGridView dgvHistory;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.DataGridViewTextBoxColumn Status;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExchangeTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn BuySell;
        private System.Windows.Forms.DataGridViewTextBoxColumn Product;
        private System.Windows.Forms.DataGridViewTextBoxColumn Quantity;
        private System.Windows.Forms.DataGridViewTextBoxColumn DisclosedQuantity;
        private System.Windows.Forms.DataGridViewTextBoxColumn Price;
        private System.Windows.Forms.DataGridViewTextBoxColumn TriggerPrice;
        private System.Windows.Forms.DataGridViewTextBoxColumn AveragePrice;
        private System.Windows.Forms.DataGridViewTextBoxColumn Validity;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExchangeOrderId;
        private System.Windows.Forms.DataGridViewTextBoxColumn RequestId;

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
            this.components = new System.ComponentModel.Container();
            this.lblOrderNo = new System.Windows.Forms.Label();
            this.lblSymbol = new System.Windows.Forms.Label();
            this.lblRejReason = new System.Windows.Forms.Label();
            this.dgvHistory = new System.Windows.Forms.DataGridView();
            this.btnClose = new System.Windows.Forms.Button();
            this.Status = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ExchangeTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BuySell = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Product = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Quantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DisclosedQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Price = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TriggerPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AveragePrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Validity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ExchangeOrderId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RequestId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvHistory)).BeginInit();
            this.SuspendLayout();
            this.lblOrderNo.AutoSize = true;
            this.lblOrderNo.Location = new System.Drawing.Point(12, 9);
            this.lblOrderNo.Name = "lblOrderNo";
            this.lblOrderNo.Size = new System.Drawing.Size(60, 13);
            this.lblOrderNo.TabIndex = 0;
            this.lblSymbol.AutoSize = true;
            this.lblSymbol.Location = new System.Drawing.Point(250, 9);
            this.lblSymbol.Name = "lblSymbol";
            this.lblSymbol.Size = new System.Drawing.Size(60, 13);
            this.lblSymbol.TabIndex = 1;
            this.lblRejReason.AutoSize = true;
            this.lblRejReason.ForeColor = System.Drawing.Color.Maroon;
            this.lblRejReason.Location = new System.Drawing.Point(12, 30);
            this.lblRejReason.Name = "lblRejReason";
            this.lblRejReason.Size = new System.Drawing.Size(0, 13);
            this.lblRejReason.TabIndex = 2;
            this.dgvHistory.AllowUserToAddRows = false;
            this.dgvHistory.AllowUserToDeleteRows = false;
            this.dgvHistory.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvHistory.BackgroundColor = System.Drawing.Color.White;
            this.dgvHistory.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Status,
            this.ExchangeTime,
            this.BuySell,
            this.Product,
            this.Quantity,
            this.DisclosedQuantity,
            this.Price,
            this.TriggerPrice,
            this.AveragePrice,
            this.Validity,
            this.ExchangeOrderId,
            this.RequestId});
            this.dgvHistory.Location = new System.Drawing.Point(12, 50);
            this.dgvHistory.Name = "dgvHistory";
            this.dgvHistory.ReadOnly = true;
            this.dgvHistory.RowHeadersVisible = false;
            this.dgvHistory.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvHistory.Size = new System.Drawing.Size(860, 220);
            this.dgvHistory.TabIndex = 3;
            this.Status.HeaderText = "Status";
            this.Status.Name = "Status";
            this.Status.Width = 110;
            this.ExchangeTime.HeaderText = "Exchange time";
            this.ExchangeTime.Name = "ExchangeTime";
            this.ExchangeTime.Width = 110;
            this.BuySell.HeaderText = "Buy/Sell";
            this.BuySell.Name = "BuySell";
            this.BuySell.Width = 55;
            this.Product.HeaderText = "Product";
            this.Product.Name = "Product";
            this.Product.Width = 55;
            this.Quantity.HeaderText = "Quantity";
            this.Quantity.Name = "Quantity";
            this.Quantity.Width = 60;
            this.DisclosedQuantity.HeaderText = "Disclosed qty";
            this.DisclosedQuantity.Name = "DisclosedQuantity";
            this.DisclosedQuantity.Width = 60;
            this.Price.HeaderText = "Price";
            this.Price.Name = "Price";
            this.Price.Width = 70;
            this.TriggerPrice.HeaderText = "Trigger price";
            this.TriggerPrice.Name = "TriggerPrice";
            this.TriggerPrice.Width = 70;
            this.AveragePrice.HeaderText = "Average price";
            this.AveragePrice.Name = "AveragePrice";
            this.AveragePrice.Width = 70;
            this.Validity.HeaderText = "Validity";
            this.Validity.Name = "Validity";
            this.Validity.Width = 50;
            this.ExchangeOrderId.HeaderText = "Exchange order id";
            this.ExchangeOrderId.Name = "ExchangeOrderId";
            this.ExchangeOrderId.Width = 90;
            this.RequestId.HeaderText = "Request id";
            this.RequestId.Name = "RequestId";
            this.RequestId.Width = 60;
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(797, 278);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(884, 311);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.dgvHistory);
            this.Controls.Add(this.lblRejReason);
            this.Controls.Add(this.lblSymbol);
            this.Controls.Add(this.lblOrderNo);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmOrderHistoryForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Order History";
            ((System.ComponentModel.ISupportInitialize)(this.dgvHistory)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
