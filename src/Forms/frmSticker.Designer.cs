namespace GALNOTIA.Forms
{
    partial class frmSticker
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox quantityTb;
        private System.Windows.Forms.Panel symPanel;
        private System.Windows.Forms.ComboBox cboTrdSymbol;
        private System.Windows.Forms.ComboBox cboStrike;
        private System.Windows.Forms.ComboBox cboType;
        private System.Windows.Forms.ComboBox cboExpiry;
        private System.Windows.Forms.ComboBox cboSymbol;
        private System.Windows.Forms.ComboBox cboInstName;
        private System.Windows.Forms.ComboBox cboExng;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cboProduct;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button buyButton;
        private System.Windows.Forms.Button sellButton;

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
            this.quantityTb = new System.Windows.Forms.TextBox();
            this.symPanel = new System.Windows.Forms.Panel();
            this.cboTrdSymbol = new System.Windows.Forms.ComboBox();
            this.cboStrike = new System.Windows.Forms.ComboBox();
            this.cboType = new System.Windows.Forms.ComboBox();
            this.cboExpiry = new System.Windows.Forms.ComboBox();
            this.cboSymbol = new System.Windows.Forms.ComboBox();
            this.cboInstName = new System.Windows.Forms.ComboBox();
            this.cboExng = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cboProduct = new System.Windows.Forms.ComboBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.buyButton = new System.Windows.Forms.Button();
            this.sellButton = new System.Windows.Forms.Button();
            this.symPanel.SuspendLayout();
            this.SuspendLayout();
            this.quantityTb.Location = new System.Drawing.Point(12, 244);
            this.quantityTb.Name = "quantityTb";
            this.quantityTb.Size = new System.Drawing.Size(98, 20);
            this.quantityTb.TabIndex = 2;
            this.symPanel.Controls.Add(this.cboTrdSymbol);
            this.symPanel.Controls.Add(this.cboStrike);
            this.symPanel.Controls.Add(this.cboType);
            this.symPanel.Controls.Add(this.cboExpiry);
            this.symPanel.Controls.Add(this.cboSymbol);
            this.symPanel.Controls.Add(this.cboInstName);
            this.symPanel.Controls.Add(this.cboExng);
            this.symPanel.Location = new System.Drawing.Point(12, 12);
            this.symPanel.Name = "symPanel";
            this.symPanel.Size = new System.Drawing.Size(160, 163);
            this.symPanel.TabIndex = 0;
            this.cboTrdSymbol.Dock = System.Windows.Forms.DockStyle.Top;
            this.cboTrdSymbol.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboTrdSymbol.FormattingEnabled = true;
            this.cboTrdSymbol.Location = new System.Drawing.Point(0, 138);
            this.cboTrdSymbol.Name = "cboTrdSymbol";
            this.cboTrdSymbol.Size = new System.Drawing.Size(160, 23);
            this.cboTrdSymbol.Sorted = true;
            this.cboTrdSymbol.TabIndex = 6;
            this.cboTrdSymbol.SelectedIndexChanged += new System.EventHandler(this.cboTrdSymbol_SelectedIndexChanged);
            this.cboStrike.Dock = System.Windows.Forms.DockStyle.Top;
            this.cboStrike.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboStrike.FormattingEnabled = true;
            this.cboStrike.Location = new System.Drawing.Point(0, 115);
            this.cboStrike.Name = "cboStrike";
            this.cboStrike.Size = new System.Drawing.Size(160, 23);
            this.cboStrike.Sorted = true;
            this.cboStrike.TabIndex = 5;
            this.cboStrike.SelectedIndexChanged += new System.EventHandler(this.cboStrike_SelectedIndexChanged);
            this.cboType.Dock = System.Windows.Forms.DockStyle.Top;
            this.cboType.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboType.FormattingEnabled = true;
            this.cboType.Items.AddRange(new object[] {
            "X",
            "P",
            "C"});
            this.cboType.Location = new System.Drawing.Point(0, 92);
            this.cboType.Name = "cboType";
            this.cboType.Size = new System.Drawing.Size(160, 23);
            this.cboType.TabIndex = 4;
            this.cboType.SelectedIndexChanged += new System.EventHandler(this.cboType_SelectedIndexChanged);
            this.cboExpiry.Dock = System.Windows.Forms.DockStyle.Top;
            this.cboExpiry.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboExpiry.FormattingEnabled = true;
            this.cboExpiry.Location = new System.Drawing.Point(0, 69);
            this.cboExpiry.Name = "cboExpiry";
            this.cboExpiry.Size = new System.Drawing.Size(160, 23);
            this.cboExpiry.TabIndex = 3;
            this.cboExpiry.SelectedIndexChanged += new System.EventHandler(this.cboExpiry_SelectedIndexChanged);
            this.cboSymbol.Dock = System.Windows.Forms.DockStyle.Top;
            this.cboSymbol.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboSymbol.FormattingEnabled = true;
            this.cboSymbol.Location = new System.Drawing.Point(0, 46);
            this.cboSymbol.Name = "cboSymbol";
            this.cboSymbol.Size = new System.Drawing.Size(160, 23);
            this.cboSymbol.Sorted = true;
            this.cboSymbol.TabIndex = 2;
            this.cboSymbol.SelectedIndexChanged += new System.EventHandler(this.cboSymbol_SelectedIndexChanged);
            this.cboInstName.Dock = System.Windows.Forms.DockStyle.Top;
            this.cboInstName.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboInstName.FormattingEnabled = true;
            this.cboInstName.Location = new System.Drawing.Point(0, 23);
            this.cboInstName.Name = "cboInstName";
            this.cboInstName.Size = new System.Drawing.Size(160, 23);
            this.cboInstName.Sorted = true;
            this.cboInstName.TabIndex = 1;
            this.cboInstName.SelectedIndexChanged += new System.EventHandler(this.cboInstName_SelectedIndexChanged);
            this.cboExng.Dock = System.Windows.Forms.DockStyle.Top;
            this.cboExng.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboExng.FormattingEnabled = true;
            this.cboExng.Location = new System.Drawing.Point(0, 0);
            this.cboExng.Name = "cboExng";
            this.cboExng.Size = new System.Drawing.Size(160, 23);
            this.cboExng.Sorted = true;
            this.cboExng.TabIndex = 0;
            this.cboExng.SelectedIndexChanged += new System.EventHandler(this.cboExng_SelectedIndexChanged);
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(10, 177);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 19);
            this.label1.TabIndex = 42;
            this.cboProduct.FormattingEnabled = true;
            this.cboProduct.Items.AddRange(new object[] {
            "Limit",
            "Market"});
            this.cboProduct.Location = new System.Drawing.Point(12, 217);
            this.cboProduct.Name = "cboProduct";
            this.cboProduct.Size = new System.Drawing.Size(98, 21);
            this.cboProduct.TabIndex = 1;
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Green;
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(81, 288);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 13);
            this.label2.TabIndex = 44;
            this.label2.Text = "BUY";
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Maroon;
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(116, 288);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(33, 13);
            this.label3.TabIndex = 45;
            this.label3.Text = "SELL";
            this.buyButton.BackColor = System.Drawing.Color.Green;
            this.buyButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buyButton.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.buyButton.FlatAppearance.BorderSize = 0;
            this.buyButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buyButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buyButton.ForeColor = System.Drawing.Color.White;
            this.buyButton.Location = new System.Drawing.Point(15, 299);
            this.buyButton.Name = "buyButton";
            this.buyButton.Size = new System.Drawing.Size(95, 35);
            this.buyButton.TabIndex = 3;
            this.buyButton.UseVisualStyleBackColor = false;
            this.buyButton.Click += new System.EventHandler(this.buyButton_Click);
            this.sellButton.BackColor = System.Drawing.Color.Maroon;
            this.sellButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.sellButton.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.sellButton.FlatAppearance.BorderSize = 0;
            this.sellButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sellButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sellButton.ForeColor = System.Drawing.Color.White;
            this.sellButton.Location = new System.Drawing.Point(116, 299);
            this.sellButton.Name = "sellButton";
            this.sellButton.Size = new System.Drawing.Size(95, 35);
            this.sellButton.TabIndex = 4;
            this.sellButton.UseVisualStyleBackColor = false;
            this.sellButton.Click += new System.EventHandler(this.sellButton_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(223, 352);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.sellButton);
            this.Controls.Add(this.buyButton);
            this.Controls.Add(this.cboProduct);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.quantityTb);
            this.Controls.Add(this.symPanel);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(250, 400);
            this.MinimumSize = new System.Drawing.Size(250, 400);
            this.Name = "frmSticker";
            this.Text = "Order Sticker";
            this.TopMost = true;
            this.symPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
