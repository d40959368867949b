/*
 * Handles order-status updates and the order actions of the order book control. Updates from the
 * data API are moved onto the UI thread and filtered. Each one is announced in the output window
 * and status bar, turned into an Order, and filed by OmsOrderId either in PendingOrders/dgvPending
 * or in _completeOrders/dgvCompleted. When a filter is on (FilterFlagPending or
 * FilterFlagComplete), row 0 of that grid is the filter row, so every loop and insert skips it or
 * starts one row lower. Cancel, Cancel all and Exit only send requests through RayApi; the grids
 * change when later updates arrive. Footer totals and header counts are recomputed after every
 * update.
 */
using System;
using System.Windows.Forms;
using GALNOTIA;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using GALNOTIA.DataFeed;
using GALNOTIA.Forms;
using GALNOTIA.ExpandableDataGridView;
using Nevron.UI.WinForm.Controls;
using Ray;

namespace GALNOTIA.User_Controls
{
    public partial class OrderBook : UserControl
    {
        /// <summary>
        /// Creates the single control on first use. The arguments of later calls are ignored, and
        /// the first instance is returned.
        /// </summary>
        public static OrderBook GetInstance(frmMain main, DDFDataManager ctlData)
        {
            if (_instance == null)
            {
                _instance = new OrderBook(main, ctlData);
            }
            return _instance;
        }
        private void DataApi_OrdUpdtEvent(StOrderUpdate orderUpdate)
        {
            // Update events may be raised off the UI thread. BeginInvoke queues this same method
            // on the UI thread and returns without waiting, so all grid and dictionary work below
            // runs on the UI thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(
                () => DataApi_OrdUpdtEvent(orderUpdate)
                ));
                return;
            }
            var orderstatus = orderUpdate.OrdStatusStr;
            // Updates with an in-between status are dropped completely: no message, no grid
            // change, no footer refresh. This test must come before the "open" test below, because
            // "open pending" also contains "open".
            if (orderstatus.Contains("req received") || orderstatus.Contains("validation pending") || orderstatus.Contains("cancel pending") || orderstatus.Contains("modify pending") || orderstatus.Contains("open pending"))
            {
                return;
            }
            // Blue for a buy and red for a sell. A rejected or cancelled status overrides either
            // with black. Any side string other than exactly "SELL" stays blue.
            var outputcolor = Color.Blue;
            if (orderUpdate.OrdSide == "SELL")
                outputcolor = Color.Red;
            // Any remaining status containing "open" becomes "pending". This changes only the
            // message text and the grid branch chosen below; the Order keeps the raw OrdStatusStr
            // from the update.
            if (orderstatus.Contains("open"))
                orderstatus = "pending";
            else if (orderstatus.Contains("rejected") || orderstatus.Contains("cancelled"))
                outputcolor = Color.Black;


            var output = $"{orderstatus.ToUpper()}: {orderUpdate.OrdSide} order for {orderUpdate.TrdSymbol}, quantity: {orderUpdate.InitQuantity}, at price: {orderUpdate.LimitPrice}, ordertype: {orderUpdate.OrderType}, product: {orderUpdate.ProdTypeStr},oms orderid: {orderUpdate.OmsOrderId}";
            if (orderUpdate.OrdRejReason != "")
                output += $", rejection reason: {orderUpdate.OrdRejReason}";
            {
                // This braced block runs for every update that got this far. Only the line above
                // it depends on there being a rejection reason.
                _ctlData.OutputWindow1.DisplayOrdersAndAlerts(output + ".", OutputWindow.OutputIcon.Info);
                _main.ShowStatus(output, outputcolor);
            }

            Order oToUpdate = new Order();
            oToUpdate.AccountId = orderUpdate.AccountId;
            oToUpdate.TrdSymbol = orderUpdate.TrdSymbol;
            oToUpdate.ProdTypeStr = orderUpdate.ProdTypeStr;
            oToUpdate.Exchange = orderUpdate.Exchange;
            oToUpdate.OrderSide = orderUpdate.OrdSide;
            // The enum side defaults to BUY and becomes SELL only for the exact string "SELL". The
            // string form is kept as well in OrderSide.
            oToUpdate.OrdSide = Order.Side.BUY;
            if (oToUpdate.OrderSide == "SELL")
                oToUpdate.OrdSide = Order.Side.SELL;
            oToUpdate.OrdTypeStr = orderUpdate.OrderType;
            oToUpdate.LimitPrice = orderUpdate.LimitPrice;
            oToUpdate.TriggerPrice = orderUpdate.TriggerPrice;

            oToUpdate.InitQuantity = orderUpdate.InitQuantity;
            oToUpdate.DiscQuantity = orderUpdate.DiscQuantity;
            oToUpdate.RemQuantity = orderUpdate.RemQuantity;
            // The update carries no traded quantity; what is no longer pending was traded.
            oToUpdate.TradedQuantity = orderUpdate.InitQuantity - orderUpdate.RemQuantity;
            oToUpdate.OmsOrderId = orderUpdate.OmsOrderId;

            // ExchangeTime is taken as seconds after Global.UnixBaseTime and shown in local time.
            // For example, 60 gives one minute after the base time. Zero or a negative value
            // leaves ExecTime at its default.
            if (orderUpdate.ExchangeTime > 0)
                oToUpdate.ExecTime = Global.UnixBaseTime.AddSeconds(orderUpdate.ExchangeTime).ToLocalTime();
            oToUpdate.OrdRejReason = orderUpdate.OrdRejReason;
            oToUpdate.Validity = orderUpdate.Validity;
            oToUpdate.OrdStatusStr = orderUpdate.OrdStatusStr;
            oToUpdate.UserId = orderUpdate.UserId;
            oToUpdate.AccountId = orderUpdate.AccountId;

            oToUpdate.AvgTradePrice = orderUpdate.AvgTradePrice;

            oToUpdate.ExgOrderId = orderUpdate.ExgOrderId;
            // 0 puts a row at the top of a grid. It becomes 1 when that grid has a filter row at
            // index 0, so new rows go just below the filter row.
            int insertIndex = 0;
            if (orderstatus == "pending" || orderstatus == "trigger pending")
            {
                // The fresh row is either inserted into the grid or replaced by the matching
                // existing row. Cells are filled only after that, so they are written into a row
                // that belongs to dgvPending.
                var row = new DataGridViewRow();
                if (!PendingOrders.ContainsKey(orderUpdate.OmsOrderId))
                {
                    PendingOrders.Add(orderUpdate.OmsOrderId, oToUpdate);
                    if(FilterFlagPending)
                        insertIndex++;
                    // A new pending order goes at the top, or just under the filter row, so the
                    // newest orders are listed first.
                    dgvPending.Rows.Insert(insertIndex, row);
                }
                else
                {
                    // An update for an order already known replaces its stored Order. The loop
                    // below then finds its grid row by OmsOrderId, ignoring case, past the filter
                    // row; an order with no row yet gets one, as a new order does.
                    PendingOrders[orderUpdate.OmsOrderId] = oToUpdate;
                    if (FilterFlagPending)
                        insertIndex++;
                    for (int i = insertIndex; i < dgvPending.Rows.Count; i++)
                    {
                        if (string.Compare(dgvPending.Rows[i].Cells["POmsOrderID"].Value.ToString(), oToUpdate.OmsOrderId, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            row = dgvPending.Rows[i];
                            break;
                        }
                    }

                    // A row that was never inserted still has Index -1. This is how the code tells
                    // that no grid row matched the OmsOrderId.
                    if (row.Index < 0)
                    {
                        dgvPending.Rows.Insert(insertIndex, row);
                    }
                }
                // These cells are written for both new and existing orders. The row always shows
                // the latest update as a whole, not just the fields that changed.
                row.Cells["PExchange"].Value = oToUpdate.Exchange;
                row.Cells["PTradingSymbol"].Value = oToUpdate.TrdSymbol;
                row.Cells["PBuySell"].Value = oToUpdate.OrderSide;
                row.Cells["PProductType"].Value = oToUpdate.ProdTypeStr;
                row.Cells["POrderType"].Value = oToUpdate.OrdTypeStr;
                row.Cells["PPrice"].Value = oToUpdate.LimitPrice;
                row.Cells["PTriggerPrice"].Value = oToUpdate.TriggerPrice;
                row.Cells["PTotalQuantity"].Value = oToUpdate.InitQuantity;
                row.Cells["PDisclosedQuantity"].Value = oToUpdate.DiscQuantity;
                row.Cells["PPendingQuantity"].Value = oToUpdate.RemQuantity;
                row.Cells["POmsOrderID"].Value = oToUpdate.OmsOrderId;
                row.Cells["PExchangeOrderID"].Value = oToUpdate.ExgOrderId;
                row.Cells["PUpdateTime"].Value = oToUpdate.ExecTime;
                row.Cells["PRejectionReason"].Value = oToUpdate.OrdRejReason;
                row.Cells["PValidity"].Value = oToUpdate.Validity;
                row.Cells["PStatus"].Value = oToUpdate.OrdStatusStr;
                row.Cells["PUserID"].Value = oToUpdate.UserId;
                row.Cells["PClientId"].Value = oToUpdate.AccountId;

                row.Cells["PAveragePrice"].Value = oToUpdate.AvgTradePrice;
                // The filter is applied again because a new or changed row may not match it. With
                // filter text, every row is made visible first and the filter row is skipped. Then
                // a row is hidden only if its value in the column named by
                // filterEditingControl.Name is non-empty and does not contain the text, ignoring
                // case. For example, "nif" keeps "NIFTY". Rows whose value in that column is empty
                // stay visible.
                if (FilterFlagPending == true && filterEditingControl != null)
                {
                    if (filterEditingControl.Text != string.Empty)
                    {
                        int i = 0;
                        foreach (DataGridViewRow dr in dgvPending.Rows)
                        {
                            dr.Visible = true;
                            if (i == 0)
                            {
                                i = i + 1;
                                continue;
                            }
                            if (dr.Cells[filterEditingControl.Name].Value != null && !string.IsNullOrEmpty(dr.Cells[filterEditingControl.Name].Value.ToString()))
                            {
                                if (dr.Cells[filterEditingControl.Name].Value.ToString().ToUpper().Contains(filterEditingControl.Text.ToUpper()))
                                {
                                    dr.Visible = true;
                                }
                                else
                                    dr.Visible = false;
                            }
                        }
                    }
                    else
                    {
                        // Empty filter text turns filtering off. All rows are shown and the filter
                        // row at index 0 is removed. The grid becomes read-only again, column
                        // sorting is restored and the button shows "OFF". Rows then start at index
                        // 0, with no offset.
                        foreach (DataGridViewRow dr in dgvPending.Rows)
                        {
                            dr.Visible = true;
                        }

                        if (FilterFlagPending == true)
                        {
                            if (dgvPending.Rows.Count > 0)
                                dgvPending.Rows.RemoveAt(0);
                            FilterFlagPending = false;
                            dgvPending.ReadOnly = true;
                            PendingPreviousControl = null;
                            btnFilterPending.ImageAlign = ContentAlignment.MiddleLeft;
                            btnFilterPending.Text = "OFF";
                            btnFilterPending.TextAlign = ContentAlignment.MiddleRight;
                            foreach (DataGridViewColumn col in dgvPending.Columns)
                            {
                                col.SortMode = DataGridViewColumnSortMode.Automatic;
                            }
                        }
                    }
                }
            }
            else if (orderstatus == "complete" || orderstatus.Contains("cancelled") ||
                     orderstatus == "rejected")
            {
                var row = new DataGridViewRow();
                // Only the first pending row with a matching OmsOrderId is removed, skipping the
                // filter row. The order is taken out of PendingOrders only when such a row is
                // found.
                for (var i = 0; i < dgvPending.Rows.Count; i++)
                {
                    if (FilterFlagPending == true)
                    {
                        if (i == 0)
                            continue;
                    }

                    if (string.Compare(dgvPending.Rows[i].Cells["POmsOrderID"].Value.ToString(), oToUpdate.OmsOrderId, StringComparison.OrdinalIgnoreCase) != 0) continue;
                    dgvPending.Rows.RemoveAt(i);

                    if (!PendingOrders.ContainsKey(oToUpdate.OmsOrderId)) break;
                    PendingOrders.Remove(oToUpdate.OmsOrderId);
                    break;
                }
                // The dictionary keeps one entry per OmsOrderId, with the latest update replacing
                // any earlier one.
                if (!_completeOrders.ContainsKey(orderUpdate.OmsOrderId))
                {
                    _completeOrders.Add(orderUpdate.OmsOrderId, oToUpdate);
                }
                else
                {
                    _completeOrders[orderUpdate.OmsOrderId] = oToUpdate;
                }

                if (FilterFlagComplete)
                    insertIndex++;
                // A new completed row is inserted at the top, or under the filter row, for every
                // such update. This holds even when the order is already in _completeOrders, so
                // the grid can hold more rows than the dictionary has entries.
                dgvCompleted.Rows.Insert(insertIndex, row);
                row.Cells["Exchange"].Value = oToUpdate.Exchange;
                row.Cells["TradingSymbol"].Value = oToUpdate.TrdSymbol;
                row.Cells["BuySell"].Value = oToUpdate.OrdSide;
                row.Cells["ProductType"].Value = oToUpdate.ProdTypeStr;
                row.Cells["OrderType"].Value = oToUpdate.OrdTypeStr;
                row.Cells["Price"].Value = oToUpdate.LimitPrice;
                row.Cells["TriggerPrice"].Value = oToUpdate.TriggerPrice;
                row.Cells["InitialQuantity"].Value = oToUpdate.InitQuantity;
                // TradedQuantity is worked out above as initial minus remaining. For example, 100
                // ordered with 40 remaining shows 60.
                row.Cells["TradedQuantity"].Value = oToUpdate.TradedQuantity;
                row.Cells["OmsOrderID"].Value = oToUpdate.OmsOrderId;
                row.Cells["ExchangeOrderID"].Value = oToUpdate.ExgOrderId;
                row.Cells["UpdateTime"].Value = oToUpdate.ExecTime;
                row.Cells["RejectionReason"].Value = oToUpdate.OrdRejReason;
                row.Cells["Validity"].Value = oToUpdate.Validity;
                row.Cells["Status"].Value = oToUpdate.OrdStatusStr;
                row.Cells["UserID"].Value = oToUpdate.UserId;
                row.Cells["ClientId"].Value = oToUpdate.AccountId;

                row.Cells["AveragePrice"].Value = oToUpdate.AvgTradePrice;
                row.Cells["DisclosedQuantity"].Value = oToUpdate.DiscQuantity;
                insertIndex = insertIndex + 1;
                // The completed grid's text-changed handler is called directly so the new row is
                // checked against the active filter.
                if (FilterFlagComplete)
                    dgvCompleted_TextChanged(dgvCompleted, null);
            }

            UpdateFooterValues();
            // Header counts come from the dictionaries, not from the grids. Filter rows and hidden
            // rows therefore do not change them.
            gboxPendingOrders.HeaderItem.Text = "Pending Orders [" + PendingOrders.Count + "]";
            gboxCompleteOrders.HeaderItem.Text = "Completed Orders [" + _completeOrders.Count + "]";
        }
        private void btnModify_Click(object sender, EventArgs e) {
            // The count includes the filter row when filtering is on. That row is skipped inside
            // the loop.
            if (dgvPending.Rows.Count > 0)
            {
                foreach (DataGridViewRow dr in dgvPending.SelectedRows)
                {
                    try
                    {
                        if (FilterFlagPending == true && dr.Index == 0)
                            continue;
                        var orderType = dr.Cells["POrderType"].Value.ToString();
                        // Stop-loss types, whose name contains "SL", show the trigger price in the
                        // confirmation; all others show the limit price.
                        object price = orderType.Contains("SL")
                            ? dr.Cells["PTriggerPrice"].Value
                            : dr.Cells["PPrice"].Value;
                        string selposOmsOrdId = dr.Cells["POmsOrderID"].Value.ToString();
                        // The Order is looked up by the id shown in the row. Any exception while
                        // reading this row, looking it up or opening the form skips the row with
                        // no message.
                        Order o = PendingOrders[selposOmsOrdId];
                        BOLegOrderFind(o.OmsOrderId);
                        if (_main.AppSettings.OrderSettings.ConfirmOrder)
                        {
                            if (MessageBox.Show(
                                    "Do you want to Modify Order id: " + dr.Cells["POmsOrderID"].Value +
                                    "\n" + dr.Cells["PBuySell"].Value + " " +
                                    dr.Cells["PTradingSymbol"].Value + " Qty " + dr.Cells["PTotalQuantity"].Value +
                                    " OrderType " +
                                    dr.Cells["POrderType"].Value + " at " + price + " ?", "OrderBook",
                                    MessageBoxButtons.YesNo) != DialogResult.Yes) continue;
                        }

                        // The modify form is shared. It is fetched through GetInstance and given
                        // the stored Order, not the grid values.
                        frmOrder.GetInstance(_ctlData, _main).FrmModify(o);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                MessageBox.Show("No pending order to modify", "OrderBook");
            }
        }
        private void btnCancel_Click(object sender, EventArgs e)
        {

            if (dgvPending.Rows.Count > 0)
            {
                foreach (DataGridViewRow dr in dgvPending.SelectedRows)
                {
                    // Each selected row gets its own confirmation. Answering No, or failing to
                    // read a cell, skips only that row.
                    if (FilterFlagPending == true && dr.Index == 0)
                        continue;

                    string selposOmsOrdId = "";
                    string orderType = "";
                    string selposOrderStatus = "";
                    try
                    {
                        if (_main.AppSettings.OrderSettings.ConfirmOrder)
                        {
                            if (
                                MessageBox.Show(
                                    "Do you want to Cancel Order id: " + dr.Cells["POmsOrderID"].Value + "\n" +
                                    dr.Cells["PBuySell"].Value + " " + dr.Cells["PTradingSymbol"].Value +
                                    " Qty " + dr.Cells["PTotalQuantity"].Value + " OrderType " +
                                    dr.Cells["POrderType"].Value + " at " + dr.Cells["PPrice"].Value + "?", "OrderBook",
                                    MessageBoxButtons.YesNo) != DialogResult.Yes) continue;
                        }

                        selposOmsOrdId = dr.Cells["POmsOrderID"].Value.ToString();
                        orderType = dr.Cells["POrderType"].Value.ToString();
                        selposOrderStatus = dr.Cells["PStatus"].Value.ToString();
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    // This lookup is outside the try block, so it is not covered by the catch
                    // above.
                    Order o = PendingOrders[selposOmsOrdId];

                    // Cover and bracket orders are refused here with a message; they can only be
                    // closed with the Exit button.
                    if (o.ProdTypeStr == "CO" || o.ProdTypeStr == "BO")
                    {
                        if (o.ProdTypeStr == "BO")
                        {
                            MessageBox.Show("Cannot cancel Bracket order ,use exit button", Global.AppName);
                            continue;
                        }
                        MessageBox.Show("CO can't be cancelled. Use Exit button.", Global.AppName);
                        continue;
                    }

                    // The request is not awaited and the row is left in place. It moves to the
                    // completed grid only when a later update with a cancelled status reaches
                    // DataApi_OrdUpdtEvent.
                    RayApi.Instance(Global.data_server, Global.feed_server).CancelOrderAsync(o.OmsOrderId, o.OrdStatusStr.ToUpper());
                }
            }
            else
            {
                MessageBox.Show("No pending order to cancel", "OrderBook");
            }

        }
        /// <summary>
        /// Cancels every pending order, as Cancel does for one, after one confirmation for all
        /// when orders are confirmed. Cover and bracket orders are left to the Exit button.
        /// </summary>
        private void CancelAllButton_Click(object sender, EventArgs e)
        {
            if (PendingOrders.Count == 0)
            {
                MessageBox.Show("No pending order to cancel", "OrderBook");
                return;
            }
            if (_main.AppSettings.OrderSettings.ConfirmOrder)
            {
                if (MessageBox.Show("Do you want to Cancel all " + PendingOrders.Count + " pending orders?", "OrderBook",
                        MessageBoxButtons.YesNo) != DialogResult.Yes) return;
            }
            int skipped = 0;
            // ToList copies the values first, so the loop does not enumerate PendingOrders itself.
            // The status is sent in upper case, as the single Cancel does. For example, 5 pending
            // orders with 2 cover orders send 3 cancels and report 2 skipped.
            foreach (Order o in PendingOrders.Values.ToList())
            {
                if (o.ProdTypeStr == "CO" || o.ProdTypeStr == "BO")
                {
                    skipped++;
                    continue;
                }
                RayApi.Instance(Global.data_server, Global.feed_server).CancelOrderAsync(o.OmsOrderId, o.OrdStatusStr.ToUpper());
            }
            if (skipped > 0)
            {
                MessageBox.Show(skipped + " cover/bracket order(s) not cancelled. Use Exit button.", Global.AppName);
            }
        }
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            RefreshOrders();
        }
        private void RefreshOrders()
        {
            // The Refresh button stays disabled until the next tick of timer1, which stops the
            // timer and enables it again. Repeated clicks therefore cannot start overlapping
            // fetches.
            timer1.Start();
            btnRefresh.Enabled = false;
            FetchOrders();
        }
        private void timer1_Tick(object sender, EventArgs e)
        {
            timer1.Stop();
            btnRefresh.Enabled = true;
        }

        /// <summary>
        /// Recomputes the footer from every pending grid row, hidden rows included. It skips the
        /// filter row, rows whose id cell is DBNull, and orders with no contract found for their
        /// exchange and symbol. Quantities are remaining quantities, and values are remaining
        /// quantity times limit price.
        /// </summary>
        private void UpdateFooterValues()
        {
            _buyQty = 0;
            _buyVal = 0;
            _sellQty = 0;
            _sellVal = 0;

            int i = 0;
            foreach (DataGridViewRow dr in dgvPending.Rows)
            {
                if (FilterFlagPending == true && i == 0)
                {
                    i = i + 1;
                    continue;
                }
                if (Convert.IsDBNull(dr.Cells["POmsOrderID"].Value))
                {
                    continue;
                }
                var omsorderId = dr.Cells["POmsOrderID"].Value.ToString();
                Order o = PendingOrders[omsorderId];
                if (o == null)
                {
                    continue;
                }
                var contract = _ctlData.ReturnContractGivenExcgAndTrdSymbol(o.Exchange, o.TrdSymbol);
                if (contract == null) continue;
                switch (o.OrdSide.ToString())
                {
                    case "BUY":
                        _buyQty += o.RemQuantity;
                        _buyVal += o.RemQuantity* o.LimitPrice;
                        break;
                    case "SELL":
                        _sellQty += o.RemQuantity;
                        _sellVal += o.RemQuantity * o.LimitPrice;
                        break;
                }
            }

            this.txtBuyQty.Text = "BQ : " + _buyQty;
            this.txtBuyVal.Text = "BV : " + String.Format("{0:0.00}", _buyVal);
            this.txtSellVal.Text = "SV : " + String.Format("{0:0.00}", _sellVal);
            this.txtSellQty.Text = "SQ : " + _sellQty;
            // Net quantity is buy minus sell, while net value is sell minus buy. For example, a
            // buy of 10 at 100 and a sell of 4 at 50 give BQ 10, BV 1000.00, SQ 4, SV 200.00, NQ
            // 6, NV -800.00.
            this.txtNetQty.Text = "NQ : " + (_buyQty - _sellQty);
            this.txtNetVal.Text = "NV : " + String.Format("{0:0.00}", (_sellVal - _buyVal));

        }

        private void ExitButton_Click(object sender, EventArgs e)
        {

            // The button is disabled while requests are sent and enabled again at the end or on
            // the early return below.
            ExitButton.Enabled = false;

            if (dgvPending.Rows.Count > 0)
            {
                foreach (DataGridViewRow dr in dgvPending.SelectedRows)
                {
                    if (FilterFlagPending == true && dr.Index == 0)
                        continue;

                    string selposOmsOrdId = "";
                    string orderType = "";
                    string selposproduct = "";
                    string userName = "";
                    // The id is read before the try block and passed to BOLegOrderFind before the
                    // confirmation is shown.
                    selposOmsOrdId = dr.Cells["POmsOrderId"].Value.ToString();
                    BOLegOrderFind(selposOmsOrdId);
                    try
                    {
                        if (_main.AppSettings.OrderSettings.ConfirmOrder)
                        {
                            if (
                                MessageBox.Show("Do you want to Exit Order id: " + dr.Cells["POmsOrderId"].Value + " " +
                                                dr.Cells["PBuySell"].Value + " " + dr.Cells["PTradingSymbol"].Value +
                                                " Qty " + dr.Cells["PTotalQuantity"].Value + " OrderType " +
                                                dr.Cells["POrderType"].Value + " at " + dr.Cells["PPrice"].Value + "?",
                                    "OrderBook", MessageBoxButtons.YesNo) != DialogResult.Yes) continue;
                        }

                        orderType = dr.Cells["POrderType"].Value.ToString();
                        userName = Properties.Settings.Default.Username;
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    Order o = PendingOrders[selposOmsOrdId];
                    selposproduct = o.ProdTypeStr;
                    // The first selected row that is not a cover or bracket order shows a message
                    // and ends the whole handler. Selected rows after it are not processed.
                    if (selposproduct != "CO" && selposproduct != "BO")
                    {
                        MessageBox.Show("Exit Order is only applicable for Bracket and Cover orders");
                        ExitButton.Enabled = true;
                        return;
                    }
                    if (selposproduct == "CO")
                    {
                        // Skips a cover order only when both the id and the saved username are
                        // empty.
                        if ((selposOmsOrdId == "" || selposOmsOrdId == null) && (userName == "" || userName == null))
                        {
                            continue;
                        }
                        // Cover orders are exited by OmsOrderId alone, with an empty second
                        // argument.
                        RayApi.Instance(Global.data_server, Global.feed_server).ExitCoverOrderAsync(o.OmsOrderId, "");

                    }
                    if (selposproduct == "BO")
                    {
                        // Bracket orders also pass the stored Order's LegOrder and its status as
                        // stored, not converted to upper case.
                        RayApi.Instance(Global.data_server, Global.feed_server).ExitBracketOrderAsync(o.OmsOrderId, o.LegOrder, o.OrdStatusStr);
                    }
                    }
            }
            ExitButton.Enabled = true;
        }
    }
}
