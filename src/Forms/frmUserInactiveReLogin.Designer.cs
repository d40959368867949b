namespace GALNOTIA.Forms
{
    partial class frmUserInactiveReLogin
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
            this.components = new System.ComponentModel.Container();
            this.ReloginAccountPwdTXB = new Nevron.UI.WinForm.Controls.NTextBox();
            this.ReloginAccountLBL = new System.Windows.Forms.Label();
            this.ReloginContinueBTN = new Nevron.UI.WinForm.Controls.NButton();
            this.ReloginAlertLBL = new System.Windows.Forms.Label();
            this.validationLBL = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.frmMainExitPIBTN = new Nevron.UI.WinForm.Controls.NButton();
            this.PiLockedTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // ReloginAccountPwdTXB
            // 
            this.ReloginAccountPwdTXB.Border.Style = Nevron.UI.BorderStyle3D.Etched;
            this.ReloginAccountPwdTXB.Font = new System.Drawing.Font("Open Sans", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ReloginAccountPwdTXB.Location = new System.Drawing.Point(56, 83);
            this.ReloginAccountPwdTXB.Name = "ReloginAccountPwdTXB";
            this.ReloginAccountPwdTXB.PasswordChar = '*';
            this.ReloginAccountPwdTXB.Size = new System.Drawing.Size(164, 25);
            this.ReloginAccountPwdTXB.TabIndex = 1;
            // 
            // ReloginAccountLBL
            // 
            this.ReloginAccountLBL.AutoSize = true;
            this.ReloginAccountLBL.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ReloginAccountLBL.Location = new System.Drawing.Point(56, 63);
            this.ReloginAccountLBL.Name = "ReloginAccountLBL";
            this.ReloginAccountLBL.Size = new System.Drawing.Size(110, 17);
            this.ReloginAccountLBL.TabIndex = 1;
            this.ReloginAccountLBL.Text = "Account Password";
            // 
            // ReloginContinueBTN
            // 
            this.ReloginContinueBTN.Location = new System.Drawing.Point(56, 139);
            this.ReloginContinueBTN.Name = "ReloginContinueBTN";
            this.ReloginContinueBTN.Size = new System.Drawing.Size(77, 30);
            this.ReloginContinueBTN.TabIndex = 2;
            this.ReloginContinueBTN.Text = "Continue";
            this.ReloginContinueBTN.UseVisualStyleBackColor = false;
            this.ReloginContinueBTN.Click += new System.EventHandler(this.ReloginContinueBTN_Click);
            // 
            // ReloginAlertLBL
            // 
            this.ReloginAlertLBL.AutoSize = true;
            this.ReloginAlertLBL.Font = new System.Drawing.Font("Open Sans", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ReloginAlertLBL.Location = new System.Drawing.Point(56, 9);
            this.ReloginAlertLBL.Name = "ReloginAlertLBL";
            this.ReloginAlertLBL.Size = new System.Drawing.Size(157, 15);
            this.ReloginAlertLBL.TabIndex = 3;
            this.ReloginAlertLBL.Text = "Inactive user : Session locked";
            // 
            // validationLBL
            // 
            this.validationLBL.AutoSize = true;
            this.validationLBL.Font = new System.Drawing.Font("Open Sans", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.validationLBL.Location = new System.Drawing.Point(56, 32);
            this.validationLBL.Name = "validationLBL";
            this.validationLBL.Size = new System.Drawing.Size(0, 15);
            this.validationLBL.TabIndex = 111;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Open Sans", 6.75F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(22, 204);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(224, 13);
            this.label1.TabIndex = 112;
            this.label1.Text = "Application log-out on 3 consecutive wrong attempts";
            // 
            // frmMainExitPIBTN
            // 
            this.frmMainExitPIBTN.Location = new System.Drawing.Point(139, 139);
            this.frmMainExitPIBTN.Name = "frmMainExitPIBTN";
            this.frmMainExitPIBTN.Size = new System.Drawing.Size(77, 30);
            this.frmMainExitPIBTN.TabIndex = 113;
            this.frmMainExitPIBTN.Text = "Exit";
            this.frmMainExitPIBTN.UseVisualStyleBackColor = false;
            this.frmMainExitPIBTN.Click += new System.EventHandler(this.frmMainExitPIBTN_Click);
            // 
            // PiLockedTimer
            // 
            this.PiLockedTimer.Interval = 1000;
            // 
            // frmUserInactiveReLogin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(269, 250);
            this.CloseButton = false;
            this.Controls.Add(this.frmMainExitPIBTN);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.validationLBL);
            this.Controls.Add(this.ReloginAlertLBL);
            this.Controls.Add(this.ReloginContinueBTN);
            this.Controls.Add(this.ReloginAccountLBL);
            this.Controls.Add(this.ReloginAccountPwdTXB);
            this.Font = new System.Drawing.Font("Open Sans", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "frmUserInactiveReLogin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmUserInactiveReLogin_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmUserInactiveReLogin_FormClosed);
            this.Load += new System.EventHandler(this.frmUserInactiveReLogin_Load);
            this.Resize += new System.EventHandler(this.frmUserInactiveReLogin_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private Nevron.UI.WinForm.Controls.NTextBox ReloginAccountPwdTXB;
        private System.Windows.Forms.Label ReloginAccountLBL;
        private Nevron.UI.WinForm.Controls.NButton ReloginContinueBTN;
        private System.Windows.Forms.Label ReloginAlertLBL;
        private System.Windows.Forms.Label validationLBL;
        private System.Windows.Forms.Label label1;
        private Nevron.UI.WinForm.Controls.NButton frmMainExitPIBTN;
        private System.Windows.Forms.Timer PiLockedTimer;
    }
}
