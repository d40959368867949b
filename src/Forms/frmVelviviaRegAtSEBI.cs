/*
 * Shows a read-only dialog of registration numbers picked by Global.BrokerName, kept to one open
 * copy. GetInstance builds the form when none exists or the last one was disposed; Load then fills
 * the text box once per form. Escape and FormClosed both clear the static reference, and
 * FormClosed disposes the form, so the next GetInstance call builds a fresh one.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Nevron.UI.WinForm.Controls;

namespace GALNOTIA.Forms
{
    public partial class frmVelviviaRegAtSEBI : Nevron.UI.WinForm.Controls.NForm
    {
        private frmVelviviaRegAtSEBI()
        {
            frmMain main = frmMain.GInstance;
            this.Owner = main;
            InitializeComponent();

            if (new System.IO.FileInfo(Global.IconPath).Exists)
            {
                this.Icon = Icon.ExtractAssociatedIcon(Global.IconPath);
            }
            // The palette is applied only when no earlier instance is still referenced;
            // GetInstance also calls this when the old form is disposed but still referenced, and
            // then the palette is skipped.
            if (frmMain.NevronPalette != null && _instance == null)
            {
                this.ApplyPalette(frmMain.NevronPalette);
            }
            this.KeyPreview = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmVelviviaRegAtSEBI_KeyDown);
        }


        private static frmVelviviaRegAtSEBI _instance;

        /// <summary>
        /// Callers get the same form until it is disposed or the reference is cleared, so a second
        /// request while open returns the open form.
        /// </summary>
        public static frmVelviviaRegAtSEBI GetInstance()
        {
            if (frmVelviviaRegAtSEBI._instance == null || frmVelviviaRegAtSEBI._instance.IsDisposed)
            {
                frmVelviviaRegAtSEBI._instance = new frmVelviviaRegAtSEBI();
            }
            return frmVelviviaRegAtSEBI._instance;
        }

        private void frmVelviviaRegAtSEBI_Load(object sender, EventArgs e)
        {
            string nse_cm = "";
            string nse_fno = "";
            string nse_cds = "";
            string sebi_no = "";

            string equity_firm_name = "";
            string commodity_firm_name = "";

            // An unmatched broker name leaves every value empty. Then only the final firm-name and
            // SEBI line is written, with blank values.
            if (Global.BrokerName == "bma")
            {   
                nse_cm = "INB231233132";
                nse_fno = "INF231233132";
                nse_cds = "INE231233132";
                sebi_no = "28055";
            }
            else if (Global.BrokerName == "telritra")
            {
                nse_cm = "INB/F/E 230643634";
                nse_fno = "INB/F/E 230643634";
                nse_cds = "INB/F/E 230643634";
                sebi_no = "INZ000087536";
                equity_firm_name = "Fabrikam Equities Limited";
                commodity_firm_name = "Fabrikam Commodities Limited";
            }
            else if (Global.BrokerName == "sas")
            {
                nse_cm = "INB230907337";
                nse_fno = "INF230907337";
                nse_cds = "INE230907337";
                sebi_no = "55215";
            }
            else if (Global.BrokerName == "velvivia")
            {
                nse_cm = "INB231390627";
                nse_fno = "INF231390627";
                nse_cds = "INE231390627";
                sebi_no = "46025";
            }
            else if(Global.BrokerName == "dalrivo")
            {
                nse_cm = "INB230753634";
                nse_fno = "INF230753634";
                nse_cds = "INE230753634";
            }

            
            // Empty values skip their lines. For "dalrivo", the three NSE lines appear, but
            // sebi_no stays empty, so the last line ends after "SEBI Regn. No. ".
            if (nse_cm != "")
            {
                // The equity firm name is set only for "telritra", so other brokers get a line
                // holding just spaces here.
                regAtSebirtb.AppendText(Environment.NewLine + "    "+ equity_firm_name + " " + Environment.NewLine + Environment.NewLine + "    NSE CM: " + nse_cm);
                regAtSebirtb.AppendText(Environment.NewLine);
            }
            if (nse_fno != "")
            {
                regAtSebirtb.AppendText(Environment.NewLine + "    NSE F&O: " + nse_fno);
                regAtSebirtb.AppendText(Environment.NewLine);
            }
            if (nse_cds != "")
            {
                regAtSebirtb.AppendText(Environment.NewLine + "    NSE CDS: " + nse_cds);
                regAtSebirtb.AppendText(Environment.NewLine);
            }
            // This line is appended whatever the broker, even when every value is empty.
            regAtSebirtb.AppendText(Environment.NewLine + "    "+ commodity_firm_name + " " + Environment.NewLine + "    SEBI Regn. No. " + sebi_no);
        }

        private void frmVelviviaRegAtSEBI_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // Clearing the reference before Close means GetInstance cannot hand back this
                // closing form.
                _instance = null;
                this.Close();
                e.SuppressKeyPress = true;
            }
        }

        private void frmVelviviaRegAtSEBI_FormClosed(object sender, FormClosedEventArgs e)
        {
            _instance = null;
            // Disposing here is what makes GetInstance's IsDisposed check build a new form next
            // time.
            this.Dispose();
        }
    }
}
