namespace GALNOTIA.Forms
{
    partial class frmVelviviaRegAtSEBI
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmVelviviaRegAtSEBI));
            this.regAtSebirtb = new Nevron.UI.WinForm.Controls.NRichTextBox();
            this.SuspendLayout();
            // 
            // regAtSebirtb
            // 
            this.regAtSebirtb.Border.Style = Nevron.UI.BorderStyle3D.Etched;
            this.regAtSebirtb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.regAtSebirtb.Location = new System.Drawing.Point(0, 0);
            this.regAtSebirtb.Name = "regAtSebirtb";
            this.regAtSebirtb.ReadOnly = true;
            this.regAtSebirtb.Size = new System.Drawing.Size(284, 311);
            this.regAtSebirtb.TabIndex = 0;
            // 
            // frmVelviviaRegAtSEBI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 311);
            this.Controls.Add(this.regAtSebirtb);
            this.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(300, 350);
            this.MinimumSize = new System.Drawing.Size(300, 350);
            this.Name = "frmVelviviaRegAtSEBI";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Registration details";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmVelviviaRegAtSEBI_FormClosed);
            this.Load += new System.EventHandler(this.frmVelviviaRegAtSEBI_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmVelviviaRegAtSEBI_KeyDown);
            this.ResumeLayout(false);

        }

        #endregion

        private Nevron.UI.WinForm.Controls.NRichTextBox regAtSebirtb;
    }
}
