namespace GALNOTIA.Forms
{
    partial class frmBasicAlert
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblSymbol;
        private System.Windows.Forms.TextBox txtSymbol;
        private System.Windows.Forms.Label lblExchange;
        private System.Windows.Forms.TextBox txtExchange;
        private System.Windows.Forms.Label lblLTP;
        private System.Windows.Forms.TextBox txtLTP;
        private System.Windows.Forms.Label lblCondition;
        private System.Windows.Forms.ComboBox cboCondition;
        private System.Windows.Forms.Label lblPrice;
        internal System.Windows.Forms.TextBox txtPrice;
        internal System.Windows.Forms.Button btnSetAlert;
        private System.Windows.Forms.Button btnCancel;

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
            this.lblSymbol = new System.Windows.Forms.Label();
            this.txtSymbol = new System.Windows.Forms.TextBox();
            this.lblExchange = new System.Windows.Forms.Label();
            this.txtExchange = new System.Windows.Forms.TextBox();
            this.lblLTP = new System.Windows.Forms.Label();
            this.txtLTP = new System.Windows.Forms.TextBox();
            this.lblCondition = new System.Windows.Forms.Label();
            this.cboCondition = new System.Windows.Forms.ComboBox();
            this.lblPrice = new System.Windows.Forms.Label();
            this.txtPrice = new System.Windows.Forms.TextBox();
            this.btnSetAlert = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.lblSymbol.AutoSize = true;
            this.lblSymbol.Location = new System.Drawing.Point(14, 17);
            this.lblSymbol.Name = "lblSymbol";
            this.lblSymbol.Size = new System.Drawing.Size(48, 15);
            this.lblSymbol.Text = "Symbol";
            this.txtSymbol.Location = new System.Drawing.Point(110, 14);
            this.txtSymbol.Name = "txtSymbol";
            this.txtSymbol.ReadOnly = true;
            this.txtSymbol.Size = new System.Drawing.Size(170, 23);
            this.txtSymbol.TabStop = false;
            this.lblExchange.AutoSize = true;
            this.lblExchange.Location = new System.Drawing.Point(14, 47);
            this.lblExchange.Name = "lblExchange";
            this.lblExchange.Size = new System.Drawing.Size(60, 15);
            this.lblExchange.Text = "Exchange";
            this.txtExchange.Location = new System.Drawing.Point(110, 44);
            this.txtExchange.Name = "txtExchange";
            this.txtExchange.ReadOnly = true;
            this.txtExchange.Size = new System.Drawing.Size(170, 23);
            this.txtExchange.TabStop = false;
            this.lblLTP.AutoSize = true;
            this.lblLTP.Location = new System.Drawing.Point(14, 77);
            this.lblLTP.Name = "lblLTP";
            this.lblLTP.Size = new System.Drawing.Size(60, 15);
            this.lblLTP.Text = "Last price";
            this.txtLTP.Location = new System.Drawing.Point(110, 74);
            this.txtLTP.Name = "txtLTP";
            this.txtLTP.ReadOnly = true;
            this.txtLTP.Size = new System.Drawing.Size(170, 23);
            this.txtLTP.TabStop = false;
            this.lblCondition.AutoSize = true;
            this.lblCondition.Location = new System.Drawing.Point(14, 107);
            this.lblCondition.Name = "lblCondition";
            this.lblCondition.Size = new System.Drawing.Size(60, 15);
            this.lblCondition.Text = "Alert when";
            this.cboCondition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCondition.Items.AddRange(new object[] {
            "Price >=",
            "Price <="});
            this.cboCondition.Location = new System.Drawing.Point(110, 104);
            this.cboCondition.Name = "cboCondition";
            this.cboCondition.Size = new System.Drawing.Size(170, 23);
            this.cboCondition.TabIndex = 1;
            this.lblPrice.AutoSize = true;
            this.lblPrice.Location = new System.Drawing.Point(14, 137);
            this.lblPrice.Name = "lblPrice";
            this.lblPrice.Size = new System.Drawing.Size(60, 15);
            this.lblPrice.Text = "Alert price";
            this.txtPrice.Location = new System.Drawing.Point(110, 134);
            this.txtPrice.Name = "txtPrice";
            this.txtPrice.Size = new System.Drawing.Size(170, 23);
            this.txtPrice.TabIndex = 0;
            this.txtPrice.TextChanged += new System.EventHandler(this.txtPrice_TextChanged);
            this.btnSetAlert.Location = new System.Drawing.Point(110, 172);
            this.btnSetAlert.Name = "btnSetAlert";
            this.btnSetAlert.Size = new System.Drawing.Size(82, 27);
            this.btnSetAlert.TabIndex = 2;
            this.btnSetAlert.Text = "Set Alert";
            this.btnSetAlert.UseVisualStyleBackColor = true;
            this.btnSetAlert.Click += new System.EventHandler(this.btnSetAlert_Click);
            this.btnCancel.Location = new System.Drawing.Point(198, 172);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(82, 27);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.AcceptButton = this.btnSetAlert;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(296, 214);
            this.Controls.Add(this.lblSymbol);
            this.Controls.Add(this.txtSymbol);
            this.Controls.Add(this.lblExchange);
            this.Controls.Add(this.txtExchange);
            this.Controls.Add(this.lblLTP);
            this.Controls.Add(this.txtLTP);
            this.Controls.Add(this.lblCondition);
            this.Controls.Add(this.cboCondition);
            this.Controls.Add(this.lblPrice);
            this.Controls.Add(this.txtPrice);
            this.Controls.Add(this.btnSetAlert);
            this.Controls.Add(this.btnCancel);
            this.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmBasicAlert";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Alert";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
