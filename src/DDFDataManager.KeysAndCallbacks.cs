/*
 * Handles the market-watch grid's keyboard shortcuts and the backend callbacks for this
 * DataManager. ProcessKeyPreview catches key-down messages before the focused control sees them
 * and passes them to TrappedKeyDown. TrappedKeyDown resolves the selected grid row to a Contract,
 * then clicks a menu command or opens an order form. Most callbacks re-post themselves to the UI
 * thread with BeginInvoke before touching controls. The m_Disposed flag set by StopData makes the
 * exchange and log callbacks return early. PerformTasksOnLoadComplete marks loading as finished,
 * then restores workspaces, enables the UI and subscribes to exchange messages.
 */
#region --- ALL IMPORTS REGION --

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Global = GALNOTIA.Global;
using GALNOTIA.DataFeed;
using GALNOTIA.Forms;
using Nevron.UI;
using Nevron.UI.WinForm.Controls;

#endregion

namespace GALNOTIA
{

    public partial class DDFDataManager : DataManager
    {
        /// <summary>
        /// Runs before the focused control handles a key message, so grid shortcuts work even while
        /// a cell or combo box has focus.
        /// </summary>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            // Character messages are excluded from shortcut handling, because WParam holds a
            // character code there rather than a virtual-key code.
            const int WM_KEYDOWN = 0x100, WM_CHAR = 0x102, WM_SYSKEYDOWN = 0x104, WM_SYSCHAR = 0x106, WM_IME_CHAR = 0x286;
            KeyEventArgs e = null;
            if (m.Msg != WM_CHAR && m.Msg != WM_SYSCHAR &&
            m.Msg != WM_IME_CHAR)
            {
                // Combines the virtual key in WParam with the modifiers held now. For example, F1
                // pressed with Shift becomes Keys.F1 | Keys.Shift, which sets e.KeyCode and
                // e.Modifiers for TrappedKeyDown. Key-up and other non-character messages also
                // build this object but keep Handled false.
                e = new KeyEventArgs(((Keys)(int)(long)m.WParam) | ModifierKeys);
                // Only key-down messages reach TrappedKeyDown. Anything else goes on to the base
                // class unchanged.
                if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
                    TrappedKeyDown(e);
                // The key-down is already queued with its translated character messages. Removing
                // them stops a handled shortcut such as Space or Enter from also typing into the
                // focused control.
                if (e.SuppressKeyPress)
                {
                    RemovePendingMessages(WM_CHAR, WM_CHAR);
                    RemovePendingMessages(WM_SYSCHAR, WM_SYSCHAR);
                    RemovePendingMessages(WM_IME_CHAR, WM_IME_CHAR);
                }
                // Returning true ends processing here. Shortcuts that only set SuppressKeyPress,
                // or set neither flag, still reach the base class.
                if (e.Handled)
                    return e.Handled;
            }
            return base.ProcessKeyPreview(ref m);
        }

        /// <summary>
        /// Removes every queued message in the given range for this window.
        /// </summary>
        private void RemovePendingMessages(int msgMin, int msgMax)
        {
            // Clears the whole inclusive range from the window's message queue. The callers pass a
            // single-message range.
            UnmanagedMethods.RemovePendingMessages(this, msgMin, msgMax);
        }
        //Functions associated with keyboard pressed events
        private void TrappedKeyDown(KeyEventArgs e)
        {
            // The exchange, symbol and contract are looked up before the key is known, so every
            // shortcut sees the same selected row; selectedContract is null when no row is selected
            // or the row has no symbol.
            var exchange = GetSelectedExchangeFromGrid();
            // Both values are read before the key is checked, so every shortcut below works on the
            // same selected row.
            var tradingSymbol = GetSelectedTrdSymbolFromGrid();
            // Null when the exchange or symbol is empty, or when no contract matches the pair.
            Contract selectedContract = ReturnContractValue(exchange, tradingSymbol);
            // Enter clicks the add button and is fully consumed.
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                cmdAdd.PerformClick();
                return;
            }
            // Space inserts a blank placeholder row above the last selected row, or at the top
            // when nothing is selected.
            if (e.KeyCode == Keys.Space)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                // Ends as the index of the last row in SelectedRows. It stays 0 when the selection
                // is empty.
                int rowIndex = 0;
                foreach (DataGridViewRow row in dgvPrices.SelectedRows)
                {
                    rowIndex = row.Index;
                }
                DataGridViewRow newRow = new DataGridViewRow();
                dgvPrices.Rows.Insert(rowIndex, newRow);
                // The token "space" + index, e.g. "space3", keeps placeholder tokens distinct by
                // position. The empty TradingSymbol is what the Delete branch checks to remove
                // such a row directly.
                dgvPrices.Rows[rowIndex].Cells["Token"].Value = "space" + rowIndex;
                dgvPrices.Rows[rowIndex].Cells["TradingSymbol"].Value = "";
                return;
            }
            else if (e.KeyCode == Keys.F6)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                ctmSnapQuote.PerformClick();
                return;
            }
            else if (e.KeyCode == Keys.Delete)
            {
                // Handled and suppressed are set before the null check, so Delete is consumed even
                // when no row is selected.
                e.Handled = true;
                e.SuppressKeyPress = true;
                if (tradingSymbol == null) return;
                // A blank symbol marks a placeholder row. It is removed from the grid directly;
                // rows with a symbol go through the remove command.
                if (tradingSymbol.Trim() == "")
                {
                    dgvPrices.Rows.Remove(dgvPrices.SelectedRows[0]);
                }
                else
                    ctmRemove.PerformClick();
                return;
            }
            else if (e.KeyCode == Keys.E && e.Modifiers == Keys.Control)
            {
                // Handled is not set here, so Ctrl+E still goes on to the base key preview.
                ctmLinktoexcel.PerformClick();
                return;
            }
            else if (e.KeyCode == Keys.C && e.Modifiers == Keys.Shift)
            {
                // Shift+C opens charts and is marked handled.
                if (e.Modifiers != Keys.Control && e.Modifiers != Keys.Alt)
                {
                    e.Handled = true;
                }
                e.SuppressKeyPress = true;
                ctmCharts.PerformClick();
                return;
            }
            else if (e.KeyCode == Keys.F1 && e.Modifiers == Keys.Shift)
            {
                // The Shift+F1 to Shift+F4 and Ctrl+F1/Ctrl+F2 branches only click the menu item.
                // They leave the key event unhandled.
                ctmCoverOrderBuy.PerformClick();
                return;
            }
            else if (e.KeyCode == Keys.F2 && e.Modifiers == Keys.Shift)
            {
                ctmCoverOrderSell.PerformClick();
                return;
            }
            else if (e.KeyCode == Keys.F7 && e.Modifiers == Keys.Shift)
            {
                // Shift+F7 opens script properties only when a contract was resolved. GetInstance
                // may return null, so Show is guarded.
                if (selectedContract == null)
                    return;
                frmScriptProperties scriptPropertiesForm;
                scriptPropertiesForm = frmScriptProperties.GetInstance(selectedContract, m_frmMain);
                if (scriptPropertiesForm != null)
                    scriptPropertiesForm.Show();
                return;
            }
            else if (e.KeyCode == Keys.F3 && e.Modifiers == Keys.Shift)
            {
                ctmBracketOrderBuy.PerformClick();
                return;
            }
            else if (e.KeyCode == Keys.F4 && e.Modifiers == Keys.Shift)
            {
                ctmBracketOrderSell.PerformClick();
                return;
            }
            else if (e.KeyCode == Keys.F1 && e.Modifiers == Keys.Control)
            {
                ctmAfterMarketOrderBuy.PerformClick();
                return;
            }
            else if (e.KeyCode == Keys.F2 && e.Modifiers == Keys.Control)
            {
                ctmAfterMarketOrderSell.PerformClick();
                return;
            }
            else if (e.KeyCode == Keys.F1 && e.Modifiers == (Keys.Shift | Keys.Control))
            {
                // A two-leg buy needs a futures series whose token splits on whitespace into more
                // than one part. If either test fails, the key does nothing.
                if (selectedContract == null)
                    return;
                // Token.Split() with no arguments splits on whitespace. For example, a token with
                // two space-separated parts counts 2 and passes.
                if (selectedContract.StrSeries.StartsWith("FUT") && selectedContract.Token.Split().Count() > 1)
                {
                    ctmBuy2LegOrder.PerformClick();
                    return;
                }
            }
            else if (e.KeyCode == Keys.F2 && e.Modifiers == (Keys.Shift | Keys.Control))
            {
                if (selectedContract == null)
                    return;
                if (selectedContract.StrSeries.StartsWith("FUT") && selectedContract.Token.Split().Count() > 1)
                {
                    ctmSell2LegOrder.PerformClick();
                    return;
                }
            }
            else if (e.KeyCode == Keys.F1 && e.Modifiers == (Keys.Shift | Keys.Alt))
            {
                if (selectedContract == null)
                    return;
                // A three-leg order needs only an options series. There is no token check here.
                if (selectedContract.StrSeries.StartsWith("OPT"))
                {
                    ctmBuy3LegOrder.PerformClick();
                    return;
                }
            }
            else if (e.KeyCode == Keys.F2 && e.Modifiers == (Keys.Shift | Keys.Alt))
            {
                if (selectedContract == null)
                    return;
                if (selectedContract.StrSeries.StartsWith("OPT"))
                {
                    ctmSell3LegOrder.PerformClick();
                    return;
                }
            }
            else if (e.KeyCode == Keys.F1 || e.KeyCode == Keys.F2)
            {
                if (selectedContract == null)
                    return;

                frmOrder orderForm = frmOrder.GetInstance(this, m_frmMain);
                // Spread contracts get no order form from this key. The form instance is still
                // fetched first.
                if (selectedContract.MarketType != "SPREAD")
                {
                    // Opens a new order for quantity 1 with product "CNC". F1 means BUY and F2
                    // means SELL.
                    orderForm.FrmNewOrder(selectedContract, e.KeyCode == Keys.F1 ? "BUY" : "SELL", 1, "CNC", false);
                    orderForm.Activate();
                }
                return;
            }
            else if (e.KeyCode == Keys.Add || e.KeyCode == Keys.Subtract)
            {
                if (selectedContract == null)
                    return;

                frmOrder orderForm = frmOrder.GetInstance(this, m_frmMain);
                if (selectedContract.MarketType != "SPREAD")
                {
                    orderForm.FrmNewOrder(selectedContract, e.KeyCode == Keys.Add ? "BUY" : "SELL", 1, "CNC", false);
                    orderForm.Activate();
                }
                return;
            }
            else if (e.KeyCode == Keys.S && e.Modifiers == Keys.Control)
            {
                // Ctrl+S moves focus to the symbol combo box and leaves the key unhandled.
                cboSymbol.Focus();
            }
        }

        /// <summary>
        /// Returns null without a lookup when either argument is null or empty. Otherwise the
        /// result of ReturnContractGivenExcgAndTrdSymbol is returned as is.
        /// </summary>
        private Contract ReturnContractValue(string exchange, string trdSymbol)
        {
            Contract contract = null;
            if (string.IsNullOrEmpty(exchange))
                return contract;
            if (string.IsNullOrEmpty(trdSymbol))
                return contract;
            contract = ReturnContractGivenExcgAndTrdSymbol(exchange, trdSymbol);
            return contract;
        }

        private void PopulateMcxLots()
        {
            // The dictionary is replaced before the file is opened. If the file is missing,
            // mcxRatios is left empty rather than keeping earlier entries.
            mcxRatios = new Dictionary<string, DataFeed.McxLot>();
            StreamReader reader = null;
            String line;
            try
            {
                // Reads mcxLots.txt from the application folder as ISO-8859-1. Any failure to open
                // leaves reader null, and the method returns quietly.
                reader = new StreamReader(Application.StartupPath + @"\mcxLots.txt", System.Text.Encoding.GetEncoding("iso-8859-1"));
            }
            catch (Exception) { }
            if (reader == null)
                return;

            // Each nonblank line is read as tab-separated fields. The first field is the key, the
            // second the trading unit, the third the lot size, and both counts must convert to
            // Int32.
            while ((line = reader.ReadLine()) != null)
            {
                if (line != "")
                {
                    String[] fields;
                    fields = line.Split('\t');
                    // Keys are stored upper-cased, so the first of two keys differing only in case
                    // wins. Blank keys are skipped.
                    if (!mcxRatios.ContainsKey(fields[0].Trim().ToUpper()) && fields[0] != null && fields[0].Trim() != "")
                    {
                        // The key is trimmed and upper-cased, so lookups must use the same form.
                        var key = fields[0].Trim().ToUpper();
                        mcxRatios.Add(key, new DataFeed.McxLot());
                        mcxRatios[key].TradingUnit = Convert.ToInt32(fields[1].Trim());
                        mcxRatios[key].LotSize = Convert.ToInt32(fields[2].Trim());
                        // The ratio uses floating division. A lot size of 10 with a trading unit
                        // of 4 gives 2.5, not 2.
                        mcxRatios[key].LotSizeRatio = (double)mcxRatios[key].LotSize / mcxRatios[key].TradingUnit;
                    }
                }
            }
        }

        #region --- ALL BACKEND CALLBACK IMPLEMENTATION REGION ---
        /// <summary>
        /// Sets m_Disposed before deregistering, so callbacks already queued see the flag and
        /// return.
        /// </summary>
        public void StopData()
        {
            m_Disposed = true;
            DeregisterEventsCall();
        }
        private void Content_HyperLinkClick(object sender, NHyperLinkEventArgs e)
        {
            try
            {
                // Opens the link's URL through the shell. Any exception, such as a malformed URL,
                // is swallowed.
                System.Diagnostics.Process.Start(e.Url);
            }
            catch
            {

            }

        }

        void CallBackObj_LoggedOut()
        {
            // A backend thread may raise this event. The handler re-posts itself asynchronously to
            // the UI thread and returns.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(CallBackObj_LoggedOut));
                return;
            }
            // Events are deregistered and cleared before closing, so no further callbacks run
            // during shutdown.
            DeregisterEventsCall();
            m_frmMain.ClearEvent();
            CloseApplication();
        }

        private void CloseApplication()
        {
            // CountSession is bumped before the close. The logout message box is shown only once
            // loading has completed.
            m_frmMain.CountSession++;
            if (m_frmMain.LoadComplete)
                MessageBox.Show("User logged out. Session cannot continue..", Global.AppName);


            m_frmMain.CloseApplication();
        }

        void CallBackObj_MarketStatus(string strexchseg, string strmarketstatus, string strtext)
        {
            // Runs on the calling thread with no Invoke, passing exchange segment and status
            // straight to the main form. The third argument is not used.
            m_frmMain.UpdateMarketStatus(strexchseg, strmarketstatus);
        }
        void CallBackObj_OrderNotification(Order orderObj)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(() => CallBackObj_OrderNotification(orderObj)));
                return;
            }

            // A copy is made, so the scaling below does not change the caller's Order.
            Order orderObject = new Order(orderObj);
            var age = DateTime.Now - orderObject.ExecTime;
            // Notifications whose ExecTime is more than five minutes before the local clock are
            // dropped without any display.
            if (age.TotalMinutes > 5) return;

            string side = "";

            int precision = 2;
            Contract contract = ReturnContractGivenExcgAndTrdSymbol(orderObject.Exchange, orderObject.TrdSymbol);

            if (contract == null)
                return;
            // A zero or negative multiplier is replaced by 1 on the shared contract itself. This
            // keeps the divisions below from dividing by zero.
            contract.LMultiplier = contract.LMultiplier > 0 ? contract.LMultiplier : 1;

            if (orderObject.Exchange == "CDS")
                precision = 4;
            // Prices arrive as scaled integers: divided by multiplier × 10^precision, with 2 decimals,
            // or 4 for CDS. E.g. 123456 with multiplier 1 becomes 1234.56.
            orderObject.LimitPrice = orderObject.LimitPrice / (contract.LMultiplier * Math.Pow(10, precision));
            orderObject.AvgTradePrice = orderObject.AvgTradePrice / (contract.LMultiplier * Math.Pow(10, precision));
            orderObject.TriggerPrice = orderObject.TriggerPrice / (contract.LMultiplier * Math.Pow(10, precision));
            // MCX quantities are converted to lots. For example, 500 units with LLotSize 100
            // become 5.
            if (orderObject.Exchange == "MCX")
            {
                orderObject.TradedQuantity = orderObject.TradedQuantity / contract.LLotSize;
                orderObject.InitQuantity = orderObject.InitQuantity / contract.LLotSize;
                orderObject.DiscQuantity = orderObject.DiscQuantity / contract.LLotSize;
                orderObject.RemQuantity = orderObject.RemQuantity / contract.LLotSize;
            }
            // Sides other than BUY and SELL leave side as an empty string in the messages.
            switch (orderObject.OrdSide)
            {
                case Order.Side.BUY: side = "BUY"; break;
                case Order.Side.SELL: side = "SELL"; break;
            }
            string price = "";
            // Order types not listed leave price empty, so messages end in " at " with no value.
            switch (orderObject.OrdTypeEnum)
            {
                case Order.OrderType.Limit:
                    // The format keeps precision decimal places, e.g. "{0:0.00}" for two and
                    // "{0:0.0000}" for four.
                    price = string.Format("{0:0." + new string('0', precision) + "}", orderObject.LimitPrice);
                    break;
                case Order.OrderType.Market:
                    price = string.Format("{0:0." + new string('0', precision) + "}", orderObject.AvgTradePrice);
                    break;
                case Order.OrderType.StopMarket:
                    price = " Trigger Price -" + string.Format("{0:0." + new string('0', precision) + "}", orderObject.TriggerPrice);
                    break;
                case Order.OrderType.StopLimit:
                    price = " Trigger Price -" + string.Format("{0:0." + new string('0', precision) + "}", orderObject.TriggerPrice) + " Limit Price-" + string.Format("{0:0." + new string('0', precision) + "}", orderObject.LimitPrice);
                    break;
            }

            // A plain Confirmed market order shows nothing here, while modify confirmations show
            // for every order type. Only these messages start with the exec time, formatted like
            // "05Mar2024 02:15:30 PM".
            if ((orderObject.OrdStatus == Order.Status.Confirmed && orderObject.OrdTypeEnum != Order.OrderType.Market) || orderObject.OrdStatus == Order.Status.ModifyConfirmed)
            {
                // Total quantity is shown as open plus filled. The disclosed quantity is listed
                // separately and not added in.
                var msg = orderObject.ExecTime.ToString("ddMMMyyyy hh:mm:ss tt") + ",   Exchange- " + orderObject.Exchange.ToUpper() + ",    Order-" + orderObject.OrdTypeEnum.ToString() + ",   Status - " + orderObject.OrdStatus.ToString() + "  " + side + " " + orderObject.TrdSymbol + "   Total QTY-" + (orderObject.RemQuantity + orderObject.TradedQuantity) + "   DisQty - " + orderObject.DiscQuantity + "   OpenQty- " + orderObject.RemQuantity + "   Filled Qty-" + orderObject.TradedQuantity + " at " + price + " for CLI " + orderObject.AccountId + "   Oms order id - " + orderObject.OmsOrderId + "   Exchange id-" + orderObject.ExgOrderId;

                // Buys are shown in blue and sells in red, in both the output window and the
                // status bar. An order with neither side builds the message but shows it nowhere.
                if (Order.Side.BUY == orderObject.OrdSide)
                {
                    OutputWindow1.DisplayConnectionStatus(msg, OutputWindow.OutputIcon.Info, "", Global.LatestCurrentTime.ToString(), Color.Blue);
                    m_frmMain.ShowStatus(msg, Color.Blue);

                }
                else if (Order.Side.SELL == orderObject.OrdSide)
                {
                    OutputWindow1.DisplayConnectionStatus(msg, OutputWindow.OutputIcon.Info, "", Global.LatestCurrentTime.ToString(), Color.Red);
                    m_frmMain.ShowStatus(msg, Color.Red);
                }
            }
            else if (orderObject.OrdStatus == Order.Status.Filled || orderObject.OrdStatus == Order.Status.PartialFill)
            {
                // Fill messages add the trade id and end with the exec time instead of starting
                // with it.
                var msg = "Exchange -" + orderObject.Exchange.ToUpper() + ",   Order -" + orderObject.OrdTypeEnum.ToString() + ",   Status - " + orderObject.OrdStatus.ToString() + "  " + side + " " + orderObject.TrdSymbol + "   Total Qty-" + (orderObject.TradedQuantity + orderObject.RemQuantity) + "   DisQty - " + orderObject.DiscQuantity + "   OpenQty - " + orderObject.RemQuantity + "   Filled Qty-" + orderObject.TradedQuantity + " at " + price + " for CLI " + orderObject.AccountId + "   Oms order id - " + orderObject.OmsOrderId + "   Exchange id-" + orderObject.ExgOrderId + "   TradeId - " + orderObject.TradeId + " Exchange Time -" + orderObject.ExecTime;

                if (Order.Side.BUY == orderObject.OrdSide)
                {
                    OutputWindow1.DisplayConnectionStatus(msg, OutputWindow.OutputIcon.Info, "", Global.LatestCurrentTime.ToString(), Color.Blue);
                    m_frmMain.ShowStatus(msg, Color.Blue);
                }
                else if (Order.Side.SELL == orderObject.OrdSide)
                {
                    OutputWindow1.DisplayConnectionStatus(msg, OutputWindow.OutputIcon.Info, "", Global.LatestCurrentTime.ToString(), Color.Red);
                    m_frmMain.ShowStatus(msg, Color.Red);
                }
            }
            else if (orderObject.OrdStatus == Order.Status.Pending)
            {
                // Pending, rejected and cancelled messages use black whatever the side, and print
                // "NA" for the exchange id.
                var msg = "Exchange -" + orderObject.Exchange.ToUpper() + "   Order -" + orderObject.OrdTypeEnum.ToString() + "   Status - Pending  " + side + " " + orderObject.TrdSymbol + " Total Qty-" + (orderObject.RemQuantity + orderObject.TradedQuantity) + "   DisQty - " + orderObject.DiscQuantity + "   Open Qty- " + orderObject.RemQuantity + "   Filled Qty-" + orderObject.TradedQuantity + " at " + price + " for CLI " + orderObject.AccountId + "   Oms order id - " + orderObject.OmsOrderId + "   Exchange id- NA";
                OutputWindow1.DisplayConnectionStatus(msg, OutputWindow.OutputIcon.Info, "", Global.LatestCurrentTime.ToString(), Color.Black);
                m_frmMain.ShowStatus(msg, SystemColors.ControlText);

            }
            else if (orderObject.OrdStatus == Order.Status.Rejected)
            {
                var msg = "Exchange -" + orderObject.Exchange.ToUpper() + "   Order -" + orderObject.OrdTypeEnum.ToString() + "   Status - Rejected,  Reasons -" + orderObject.OrdRejReason + ",  " + side + "   " + orderObject.TrdSymbol + "   Total Qty-" + (orderObject.RemQuantity + orderObject.TradedQuantity) + "   DisQty - " + orderObject.DiscQuantity + "   Open Qty- " + orderObject.RemQuantity + "   Filled Qty-" + orderObject.TradedQuantity + " at " + price + " for CLI " + orderObject.AccountId + "   Oms order id - " + orderObject.OmsOrderId + "   Exchange id- NA";
                OutputWindow1.DisplayConnectionStatus(msg, OutputWindow.OutputIcon.Info, "", Global.LatestCurrentTime.ToString(), Color.Black);
                m_frmMain.ShowStatus(msg, SystemColors.ControlText);
            }
            else if (orderObject.OrdStatus == Order.Status.CancelConfirmed)
            {
                // A cancellation with no open, filled or disclosed quantity produces no message.
                if (orderObject.RemQuantity == 0 && orderObject.TradedQuantity == 0 && orderObject.DiscQuantity == 0) return;
                var msg = "Exchange -" + orderObject.Exchange.ToUpper() + "   Order -" + orderObject.OrdTypeEnum.ToString() + "   Status - Cancelled,  " + side + "   " + orderObject.TrdSymbol + "   Total Qty-" + (orderObject.RemQuantity + orderObject.TradedQuantity) + "   DisQty - " + orderObject.DiscQuantity + "   Open Qty- " + orderObject.RemQuantity + "   Filled Qty-" + orderObject.TradedQuantity + " at " + price + " for CLI " + orderObject.AccountId + "   Oms order id - " + orderObject.OmsOrderId + "   Exchange id- NA";
                OutputWindow1.DisplayConnectionStatus(msg, OutputWindow.OutputIcon.Info, "", Global.LatestCurrentTime.ToString(), Color.Black);
                m_frmMain.ShowStatus(msg, SystemColors.ControlText);
            }
        }
        void CallBackObj_LoginSuccessEvent()
        {
            // Only reports the relogin in the output window, on the UI thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(CallBackObj_LoginSuccessEvent));
                return;
            }
            OutputWindow1.DisplayOrdersAndAlerts("ReLoggedIn successfully in already active session", OutputWindow.OutputIcon.Info);
        }
        void CallBackObj_LoginFailureEvent(string strParam)
        {
            if (this.InvokeRequired)
            {
                // The failure text in strParam is not shown. Only a fixed message is.
                this.BeginInvoke(new MethodInvoker(() => CallBackObj_LoginFailureEvent(strParam)));
                return;
            }
            OutputWindow1.DisplayOrdersAndAlerts("ReLoggedIn failed, try restarting application", OutputWindow.OutputIcon.Report);
        }
        void CallBackObj_AccountsDownloadComplete()
        {
            // Only switches to the UI thread. Nothing else runs after that.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(CallBackObj_AccountsDownloadComplete));
                return;
            }
        }


        /// <summary>
        /// Queued to the UI thread when called from elsewhere. All the control changes below need
        /// that thread.
        /// </summary>
        public void PerformTasksOnLoadComplete()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(PerformTasksOnLoadComplete));
                return;
            }


            // LoadComplete is set first. CloseApplication reads it to decide whether to show the
            // logout message.
            m_frmMain.LoadComplete = true;

            if (m_frmMain.LoadComplete)
            {


                // The indices window instance is created even when it is not shown.
                frmMarketIndices indicesWindow = frmMarketIndices.Instance(m_frmMain, this);
                var count = 0;
                // Without user settings no index is counted, as the checks below show none.
                foreach (KeyValuePair<string, List<string>> indexDetails in m_frmMain.UserApplicationSettings?.MarketIndicesSettings.MarketIndicesMap ?? new Dictionary<string, List<string>>())
                {
                    if (indexDetails.Value.Count > 0)
                        count += indexDetails.Value.Count;
                }
                if (m_frmMain.UserApplicationSettings != null && m_frmMain.UserApplicationSettings.MarketIndicesSettings.ShowMarketIndices)
                    m_frmMain.mnuViewIndices.Checked = true;
                else
                    m_frmMain.mnuViewIndices.Checked = false;
                // The window is shown only when the menu item is checked and at least one index is
                // configured.
                if (m_frmMain.mnuViewIndices.Checked && count > 0)
                {
                    indicesWindow.Show();


                    if (m_frmMain.UserApplicationSettings != null)
                    {
                        // MIndex is assigned before SubscribeIndex, so the subscription uses the
                        // saved index map.
                        frmMarketIndices.MIndex = m_frmMain.UserApplicationSettings.MarketIndicesSettings.MarketIndicesMap;
                    }
                    indicesWindow.SubscribeIndex();
                }
                m_frmMain.DefaultWorkspace = true;
                // The default workspace is loaded before the saved layout is restored, so the
                // layout applies to the loaded windows.
                m_frmMain.LoadWorkspace();
                if (m_frmMain.UserApplicationSettings != null && m_frmMain.UserApplicationSettings.FontSettings.Layout)
                {
                    m_frmMain.RestoreLayout();
                }
                // Collects every file in the application folder whose name ends in
                // "default.workspace".
                m_frmMain._defaultWorkSpaceNames = Directory.GetFiles(Application.StartupPath, "*default.workspace");
                m_frmMain.LoadAllCustomMktWatch();

                // The splash screen is hidden and the main form enabled only after the workspaces
                // have loaded.
                SplashScreenHelper.Hide();
                m_frmMain.Enabled = true;
                m_frmMain.SplashscreenLoad = true;
                m_frmMain.LoadingCustomWorkspacewithSavedCharts();

                symPanel.Enabled = true;
                m_frmMain.m_MenuBar.Enabled = true;
                m_frmMain.nDockingToolbar3.Enabled = true;
                m_frmMain.nExchangeCb.Enabled = true;
                m_frmMain.nMarketStatusCb.Enabled = true;
                m_MenuToolbar.Enabled = true;
                dgvPrices.Enabled = true;
                // Clicking these menu items opens the order book and holdings views.
                m_frmMain.mnuOrderbook.PerformClick();
                m_frmMain.mnuRmsHoldings.PerformClick();
                // Makes the document titled "Default MW" the active one in the docking manager.
                NUIDocument defaultMarketWatch = m_frmMain.m_DocMan.GetDocumentByText("Default MW");
                m_frmMain.m_DockManager.DocumentManager.ActiveDocument = defaultMarketWatch;
                if (m_frmMain.UserApplicationSettings != null && !m_frmMain.UserApplicationSettings.ChartColorSettings.FloatingToolbar)
                {
                    m_frmMain.nDockingToolbar5.Visible = true;
                    m_frmMain.nDockingToolbar2.Visible = true;
                }
                // The predefined workspace menu is hidden unless BSE or NSE has been added to the
                // exchange combo by CallBackObj_ExchangeUpdate. Otherwise each exchange's menu
                // entry is shown only if that exchange is present.
                if (!cboExng.Items.Contains("BSE") && !cboExng.Items.Contains("NSE"))
                {
                    m_frmMain.mnuPredefinedWorkSpace.Properties.Visible = false;
                }
                else
                {
                    m_frmMain.mnuBSE.Properties.Visible = cboExng.Items.Contains("BSE") ? true : false;
                    m_frmMain.mnuNSE.Properties.Visible = cboExng.Items.Contains("NSE") ? true : false;
                }

                // These message type ids are passed as given to the market data source's
                // exchange-message subscription.
                List<int> messageTypeIds = new List<int>() { 1, 2, 3, 4, 6 };
                api.Broadcaster.MarketDataSource.SubscribeExchangeMessages(messageTypeIds);
                foreach (string s in UserProfile.Exchanges)
                {
                    // Each exchange in the user profile starts with the status "NORMAL MARKET
                    // OPEN", replacing any earlier list. It is added to the exchange combo once.
                    m_frmMain.ExchangeStatus[s] = new List<string>();
                    m_frmMain.ExchangeStatus[s].Add("NORMAL MARKET OPEN");
                    if (!m_frmMain.nExchangeCb.Items.Contains(s))
                        m_frmMain.nExchangeCb.Items.Add(s);
                }
                m_frmMain.nExchangeCb.SelectedIndex = 0;
                m_frmMain.DisplayExcelTrading();

            }

        }

        public void SubscribeIndexForGivenExchange(string exchange)
        {
        }
     

        void CallBackObj_AccountsUpdate(Accounts zAccounts)
        {
        }

        void pibrdg_PiBridgeConnectionSts(bool connectionSts)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(() => pibrdg_PiBridgeConnectionSts(connectionSts)));
                return;
            }
            // Shows the green icon in the status bar panel when the bridge reports connected, and
            // the red one otherwise.
            m_frmMain.nStatusBarPanel2.Icon = (connectionSts ? global::GALNOTIA.Properties.Resources.green1 : global::GALNOTIA.Properties.Resources.Red);
        }

        void CallBackObj_ConnectionUpdate(short iEngine, short iStatus)
        {
        }
        void CallBackObj_ExchangeUpdate(string exchange)
        {
            // The disposed and blank checks run on the calling thread, before any switch to the UI
            // thread.
            if (m_Disposed) return;
            if (exchange.Trim() == "") return;
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(() => CallBackObj_ExchangeUpdate(exchange)));
                return;
            }
            // Exchanges without an entry in Global.ExchangeMap are ignored. The mapped value, not
            // the raw code, is what the exchange combo shows.
            if (!Global.ExchangeMap.ContainsKey(exchange)) return;
            SymbolSelector.Instance(m_frmMain.ContractDictionary).PopulateExchanges(exchange);
            if (!cboExng.Items.Contains(Global.ExchangeMap[exchange]))
                cboExng.Items.Add(Global.ExchangeMap[exchange]);
            // An exchange already present keeps its existing contracts. A new one gets an empty
            // contract dictionary under its trimmed name.
            if (m_frmMain.ContractDictionary.ContainsKey(exchange.Trim()))
                return;

            Dictionary<string, Contract> contracts = new Dictionary<string, Contract>();
            m_frmMain.ContractDictionary.Add(exchange.Trim(), contracts);
        }
        void CallBackObj_LoggableMessages(string message, int window)
        {
            if (m_Disposed) return;
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(() => CallBackObj_LoggableMessages(message, window)));
                return;
            }
            // Window 2 goes to the exchange-message pane. Window 1 and any other value go to
            // orders and alerts. A message containing "[ERROR]" gets the Report icon.
            switch (window)
            {
                case 1:
                    OutputWindow1.DisplayOrdersAndAlerts(message, message.Contains("[ERROR]") ? OutputWindow.OutputIcon.Report : OutputWindow.OutputIcon.Info);
                    break;
                case 2:
                    OutputWindow1.DisplayExchangeMessage(message, message.Contains("[ERROR]") ? OutputWindow.OutputIcon.Report : OutputWindow.OutputIcon.Info);
                    break;
                default:
                    OutputWindow1.DisplayOrdersAndAlerts(message, message.Contains("[ERROR]") ? OutputWindow.OutputIcon.Report : OutputWindow.OutputIcon.Info);
                    break;
            }
            
        }

        /// <summary>
        /// This is an iterator, so the request is made only when enumeration starts, not when the
        /// method is called. Setting Proxy to null sends the request without a proxy.
        /// </summary>
        static IEnumerable<string> OpenUrlEx(string url)
        {
            var webclient = new WebClient() { Proxy = null };

            var stream = webclient.OpenRead(url);
            var reader = new StreamReader(stream);

            while (!reader.EndOfStream)
                yield return reader.ReadLine();
        }

        /// <summary>
        /// Returns the whole response body as text. A WebException or a null stream gives an empty
        /// string, while other exceptions reach the caller.
        /// </summary>
        static string OpenURL(string URL)
        {
            string html = "";
            try
            {
                var webclient = new WebClient() { Proxy = null };
                Stream strm = webclient.OpenRead(URL);
                if (strm == null)
                    return "";
                StreamReader sr = new StreamReader(strm);
                html = sr.ReadToEnd();
            }
            catch (WebException)
            {
                return html;
            }
            return html;
        }
        #endregion --- ALL BACKEND CALLBACK IMPLEMENTATION REGION ---
    }
}
