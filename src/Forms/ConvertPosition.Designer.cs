namespace GALNOTIA.Forms
{
    partial class ConvertPosition
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblSymbol;
        private System.Windows.Forms.Label lblSymbolValue;
        private System.Windows.Forms.Label lblSide;
        private System.Windows.Forms.Label lblSideValue;
        private System.Windows.Forms.Label lblFromProduct;
        private System.Windows.Forms.Label lblFromProductValue;
        private System.Windows.Forms.Label lblToProduct;
        private System.Windows.Forms.ComboBox cboToProduct;
        private System.Windows.Forms.Label lblQty;
        private System.Windows.Forms.TextBox txtQty;
        private System.Windows.Forms.Button btnOk;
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
            this.components = new System.ComponentModel.Container();
            this.lblSymbol = new System.Windows.Forms.Label();
            this.lblSymbolValue = new System.Windows.Forms.Label();
            this.lblSide = new System.Windows.Forms.Label();
            this.lblSideValue = new System.Windows.Forms.Label();
            this.lblFromProduct = new System.Windows.Forms.Label();
            this.lblFromProductValue = new System.Windows.Forms.Label();
            this.lblToProduct = new System.Windows.Forms.Label();
            this.cboToProduct = new System.Windows.Forms.ComboBox();
            this.lblQty = new System.Windows.Forms.Label();
            this.txtQty = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.lblSymbol.AutoSize = true;
            this.lblSymbol.Location = new System.Drawing.Point(12, 15);
            this.lblSymbol.Name = "lblSymbol";
            this.lblSymbol.Size = new System.Drawing.Size(44, 13);
            this.lblSymbol.TabIndex = 0;
            this.lblSymbol.Text = "Symbol";
            this.lblSymbolValue.AutoSize = true;
            this.lblSymbolValue.Location = new System.Drawing.Point(110, 15);
            this.lblSymbolValue.Name = "lblSymbolValue";
            this.lblSymbolValue.Size = new System.Drawing.Size(0, 13);
            this.lblSymbolValue.TabIndex = 1;
            this.lblSide.AutoSize = true;
            this.lblSide.Location = new System.Drawing.Point(12, 40);
            this.lblSide.Name = "lblSide";
            this.lblSide.Size = new System.Drawing.Size(28, 13);
            this.lblSide.TabIndex = 2;
            this.lblSide.Text = "Side";
            this.lblSideValue.AutoSize = true;
            this.lblSideValue.Location = new System.Drawing.Point(110, 40);
            this.lblSideValue.Name = "lblSideValue";
            this.lblSideValue.Size = new System.Drawing.Size(0, 13);
            this.lblSideValue.TabIndex = 3;
            this.lblFromProduct.AutoSize = true;
            this.lblFromProduct.Location = new System.Drawing.Point(12, 65);
            this.lblFromProduct.Name = "lblFromProduct";
            this.lblFromProduct.Size = new System.Drawing.Size(70, 13);
            this.lblFromProduct.TabIndex = 4;
            this.lblFromProduct.Text = "From product";
            this.lblFromProductValue.AutoSize = true;
            this.lblFromProductValue.Location = new System.Drawing.Point(110, 65);
            this.lblFromProductValue.Name = "lblFromProductValue";
            this.lblFromProductValue.Size = new System.Drawing.Size(0, 13);
            this.lblFromProductValue.TabIndex = 5;
            this.lblToProduct.AutoSize = true;
            this.lblToProduct.Location = new System.Drawing.Point(12, 92);
            this.lblToProduct.Name = "lblToProduct";
            this.lblToProduct.Size = new System.Drawing.Size(60, 13);
            this.lblToProduct.TabIndex = 6;
            this.lblToProduct.Text = "To product";
            this.cboToProduct.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboToProduct.Location = new System.Drawing.Point(110, 89);
            this.cboToProduct.Name = "cboToProduct";
            this.cboToProduct.Size = new System.Drawing.Size(100, 21);
            this.cboToProduct.TabIndex = 7;
            this.lblQty.AutoSize = true;
            this.lblQty.Location = new System.Drawing.Point(12, 120);
            this.lblQty.Name = "lblQty";
            this.lblQty.Size = new System.Drawing.Size(46, 13);
            this.lblQty.TabIndex = 8;
            this.lblQty.Text = "Quantity";
            this.txtQty.Location = new System.Drawing.Point(110, 117);
            this.txtQty.Name = "txtQty";
            this.txtQty.Size = new System.Drawing.Size(100, 20);
            this.txtQty.TabIndex = 9;
            this.btnOk.Location = new System.Drawing.Point(54, 152);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 10;
            this.btnOk.Text = "Convert";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            this.btnCancel.Location = new System.Drawing.Point(135, 152);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(224, 187);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.txtQty);
            this.Controls.Add(this.lblQty);
            this.Controls.Add(this.cboToProduct);
            this.Controls.Add(this.lblToProduct);
            this.Controls.Add(this.lblFromProductValue);
            this.Controls.Add(this.lblFromProduct);
            this.Controls.Add(this.lblSideValue);
            this.Controls.Add(this.lblSide);
            this.Controls.Add(this.lblSymbolValue);
            this.Controls.Add(this.lblSymbol);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConvertPosition";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Convert Position";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
