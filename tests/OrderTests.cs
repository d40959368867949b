/*
 * Drives the order window, order book, positions control and order sticker through the running
 * application, then checks what the broker service received. Each test picks contracts from the
 * main form's contract dictionary and makes sure a live price exists through Ltp. It then sets up
 * the order window through NewOrder and submits through Submit, which compares the broker's order
 * list before and after the click. UI work is marshalled with TestApp.Ui, and asynchronous order
 * book updates are polled with TestApp.WaitFor. Several tests cancel or exit the orders they leave
 * pending, because the order book is reached through GetInstance and used by every test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using GALNOTIA.Forms;
using GALNOTIA.User_Controls;
using Newtonsoft.Json.Linq;
using Xunit;
using static GALNOTIA.Tests.TestApp;

namespace GALNOTIA.Tests
{
    /// <summary>Orders at the broker stand-in: order window, order book, positions, order sticker.</summary>
    public class OrderTests
    {
        /// <summary>
        /// Fetched through GetInstance on each access, with the main form and market watch from
        /// TestApp; tests read its PendingOrders and _completeOrders dictionaries and its pending
        /// and completed grids.
        /// </summary>
        private static OrderBook Book => OrderBook.GetInstance(Main, MW);

        /// <summary>
        /// Looks up a control by its member name through TestApp's Field helper and sets its text,
        /// so designer controls can be filled as a user would type.
        /// </summary>
        private static void Set(object form, string box, string text) => ((Control)Field(form, box)).Text = text;

        private static void Pick(object form, string combo, string item) => ((ComboBox)Field(form, combo)).SelectedItem = item;

        /// <summary>Every order the broker keeps, oldest first.</summary>
        private static List<JObject> Broker()
        {
            // Blocks on the broker API's order request and reads the response's data object; if
            // data is missing or is not an object, the result is an empty list.
            var data = JObject.Parse(Ray.RayApi.Instance(Global.data_server, Global.feed_server).OrdersAsync().Result)["data"] as JObject;
            if (data == null) return new List<JObject>();
            // Pending and completed orders are merged and sorted by order id with ordinal
            // comparison, so callers can count the list before an action and skip that many
            // afterwards to get the orders it created.
            return data["pending_orders"].Concat(data["completed_orders"]).Cast<JObject>().OrderBy(o => (string)o["oms_order_id"], StringComparer.Ordinal).ToList();
        }

        /// <summary>
        /// Runs on the UI thread; First throws when no contract of the exchange matches, which
        /// fails the calling test.
        /// </summary>
        private static Contract Contract(string exchange, Func<Contract, bool> match) => TestApp.Ui(() => Main.ContractDictionary[exchange].Values.First(match));

        /// <summary>
        /// Cash-market contracts are found by trading symbol plus the -EQ suffix, so SBIN matches
        /// SBIN-EQ.
        /// </summary>
        private static Contract Equity(string symbol) => Contract("NSE", c => c.StrTrdSymbol == symbol + "-EQ");

        /// <summary>The nearest future of a symbol.</summary>
        private static Contract Future(string symbol)
        {
            // Expiry strings are parsed with the MMMyy format and the invariant culture, so FUT
            // contracts of the symbol are ordered by date rather than by text, and the earliest
            // one is returned.
            return TestApp.Ui(() => Main.ContractDictionary["NFO"].Values.Where(c => c.StrSeries == "FUT" && c.StrSymbolName == symbol)
                .OrderBy(c => DateTime.ParseExact(c.StrExpiryDate, "MMMyy", System.Globalization.CultureInfo.InvariantCulture)).First());
        }

        /// <summary>The contract's last price, subscribing its feed when it has none yet.</summary>
        private static double Ltp(Contract contract)
        {
            // Subscribes only when the market watch has no positive price, so a contract already
            // on the watch is not added again.
            TestApp.Ui(() => { if (MW.GetLastPriceAndVolume(contract).Price <= 0) MW.AddSymbol(contract); });
            // Waits for the first tick; if none arrives, the test fails with the trading symbol in
            // the message.
            Assert.True(TestApp.WaitFor(() => MW.GetLastPriceAndVolume(contract).Price > 0), contract.StrTrdSymbol + " has no price");
            // Reads the price again after the wait, because it may have moved since the check.
            return TestApp.Ui(() => MW.GetLastPriceAndVolume(contract).Price);
        }

        /// <summary>
        /// Snaps to the nearest multiple of the tick, then rounds to two decimals to drop
        /// floating-point noise: 523.47 with tick 0.05 is 10469.4 ticks, rounded to 10469, giving
        /// 523.45.
        /// </summary>
        private static double OnTick(double price, double tick) => Math.Round(Math.Round(price / tick) * tick, 2);

        /// <summary>Opens the order window as the market watch's F1/F2 does and sets it up.</summary>
        private static frmOrder NewOrder(Contract contract, string side, string type, int qty, double price = 0)
        {
            // The window comes from GetInstance and FrmNewOrder sets it up for the contract and
            // side; every order here passes 1, CNC and false as the further arguments.
            var form = frmOrder.GetInstance(MW, Main);
            form.FrmNewOrder(contract, side, 1, "CNC", false);
            Pick(form, "cboOrderType", type);
            Set(form, "txtQty", qty.ToString());
            // Market orders leave the price box alone; other types get the price as text in the
            // current culture's format.
            if (type != "MARKET") Set(form, "txtPrice", price.ToString());
            return form;
        }

        /// <summary>Submits the window and gives the orders the broker got from it.</summary>
        private static List<JObject> Submit(frmOrder form, string handler = "btnSubmit_Click")
        {
            // Counted first so that the orders created by this submit are the tail of the sorted
            // broker list.
            int before = Broker().Count;
            // Dialogs collects the message boxes raised during the click, and asserting none means
            // the window accepted the input; callers can name a different click handler.
            TestApp.Ui(() => Assert.Empty(Dialogs(() => Click(form, handler))));
            return Broker().Skip(before).ToList();
        }

        [Fact]
        public void BuyAtMarket_Fills_SellLimitAbove_RestsPending_BothSeenLiveInTheOrderBook()
        {
            var sbin = Equity("SBIN");
            Ltp(sbin);
            // Single asserts that a market buy of 3 yields exactly one broker order.
            var buy = TestApp.Ui(() => Submit(NewOrder(sbin, "BUY", "MARKET", 3))).Single();
            // The four fields are joined into one string, so a mismatch shows all of them at once.
            Assert.Equal("BUY MARKET 3 complete", buy["transaction_type"] + " " + buy["order_type"] + " " + buy["quantity"] + " " + buy["order_status"]);
            string buyId = (string)buy["oms_order_id"];
            // The live update carries no traded quantity; the book shows what is no longer pending.
            Assert.True(TestApp.WaitFor(() => Done(buyId, "complete") && Book._completeOrders[buyId].TradedQuantity == 3));

            // A sell limit 5% above the last price, snapped to the 0.05 tick, so that it rests
            // unfilled.
            double above = OnTick(Ltp(sbin) * 1.05, 0.05);
            // The side is passed in lower case; the book is still expected to record it as SELL.
            var sell = TestApp.Ui(() => Submit(NewOrder(sbin, "sell", "LIMIT", 3, above))).Single();
            string sellId = (string)sell["oms_order_id"];
            Assert.Equal("open", (string)sell["order_status"]);
            Assert.True(TestApp.WaitFor(() => Book.PendingOrders.ContainsKey(sellId)));
            Assert.Equal(Order.Side.SELL, TestApp.Ui(() => Book.PendingOrders[sellId].OrdSide));
            // Cancels the resting sell so it does not stay pending for later tests; any dialogs
            // are collected and ignored.
            TestApp.Ui(() => Dialogs(() => Click(Book, "CancelAllButton_Click")));
        }

        [Fact]
        public void WrongQuantityOrPrice_IsRefusedByTheWindow_AndNothingIsSent()
        {
            var fut = Future("SBIN");
            int before = Broker().Count;
            var texts = TestApp.Ui(() =>
            {
                var all = new List<string>();
                // One lot plus one unit is not a multiple of the lot size.
                all.AddRange(Dialogs(() => Click(NewOrder(fut, "BUY", "MARKET", fut.LLotSize + 1), "btnSubmit_Click")));
                all.AddRange(Dialogs(() => Click(NewOrder(Equity("SBIN"), "BUY", "MARKET", 0), "btnSubmit_Click")));
                // A limit order with price 0 counts as having no price.
                all.AddRange(Dialogs(() => Click(NewOrder(Equity("SBIN"), "BUY", "LIMIT", 1, 0), "btnSubmit_Click")));
                // A buy stop loss with a trigger of 710 above a price of 700 is invalid.
                var sl = NewOrder(Equity("SBIN"), "BUY", "SL", 1, 700);
                Set(sl, "txtTriggerPrice", "710");
                all.AddRange(Dialogs(() => Click(sl, "btnSubmit_Click")));
                // Closes the window that the refused submits left open.
                frmOrder.GetInstance(MW, Main).Close();
                return all;
            });
            // One message per attempt, in the order of the four attempts.
            Assert.Equal(new[] { "Quantity must be a multiple of lot size " + fut.LLotSize, "Quantity should be a whole number above 0", "Enter the price of a LIMIT order",
                "Trigger price of a buy stop loss order should not be above the price" }, texts);
            // None of the refused attempts may reach the broker.
            Assert.Equal(before, Broker().Count);
        }

        [Fact]
        public void McxOrder_TakesLots_AndSendsUnits()
        {
            // The first CRUDEOIL contract whose series starts with FUT, which is not necessarily
            // the nearest expiry.
            var crude = Contract("MCX", c => c.StrSymbolName == "CRUDEOIL" && c.StrSeries.StartsWith("FUT"));
            Ltp(crude);
            var sent = TestApp.Ui(() => Submit(NewOrder(crude, "BUY", "MARKET", 2))).Single();
            // The window takes lots, but the broker receives units: with a lot size of 100, the 2
            // lots would be sent as 200.
            Assert.Equal(2 * crude.LLotSize + " complete", sent["quantity"] + " " + sent["order_status"]);
        }

        [Fact]
        public void Modify_ChangesQuantityAndPrice_AndToMarketSendsNoPrice()
        {
            var itc = Equity("ITC");
            double above = OnTick(Ltp(itc) * 1.05, 0.05);
            string id = (string)TestApp.Ui(() => Submit(NewOrder(itc, "SELL", "LIMIT", 1, above))).Single()["oms_order_id"];
            Assert.True(TestApp.WaitFor(() => Book.PendingOrders.ContainsKey(id)));

            TestApp.Ui(() =>
            {
                // The pending filter row is shown, filtering on the symbol, while the order changes.
                Click(Main, "mnuOrderbook_Click");
                Click(Book, "btnFilterPending_Click");
                Book.dgvPending.EditingControl.Text = "ITC";
                var form = frmOrder.GetInstance(MW, Main);
                // FrmModify loads the pending order into the window in modify mode.
                form.FrmModify(Book.PendingOrders[id]);
                Set(form, "txtQty", "2");
                Set(form, "txtPrice", (above + 1).ToString());
                Click(form, "btnModify_Click");
            });
            // Polled because the book updates asynchronously; LimitPrice is compared exactly with
            // the above + 1 that was typed.
            Assert.True(TestApp.WaitFor(() => Book.PendingOrders.ContainsKey(id) && Book.PendingOrders[id].RemQuantity == 2 && Book.PendingOrders[id].LimitPrice == above + 1));
            // The pending grid row, not just the dictionary, must show the new quantity.
            Assert.True(TestApp.WaitFor(() => Convert.ToInt32(PendingRow(id).Cells["PPendingQuantity"].Value) == 2));
            TestApp.Ui(() =>
            {
                // Row 0 is the filter row, so it carries no order id.
                Assert.Null(Book.dgvPending.Rows[0].Cells["POmsOrderID"].Value);
                // A refresh while filtering ends the filter and reloads every cell of the orders,
                // which keep their values when the user moves on.
                Click(Book, "btnRefresh_Click");
                // Commits the filter cell edit; the order rows must still hold their values after
                // the refresh has ended the filter.
                Book.dgvPending.EndEdit();
                Assert.Equal("NSE", (string)PendingRow(id).Cells["PExchange"].Value);
            });
            // Waits until the refresh button is enabled again before modifying the order a second
            // time.
            Assert.True(TestApp.WaitFor(() => ((Control)Field(Book, "btnRefresh")).Enabled));

            // The order object is captured so its LimitPrice can be checked on this same instance
            // after the modify.
            var order = TestApp.Ui(() => Book.PendingOrders[id]);
            TestApp.Ui(() =>
            {
                var form = frmOrder.GetInstance(MW, Main);
                form.FrmModify(order);
                Pick(form, "cboOrderType", "MARKET");
                // A price is typed even though the type is MARKET; the modify must still send
                // none.
                Set(form, "txtPrice", above.ToString());
                Click(form, "btnModify_Click");
            });
            // Checked without waiting, so the modify is expected to set LimitPrice on this object
            // to 0 synchronously.
            Assert.Equal(0, order.LimitPrice);
            Assert.True(TestApp.WaitFor(() => Done(id, "complete")));
        }

        [Fact]
        public void Cancel_Delete_And_CancelAll_ShiftA_CancelPendingOrders_OnKeyDownOnly()
        {
            var lt = Equity("LT");
            double above = OnTick(Ltp(lt) * 1.05, 0.05);
            // Three resting sells at above, above + 1 and above + 2, each giving exactly one
            // broker order.
            var ids = Enumerable.Range(0, 3).Select(i => (string)TestApp.Ui(() => Submit(NewOrder(lt, "SELL", "LIMIT", 1, above + i))).Single()["oms_order_id"]).ToList();
            Assert.True(TestApp.WaitFor(() => ids.All(Book.PendingOrders.ContainsKey)));
            // Turned on so that each cancel asks for confirmation; the finally block turns it off
            // again for other tests.
            Main.AppSettings.OrderSettings.ConfirmOrder = true;
            try
            {
                var asked = TestApp.Ui(() =>
                {
                    Book.dgvPending.ClearSelection();
                    // Only the first order is selected, so Delete must cancel that one alone.
                    PendingRow(ids[0]).Selected = true;
                    // Delete: key-down, then key-up.
                    return new[] { 0x100, 0x101 }.SelectMany(msg => Dialogs(() => Call(Book, "ProcessKeyPreview", Message.Create(IntPtr.Zero, msg, (IntPtr)46, IntPtr.Zero)), "Yes")).ToList();
                });
                // Only key-down may raise the prompt; a single text shows that key-up does
                // nothing.
                Assert.Single(asked);
                Assert.StartsWith("Do you want to Cancel Order id: " + ids[0], asked[0]);
                Assert.True(TestApp.WaitFor(() => Done(ids[0], "cancelled")));

                // Shift+A goes through TrappedKeyDown and must ask to cancel all pending orders.
                TestApp.Ui(() => Assert.StartsWith("Do you want to Cancel all", Dialogs(() => Call(Book, "TrappedKeyDown", new KeyEventArgs(Keys.A | Keys.Shift)), "Yes")[0]));
                Assert.True(TestApp.WaitFor(() => ids.All(id => Done(id, "cancelled"))));
                // Cancelled orders must also leave the pending dictionary.
                Assert.True(TestApp.WaitFor(() => !ids.Any(Book.PendingOrders.ContainsKey)));
            }
            finally
            {
                Main.AppSettings.OrderSettings.ConfirmOrder = false;
            }
        }

        [Fact]
        public void CoverOrder_TakesATriggerOnTheTick_AndExitClosesBothLegs()
        {
            var infy = Equity("INFY");
            double ltp = Ltp(infy);
            // Forces the shared contract's tick size to 0.05, so that the trigger is checked
            // against a known tick.
            infy.LTickSize = 0.05;
            // A trigger on the tick whose floating-point remainder by the tick is not 0.
            double trigger = Enumerable.Range(0, 40).Select(i => OnTick(ltp * 0.97, 0.05) - i * 0.05).Select(t => Math.Round(t, 2)).First(t => t % 0.05 > 0);
            var form = TestApp.Ui(() =>
            {
                var f = frmOrder.GetInstance(MW, Main);
                // FrmCoverOrder puts the window into cover order mode for a buy.
                f.FrmCoverOrder(infy, "BUY");
                Pick(f, "cboOrderType", "MARKET");
                Set(f, "txtCoTriggerPrice", trigger.ToString());
                return f;
            });
            var sent = TestApp.Ui(() => Submit(form));
            // A cover order yields two broker orders: the filled market entry, then a
            // stop-loss-market exit leg waiting for its trigger.
            Assert.Equal(new[] { "CO BUY MARKET complete", "CO SELL SL-M trigger pending" }, sent.Select(o => o["product"] + " " + o["transaction_type"] + " " + o["order_type"] + " " + o["order_status"]));
            // The trigger the broker returns must equal the typed one to six decimals.
            Assert.Equal(trigger, (double)sent[1]["trigger_price"], 6);
            string stopId = (string)sent[1]["oms_order_id"];
            // Exiting the stop leg must fill it.
            Exit(stopId);
            Assert.True(TestApp.WaitFor(() => Done(stopId, "complete")));
        }

        /// <summary>
        /// True only once the order is in the completed dictionary with this exact status text.
        /// </summary>
        private static bool Done(string id, string status) => Book._completeOrders.ContainsKey(id) && Book._completeOrders[id].OrdStatusStr == status;

        /// <summary>
        /// First throws if no pending row carries the id, so callers wait for the pending
        /// dictionary first.
        /// </summary>
        private static DataGridViewRow PendingRow(string id) => Book.dgvPending.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["POmsOrderID"].Value == id);

        private static void Exit(string id)
        {
            // The stop leg can only be selected once the book lists it as pending.
            Assert.True(TestApp.WaitFor(() => Book.PendingOrders.ContainsKey(id)));
            TestApp.Ui(() =>
            {
                Book.dgvPending.ClearSelection();
                PendingRow(id).Selected = true;
                // Exit must run without any dialog.
                Assert.Empty(Dialogs(() => Click(Book, "ExitButton_Click")));
            });
        }

        [Fact]
        public void BracketOrder_IsRefusedWithoutExits_AndPlacesItsTargetAndStop()
        {
            var tcs = Equity("TCS");
            double ltp = Ltp(tcs);
            var refused = TestApp.Ui(() =>
            {
                var f = frmOrder.GetInstance(MW, Main);
                f.FrmBracketOrder(tcs, "BUY", 1);
                // No square off value is set, so the submit must be refused.
                return Dialogs(() => Click(f, "btnSubmit_Click"));
            });
            Assert.Equal(new[] { "Enter a square off value above 0" }, refused);
            var sent = TestApp.Ui(() =>
            {
                var f = frmOrder.GetInstance(MW, Main);
                // A buy limit 1% above the last price, on the tick, so it can fill at once.
                Set(f, "txtPrice", OnTick(ltp * 1.01, 0.05).ToString());
                Set(f, "SquareOffTextBox", "20");
                Set(f, "StopLossTextBox", "10");
                return Submit(f);
            });
            // The entry fills, the target sells as a resting limit, and the stop waits for its
            // trigger.
            Assert.Equal(new[] { "BO BUY complete", "BO SELL open", "BO SELL trigger pending" }, sent.Select(o => o["product"] + " " + o["transaction_type"] + " " + o["order_status"]));
            double fill = (double)sent[0]["average_price"];
            // Square off and stop are offsets from the actual fill: a fill of 1000 gives a target
            // of 1020 and a trigger of 990.
            Assert.Equal(fill + 20, (double)sent[1]["price"], 2);
            Assert.Equal(fill - 10, (double)sent[2]["trigger_price"], 2);
            Exit((string)sent[2]["oms_order_id"]);
            // Exiting the stop leg must take both exit legs out of pending.
            Assert.True(TestApp.WaitFor(() => !Book.PendingOrders.ContainsKey((string)sent[1]["oms_order_id"]) && !Book.PendingOrders.ContainsKey((string)sent[2]["oms_order_id"])));
        }

        [Fact]
        public void AfterMarketOrder_IsKept_AndTheOrderBookShowsItAfterItsRefresh()
        {
            var itc = Equity("ITC");
            // A buy limit 10% below the last price, so it does not fill.
            double below = OnTick(Ltp(itc) * 0.9, 0.05);
            var sent = TestApp.Ui(() =>
            {
                var f = frmOrder.GetInstance(MW, Main);
                f.FrmAfterMarketOrder(itc, "BUY");
                Set(f, "txtPrice", below.ToString());
                return Submit(f);
            });
            string id = (string)sent.Single()["oms_order_id"];
            // The broker keeps the order with this status instead of opening it.
            Assert.Equal("after market order req received", (string)sent[0]["order_status"]);
            Assert.True(TestApp.WaitFor(() => Book.PendingOrders.ContainsKey(id)));
            // Cancels it so it does not stay pending for later tests.
            TestApp.Ui(() => Dialogs(() => Click(Book, "CancelAllButton_Click")));
        }

        [Fact]
        public void TwoAndThreeLegOrders_SendEveryLeg()
        {
            var fut = Future("SBIN");
            var legs = TestApp.Ui(() =>
            {
                var f = NewOrder(fut, "BUY", "MARKET", fut.LLotSize);
                Pick(f, "cbo2lOrder", "Spread");
                // Setting SelectedItem in code does not raise SelectionChangeCommitted, so the
                // handler is called directly to switch the window to a spread.
                Click(f, "cbo2lOrder_SelectionChangeCommitted");
                Set(f, "txtQty2Leg", fut.LLotSize.ToString());
                return Submit(f);
            });
            Assert.Equal(new[] { fut.StrTrdSymbol + " BUY", "SELL" }, new[] { legs[0]["trading_symbol"] + " " + legs[0]["transaction_type"], (string)legs[1]["transaction_type"] });
            // The second leg sells a different contract from the first.
            Assert.NotEqual(fut.StrTrdSymbol, (string)legs[1]["trading_symbol"]);

            // NIFTY calls from the first expiry group met, not necessarily the nearest, sorted by
            // strike.
            var strikes = Main.ContractDictionary["NFO"].Values.Where(c => c.StrSymbolName == "NIFTY" && c.StrSeries == "OPT" && c.StrOptionType == "CE").GroupBy(c => c.StrExpiryDate).First().OrderBy(c => double.Parse(c.StrikePrice)).ToList();
            // The middle strike has neighbours on both sides: 7 strikes give index 3, with legs at
            // 2 and 4.
            var middle = strikes[strikes.Count / 2];
            var three = TestApp.Ui(() =>
            {
                var f = NewOrder(middle, "BUY", "MARKET", middle.LLotSize);
                // Frm3LOrder switches the window to three legs.
                f.Frm3LOrder();
                Set(f, "txtQty2Leg", middle.LLotSize.ToString());
                Set(f, "txtQty3Leg", middle.LLotSize.ToString());
                return Submit(f);
            });
            Assert.Equal(new[] { middle.StrTrdSymbol, strikes[strikes.Count / 2 - 1].StrTrdSymbol, strikes[strikes.Count / 2 + 1].StrTrdSymbol }, three.Select(o => (string)o["trading_symbol"]));
            // Buys the middle strike and sells the strikes just below and above it, in that order.
            Assert.Equal(new[] { "BUY", "SELL", "SELL" }, three.Select(o => (string)o["transaction_type"]));
        }

        [Fact]
        public void OrderBook_History_ColumnChooser_AndFilterRow()
        {
            var itc = Equity("ITC");
            string id = (string)TestApp.Ui(() => Submit(NewOrder(itc, "BUY", "MARKET", 1))).Single()["oms_order_id"];
            Assert.True(TestApp.WaitFor(() => Book._completeOrders.ContainsKey(id)));
            TestApp.Ui(() =>
            {
                Book.dgvCompleted.ClearSelection();
                Book.dgvCompleted.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["OmsOrderID"].Value == id).Selected = true;
                var history = new List<string>();
                // The third argument handles each form that opens; here the history window's only
                // grid is read for its Status column, then the window is closed.
                Dialogs(() => Click(Book, "compOrderCtmHistoryDetail_Click"), null, f =>
                {
                    history.AddRange(All(f).OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells["Status"].Value)));
                    f.Close();
                });
                // For a filled market order, the history's first row must read complete.
                Assert.Equal("complete", history.First());

                // Calls the header click handler with the completed grid as sender and row index
                // -1, a column header, before the chooser item is clicked.
                Call(Book, "dgvPending_ColumnHeaderMouseClick", Book.dgvCompleted, new DataGridViewCellMouseEventArgs(0, -1, 1, 1, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0)));
                Dialogs(() => Click(Book, "chooseColumns_ItemClicked"), null, f =>
                {
                    var list = All(f).OfType<CheckedListBox>().Single();
                    list.SetItemChecked(list.Items.IndexOf("Rejection reason"), false);
                    All(f).OfType<Button>().First(b => b.Text == "OK").PerformClick();
                });
                Assert.False(Book.dgvCompleted.Columns["RejectionReason"].Visible);
                // Shows the column again so later tests see it.
                Book.dgvCompleted.Columns["RejectionReason"].Visible = true;

                Click(Book, "btnFilterComplete_Click");
                // The filter button toggles between ON and OFF; while it is on, row 0 is the blank
                // filter row.
                Assert.Equal("ON", ((Button)Field(Book, "btnFilterComplete")).Text);
                Assert.Null(Book.dgvCompleted.Rows[0].Cells["OmsOrderID"].Value);
                Click(Book, "btnFilterComplete_Click");
                Assert.Equal("OFF", ((Button)Field(Book, "btnFilterComplete")).Text);
                // With the filter off, row 0 must again be this order.
                Assert.Equal(id, (string)Book.dgvCompleted.Rows[0].Cells["OmsOrderID"].Value);
            });
        }

        [Fact]
        public void Positions_ShowLiveMtm_SquareOffSelectedAndAll_AndConvert()
        {
            var axis = Future("AXISBANK");
            var abb = Equity("ABB");
            Ltp(axis);
            Ltp(abb);
            TestApp.Ui(() => Submit(NewOrder(axis, "BUY", "MARKET", axis.LLotSize)));
            TestApp.Ui(() => Submit(NewOrder(abb, "BUY", "MARKET", 2)));
            // Opens positions through the menu, then takes the same control from GetInstance.
            var holdings = TestApp.Ui(() => { Click(Main, "mnuRmsHoldings_Click"); return ctlHoldings.GetInstance(Main, MW); });
            // Finds a position row by trading symbol and product, or null when there is none, so
            // WaitFor can poll it.
            Func<Contract, string, DataGridViewRow> row = (c, product) => holdings.AdminPositionDataGridView.Rows.Cast<DataGridViewRow>()
                .FirstOrDefault(r => (string)r.Cells["tradingSymbol"].Value == c.StrTrdSymbol && (string)r.Cells["productType"].Value == product);
            // Positions are fetched again on each poll until both rows exist.
            Assert.True(TestApp.WaitFor(() => { holdings.GetPositions(); return row(abb, "CNC") != null && row(axis, "NRML") != null; }));
            // MTM = net qty × live LTP + net amount.
            double fetched = TestApp.Ui(() => holdings.PositionsMap["NSE_" + abb.Token + ":CNC"].Ltp);
            Assert.True(TestApp.WaitFor(() =>
            {
                var p = holdings.PositionsMap["NSE_" + abb.Token + ":CNC"];
                var r = row(abb, "CNC");
                double ltp = double.Parse((string)r.Cells["LastTradedPrice"].Value);
                // The tolerance of 0.011 allows for two-decimal rounding: net quantity 2, LTP
                // 1500.25 and net amount -3000 give an MTM of 0.50.
                return ltp != fetched && Math.Abs(double.Parse((string)r.Cells["MarkToMarket"].Value) - (p.NetQty * ltp + p.NetAmtMtm)) < 0.011;
            }));

            TestApp.Ui(() =>
            {
                ((ComboBox)Field(holdings, "nComboBoxDayNetWise")).SelectedItem = "DayWise";
                holdings.GetPositions();
                holdings.AdminPositionDataGridView.ClearSelection();
                row(abb, "CNC").Selected = true;
                // Message boxes are answered OK, and the conversion form is filled to convert 1 of
                // the 2 CNC shares.
                Dialogs(() => Click(holdings, "positionConvButton_Click"), "OK", f =>
                {
                    All(f).OfType<TextBox>().Single(t => t.Name == "txtQty").Text = "1";
                    All(f).OfType<Button>().First(b => b.Text == "Convert").PerformClick();
                });
            });
            Assert.True(TestApp.WaitFor(() => { holdings.GetPositions(); return row(abb, "MIS") != null; }));
            // The converted share must appear as an MIS row with net quantity 1.
            Assert.Equal("1", TestApp.Ui(() => Convert.ToString(row(abb, "MIS").Cells["NetQty"].Value)));

            TestApp.Ui(() =>
            {
                holdings.AdminPositionDataGridView.ClearSelection();
                row(axis, "NRML").Selected = true;
                // Squaring off the selected row raises two dialogs, both answered Yes.
                Assert.Equal(2, Dialogs(() => Click(holdings, "btnSquareoff_Click"), "Yes").Count);
            });
            // The squared-off row stays in the grid with net quantity 0.
            Assert.True(TestApp.WaitFor(() => { var r = row(axis, "NRML"); return r != null && Convert.ToString(r.Cells["NetQty"].Value) == "0"; }));

            TestApp.Ui(() =>
            {
                ((CheckBox)Field(holdings, "squareoffMarketPriceChb")).Checked = true;
                // Square off all asks a single question.
                Assert.Single(Dialogs(() => Click(holdings, "btnSquareOffAll_Click"), "Yes"));
            });
            // Every position row must end flat.
            Assert.True(TestApp.WaitFor(() => { holdings.GetPositions(); return holdings.AdminPositionDataGridView.Rows.Cast<DataGridViewRow>().All(r => Convert.ToString(r.Cells["NetQty"].Value) == "0"); }));
        }

        [Fact]
        public void Sticker_PicksAContract_ShowsItsMovingQuote_AndBuysAndSells()
        {
            var hdfc = Equity("HDFCBANK");
            Ltp(hdfc);
            var sticker = TestApp.Ui(() =>
            {
                var s = frmSticker.Instance(MW, Main);
                s.Show();
                s.SetContract(hdfc);
                return s;
            });
            Assert.Equal(hdfc.StrTrdSymbol, TestApp.Ui(() => ((ComboBox)Field(sticker, "cboTrdSymbol")).Text));
            // Each read calls the timer handler by hand and returns the buy button text, which
            // shows the quote.
            Func<string> quote = () => { Click(sticker, "timer1_Tick"); return ((Button)Field(sticker, "buyButton")).Text; };
            string first = TestApp.Ui(quote);
            Assert.True(double.Parse(first) > 0);
            // The quote must move between ticks.
            Assert.True(TestApp.WaitFor(() => quote() != first));

            // The sticker sends orders without Submit, so the broker list is counted here.
            int before = Broker().Count;
            TestApp.Ui(() =>
            {
                Set(sticker, "quantityTb", "2");
                // With the default product, a buy sends a limit order at a positive price.
                Assert.Single(Dialogs(() => Click(sticker, "buyButton_Click"), "Yes"));
                Pick(sticker, "cboProduct", "Market");
                // After Market is picked, the sell is sent as a market order.
                Assert.Single(Dialogs(() => Click(sticker, "sellButton_Click"), "Yes"));
                sticker.Close();
            });
            var sent = Broker().Skip(before).ToList();
            Assert.Equal(new[] { "BUY LIMIT 2", "SELL MARKET 2" }, sent.Select(o => o["transaction_type"] + " " + o["order_type"] + " " + o["quantity"]));
            Assert.Equal(hdfc.StrTrdSymbol, (string)sent[0]["trading_symbol"]);
            Assert.True((double)sent[0]["price"] > 0);
        }
    }
}
