/*
 * Shows a trader's holdings in a grid and keeps each row's price, mark-to-market and percent
 * change current from live quotes. A single instance is built through GetInstance; its constructor
 * fills the filters, starts timer2 and subscribes to trade and market-data events on the main
 * form's DataApi. Trade updates re-run GetPositions, which records the day-or-net choice and
 * fetches positions again. Market-data updates find the matching PositionsMap entries and pass
 * them to UpdatePositionMtm, which rewrites the matching grid row. F1 and F2 are caught in
 * ProcessKeyPreview and open a buy or sell order for the selected row.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Windows.Forms;
using Ray;
using GALNOTIA.DataFeed;
using GALNOTIA.Forms;
using System.Linq;
using Position = GALNOTIA.DataFeed.Position;
using PriceUpdate = GALNOTIA.DDFDataManager.PriceUpdate;

namespace GALNOTIA.User_Controls
{
    public partial class ctlHoldings : UserControl
    {
        private readonly DDFDataManager _mCtlData;
        private readonly frmMain _oMain;
        /// <summary>
        /// Holds the single shared instance that GetInstance creates on first use; later calls
        /// return it and ignore their arguments.
        /// </summary>
        private static ctlHoldings _instance;
        private List<DataGridViewRow> cboExchangeGridViewData = new List<DataGridViewRow>();
        private List<DataGridViewRow> cboProductTypeGridViewData = new List<DataGridViewRow>();

        /// <summary>
        /// Open positions keyed by a string; it is protected internal, so other code in the
        /// assembly can read or change it.
        /// </summary>
        protected internal Dictionary<string, QOpenpositions> _openPositionsList =
            new Dictionary<string, QOpenpositions>();

        /// <summary>
        /// Trimmed, lower-cased text of the day-wise/net-wise combo, captured by GetPositions just
        /// before each fetch.
        /// </summary>
        private string _dayOrNetWise;
        /// <summary>
        /// Set to today's date at midnight in the constructor.
        /// </summary>
        private DateTime _qFetchedTime;
        /// <summary>
        /// Per-column layout strings taken from the main form; ctlHoldings_Load applies them in the
        /// order of Global.AdminPosColumnList.
        /// </summary>
        private string[] _columnVisible;
        /// <summary>
        /// While true, trade updates don't trigger a position refresh.
        /// </summary>
        private bool _squareOffAll;

        private System.ComponentModel.IContainer components;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn11;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn12;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn13;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn14;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn15;
        private Nevron.UI.WinForm.Controls.NUIPanel footerPanel;
        private Nevron.UI.WinForm.Controls.NButton btnSquareoff;
        private Nevron.UI.WinForm.Controls.NUIPanel headerPanel;
        private Nevron.UI.WinForm.Controls.NComboBox cboOptFut;
        private Nevron.UI.WinForm.Controls.NComboBox cboProductType;
        private Nevron.UI.WinForm.Controls.NComboBox cboExchange;
        private Timer timer1;
        private Timer timer2;
        private Nevron.UI.WinForm.Controls.NStatusBar tradeBookNStatusBar;
        private Nevron.UI.WinForm.Controls.NStatusBarPanel txtBuyQty;
        private Nevron.UI.WinForm.Controls.NStatusBarPanel txtBuyValue;
        private Nevron.UI.WinForm.Controls.NStatusBarPanel txtSellValue;
        private Nevron.UI.WinForm.Controls.NStatusBarPanel txtSellQty;
        private Nevron.UI.WinForm.Controls.NStatusBarPanel txtNetValue;
        private Nevron.UI.WinForm.Controls.NStatusBarPanel txtM2M;
        private Nevron.UI.WinForm.Controls.NStatusBarPanel txtNetQty;
        private Nevron.UI.WinForm.Controls.NButton positionConvButton;
        public Nevron.UI.WinForm.Controls.NDataGridView AdminPositionDataGridView;
        private Nevron.UI.WinForm.Controls.NContextMenu HoldingContextMenuStrip;
        private Nevron.UI.WinForm.Controls.NCommand ctmSquareOff;
        private Nevron.UI.WinForm.Controls.NCommand ctmWriteToExcel;
        private Nevron.UI.WinForm.Controls.NButton btnSquareOffAll;
        private Nevron.UI.WinForm.Controls.NComboBox nComboBoxDayNetWise;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn16;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn17;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn18;
        private Nevron.UI.WinForm.Controls.NRichTextLabel dayWiseNetWiseLabel;
        private Nevron.UI.WinForm.Controls.NRichTextLabel productlabel;
        private Nevron.UI.WinForm.Controls.NRichTextLabel OptFutLabel;
        private Nevron.UI.WinForm.Controls.NRichTextLabel segmentLabel;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn19;
        private Nevron.UI.WinForm.Controls.NRichTextLabel priceLabel;
        private Nevron.UI.WinForm.Controls.NRichTextLabel qtyLabel;
        private Nevron.UI.WinForm.Controls.NTextBox txtQuantity;
        private Nevron.UI.WinForm.Controls.NTextBox txtPrice;
        private Nevron.UI.WinForm.Controls.NCheckBox squareoffMarketPriceChb;
        private Nevron.UI.WinForm.Controls.NCheckBox squareoffQuantityChb;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn20;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn21;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn22;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn23;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn24;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn25;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn26;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn27;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn28;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn29;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn30;
        private DataGridViewTextBoxColumn ExchangeSeg;
        private DataGridViewTextBoxColumn accountId;
        private DataGridViewTextBoxColumn productType;
        private DataGridViewTextBoxColumn tradingSymbol;
        private DataGridViewTextBoxColumn NetBuyQty;
        private DataGridViewTextBoxColumn overallBuyAvgPrice;
        private DataGridViewTextBoxColumn NetSellQty;
        private DataGridViewTextBoxColumn overallSellAvgPrice;
        private DataGridViewTextBoxColumn NetQty;
        private DataGridViewTextBoxColumn LastTradedPrice;
        private DataGridViewTextBoxColumn PreviousClose;
        private DataGridViewTextBoxColumn Bep;
        private DataGridViewTextBoxColumn MarkToMarket;
        private DataGridViewTextBoxColumn NetBuyValue;
        private DataGridViewTextBoxColumn NetSellValue;
        private DataGridViewTextBoxColumn NetValue;
        private DataGridViewTextBoxColumn UnRealizedM2M;
        private DataGridViewTextBoxColumn CfBuyQty;
        private DataGridViewTextBoxColumn CfSellQty;
        private DataGridViewTextBoxColumn RealizedM2M;
        private DataGridViewTextBoxColumn PosHoldType;
        private DataGridViewTextBoxColumn percChange;
        private DataGridViewTextBoxColumn token;
        private Nevron.UI.WinForm.Controls.NCheckBox squareoffLTPChb;
        protected internal Nevron.UI.WinForm.Controls.NButton btnPosition;
        protected internal Nevron.UI.WinForm.Controls.NButton btnFilter;
        private NotifyIcon notifyIcon1;
        private Label lblErrorMessage;
        private DataGridViewTextBoxColumn Series;
        private DataGridViewTextBoxColumn ExpiryDate;

        public static ctlHoldings GetInstance(frmMain main, DDFDataManager mctlData)
        {
            // Arguments only matter on the first call; after that the cached control is returned
            // whatever is passed.
            return _instance ?? (_instance = new ctlHoldings(main, mctlData));
        }

        private ctlHoldings(frmMain main, DDFDataManager mCtlData)
        {
            _oMain = main;
            _mCtlData = mCtlData;
            // Read before InitializeComponent, so the column settings are ready when the Load
            // handler applies them to the grid.
            _columnVisible = main.AdminPosColumnVisible;
            InitializeComponent();
            timer2.Start();
            // "ALL" stays at index 0, so selecting index 0 below means no exchange filter.
            cboExchange.Items.Add("ALL");

            foreach (var exg in UserProfile.Exchanges)
            {
                // Several exchange codes can map to the same display name; the Contains check adds
                // each name once.
                if (!cboExchange.Items.Contains(Global.ExchangeMap[exg]))
                {
                    cboExchange.Items.Add(Global.ExchangeMap[exg]);
                }
            }
            // The exchange selection handler is not attached yet (it is attached in
            // ctlHoldings_Load), so setting the index here does not fire it.
            cboExchange.SelectedIndex = 0;
            cboProductType.SelectedIndex = 0;
            cboOptFut.SelectedIndex = 0;
            nComboBoxDayNetWise.SelectedIndex = 0;
            AdminPositionDataGridView.DoubleBuffered(true);
            // Grid colours change only when the main form has a style name that isn't blank.
            if (_oMain.m_Style != null && _oMain.m_Style.Trim() != "")
            {
                AdminPositionDataGridView.UpdateGridColors(_oMain.m_Style);
            }
            _qFetchedTime = DateTime.Now.Date;
            foreach (DataGridViewColumn column in AdminPositionDataGridView.Columns)
            {
                // All headers except the six text columns listed here are right-aligned, so
                // numeric headers line up with their values.
                if (column.HeaderText.Trim() != "Segment" && column.HeaderText.Trim() != "Product" &&
                    column.HeaderText.Trim() != "Trading symbol" && column.HeaderText.Trim() != "Name" &&
                    column.HeaderText.Trim() != "Holding Type" && column.HeaderText.Trim() != "Account ID")
                {
                    column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                }
            }
            // Subscribes last, after the grid and combos are ready, so an event that arrives early
            // finds the controls set up.
            RegisterEvents();
        }


        /// <summary>
        /// Passes each key-down message (not key-ups or character messages) to TrappedKeyDown, so
        /// F1/F2 reach this control before the grid handles them, once per key press.
        /// </summary>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            KeyEventArgs e = null;
            // Character messages are passed straight to the base method; only key messages become
            // a KeyEventArgs.
            if (m.Msg != 0x102 && m.Msg != 0x106 && m.Msg != 0x286)
            { //WM_CHAR, WM_SYSCHAR, WM_IME_CHAR
                // WParam carries the virtual key code, and the current modifier keys are added, so
                // Shift+F1 arrives as F1 with Shift.
                e = new KeyEventArgs((Keys)((int)(long)m.WParam) | ModifierKeys);
                if (m.Msg == 0x100 || m.Msg == 0x104) //WM_KEYDOWN, WM_SYSKEYDOWN
                    TrappedKeyDown(e);
                // Removing the queued character messages keeps the grid from also receiving the
                // typed character when a handler suppresses the key.
                if (e.SuppressKeyPress == true)
                { //<-- allow this property to work the way it should.
                    RemovePendingMessages(0x102, 0x102); //WM_CHAR
                    RemovePendingMessages(0x106, 0x106); //WM_SYSCHAR
                    RemovePendingMessages(0x286, 0x286); //WM_IME_CHAR
                }
                // A handled key stops here; the base preview, and so the grid, never sees it.
                if (e.Handled == true) return e.Handled;
            }
            return base.ProcessKeyPreview(ref m);
        }

        private void RemovePendingMessages(int msgMin, int msgMax)
        {
            UnmanagedMethods.RemovePendingMessages(this, msgMin, msgMax);
        }

        private void TrappedKeyDown(KeyEventArgs e)
        {
            // F1 opens a BUY order and F2 a SELL order; other keys are ignored here.
            if (e.KeyCode == Keys.F1 || e.KeyCode == Keys.F2)
            {
                string buySell = "BUY";
                if (e.KeyCode == Keys.F2)
                    buySell = "SELL";

                var orderForm = frmOrder.GetInstance(_mCtlData, _oMain);
                var selRows = AdminPositionDataGridView.SelectedRows;
                // Only the first selected row is used; with no selection nothing opens.
                if (selRows != null && selRows.Count > 0)
                {
                    var dataGridViewRow = selRows[0];
                    var tradingSymbol = (string)dataGridViewRow.Cells["tradingSymbol"].Value;
                    var exchSeg = (string)dataGridViewRow.Cells["ExchangeSeg"].Value;
                    // A row without a segment gives no lookup key, so no order form opens.
                    if (string.IsNullOrEmpty(exchSeg)) return;
                    var contract = _mCtlData.ReturnContractGivenExcgAndTrdSymbol(exchSeg, tradingSymbol);
                    // Spread contracts are skipped, and so is a symbol with no known contract.
                    if (contract != null && (contract.MarketType != "SPREAD"))
                    {
                        var qty = 1;
                        // Opens with quantity 1 and product "CNC"; if the contract has no trading
                        // symbol, null is passed instead of the contract.
                        orderForm.FrmNewOrder((contract.StrTrdSymbol == null ? null : contract), buySell, qty, "CNC", false);
                    }
                }
            }
        }

        private void ctlHoldings_Load(object sender, EventArgs e)
        {
            int i = 0;
            // Settings are applied only when there is exactly one more entry than there are listed
            // columns; otherwise the designer layout stays.
            if (_columnVisible != null && Global.AdminPosColumnList.Count == (_columnVisible.Length - 1))
            {
                foreach (var columnName in Global.AdminPosColumnList)
                {
                    var col = AdminPositionDataGridView.Columns[columnName];
                    // Each entry reads "visible,displayIndex[,width]"; for example "1,3,120" shows
                    // the column at display position 3 with width 120, and a first field of "0"
                    // hides it.
                    var columnValues = _columnVisible[i].Split(',');
                    if (col != null)
                    {
                        col.Visible = columnValues[0].Trim() != "0";
                        short index;
                        // The display index is applied only if it parses as a short and is no
                        // larger than the grid's column count.
                        if (short.TryParse(columnValues[1].Trim(), out index) && AdminPositionDataGridView.Columns.Count >= index)
                        {
                            col.DisplayIndex = index;
                        }

                        if (columnValues.Count() > 2)
                        {
                            col.Width = Convert.ToInt16(columnValues[2]);
                        }
                    }
                    // The counter moves on even when the grid has no column of that name, so
                    // entries stay matched to list positions.
                    i++;
                }
            }
            // Attached after the layout and initial selections are in place, so only later user
            // changes to the exchange call the handler.
            cboExchange.SelectedIndexChanged += cboExchange_SelectedIndexChanged;
        }

        /// <summary>
        /// Both handlers run on DataApi threads and marshal themselves onto the UI thread.
        /// </summary>
        private void RegisterEvents()
        {
            _oMain.DataApi.TrdUpdtEvent += DataApi_TrdUpdtEvent;
            _oMain.DataApi.MarketDataUpdate += DataApi_MarketDataUpdate;
        }
        /// <summary>
        /// Must remove the same handlers that RegisterEvents added, because the DataApi events hold
        /// references to them and would keep calling this control.
        /// </summary>
        private void DeregisterEvents()
        {
            _oMain.DataApi.TrdUpdtEvent -= DataApi_TrdUpdtEvent;
            _oMain.DataApi.MarketDataUpdate -= DataApi_MarketDataUpdate;
        }
        private void DataApi_TrdUpdtEvent(StTradeUpdate trdUpdate)
        {
            if (InvokeRequired)
            {
                // BeginInvoke queues the call on the UI thread without blocking the feed thread;
                // the re-entered call then passes the InvokeRequired check.
                BeginInvoke(new MethodInvoker(() => { DataApi_TrdUpdtEvent(trdUpdate); }));
                return;
            }
            // Skipped while a square-off-all is running.
            if (!_squareOffAll)
                GetPositions();
        }
        private void DataApi_MarketDataUpdate(PriceUpdate quote)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => { DataApi_MarketDataUpdate(quote); }));
                return;
            }
            // Keys in PositionsMap look like "exchange_token:product"; a quote for exchange NSE
            // with key 22 builds "NSE_22", which matches "NSE_22:CNC" after splitting on ':'.
            var compoundToken = quote.Exchange + "_" + quote.Key;
            foreach (var kPos in PositionsMap)
            {
                string[] keyParts = kPos.Key.Split(':');
                // The compare ignores case, and the update also needs a known contract for the
                // quote's exchange and token.
                if (string.Compare(compoundToken, keyParts[0], StringComparison.OrdinalIgnoreCase) == 0 && _mCtlData.ReturnContractGivenExchangeAndToken(quote.Exchange, quote.Key)!=null)
                {
                    UpdatePositionMtm(quote, kPos.Value);
                }
            }
        }
        /// <summary>
        /// Updates the row of the position: the row whose exchange, token and product make the
        /// position's key.
        /// </summary>
        private void UpdatePositionMtm(PriceUpdate pu, Position position)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => { UpdatePositionMtm(pu, position); }));
                return;
            }
            int rowCount = AdminPositionDataGridView.RowCount;
            for (int i = 0; i < rowCount; i++)
            {
                // Rows are matched by the full key including product, so the same token held under
                // two products updates two different rows.
                if (RowKey(AdminPositionDataGridView.Rows[i]) == position.Exchange + "_" + position.Token + ":" + position.Product)
                {
                    // Raw prices are scaled by the divisor and then rounded to the quote's
                    // precision for display.
                    double lastTradePrice = pu.Price / pu.Divisor;
                    AdminPositionDataGridView.Rows[i].Cells["LastTradedPrice"].Value = String.Format(pu.DivFormat, Math.Round(lastTradePrice, pu.Precision));
                    AdminPositionDataGridView.Rows[i].Cells["PreviousClose"].Value = String.Format(pu.DivFormat, Math.Round(pu.PrevClose / pu.Divisor, pu.Precision));
                    int qty = 0;
                    // An empty NetQty cell counts as zero, and a zero quantity shows 0 percent
                    // change.
                    if (AdminPositionDataGridView.Rows[i].Cells["NetQty"].Value != null)
                    {
                        qty = Convert.ToInt32(AdminPositionDataGridView.Rows[i].Cells["NetQty"].Value.ToString());
                    }
                    double perChng = 0;
                    double netMtm;

                    // MCX positions scale the live value by the ratio of MTM amount to average
                    // price times quantity, using the buy side when there is a buy average and the
                    // sell side otherwise.
                    if (position.Exchange == "MCX")
                    {
                        double ratio = 0;
                        if (position.AvgBuyPriceMtm > 0)
                        {
                            // For example BuyAmtMtm 1000, AvgBuyPriceMtm 10 and TotBuyQty 50 give
                            // ratio 2, which doubles the live value in netMtm.
                            ratio = position.BuyAmtMtm / (position.AvgBuyPriceMtm * position.TotBuyQty);
                        }
                        else
                        {
                            ratio = position.SellAmtMtm / (position.AvgSellPriceMtm * position.TotSellQty);
                        }
                        netMtm = position.NetQty * lastTradePrice * position.Multiplier *
                                 ratio + position.NetAmtMtm;
                        // For MCX, the percent is calculated only when NetAmt is positive and is
                        // negated; for a zero or negative NetAmt it shows 0.
                        perChng = qty == 0 ? 0 : position.NetAmt > 0 ? netMtm / position.NetAmt * -100 : 0;
                    }
                    else
                    {
                        // Example: NetQty 10, price 105, multiplier 1 and NetAmtMtm -1000 give
                        // netMtm 50; with NetAmt -1000 the change is 50 / 1000 * 100 = 5 percent.
                        netMtm = position.NetQty * lastTradePrice * position.Multiplier + position.NetAmtMtm;
                        perChng = qty == 0 ? 0 : Math.Abs(position.NetAmt) > 0 ? netMtm / Math.Abs(position.NetAmt) * 100 : 0;
                    }
                    AdminPositionDataGridView.Rows[i].Cells["MarkToMarket"].Value = String.Format(pu.DivFormat, netMtm);

                    AdminPositionDataGridView.Rows[i].Cells["percChange"].Value = string.Format("{0:0.00}", perChng);

                    // Each snapshot entry whose trading symbol matches gets the new MTM and is
                    // moved to the end of the main form's list.
                    for (int index = 0; index < _oMain._SnapQuoteAvgPriceList.Count; index++)
                    {
                        var snapQuoteAvgPrice = _oMain._SnapQuoteAvgPriceList[index];
                        if (snapQuoteAvgPrice.TradingSymbol == position.TrdSymbol)
                        {
                            snapQuoteAvgPrice.MTM = netMtm;
                            _oMain._SnapQuoteAvgPriceList.RemoveAt(index);
                            _oMain._SnapQuoteAvgPriceList.Add(snapQuoteAvgPrice);
                        }
                    }
                    // A quote without exchange or token ends the whole method here, so rows after
                    // this one are not checked.
                    if (pu.Exchange == null) return;
                    if (pu.Token == null) return;
                    var contract = _mCtlData.ReturnContractGivenExchangeAndToken(pu.Exchange, pu.Token);
                    if (contract != null)
                    {
                        // Expiry is shown for every exchange except NSE and BSE, which get an
                        // empty cell.
                        AdminPositionDataGridView.Rows[i].Cells["ExpiryDate"].Value = (contract.Exchange!="NSE" && contract.Exchange!="BSE")?contract.DtExpiryData:"";
                        AdminPositionDataGridView.Rows[i].Cells["Series"].Value = contract.StrSeries;
                    }
                }
            }
        }

        /// <summary>
        /// Manual refresh uses the same path as a trade update.
        /// </summary>
        private void btnPosition_Click(object sender, EventArgs e)
        {
            GetPositions();
        }

        internal void GetPositions()
        {
            // Can be called from non-UI threads; it re-queues itself on the UI thread before
            // touching controls or timers.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(GetPositions));
                return;
            }
            timer1.Stop();
            timer2.Start();
            // The refresh button is turned off here, so a second click can't start another fetch
            // while this one is running.
            btnPosition.Enabled = false;
            // Captured before the fetch, so the fetch uses the combo value shown when the refresh
            // began.
            _dayOrNetWise = nComboBoxDayNetWise.Text.Trim().ToLower();
            FetchAdminPositions();
        }
    }
}
