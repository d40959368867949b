/*
 * Runs a market-watch window that shows a grid of live prices and, on first start, loads the
 * user's profile and contract lists. Price ticks and index values arrive from the main form's feed
 * hub, possibly on a feed thread. They are posted onto this window's thread, and a tick updates
 * the grid only when its exchange and token are in m_symbols. When the splash screen has not
 * already loaded contracts, the constructor subscribes to broadcaster events and starts
 * Initialize. Initialize fetches the profile, fills the shared UserProfile, and then either reads
 * each exchange's saved contract file or moves the files aside and downloads them again.
 * UserProfile, the main form and the Ray API singleton are shared with the rest of the program.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using GALNOTIA.Properties;
using Modulus.TradeScript;
using Newtonsoft.Json;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using Ray;

namespace GALNOTIA
{
    public partial class DDFDataManager : DataManager
    {
        private readonly System.Globalization.CultureInfo usCulture = new System.Globalization.CultureInfo("en-US");
        protected ddfplus.Client m_ddfClient;
        int m_RowIndex = -1;
        private readonly AsyncOperation _asyncOp;
        private readonly TimeSpan _predictivePriceStartTime = new TimeSpan(15, 00, 0);
        private readonly TimeSpan _predictivePriceEndTime = new TimeSpan(15, 31, 0);
        private readonly TimeSpan _startTimeNse = new TimeSpan(9, 15, 0);
        private readonly TimeSpan _endTimeNse = new TimeSpan(15, 31, 0);
        private readonly TimeSpan _startTimeMcx = new TimeSpan(10, 00, 0);
        private readonly TimeSpan _endTimeMcx = new TimeSpan(23, 30, 0);

        public TimeSpan startTime = new TimeSpan(9, 15, 0);
        public TimeSpan endTime = new TimeSpan(15, 30, 0);

        private Dictionary<string, Dictionary<string, DataFeed.Contract>> _contractTobeUpdated = new Dictionary<string, Dictionary<string, DataFeed.Contract>>();
        public bool _contractDownloaded = false;
        private bool m_Disposed = false;
        public int m_AlertInstances = 0;
        private int _exchangesDownloadedComplete = 0;
        /// <summary>
        /// Map from a string key to a market ticker of the Ray library.
        /// </summary>
        private Dictionary<string, Ray.MarketTicker> WebsocketMap = new Dictionary<string, Ray.MarketTicker>();
        public int DefaultworkIndex;
        public int chartInitiated = -1;
        public int chartCount = -1;

        private bool _connected = true;

        public bool PoppedOut;
        public frmPopoutChart PopoutForm;

        private string lastExchangeMessage = "exchangemessage";
        public bool isdefaultmw = false;
        public frmMain m_frmMain = frmMain.GInstance;
        /// <summary>
        /// Incoming ticks are matched against this list using keys of the form exchange,
        /// underscore, token; for example, exchange NSE with token 22 is looked up as "NSE_22".
        /// </summary>
        public readonly List<string> m_symbols = new List<string>();
        private readonly List<string> chartIndices_symbols = new List<string>();
        private DateTime m_serverTimeStamp = DateTime.MaxValue;
        public readonly Dictionary<string, List<DataManager.BarData>> _ohlcBarData = new Dictionary<string, List<DataManager.BarData>>();
        public readonly Dictionary<string, List<DataManager.BarData>> _tempOHLCBarData = new Dictionary<string, List<DataManager.BarData>>();
        public readonly Dictionary<string, List<DataManager.BarData>> _multiTimeFrameOHLCBarData = new Dictionary<string, List<DataManager.BarData>>();
        /// <summary>
        /// Shared instances; RegisterEvents and DeregisterEventsCall attach to the API's
        /// broadcaster, and ProfileAsync calls the API directly.
        /// </summary>
        private GALNOTIA.DataFeed.RayCallBack rayCall = GALNOTIA.DataFeed.RayCallBack.Instance();
        private Ray.RayApi api = Ray.RayApi.Instance(Global.data_server, Global.feed_server);
        public Dictionary<string, DataFeed.McxLot> mcxRatios = new Dictionary<string, DataFeed.McxLot>();
        public List<string> workspaceSymbolsToLoad = new List<string>();
        public readonly List<string> _addedContractsToDataGrid = new List<string>();
        public string displaystatus = "";

        private Dictionary<string, double> IndexMovingAvg = new Dictionary<string, double>();
        private Dictionary<string, int> QtyMovingAvg = new Dictionary<string, int>();
        private List<SimulatedSymbol> _simulatedSymbols = new List<SimulatedSymbol>();
        private bool _mouseMovement;
        private Rectangle _dragBoxFromMouseDown;
        private int _rowIndexFromMouseDown;
        private int _rowIndexOfItemUnderMouseToDrop;
        private bool SIMULATION = false;
        private bool _samekey;
        private Dictionary<string, int> _oldkey = new Dictionary<string, int>();

        private frmColor m_Color;
        private ctlChart m_ctlChart;
        private bool _receivedData;
        private static bool splitterPlaced;

        private IContainer components;
        internal NDockingToolbar m_MenuToolbar;
        internal NCommand cmdSave;
        internal NCommand cmdOpen;
        internal NCommand cmdChart;
        internal ImageList m_ImgList;
        internal OutputWindow OutputWindow1;
        internal SplitContainer SplitContainer1;
        internal System.Windows.Forms.Timer Timer1;
        public System.Windows.Forms.ToolTip ToolTip1;
        internal System.Windows.Forms.Timer tmrUpdate;
        internal NDataGridView dgvPrices;
        public Panel symPanel;
        public ComboBox cboExng;
        private ComboBox cboInstName;
        private ComboBox cboSymbol;
        private ComboBox cboType;
        private ComboBox cboStrike;
        private ComboBox cboExpiry;
        private NToolbar m_MenuToolbar1;
        private NCommand cmdAdd;
        private ComboBox cboNormOrSpread;
        private ComboBox cboTrdSymbol;
        private NContextMenu m_ContextMenuStrip;
        private NCommand ctmBuy;
        private NCommand ctmSell;
        private NCommand ctmOrderBook;
        private NCommand ctmTradeBook;
        private NCommand ctmCoverOrder;
        private NCommand ctmCoverOrderBuy;
        private NCommand ctmCoverOrderSell;
        internal NCommand ctmBracketOrder;
        private NCommand ctmBracketOrderBuy;
        private NCommand ctmBracketOrderSell;
        private NCommand ctmSpreadOrder;
        private NCommand ctmSpread2LegOrder;
        private NCommand ctmBuy2LegOrder;
        private NCommand ctmSell2LegOrder;
        private NCommand ctmSpread3LegOrder;
        private NCommand ctmBuy3LegOrder;
        private NCommand ctmSell3LegOrder;
        private NCommand ctmAfterMarketOrder;
        private NCommand ctmAfterMarketOrderBuy;
        private NCommand ctmAfterMarketOrderSell;
        private NCommand ctmSnapQuote;
        private NCommand ctmPosition;
        private NCommand ctmRemove;
        private NCommand ctmCharts;
        private NCommand ctmDemat;
        private NCommand ctmAccounts;
        private NCommand ctmScripProperty;
        internal ImageList velviviaThemeImageList;
        internal ImageList defaultImageList;
        internal ImageList silverImageList;
        internal ImageList blueImageList;
        private DataGridViewTextBoxColumn TradingSymbol;
        private DataGridViewTextBoxColumn ChangePercentage;
        private DataGridViewTickChartColumn Chart;
        private DataGridViewTextBoxColorColumn Last;
        private DataGridViewTextBoxColumn BidSize;
        private DataGridViewTextBoxColumn Bid;
        private DataGridViewTextBoxColumn Ask;
        private DataGridViewTextBoxColumn AskSize;
        private DataGridViewTextBoxColumn LTQ;
        private DataGridViewTextBoxColumn Open;
        private DataGridViewTextBoxColumn High;
        private DataGridViewTextBoxColumn Low;
        private DataGridViewTextBoxColumn PrevClose;
        private DataGridViewTextBoxColumn Volume;
        private DataGridViewTextBoxColumn OpenInterest;
        private DataGridViewTextBoxColumn Symbol;
        private DataGridViewTextBoxColumn SeriesExpiry;
        private DataGridViewTextBoxColumn StrikePrice;
        private DataGridViewTextBoxColumn AverageTradePrice;
        private DataGridViewTextBoxColumn TotalBidQty;
        private DataGridViewTextBoxColumn TotalAskQty;
        private DataGridViewTextBoxColumn ExpiryDate;
        private DataGridViewTextBoxColumn InstrumentName;
        private DataGridViewTextBoxColumn Exchange;
        private DataGridViewTextBoxColumn UpperCktPrice;
        private DataGridViewTextBoxColumn LowerCktPrice;
        private DataGridViewTextBoxColumn Token;
        private DataGridViewTextBoxColumn Market;
        private DataGridViewTextBoxColumn OptionType;
        private DataGridViewTextBoxColumn LotQuantity;
        private DataGridViewTextBoxColumn lastTradeDate;
        private DataGridViewTextBoxColumn lastTradeTime;
        private DataGridViewTextBoxColumn lastUpdateTime;
        private DataGridViewTextBoxColumn movingAvgPrice;
        private DataGridViewTextBoxColumn netChange;
        private NCommand ctmLinktoexcel;
        public NCommand ctmBasicAlert;
        private NCommand btnSearch;

        /// <summary>
        /// Win32 call that turns a virtual-key code, scan code and 256-byte keyboard state into
        /// Unicode characters written to the buffer; the return value is the number of characters
        /// written.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ToUnicode", CharSet = CharSet.Unicode)]
        private static extern int ToUnicode(uint virtualKeyCode, uint scanCode, byte[] keyboardState, StringBuilder receivingBuffer, int bufferSize, uint flags);

        public DDFDataManager()
		{
			InitializeComponent();
            // Created on the constructing thread; the Post calls in the feed handlers depend on it
            // to run their work on this window's thread.
            _asyncOp = AsyncHelper.CreateOperation();
            this.DoubleBuffered = true;
            dgvPrices.MouseUp += dgvPrices_MouseUp;
            dgvPrices.MouseMove += dgvPrices_MouseMove;
            dgvPrices.MouseDown += dgvPrices_MouseDown;
            dgvPrices.DragDrop += dgvPrices_DragDrop;
            dgvPrices.DragOver += dgvPrices_DragOver;
            dgvPrices.DoubleBuffered(true);
            // Live ticks and index values reach this grid through the feed hub; Dispose removes
            // both handlers again.
            m_frmMain.DataApi.MarketDataUpdate += DataApi_MarketDataUpdate;
            m_frmMain.DataApi.IndexUpdate += DataApi_IndexUpdate;

            // Numeric columns get right-aligned headers, and the listed text columns keep the
            // default; for example, "Last" is right-aligned and "Trading symbol" is not. The
            // header text is trimmed before it is compared, so padded headers still match.
            foreach (DataGridViewColumn col in dgvPrices.Columns)
            {
                if (col.HeaderText.Trim() != "Time" && col.HeaderText.Trim() != "Trading symbol" && col.HeaderText.Trim() != "Symbol"
                       && col.HeaderText.Trim() != "Series/Expiry" && col.HeaderText.Trim() != "Expiry date" && col.HeaderText.Trim() != "Exchange"
                       && col.HeaderText.Trim() != "Instrument name" && col.HeaderText.Trim() != "ISIN code" && col.HeaderText.Trim() != "Market type" && col.HeaderText.Trim() != "Option type" && col.HeaderText.Trim() != "Chart")
                {
                    col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                }
            }

            // Only the instance created before contracts exist subscribes to broadcaster events
            // and loads the profile. Any later market watch fills its exchange list from the
            // UserProfile that is already populated, skipping exchanges the list already holds.
            if (!m_frmMain.SplashscreenLoad && m_frmMain.ContractDictionary.Count == 0)
            {
                RegisterEvents();
                // The returned Task is not awaited, so the constructor returns before the profile
                // call finishes; Initialize reports a failure of it itself.
                Initialize();
            }
            else
            {
                foreach (var exchange in UserProfile.Exchanges)
                {
                    if (!cboExng.Items.Contains(exchange))
                    {
                        cboExng.Items.Add(exchange);
                    }
                }
            }
            // Runs on both paths and, because Initialize yields first, before the profile request
            // has completed.
            PopulateMcxLots();
        }

        private void RegisterEvents()
        {
            api.Broadcaster.MarketDataSource.ContractStartEndEvent += MarketDataSource_ContractStartEndEvent;
            api.Broadcaster.MarketDataSource.ContractRemoveScripEvent += MarketDataSource_ContractRemoveScripEvent;
            api.Broadcaster.MarketDataSource.ContractNewScripEvent += MarketDataSource_ContractNewScripEvent;
            api.Broadcaster.MarketDataSource.ExchangeMessageUpdateEvent += MarketDataSource_ExchangeMessageUpdateEvent;

        }

        /// <summary>
        /// Detaches exactly the four handlers that RegisterEvents attaches, so a pair of calls
        /// leaves no subscription behind.
        /// </summary>
        private void DeregisterEventsCall()
        {
            api.Broadcaster.MarketDataSource.ContractStartEndEvent -= MarketDataSource_ContractStartEndEvent;
            api.Broadcaster.MarketDataSource.ContractRemoveScripEvent -= MarketDataSource_ContractRemoveScripEvent;
            api.Broadcaster.MarketDataSource.ContractNewScripEvent -= MarketDataSource_ContractNewScripEvent;
            api.Broadcaster.MarketDataSource.ExchangeMessageUpdateEvent -= MarketDataSource_ExchangeMessageUpdateEvent;
        }

        /// <summary>
        /// Raised by the feed hub for every price tick, possibly on a feed thread. The tick is posted
        /// to this window's thread and updates the grid when this market watch holds the symbol.
        /// </summary>
        private void DataApi_MarketDataUpdate(PriceUpdate pu)
        {
            if (m_Disposed || pu == null) return;
            _asyncOp.Post(state =>
            {
                // The window can be disposed between posting and running, so disposal is checked
                // again on this thread before the symbol filter.
                if (IsDisposed || !m_symbols.Contains(pu.Exchange + "_" + pu.Token)) return;
                UpdateGrid(pu, -1);
            }, null);
        }

        /// <summary>
        /// Raised by the feed hub for every index value; handled on this window's thread.
        /// </summary>
        private void DataApi_IndexUpdate(Index index)
        {
            if (m_Disposed || index == null) return;
            _asyncOp.Post(state =>
            {
                if (IsDisposed) return;
                CallBackObj_IndexUpdate(index);
            }, null);
        }

        private void MarketDataSource_MarketStatusUpdateEvent(MarketStatus status)
        {
            OutputWindow1.DisplayExchangeMessage($"{status.Exchange}:{status.MarketType} {status.Status}",
                OutputWindow.OutputIcon.Info);
        }

        private void MarketDataSource_ExchangeMessageUpdateEvent(ExchangeMessage data)
        {
            Console.WriteLine(data.Exchange + ": : " + data.Message);
            // Converts seconds since 1970 into a clock time 5 hours 30 minutes ahead of UTC; for
            // example, a stamp of 3600 gives 1 January 1970 06:30.
            var time = (new DateTime(1970, 1, 1, 5, 30, 0)).AddSeconds(data.ExchangeTimeStamp);

            // A message is shown only when it is not a substring of the previously shown one. For
            // example, after "Market closed for trading", an incoming "Market closed" is not
            // displayed and lastExchangeMessage is left unchanged.
            if (!lastExchangeMessage.Contains(data.Message))
            {
                lastExchangeMessage = data.Message;
                OutputWindow1.DisplayExchangeMessage($"{data.Exchange}: {time}: {lastExchangeMessage}",
                    OutputWindow.OutputIcon.Info);
            }
        }

        private async Task Initialize()
        {
            // The profile is asked for once this window is in place: the start-up work it leads to
            // (workspace, documents, toolbars) needs the market watch that is still being built.
            await Task.Yield();
            // This catch covers every failure inside ProfileAsync, including JSON parsing,
            // contract file reads and the file moves.
            try
            {
                await ProfileAsync();
            }
            catch (Exception ex)
            {
                // Nothing awaits this task, so a failure is shown here or it would be lost.
                using (var owner = new Form { TopMost = true })
                    MessageBox.Show(owner, "Unable to load profile and contracts,please relogin " + ex.Message, Global.AppName);
            }
        }

        private async Task ProfileAsync()
        {
            var result = await api.ProfileAsync();
            // The raw JSON is first read as a loose dictionary so that "status" can be checked.
            // Comparing the dynamic value to a string succeeds when it holds a string token.
            var response = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(result);
            if (response["status"] == "success")
            {
                // The "data" subtree is serialized back to text so that it can be parsed again
                // into the typed ProfileResponse.
                string profileJson = JsonConvert.SerializeObject(response["data"]);


                var profileResponse = Global.JsonDeserialize<ProfileResponse>(profileJson);
                UserProfile.BackOfficeEnabled = profileResponse.backoffice_enabled;
                UserProfile.Banks = profileResponse.banks;
                UserProfile.BrokerName = profileResponse.broker_name;
                UserProfile.PanNumber = profileResponse.pan_number;
                UserProfile.EmailId = profileResponse.email_address;
                UserProfile.DematId = profileResponse.dp_ids;
                UserProfile.Name = profileResponse.name;
                UserProfile.Exchanges = profileResponse.exchanges;
                // BFO is dropped from the profile's exchange list, so it gets no contract file and
                // no entry in the exchange combo box.
                if (UserProfile.Exchanges.Contains("BFO"))
                    UserProfile.Exchanges.Remove("BFO");

                bool success = false;
                // The loop stops at the first exchange whose file is missing, stale or unreadable,
                // so success ends true only when every exchange loaded. With an empty exchange
                // list, success stays false and the download path runs.
                foreach (var exchange in UserProfile.Exchanges)
                {
                    success = false;

                    var fileName = exchange + "_contract.bin";
                    FileInfo fi = new FileInfo(fileName);
                    // Only lastWriteTime is used for the freshness test below; creationTime is
                    // read but not used.
                    DateTime lastWriteTime = fi.LastWriteTime;
                    DateTime creationTime = fi.CreationTime;
                    fi.Refresh();
                    // A file counts as usable if it exists and was last written on the same
                    // calendar date as Global.LatestCurrentTime, or if contract downloading is
                    // turned off. In that second case any existing file is used regardless of age.
                    // For a missing file, Exists decides and the date does not matter.
                    if (fi.Exists && (lastWriteTime.Date == Global.LatestCurrentTime.Date || !Global.DownloadContract))
                    {
                        OutputWindow1.DisplayOrdersAndAlerts("Reading contracts for exchange " + exchange,
                           OutputWindow.OutputIcon.Info);
                        // The dictionaries are filled only after the file has been read
                        // successfully; a failed read stops the loop before
                        // PopulateDictionariesForExchange runs.
                        success = ReadSavedContractAndUpdateUi(fileName, exchange, true);
                        if (!success)
                        {
                            break;
                        }
                        PopulateDictionariesForExchange(exchange);
                    }
                    else
                    {
                        break;
                    }
                }

                // Every exchange was read from disk, so the combo box gets each exchange once and
                // the load-complete work runs without any download.
                if (success == true)
                {
                    foreach (var exchange in UserProfile.Exchanges)
                    {
                        if (!cboExng.Items.Contains(exchange))
                        {
                            cboExng.Items.Add(exchange);

                        }
                    }

                    PerformTasksOnLoadComplete();

                }
                else
                {
                    // Every existing contract file is moved aside, including those that were read
                    // successfully earlier in the loop. For example, if NSE reads fine but MCX is
                    // stale, both files become .bk and all exchanges are downloaded again.
                    foreach (var exchange in UserProfile.Exchanges)
                    {
                        string fileName = exchange + "_contract.bin";
                        if (System.IO.File.Exists(fileName))
                        {
                            // A backup left by an earlier refresh is older than this file, so it
                            // gives way; File.Move would throw on it.
                            System.IO.File.Delete(fileName + ".bk");
                            System.IO.File.Move(fileName, fileName + ".bk");
                        }
                    }
                    // After this point no file is read from disk: the downloaded contracts replace
                    // all of them.
                    DownloadContracts();
                }
            }
            else if (response["status"] == "error")
            {
                // The message is serialized back to JSON text, so it keeps its quotes, and it is
                // lowercased before the check so that any capitalisation of "unauthorised"
                // matches.
                var message = JsonConvert.SerializeObject(response["message"]);
                if (message.ToLower().Contains("unauthorised"))
                {
                    MessageBox.Show("User id " + UserProfile.LoginId + " logged out,please relogin", Global.AppName, MessageBoxButtons.OK);
                    // A fresh copy of the application is started and this process ends at once, so
                    // the login-failure box below is never reached on this path.
                    Process.Start(Application.ExecutablePath);
                    Environment.Exit(0);
                }
                // A temporary top-most form owns the box so that it appears above other windows;
                // the using block disposes the form when the box closes.
                using (var owner = new Form { TopMost = true })
                    MessageBox.Show(owner, "Unable to login,please try again " + message, Global.AppName);
                return;
            }
        }
    }
}
