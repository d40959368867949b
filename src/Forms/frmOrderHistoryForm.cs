using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using Nevron.UI.WinForm.Controls;

namespace GALNOTIA.Forms
{
    /// <summary>
    /// Shows the steps of one order, oldest first, as the order book's history request returns
    /// them.
    /// </summary>
    public partial class frmOrderHistoryForm : NForm
    {
        private static frmOrderHistoryForm _instance;

        private frmOrderHistoryForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The history window filled for one order. A closed (disposed) window is replaced by a new
        /// one. The contract may be null; the symbol is then taken from the history itself.
        /// </summary>
        public static frmOrderHistoryForm Instance(string orderNo, List<OrderDetails> details, Contract contract, string rejReason)
        {
            if (_instance == null || _instance.IsDisposed)
            {
                _instance = new frmOrderHistoryForm();
            }
            _instance.Fill(orderNo, details, contract, rejReason);
            return _instance;
        }

        private void Fill(string orderNo, List<OrderDetails> details, Contract contract, string rejReason)
        {
            Text = "Order History: " + orderNo;
            lblOrderNo.Text = "Order no: " + orderNo;
            string symbol = contract != null ? contract.StrTrdSymbol + " (" + contract.Exchange + ")" : "";
            if (contract == null && details.Count > 0)
            {
                symbol = details[0].SymbolName + " (" + details[0].Exchange + ")";
            }
            lblSymbol.Text = "Symbol: " + symbol;
            lblRejReason.Text = string.IsNullOrEmpty(rejReason) ? "" : "Rejection reason: " + rejReason;
            dgvHistory.Rows.Clear();
            foreach (var detail in details)
            {
                dgvHistory.Rows.Add(detail.Status, detail.ExchangeUpdateTime, detail.TransactionType, detail.ProductCode,
                    detail.TotalQty, detail.DisclosedQty, detail.Price, detail.TriggerPrice, detail.AveragePrice,
                    detail.Validity, detail.ExchangeOrderId, detail.NestRequestId);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
