using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using GALNOTIA.User_Controls;

namespace GALNOTIA.Forms
{
    /// <summary>
    /// Sets a price alert on one contract, opened from the market watch's context menu with the
    /// contract's last price. The alert is handed to the Alert Manager, which checks it on every tick.
    /// </summary>
    public partial class frmBasicAlert : Nevron.UI.WinForm.Controls.NForm
    {
        private readonly frmMain _main;
        private Contract _contract;
        private double _ltp;

        public frmBasicAlert(Contract contract, frmMain main, string ltp)
        {
            _main = main;
            InitializeComponent();
            if (new System.IO.FileInfo(Global.IconPath).Exists)
            {
                this.Icon = Icon.ExtractAssociatedIcon(Global.IconPath);
            }
            double.TryParse(ltp, NumberStyles.Float, CultureInfo.CurrentCulture, out _ltp);
            txtLTP.Text = ltp;
            txtPrice.Text = ltp;
            cboCondition.SelectedIndex = 0;
            ContractData = contract;
        }

        public Contract ContractData
        {
            get { return _contract; }
            set
            {
                _contract = value;
                if (value == null) return;
                Text = "Alert: " + value.StrTrdSymbol + " (" + value.Exchange + ")";
                txtSymbol.Text = value.StrTrdSymbol;
                txtExchange.Text = value.Exchange;
            }
        }

        private void btnSetAlert_Click(object sender, EventArgs e)
        {
            double price;
            if (!double.TryParse(txtPrice.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out price) || price <= 0)
            {
                MessageBox.Show("Please enter a valid alert price.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                txtPrice.Focus();
                return;
            }
            var alert = new PriceAlert
            {
                Contract = _contract,
                Condition = cboCondition.SelectedIndex == 1 ? "<=" : ">=",
                Price = price,
                SetAt = Global.LatestCurrentTime
            };
            ctlAlertManager.GetInstance(_main, _main.m_ctlData).AddAlert(alert);
            _main.ShowStatus("Alert set: " + _contract.StrTrdSymbol + " price " + alert.Condition + " " + price);
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// A price above the last price is an alert for a rise, one below it an alert for a fall.
        /// </summary>
        private void txtPrice_TextChanged(object sender, EventArgs e)
        {
            double price;
            if (_ltp > 0 && double.TryParse(txtPrice.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out price) && price != _ltp)
                cboCondition.SelectedIndex = price > _ltp ? 0 : 1;
        }
    }
}
