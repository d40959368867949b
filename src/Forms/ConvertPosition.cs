using System;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using GALNOTIA.User_Controls;
using Newtonsoft.Json.Linq;
using Nevron.UI.WinForm.Controls;

namespace GALNOTIA.Forms
{
    /// <summary>
    /// Moves part or all of a position's open quantity to another product (for example an
    /// intraday MIS position to delivery CNC). OK sends the conversion to the broker and closes
    /// with OK when the broker takes it; Cancel closes with Cancel.
    /// </summary>
    public partial class ConvertPosition : NForm
    {
        private static ConvertPosition _instance;
        private ctlHoldings _owner;
        private Contract _contract;
        private string _dayOrNet;
        private string _product;
        private string _side;
        private int _maxQty;

        private ConvertPosition()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The conversion window filled for one position: side "BUY" for a long position or
        /// "SELL" for a short one, and its open quantity (lots on MCX). A closed (disposed) window
        /// is replaced by a new one.
        /// </summary>
        public static ConvertPosition GetInstance(ctlHoldings owner, Contract contract, string dayOrNet, string product, string side, int qty)
        {
            if (_instance == null || _instance.IsDisposed)
            {
                _instance = new ConvertPosition();
            }
            _instance.Fill(owner, contract, dayOrNet, product, side, qty);
            return _instance;
        }

        private void Fill(ctlHoldings owner, Contract contract, string dayOrNet, string product, string side, int qty)
        {
            _owner = owner;
            _contract = contract;
            _dayOrNet = dayOrNet;
            _product = product;
            _side = side;
            _maxQty = qty;
            lblSymbolValue.Text = contract.StrTrdSymbol + " (" + contract.Exchange + ")";
            lblSideValue.Text = side;
            lblFromProductValue.Text = product;
            txtQty.Text = qty.ToString();
            cboToProduct.Items.Clear();
            // Cash segments convert between delivery and intraday; the others between carry
            // forward and intraday.
            string[] products = contract.Exchange == "NSE" || contract.Exchange == "BSE" ? new[] { "CNC", "MIS", "NRML" } : new[] { "NRML", "MIS" };
            foreach (var item in products)
            {
                if (item != product)
                    cboToProduct.Items.Add(item);
            }
            if (cboToProduct.Items.Count > 0)
                cboToProduct.SelectedIndex = 0;
        }

        private async void btnOk_Click(object sender, EventArgs e)
        {
            int qty;
            if (!int.TryParse(txtQty.Text.Trim(), out qty) || qty <= 0 || qty > _maxQty)
            {
                MessageBox.Show("Quantity should be from 1 to " + _maxQty, Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtQty.Focus();
                return;
            }
            if (cboToProduct.SelectedItem == null)
            {
                MessageBox.Show("Select the product to convert to", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            btnOk.Enabled = false;
            string reply = await Ray.RayApi.Instance(Global.data_server, Global.feed_server).ConvertPositionAsync(_contract.Exchange, _contract.Token, _side, qty, _product, cboToProduct.SelectedItem.ToString(), _dayOrNet);
            btnOk.Enabled = true;
            var answer = JObject.Parse(reply);
            if ((string)answer["status"] != "success")
            {
                MessageBox.Show("Position not converted: " + (string)answer["message"], Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            DataManager.LogFile("[" + DateTime.Now + "] [" + _contract.Exchange + "] [" + _contract.StrTrdSymbol + "] [CONVERT] [" + _side + "] [" + qty + "] [" + _product + "] [" + cboToProduct.SelectedItem + "]", "OrderLogFile");
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
