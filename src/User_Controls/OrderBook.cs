/*
 * Shows the day's pending and completed orders in two tree grids, with keyboard shortcuts and
 * spoken sound cues. The constructor takes saved column layouts and the colour style from the main
 * form, subscribes to order updates and menu commands, right-aligns numeric headers, then fetches
 * orders. The Load handler applies the saved visibility, position and width to each column and
 * creates the background worker that Speak depends on. Key messages go through ProcessKeyPreview,
 * which passes key-downs to TrappedKeyDown and removes queued character messages when a shortcut
 * suppresses the key. Speak hands a comma-separated list of sound names to the worker, which plays
 * matching wave files from the Res folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using Nevron.UI.WinForm.Docking;
using GALNOTIA.ExpandableDataGridView;
using GALNOTIA.Forms;
using Nevron.UI.WinForm.Controls;
using System.Linq;

namespace GALNOTIA.User_Controls
{
    public partial class OrderBook : UserControl
    {
        /// <summary>
        /// Win32 message identifiers compared against Message.Msg in ProcessKeyPreview; the three
        /// character messages are also the ranges handed to RemovePendingMessages.
        /// </summary>
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int WM_CHAR = 0x0102;
        private const int WM_SYSCHAR = 0x0106;
        private const int WM_IME_CHAR = 0x0286;

        internal BackgroundWorker BackgroundWorker1;
        private static OrderBook _instance;
        private DDFDataManager _ctlData;
        /// <summary>
        /// Order records and tree-grid nodes are kept in separate dictionaries for pending and
        /// complete orders, each keyed by a string.
        /// </summary>
        public readonly Dictionary<string, DataFeed.Order> PendingOrders = new Dictionary<string, DataFeed.Order>();
        private readonly Dictionary<string, TreeGridNode> _pendingDataGridViewRows = new Dictionary<string, TreeGridNode>();
        public readonly Dictionary<string, DataFeed.Order> _completeOrders = new Dictionary<string, DataFeed.Order>();
        private readonly Dictionary<string, TreeGridNode> _completeDataGridViewRows = new Dictionary<string, TreeGridNode>();
        DataTable _completeOrderDataTable = new DataTable();
        DataTable _pendingOrderDataTable = new DataTable();
        /// <summary>
        /// Buy and sell quantity and value totals; the constructor sets them to zero again before
        /// any orders are fetched.
        /// </summary>
        int _buyQty = 0, _sellQty = 0;
        double _buyVal = 0, _sellVal = 0;
        private DataGridView dataGrid;
        private readonly frmMain _main;

        /// <summary>
        /// Saved layout strings from the main form, one per column in the form
        /// "visible,displayIndex[,width]"; OrderBook_Load only applies them when the array holds
        /// exactly one more entry than the matching global column-name list.
        /// </summary>
        private string[] _pendingColumnVisible;
        private string[] _completedColumnVisible;
        Dictionary<string, bool> _columnVisibility = new Dictionary<string, bool>();
        bool FilterFlagPending; bool FilterFlagComplete;

        /// <summary>
        /// Set by ProcessCmdKey on every command key: true only for a bare Escape, false for
        /// anything else, Shift+Escape included.
        /// </summary>
        bool _escapekey;

        System.Windows.Forms.Control filterEditingControl, CompletePreviousControl, PendingPreviousControl;

        private IContainer components;
        private System.Windows.Forms.Timer timer1;
        public TreeGridView dgvPending;
        private NUIPanel footerPanel;
        private NButton btnCancel;
        private NButton btnModify;
        private SplitContainer splitContainer1;
        public TreeGridView dgvCompleted;
        internal NButton btnRefresh;
        private NGrouper gboxPendingOrders;
        private NGrouper gboxCompleteOrders;
        private NButton CancelAllButton;
        private NButton ExitButton;
        private NContextMenu ctmChooseColumn;
        private NCommand chooseColumnsToolStripMenuItem;
        public NStatusBar nStatusBar1;
        public NStatusBarPanel txtBuyQty;
        public NStatusBarPanel txtBuyVal;
        public NStatusBarPanel txtSellVal;
        public NStatusBarPanel txtSellQty;
        public NStatusBarPanel txtNetVal;
        public NStatusBarPanel txtNetQty;
        private NContextMenu pendOrderCTMS;
        private NCommand ctmOrderBookWriteToExcel;
        private NContextMenu orderBookCompOrdersCTMS;
        private NCommand compOrderCtmWriteToExcel;
        private NCommand ctmOrderBookHistoryDetail;
        private NCommand compOrderCtmHistoryDetail;
        private System.Windows.Forms.ToolTip ToolTipButtonText;
        private DataGridViewTextBoxColumn PExchange;
        private DataGridViewTextBoxColumn PProductType;
        private DataGridViewTextBoxColumn PTradingSymbol;
        private DataGridViewTextBoxColumn POrderType;
        private DataGridViewTextBoxColumn PBuySell;
        private DataGridViewTextBoxColumn PTotalQuantity;
        private DataGridViewTextBoxColumn PPendingQuantity;
        private DataGridViewTextBoxColumn PDisclosedQuantity;
        private DataGridViewTextBoxColumn PPrice;
        private DataGridViewTextBoxColumn PTriggerPrice;
        private DataGridViewTextBoxColumn PValidity;
        private DataGridViewTextBoxColumn PStatus;
        private DataGridViewTextBoxColumn PRejectionReason;
        private DataGridViewTextBoxColumn PAveragePrice;
        private DataGridViewTextBoxColumn PUpdateTime;
        private DataGridViewTextBoxColumn POmsOrderId;
        private DataGridViewTextBoxColumn PExchangeOrderId;
        private DataGridViewTextBoxColumn PUserID;
        private DataGridViewTextBoxColumn PClientId;
        private DataGridViewTextBoxColumn Exchange;
        private DataGridViewTextBoxColumn ProductType;
        private DataGridViewTextBoxColumn TradingSymbol;
        private DataGridViewTextBoxColumn OrderType;
        private DataGridViewTextBoxColumn BuySell;
        private DataGridViewTextBoxColumn InitialQuantity;
        private DataGridViewTextBoxColumn TotalQuantity;
        private DataGridViewTextBoxColumn TradedQuantity;
        private DataGridViewTextBoxColumn DisclosedQuantity;
        private DataGridViewTextBoxColumn Price;
        private DataGridViewTextBoxColumn TriggerPrice;
        private DataGridViewTextBoxColumn Status;
        private DataGridViewTextBoxColumn Validity;
        private DataGridViewTextBoxColumn RejectionReason;
        private DataGridViewTextBoxColumn AveragePrice;
        private DataGridViewTextBoxColumn UpdateTime;
        private DataGridViewTextBoxColumn OmsOrderId;
        private DataGridViewTextBoxColumn ExchangeOrderId;
        private DataGridViewTextBoxColumn UserId;
        private DataGridViewTextBoxColumn ClientId;
        internal NButton btnFilterComplete;
        internal NButton btnFilterPending;

        #region Form Methods

        /// <summary>
        /// Constructor for Order Book.
        /// Initializes components.
        /// Initializes grid structure.
        /// Sets grid column headers.
        /// Requests for current orders of the day.
        /// </summary>
        OrderBook(frmMain main, DDFDataManager ctlData)
        {
            this._ctlData = ctlData;
             _main = main;

            // Totals start at zero for each new control, whatever an earlier instance accumulated.
            _buyQty = 0; _buyVal = 0; _sellQty = 0; _sellVal = 0;
            // Layout arrays are captured before InitializeComponent so OrderBook_Load can apply
            // them once the grid columns exist.
            _pendingColumnVisible = main.OrderBookPendingVisible;
            _completedColumnVisible = main.OrderBookCompletedVisible;

            InitializeComponent();

            // Order updates from the data API reach this control through DataApi_OrdUpdtEvent from
            // here on.
            _main.DataApi.OrdUpdtEvent += DataApi_OrdUpdtEvent;
            chooseColumnsToolStripMenuItem.Click += chooseColumns_ItemClicked;
            ctmOrderBookWriteToExcel.Click += ctmWriteToExcelToolStripMenuItem_Click;
            ctmOrderBookHistoryDetail.Click += ctmOrderBookHistoryDetail_Click;
            compOrderCtmHistoryDetail.Click += compOrderCtmHistoryDetail_Click;
            compOrderCtmWriteToExcel.Click += compOrderCtmWriteToExcel_Click;
            // Double buffering reduces flicker when many rows repaint during order updates.
            dgvPending.DoubleBuffered( true);
            dgvCompleted.DoubleBuffered( true);

            // The style is applied only when it holds non-blank text; otherwise the grids keep
            // their designer colours.
            if (_main.m_Style != null && _main.m_Style.Trim() != "")
            {
                dgvPending.UpdateTreeGridViewColors(_main.m_Style);
                dgvCompleted.UpdateTreeGridViewColors(_main.m_Style);
            }

            foreach (DataGridViewColumn column in dgvPending.Columns)
            {
                // Columns whose headers are text (symbol, type, status, reason, time and the like)
                // keep the default alignment; every other header, such as quantities, prices and
                // order ids, is right-aligned.
                if (column.HeaderText.Trim() != "Segment" && column.HeaderText.Trim() != "Userid" &&
                    column.HeaderText.Trim() != "Accountid" && column.HeaderText.Trim() != "Product type" &&
                    column.HeaderText.Trim() != "Trading symbol" && column.HeaderText.Trim() != "Order type" &&
                    column.HeaderText.Trim() != "Buy/Sell" && column.HeaderText.Trim() != "Status" &&
                    column.HeaderText.Trim() != "Rejection reason" && column.HeaderText.Trim() != "Update time")
                {
                    column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                }

            }

            foreach (DataGridViewColumn column in dgvCompleted.Columns)
            {
                if (column.HeaderText.Trim() != "Segment" && column.HeaderText.Trim() != "Userid" &&
                   column.HeaderText.Trim() != "Accountid" && column.HeaderText.Trim() != "Product type" &&
                   column.HeaderText.Trim() != "Trading symbol" && column.HeaderText.Trim() != "Order type" &&
                   column.HeaderText.Trim() != "Buy/Sell" && column.HeaderText.Trim() != "Status" &&
                   column.HeaderText.Trim() != "Rejection reason" && column.HeaderText.Trim() != "Update time")
                {
                    column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                }

            }
            // Fetching runs last, after the update subscription and grid setup are in place.
            FetchOrders();

        }

        private void OrderBook_Load(object sender, EventArgs e)
        {
            var pendingindex = 0; var completedindex = 0;
            // Guard example: with 19 column names the saved array must hold 20 entries; any other
            // length skips the saved layout and the designer defaults remain.
            if (_pendingColumnVisible != null && Global.OrderBookPendingColumnList.Count == (_pendingColumnVisible.Length - 1))
            {
                foreach (var name in Global.OrderBookPendingColumnList)
                {
                    // A name not found in the grid gives null and is skipped, but the index still
                    // advances so the saved entries stay aligned with the name list.
                    var column = dgvPending.Columns[name];
                    var columnVisible = _pendingColumnVisible[pendingindex].Split(',');
                    if (column != null)
                    {
                        // Only "0" hides a column; any other first field shows it.
                        column.Visible = columnVisible[0].Trim() != "0";
                        short displayIndex = 0;
                        // The display index is applied only when the second field parses as a
                        // short; otherwise the column keeps its position.
                        if (short.TryParse(columnVisible[1].Trim(), out displayIndex))
                            column.DisplayIndex = displayIndex;
                        if (columnVisible.Count() > 2)
                        {
                            // Example: "1,3,120" shows the column at display index 3 with width
                            // 120; a non-numeric width makes Convert.ToInt16 throw.
                            column.Width = Convert.ToInt16(columnVisible[2]);
                        }
                    }
                    ++pendingindex;
                }
            }

            if (_completedColumnVisible != null && Global.OrderBookCompletedColumnList.Count == (_completedColumnVisible.Length - 1))
            {
                foreach (var name in Global.OrderBookCompletedColumnList)
                {
                    var column = dgvCompleted.Columns[name];
                    var columnVisible = _completedColumnVisible[completedindex].Split(',');
                    if (column != null)
                    {
                        column.Visible = columnVisible[0].Trim() != "0";
                        short displayIndex = 0;
                        if (short.TryParse(columnVisible[1].Trim(), out displayIndex))
                            column.DisplayIndex = displayIndex;
                        if (columnVisible.Count() > 2)
                        {
                            column.Width = Convert.ToInt16(columnVisible[2]);
                        }
                    }
                    ++completedindex;
                }
            }
            splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            // The worker exists only after Load has run, and Speak relies on it.
            BackgroundWorker1 = new BackgroundWorker();
            BackgroundWorker1.DoWork += BackgroundWorker1_DoWork;

            // Colours are reapplied here without the non-blank check used in the constructor.
            dgvPending.UpdateTreeGridViewColors(_main.m_Style);
            dgvCompleted.UpdateTreeGridViewColors(_main.m_Style);
        }

        /// <summary>
        /// Pre-processes keyboard messages so that shortcut keys are handled by this control.
        /// When a key is suppressed, the pending character messages are removed from the queue
        /// to prevent the beep noise.
        /// </summary>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            KeyEventArgs e = null;
            // Character messages skip shortcut handling and go straight to the base preview.
            if (m.Msg != WM_CHAR && m.Msg != WM_SYSCHAR && m.Msg != WM_IME_CHAR)
            {
                // For key messages WParam carries the virtual key code, combined here with the
                // current modifier state to build the key data.
                e = new KeyEventArgs((Keys)((int)(long)m.WParam) | ModifierKeys);

                // Shortcuts act on the key-down message only, so a key-up does not repeat them
                // (a second cancel, a second confirmation).
                if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
                    TrappedKeyDown(e);

                // Dropping queued character messages stops a suppressed key from also producing a
                // character in the focused control.
                if (e.SuppressKeyPress)
                {
                    RemovePendingMessages(WM_CHAR, WM_CHAR);
                    RemovePendingMessages(WM_SYSCHAR, WM_SYSCHAR);
                    RemovePendingMessages(WM_IME_CHAR, WM_IME_CHAR);
                }

                // Setting SuppressKeyPress also sets Handled, so every shortcut matched in
                // TrappedKeyDown returns true here and base processing is skipped.
                if (e.Handled)
                {
                    return e.Handled;
                }
            }
            return base.ProcessKeyPreview(ref m);
        }

        /// <summary>
        /// RemovePendingKeyMessages to remove the remaining incoming key pressed events from the event queue
        /// </summary>       
        private void RemovePendingMessages(int msgMin, int msgMax)
        {
            // Each caller passes the same value for minimum and maximum, so only one message type
            // is removed per call.
            UnmanagedMethods.RemovePendingMessages(this, msgMin, msgMax);
        }

        /// <summary>
        /// Records whether the Escape key was pressed.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Only the exact Escape key data matches; any modifier makes the flag false.
            if (keyData == (Keys.Escape))
            {
                _escapekey = true;
            }
            else
            {
                _escapekey = false;
            }
            // The key always continues to base processing; only the flag is recorded.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void TrappedKeyDown(KeyEventArgs e)
        {
            // Enter is suppressed every time, so ProcessKeyPreview reports it handled and the
            // grids never see it.
            if (e.KeyCode == Keys.Return)
                e.SuppressKeyPress = true;

            // Delete matches on key code alone, so it triggers Cancel with any modifiers, while K
            // needs Shift alone.
            if ((e.KeyCode == Keys.K && e.Modifiers == Keys.Shift) || (e.KeyCode == Keys.Delete))
            {
                btnCancel.PerformClick();
                e.SuppressKeyPress = true;
            }

            if ((e.KeyCode == Keys.M && e.Modifiers == Keys.Shift) || (e.Modifiers == Keys.Shift && e.KeyCode == Keys.F2))
            {
                btnModify.PerformClick();
                e.SuppressKeyPress = true;
            }

            if (e.KeyCode == Keys.A && e.Modifiers == Keys.Shift)
            {
                CancelAllButton.PerformClick();
                e.SuppressKeyPress = true;
            }

            if (e.KeyCode == Keys.E && e.Modifiers == Keys.Shift)
            {
                ExitButton.PerformClick();
                e.SuppressKeyPress = true;
            }

            // F1 opens a buy order and F2 a sell order, prefilled from the selected row of
            // whichever grid has focus.
            if (e.KeyCode == Keys.F1 || e.KeyCode == Keys.F2)
            {
                string buySell = "BUY";
                if (e.KeyCode == Keys.F2)
                {
                    buySell = "SELL";
                }
                frmOrder orderForm = frmOrder.GetInstance(_ctlData, _main);
                DataGridViewSelectedRowCollection rows = null;
                string symbolColumn = "";
                string exchangeColumn = "";
                // The focused grid decides the column names, since pending columns carry a "P"
                // prefix; if neither grid has focus, rows stays null and no form opens.
                if (dgvPending.Focused)
                {
                    rows = dgvPending.SelectedRows;
                    symbolColumn = "PTradingSymbol";
                    exchangeColumn = "PExchange";
                }
                else if (dgvCompleted.Focused)
                {
                    rows = dgvCompleted.SelectedRows;
                    symbolColumn = "TradingSymbol";
                    exchangeColumn = "Exchange";
                }
                if (rows != null && rows.Count > 0)
                {
                    // Only the first selected row is used.
                    DataGridViewRow dr = rows[0];
                    var trdSym = (string)dr.Cells[symbolColumn].Value;
                    var exchange = (string)dr.Cells[exchangeColumn].Value;
                    // A row without an exchange value cannot be resolved to a contract, so the
                    // shortcut does nothing.
                    if (string.IsNullOrEmpty(exchange))
                        return;
                    var contract = _ctlData.ReturnContractGivenExcgAndTrdSymbol(exchange, trdSym);
                    // Spread contracts and symbols with no known contract do not open the form.
                    if (contract != null && contract.MarketType != "SPREAD")
                    {
                        int quantity = 1;

                        // The form opens with quantity 1 and product "CNC"; a contract without a
                        // trading symbol is passed as null.
                        orderForm.FrmNewOrder(contract.StrTrdSymbol == null ? null : contract, buySell, quantity, "CNC", false);
                    }
                }
            }
        }

        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // Each comma-separated token names a wave file under Res in the startup folder, played
            // in turn on the worker thread.
            var str = e.Argument.ToString().Split(',');
            string previousWord = "";
            foreach (var src in str)
            {
                var value = src;
                // A token containing "[" loses its first and last characters, so "[42]" becomes
                // "42".
                if (value.IndexOf("[") != -1)
                {
                    value = value.Substring(1, value.Length - 2);
                    // A multi-character bracketed value plays multiple.wav once, except after
                    // "symbol", "news alert" or "trade alert", where it is spelled out.
                    if (value.Length > 1 && previousWord != "symbol" && previousWord != "news alert" && previousWord != "trade alert")
                    {
                        UnmanagedMethods.PlaySound(System.Windows.Forms.Application.StartupPath + "\\Res\\multiple.wav", 0, (int)UnmanagedMethods.SoundFlags.FILENAME);
                    }
                    else
                    {
                        // Spelling plays one file per character: "[42]" after "symbol" plays 4.wav
                        // and then 2.wav; a one-character value such as "[7]" always plays 7.wav.
                        for (int j = 0; j < value.Length; j++)
                        {
                            UnmanagedMethods.PlaySound(System.Windows.Forms.Application.StartupPath + "\\Res\\" + value[j] + ".wav", 0, (int)UnmanagedMethods.SoundFlags.FILENAME);
                        }
                    }
                }
                else
                {
                    UnmanagedMethods.PlaySound(System.Windows.Forms.Application.StartupPath + "\\Res\\" + value + ".wav", 0, (int)UnmanagedMethods.SoundFlags.FILENAME);
                }
                // The token is stored after bracket stripping, so the next bracketed token is
                // judged against that stripped text.
                previousWord = value;
            }
        }

        public void Speak(string text)
        {
            try
            {
                // Pumping messages with DoEvents keeps the interface responsive while waiting for
                // the previous announcement to finish.
                while (BackgroundWorker1.IsBusy)
                {
                    Application.DoEvents();
                }
                // Any exception, including the null worker before Load has run, is swallowed, and
                // the text is then not spoken.
                BackgroundWorker1.RunWorkerAsync(text);
            }
            catch
            {

            }
        }
        #endregion


    }
}
