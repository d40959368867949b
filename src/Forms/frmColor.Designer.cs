namespace GALNOTIA
{
    partial class frmColor
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.FlowLayoutPanel swatchPanel;
        private System.Windows.Forms.Panel previewPanel;
        private System.Windows.Forms.Label lblColorName;
        private System.Windows.Forms.Button btnMore;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ToolTip toolTip;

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
            this.swatchPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.previewPanel = new System.Windows.Forms.Panel();
            this.lblColorName = new System.Windows.Forms.Label();
            this.btnMore = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            this.swatchPanel.Location = new System.Drawing.Point(8, 8);
            this.swatchPanel.Name = "swatchPanel";
            this.swatchPanel.Size = new System.Drawing.Size(232, 200);
            this.swatchPanel.TabIndex = 0;
            this.previewPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.previewPanel.Location = new System.Drawing.Point(8, 214);
            this.previewPanel.Name = "previewPanel";
            this.previewPanel.Size = new System.Drawing.Size(40, 24);
            this.previewPanel.TabIndex = 1;
            this.lblColorName.AutoSize = true;
            this.lblColorName.Location = new System.Drawing.Point(54, 219);
            this.lblColorName.Name = "lblColorName";
            this.lblColorName.Size = new System.Drawing.Size(0, 13);
            this.lblColorName.TabIndex = 2;
            this.btnMore.Location = new System.Drawing.Point(150, 214);
            this.btnMore.Name = "btnMore";
            this.btnMore.Size = new System.Drawing.Size(90, 24);
            this.btnMore.TabIndex = 3;
            this.btnMore.Text = "More Colours...";
            this.btnMore.Click += new System.EventHandler(this.btnMore_Click);
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(84, 246);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 24);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(165, 246);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 24);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(248, 278);
            this.Controls.Add(this.swatchPanel);
            this.Controls.Add(this.previewPanel);
            this.Controls.Add(this.lblColorName);
            this.Controls.Add(this.btnMore);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmColor";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Colour";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
