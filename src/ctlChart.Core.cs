/*
 * Runs a chart of one trading symbol inside a docked or popped-out document. The chart is built
 * either from history fetched through the data manager or from a CSV or Excel file. LoadHistory
 * rebuilds the price series from m_BarList, the shared bar list, and then redraws indicators, day
 * separators, pivots and the keyed horizontal and vertical lines over the new records. Live
 * PriceUpdate and BarUpdate calls are moved onto the main form's thread and edit the last bars of
 * m_BarList. Changing interval, range or scrip saves the drawings to an object-template file,
 * reloads history and loads the drawings back. The feed watch is taken only after enough history
 * has arrived and is given back once, by ReleaseFeed, when the chart is disposed, its document
 * closes or its scrip changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using GALNOTIA.Forms;
using Nevron.UI.WinForm.Controls;
using PiCHARTLib;
using Ray;
using Excel = Microsoft.Office.Interop.Excel;

namespace GALNOTIA
{
    public partial class ctlChart : UserControl, IDataSubscriber, IExpertAdvisorClient
    {
        #region Types

        /// <summary>A horizontal line kept by key: its panel, value, colour and weight.</summary>
        public class HorzLine
        {
            /// <summary>
            /// Index of the chart panel the line belongs to; pivot lines and day separators use
            /// panel 0.
            /// </summary>
            public int Panel;
            public double YValue;
            public int thickness;
            public Color color;
        }

        /// <summary>A vertical line kept by key: its panel, record, colour and weight.</summary>
        public class VertLine
        {
            public int Panel;
            /// <summary>
            /// A record number counted from 1, not a date: day separators store the record where a
            /// new day starts.
            /// </summary>
            public double XValue;
            public int thickness;
            public Color color;
        }

        #endregion

        #region Fields

        internal frmMain m_frmMain;
        internal DDFDataManager m_ctlData;
        private frmSettings m_frmSettings;
        /// <summary>
        /// Set by the Excel import; the file constructor stops right after the import while this is
        /// still null.
        /// </summary>
        public Excel.Worksheet _objWorksheet;

        public string m_Symbol = "";
        public string m_Exchange = "";
        /// <summary>
        /// Together with m_BarSize and the day or month range, this decides both the history
        /// requested and the bar a live price is filed under.
        /// </summary>
        public DataManager.Periodicity m_Periodicity = DataManager.Periodicity.Minutely;
        /// <summary>
        /// Number of periodicity units in one bar; the live constructor clamps it to at least 1.
        /// </summary>
        public int m_BarSize = 1;
        /// <summary>
        /// Copy of the bar size most recently chosen through Multiframetimecall.
        /// </summary>
        public int MfBarSize;
        /// <summary>
        /// Number of bars asked of GetHistory; every reload recomputes it from the range through
        /// BarsFor.
        /// </summary>
        public int m_Bars;
        public Contract _contract;

        /// <summary>
        /// True only while ChangeScrip runs.
        /// </summary>
        public bool ChangeScripFlag;
        /// <summary>
        /// True, together with _mtfclicked, only while Multiframetimecall runs.
        /// </summary>
        public bool MultiframeFlag;
        private bool _mtfclicked;
        private bool resyncchart = true;

        /// <summary>The range of a minute or hour chart in days (0 is the current session only).</summary>
        public int RangeDays = 1;
        /// <summary>The range of a day, week or month chart in months.</summary>
        public int RangeMonths = 12;
        /// <summary>
        /// Range combo entries for day, week and month charts; NearestMonths rounds to the same 12
        /// to 120 months these stand for.
        /// </summary>
        public object[] ChartDailyMonths = { "1Y", "2Y", "3Y", "4Y", "5Y", "10Y" };
        /// <summary>
        /// Range combo entries for minute and hour charts; "Intra" is range 0, the current session.
        /// </summary>
        public object[] ChartMinHourDays = { "Intra", "1D", "2D", "3D", "5D", "10D", "15D", "30D" };

        /// <summary>
        /// Horizontal lines by key; the key is also the name of the chart object. Key parts such as
        /// "pivot", "hline" and "over" select groups for removal.
        /// </summary>
        internal readonly Dictionary<string, HorzLine> m_horzLines = new Dictionary<string, HorzLine>();
        /// <summary>
        /// Vertical lines by key, also used as the chart object name; day separators use
        /// "newsession" plus their record, user lines start with "vline".
        /// </summary>
        internal readonly Dictionary<string, VertLine> m_vertLines = new Dictionary<string, VertLine>();
        /// <summary>
        /// Weight of each drawn tool by object key; together with the colour dictionary, it gives
        /// DeleteDrawings the list of user objects to remove.
        /// </summary>
        internal readonly Dictionary<string, int> ChartToolsThicknessDictionary = new Dictionary<string, int>();
        internal readonly Dictionary<string, Color> ChartToolsColorDictionary = new Dictionary<string, Color>();
        /// <summary>
        /// Record, counted from 1, where the chart's last day starts; FindLastDay sets it and falls
        /// back to 1 for an empty chart.
        /// </summary>
        private int _lastDayRecord;
        /// <summary>
        /// Y value under the mouse at the last press or release.
        /// </summary>
        private double m_Value;
        /// <summary>
        /// Record under the mouse at the last press or release.
        /// </summary>
        private int m_Record;
        /// <summary>
        /// Series name to panel index, compared without case; GetSeries clears and refills it.
        /// </summary>
        private readonly Dictionary<string, int> m_SeriesNamesPanel = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        internal int IndicatorCount;
        public int _hidecnt;
        public int _showcnt;
        /// <summary>
        /// Running count per indicator name, zeroed for every mapped name in the constructor and
        /// again by ResetTechAnalysis.
        /// </summary>
        private readonly Dictionary<string, int> eachIndicatorCount = new Dictionary<string, int>();
        /// <summary>
        /// Key is the indicator name plus a suffix, value the bare name; the chart series name is
        /// rebuilt as the mapped name followed by that suffix.
        /// </summary>
        public readonly Dictionary<string, string> addedIndicatorMap = new Dictionary<string, string>();
        private string currentindicator;
        public bool _techAnalysis;
        public bool _pricestyle;
        private bool _quickorderVis;

        /// <summary>
        /// A key of PriceStyleMap. "Line Chart" and "Bar Chart" change the series types LoadHistory
        /// builds; other styles go through PriceStyleOf.
        /// </summary>
        public string Chartpricestyle = "Candle Chart";
        /// <summary>Price style names as the combos list them, against the toolbar labels.</summary>
        public readonly Dictionary<string, string> PriceStyleMap = new Dictionary<string, string>
        {
            { "Line Chart", "Line" }, { "Bar Chart", "Bar-Ch" }, { "Candle Chart", "Candle" },
            { "Candle Volume", "CanVol" }, { "EquiVolume", "Eq-Vol" }, { "EquiVolume Shadow", "E-Shad" },
            { "Heikin Ashi", "H-Ashi" }, { "Kagi", "KagiCh" }, { "Point & Figure", "P&&Fig" },
            { "Renko", "Renko" }, { "Three Line Break", "3LBrk" }
        };

        public bool DrawingLineStudy;
        public bool crosshairDrawing;
        /// <summary>
        /// While set, PriceUpdate still edits the bars but skips the chart repaint.
        /// </summary>
        public bool m_UserEditing;
        public bool EnablePivot;
        public bool EnableDaySep;
        public bool EnableCrosshair;
        public bool EnableDatabox;
        /// <summary>
        /// Read by LoadHistory: a volume panel is added only when this and _hasVolume are both
        /// true.
        /// </summary>
        public bool EnableVolPanel = true;

        /// <summary>When the chart was opened; names the folder its multi-frame drawings are kept in.</summary>
        public DateTime TimeNow = DateTime.Now;
        /// <summary>
        /// A quick order form opened from a popped-out chart is made topmost so it is not hidden
        /// behind the chart.
        /// </summary>
        public bool PoppedOut;
        /// <summary>
        /// The docked page holding the chart: UpdateTitle writes its text, and
        /// Document_ParentChanged only reacts to this page.
        /// </summary>
        public NUIDocument document;

        // Expert advisors: the strategy side (consensus report, alerts, back test) runs over these
        // and marks the chart so its interval, range, scrip and style stay fixed meanwhile.
        public bool _consensusReportRan;
        /// <summary>
        /// AddExpertAdvisor removes an advisor before adding it, so each one is listed once, at the
        /// end.
        /// </summary>
        public readonly List<ExpertAdvisor> _expertAdvisors = new List<ExpertAdvisor>();
        public bool Genalertchart;
        public bool Backtestchart;
        public readonly List<object> _data = new List<object>();

        // The bars the chart shows, the last one kept up to date by the live prices.
        private readonly List<DataManager.BarData> m_BarList = new List<DataManager.BarData>();
        /// <summary>
        /// False for contracts whose series is "INDEX" or contains "UND", and for files without a
        /// volume column; it decides whether volume is appended, shown and exported.
        /// </summary>
        private bool _hasVolume;
        /// <summary>
        /// Set only when AddSymbol was called, so ReleaseFeed gives the subscription back at most
        /// once for each watch taken.
        /// </summary>
        private bool _feedWatched;
        /// <summary>
        /// File charts have no feed, and skip live prices, reloads, interval and scrip changes,
        /// saving, titles and the quick order panel.
        /// </summary>
        private bool _isExcelChart;
        /// <summary>
        /// Record where a region-zoom drag began; -1 while no drag is in progress.
        /// </summary>
        private int _zoomStartRecord = -1;
        /// <summary>
        /// Name of the pivot kind drawn, or empty when pivots are off; LoadHistory redraws pivots
        /// only when it is non-empty.
        /// </summary>
        private string _pivotKind = "";

        #endregion

        #region Constructors

        /// <summary>
        /// Shared setup that both public constructors chain to before setting their own state.
        /// </summary>
        private ctlChart()
        {
            InitializeComponent();
            foreach (var name in Global.IndicatorNameMapped.Keys)
                eachIndicatorCount[name] = 0;
            // The floating toolbar's indicator combo lists the same names as the mapping used to
            // add and rebuild indicators.
            cboTechnicalAnalysis.Items.AddRange(Global.IndicatorNameMapped.Keys.Cast<object>().ToArray());
        }

        /// <summary>
        /// A live chart of a trading symbol: the history is loaded before the constructor returns, so
        /// the caller can tell from StockChartX1.RecordCount whether it came.
        /// </summary>
        public ctlChart(frmMain main, DDFDataManager ctlData, string symbol, string exchange,
            DataManager.Periodicity periodicity, int interval, int bars, bool poppedOut, bool tempApply) : this()
        {
            m_frmMain = main;
            m_ctlData = ctlData;
            m_Symbol = symbol ?? "";
            m_Exchange = exchange ?? "";
            m_Periodicity = periodicity;
            // A bar size of 0 or less would divide by zero in BarsForRange, so it becomes 1.
            m_BarSize = Math.Max(1, interval);
            PoppedOut = poppedOut;
            // The contract is looked up by exchange and symbol, then by symbol alone. Otherwise a
            // bare contract with an empty token is made, and that chart never takes a feed watch.
            _contract = ctlData.ReturnContractGivenExcgAndTrdSymbol(exchange, symbol) ??
                        ctlData.ReturnContractGivenSymbol(symbol) ??
                        new Contract { Exchange = m_Exchange, StrTrdSymbol = m_Symbol, Token = "", StrSeries = "" };
            // A null series becomes empty so the Contains test below and later "INDEX" checks
            // cannot fail.
            if (_contract.StrSeries == null) _contract.StrSeries = "";
            _hasVolume = _contract.StrSeries != "INDEX" && !_contract.StrSeries.Contains("UND");
            // Must follow the assignments of m_frmMain, m_Exchange, m_Periodicity and m_BarSize,
            // because BarsFor reads them to turn the bar count into a day or month range.
            SetRangeFromBars(bars);
            // An explicit bar count is kept as asked; with none, the count follows from the
            // default range.
            m_Bars = bars > 0 ? bars : BarsFor(m_Periodicity, m_BarSize);

            // Runs before LoadHistory because it sets the volume, day-separator and pivot flags
            // that LoadHistory reads.
            ApplyChartSettings();
            LoadHistory();
            // A chart with too few bars is not docked (DDFDataManager.GetChart), so it keeps no watch.
            if (StockChartX1.RecordCount > 3 && !string.IsNullOrEmpty(_contract.Token))
            {
                // Subscribes only after the history came, so live prices always have a last bar to
                // update.
                m_ctlData.AddSymbol(_contract);
                _feedWatched = true;
            }
            else RemoveWatch();
            // The default template goes on after the series exist, so it has something to style.
            if (tempApply) ApplyDefaultTemplate();
            UpdateChartIcon();
            ChangeDaysMonthsRange(m_Periodicity);
            // Once the chart is placed in a page, the page's own parent changes are watched, so
            // closing the document can release the feed and dispose the chart.
            ParentChanged += (s, e) =>
            {
                if (Parent != null) Parent.ParentChanged += Document_ParentChanged;
            };
            // Because ReleaseFeed clears _feedWatched first, this call does nothing when the
            // document close already released the feed.
            Disposed += (s, e) => ReleaseFeed();
        }

        /// <summary>A chart of the bars in a CSV or Excel file the user picks.</summary>
        public ctlChart(frmMain main, DDFDataManager ctlData, string title, bool importFromExcel) : this()
        {
            m_frmMain = main;
            m_ctlData = ctlData;
            _isExcelChart = true;
            // Only this constructor creates the settings form.
            m_frmSettings = new frmSettings(main);
            _contract = new Contract { Exchange = "", Token = "", StrTrdSymbol = title, StrSeries = "" };
            m_Symbol = title;
            mnuViewScrip.Enabled = false;
            mnuMTFC.Enabled = false;
            mnuDay.Enabled = false;
            ApplyChartSettings();
            if (importFromExcel) ImportFromExcel();
            // When the import did not produce a worksheet, the chart stays empty with its menus
            // disabled.
            if (_objWorksheet == null) return;
            // Takes m_Symbol as it stands after the import, since series names are built from
            // m_Symbol.
            _contract.StrTrdSymbol = m_Symbol;
            // Volume is judged by whether the import created a volume series, not by the contract.
            _hasVolume = StockChartX1.get_SeriesPanel(m_Symbol + ".volume") >= 0;
            // Without a volume column the chart holds four price series, like an index chart.
            if (!_hasVolume) _contract.StrSeries = "INDEX";
            m_Bars = StockChartX1.RecordCount;
            // Copies the imported records into m_BarList so the data box, pivots, separators and
            // export work on file charts too.
            ReadBarsFromChart();
            mnuViewScrip.Enabled = false;
            mnuMTFC.Enabled = false;
            mnuDay.Enabled = false;
        }

        #endregion

        #region Loading

        /// <summary>Minutes in one trading session of an exchange, and when it starts.</summary>
        private static int SessionMinutes(frmMain main, string exchange, out TimeSpan start)
        {
            string from, to;
            var api = main.DataApi;
            // "MCX" and "CDS" have their own session times; every other exchange uses the shared
            // equity times.
            if (exchange == "MCX")
            {
                from = api._mcxStartTime;
                to = api._mcxEndTime;
            }
            else if (exchange == "CDS")
            {
                from = api._cdsStartTime;
                to = api._cdsEndTime;
            }
            else
            {
                from = api._nsebseStartTime;
                to = api._nsebseEndTime;
            }
            TimeSpan end;
            // Unparseable or missing times fall back to 09:15 to 15:30, a 375-minute session.
            if (!TimeSpan.TryParse(from, out start)) start = new TimeSpan(9, 15, 0);
            if (!TimeSpan.TryParse(to, out end)) end = new TimeSpan(15, 30, 0);
            // Returns at least 60 minutes, so a session whose end comes before its start still
            // yields bars.
            return Math.Max(60, (int)(end - start).TotalMinutes);
        }

        /// <summary>
        /// How many bars of a periodicity and size cover a range: days (0 is the current session)
        /// for minute and hour charts, months otherwise.
        /// </summary>
        internal static int BarsForRange(frmMain main, string exchange, DataManager.Periodicity periodicity, int barSize, int daysOrMonths)
        {
            barSize = Math.Max(1, barSize);
            switch (periodicity)
            {
                case DataManager.Periodicity.Secondly:
                case DataManager.Periodicity.Minutely:
                case DataManager.Periodicity.Hourly:
                    TimeSpan start;
                    var minutes = SessionMinutes(main, exchange, out start);
                    // Bar length in minutes: hour bars are 60 × size, second bars size / 60,
                    // minute bars size; for example 15-second bars are 0.25 minutes.
                    var length = periodicity == DataManager.Periodicity.Hourly ? 60.0 * barSize : periodicity == DataManager.Periodicity.Secondly ? barSize / 60.0 : barSize;
                    // Rounded up so a partial last bar counts; a 375-minute session with 5-minute
                    // bars gives 75 bars, and 3 days give 225.
                    var perDay = (int)Math.Ceiling(minutes / length);
                    if (daysOrMonths > 0) return perDay * daysOrMonths;
                    // "Intra": the session so far, or the whole last session outside its hours.
                    var sinceOpen = (int)Math.Ceiling((DateTime.Now.TimeOfDay - start).TotalMinutes / length);
                    // Fewer than 30 bars since the open, or past the session's end, gives the
                    // whole session. For example 1-minute bars at 10:15 after a 09:15 open give
                    // 60, while at 09:30 they give 15, which is under 30, so 375 is returned.
                    return sinceOpen < 30 || sinceOpen > perDay ? perDay : sinceOpen;
                case DataManager.Periodicity.Daily:
                    // Counts 21 trading days per month: 12 months of 1-day bars give 252. The
                    // result is never below 4 bars.
                    return Math.Max(4, daysOrMonths * 21 / barSize);
                case DataManager.Periodicity.Weekly:
                    // Integer steps in this order: 12 months gives 12 × 52 / 12 = 52 weekly bars,
                    // and 1 month gives 4.
                    return Math.Max(4, daysOrMonths * 52 / 12 / barSize);
                default:
                    // Monthly and any other periodicity: one bar per month and size, at least 4
                    // bars.
                    return Math.Max(4, daysOrMonths / barSize);
            }
        }

        /// <summary>How many bars of a periodicity and size cover the chart's day or month range.</summary>
        internal int BarsFor(DataManager.Periodicity periodicity, int barSize)
        {
            var intraday = periodicity == DataManager.Periodicity.Minutely || periodicity == DataManager.Periodicity.Hourly ||
                           periodicity == DataManager.Periodicity.Secondly;
            return BarsForRange(m_frmMain, m_Exchange, periodicity, barSize, intraday ? RangeDays : RangeMonths);
        }

        /// <summary>Sets the day or month range from a number of bars asked for.</summary>
        private void SetRangeFromBars(int bars)
        {
            // A count of 0 or less keeps the current range.
            if (bars <= 0) return;
            switch (m_Periodicity)
            {
                case DataManager.Periodicity.Secondly:
                case DataManager.Periodicity.Minutely:
                case DataManager.Periodicity.Hourly:
                    // Set to 1 first so BarsFor returns the bars of exactly one day rather than of
                    // the current range or the "Intra" session.
                    RangeDays = 1;
                    var perDay = BarsFor(m_Periodicity, m_BarSize);
                    // For example 800 one-minute bars over a 375-minute day give 2.13, so 2 days;
                    // fewer bars than half a day still give 1.
                    RangeDays = Math.Max(1, (int)Math.Round(bars / (double)perDay));
                    break;
                case DataManager.Periodicity.Daily:
                    // 252 daily bars of size 1 are 12 months, which is one of the listed ranges.
                    RangeMonths = NearestMonths(bars * m_BarSize / 21.0);
                    break;
                case DataManager.Periodicity.Weekly:
                    // 104 weekly bars are 104 × 12 / 52 = 24 months.
                    RangeMonths = NearestMonths(bars * m_BarSize * 12 / 52.0);
                    break;
                default:
                    RangeMonths = NearestMonths(bars * m_BarSize);
                    break;
            }
        }

        /// <summary>
        /// Snaps a month count to the nearest range the combo offers.
        /// </summary>
        private static int NearestMonths(double months)
        {
            int[] listed = { 12, 24, 36, 48, 60, 120 };
            // OrderBy keeps the listed order on ties, so 18 months, which is as close to 12 as to
            // 24, becomes 12. Anything above 90 becomes 120.
            return listed.OrderBy(m => Math.Abs(m - months)).First();
        }

        /// <summary>
        /// Fetches the bars for the current symbol, periodicity, size and range, and rebuilds the
        /// price series with them; indicators, lines and separators are put back on the new bars.
        /// </summary>
        private bool LoadHistory()
        {
            List<DataManager.BarData> bars = null;
            try
            {
                // This chart is passed in as the subscriber of the request; a failed fetch is
                // logged and handled below like empty data.
                bars = m_ctlData.GetHistory(m_Symbol, this, m_Periodicity, m_BarSize, m_Bars);
            }
            catch (Exception ex)
            {
                DataManager.LogFile("History of " + m_Symbol + ": " + ex.Message, "Chart");
            }
            // When nothing came, the existing series and drawings are left untouched and the
            // caller sees false.
            if (bars == null || bars.Count == 0)
            {
                m_frmMain.ShowStatus("No data for " + m_Symbol, Color.Red);
                return false;
            }

            // Hidden while every series is removed and rebuilt, and shown again once indicators
            // are back.
            StockChartX1.Visible = false;
            StockChartX1.RemoveAllSeries();
            StockChartX1.Symbol = m_Symbol;
            var panel = StockChartX1.AddChartPanel();
            // A line chart only appends close values, drawn as a custom series in the tool colour
            // with weight 2.
            var line = Chartpricestyle == "Line Chart";
            var seriesType = Chartpricestyle == "Bar Chart" ? SeriesType.stBarSeries : SeriesType.stCandleStick;
            StockChartX1.AddSeries(m_Symbol + ".open", seriesType, panel);
            StockChartX1.AddSeries(m_Symbol + ".high", seriesType, panel);
            StockChartX1.AddSeries(m_Symbol + ".low", seriesType, panel);
            StockChartX1.AddSeries(m_Symbol + ".close", line ? SeriesType.stCustomSeries : seriesType, panel);
            StockChartX1.set_SeriesColor(m_Symbol + ".close", ColorTranslator.ToOle(line ? m_frmMain.AppSettings.ChartColorSettings.ToolColor : Color.Green));
            if (line) StockChartX1.set_SeriesWeight(m_Symbol + ".close", 2);
            // Added here so the volume panel comes below the price panel.
            if (_hasVolume && EnableVolPanel) AddVolumePanel();

            // The bar list is replaced as a whole; from here on it and the chart records match one
            // to one, record n being m_BarList[n - 1].
            m_BarList.Clear();
            m_BarList.AddRange(bars);
            foreach (var bar in m_BarList) AppendBar(bar, line);

            StockChartX1.PriceStyle = PriceStyleOf(Chartpricestyle);
            RestoreIndicators();
            StockChartX1.Visible = true;
            // Must come before the pivots are drawn, because pivot lines start at the last day's
            // first record.
            FindLastDay();
            if (EnableDaySep) DrawDaySeparators();
            if (EnablePivot && _pivotKind.Length > 0) DrawPivots(_pivotKind);
            // Horizontal and vertical lines, including separators and pivots, are drawn again from
            // their dictionaries over the new records.
            RepaintHorizontalLines(false, false);
            RepaintVerticalLines();
            StockChartX1.Update();
            return true;
        }

        private void AddVolumePanel()
        {
            var volumePanel = StockChartX1.AddChartPanel();
            // -1 means no panel was added, and then no volume series is created.
            if (volumePanel == -1) return;
            StockChartX1.AddSeries(m_Symbol + ".volume", SeriesType.stVolumeSeries, volumePanel);
            StockChartX1.set_SeriesColor(m_Symbol + ".volume", ColorTranslator.ToOle(ColorTranslator.FromHtml("#478BE3")));
            StockChartX1.set_SeriesWeight(m_Symbol + ".volume", 3);
        }

        /// <summary>
        /// X values on the chart are julian dates built down to the second from the bar's time.
        /// </summary>
        private double JulianOf(DateTime date)
        {
            return StockChartX1.ToJulianDate(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second);
        }

        /// <summary>
        /// Also called with the date of a bar already shown, when BarUpdate or PriceUpdate change
        /// that bar.
        /// </summary>
        private void AppendBar(DataManager.BarData bar, bool line)
        {
            var jdate = JulianOf(bar.TradeDate);
            // A line chart has no open, high or low values.
            if (!line)
            {
                StockChartX1.AppendValue(m_Symbol + ".open", jdate, bar.OpenPrice);
                StockChartX1.AppendValue(m_Symbol + ".high", jdate, bar.HighPrice);
                StockChartX1.AppendValue(m_Symbol + ".low", jdate, bar.LowPrice);
            }
            StockChartX1.AppendValue(m_Symbol + ".close", jdate, bar.ClosePrice);
            if (_hasVolume) StockChartX1.AppendValue(m_Symbol + ".volume", jdate, bar.Volume);
        }

        /// <summary>
        /// Line, bar and candle charts all fall to psPrice; their look comes from the series types
        /// LoadHistory chose.
        /// </summary>
        private static PriceStyle PriceStyleOf(string style)
        {
            switch (style)
            {
                case "Point & Figure": return PriceStyle.psPointAndFigure;
                case "Renko": return PriceStyle.psRenko;
                case "Kagi": return PriceStyle.psKagi;
                case "Three Line Break": return PriceStyle.psThreeLineBreak;
                case "EquiVolume": return PriceStyle.psEquiVolume;
                case "EquiVolume Shadow": return PriceStyle.psEquiVolumeShadow;
                case "Candle Volume": return PriceStyle.psCandleVolume;
                case "Heikin Ashi": return PriceStyle.psHeikinAshi;
                default: return PriceStyle.psPrice;
            }
        }

        /// <summary>Puts the indicators of addedIndicatorMap back under their names after the series were rebuilt.</summary>
        private void RestoreIndicators()
        {
            foreach (var added in addedIndicatorMap.ToList())
            {
                var indicator = added.Value;
                if (!Global.IndicatorNameMapped.ContainsKey(indicator)) continue;
                // The key minus the bare name, for example key "RSI2" with value "RSI" gives
                // suffix "2", which is added to the mapped series name.
                var suffix = added.Key.Substring(indicator.Length);
                // Overlay indicators share panel 0 with the prices; each other indicator gets a
                // panel of its own.
                var panel = IsOverlay(indicator) ? 0 : StockChartX1.AddChartPanel();
                // Once a panel cannot be added, the remaining indicators are not restored.
                if (panel == -1) break;
                StockChartX1.AddIndicatorSeries(
                    (Indicator)Enum.Parse(typeof(Indicator), Global.IndicatorPiStockChartxMap[indicator]),
                    Global.IndicatorNameMapped[indicator] + suffix, panel, false);
            }
        }

        /// <summary>The bars of a chart whose values came from elsewhere (a file), read back from the chart.</summary>
        private void ReadBarsFromChart()
        {
            m_BarList.Clear();
            // Chart records count from 1, so the bar list is filled in record order.
            for (var r = 1; r <= StockChartX1.RecordCount; r++)
            {
                m_BarList.Add(new DataManager.BarData
                {
                    TradeDate = DateOfRecord(r),
                    OpenPrice = StockChartX1.get_ValueByIndex(m_Symbol + ".open", r),
                    HighPrice = StockChartX1.get_ValueByIndex(m_Symbol + ".high", r),
                    LowPrice = StockChartX1.get_ValueByIndex(m_Symbol + ".low", r),
                    ClosePrice = StockChartX1.get_ValueByIndex(m_Symbol + ".close", r),
                    Volume = _hasVolume ? StockChartX1.get_ValueByIndex(m_Symbol + ".volume", r) : 0
                });
            }
        }

        private DateTime DateOfRecord(int record)
        {
            var text = StockChartX1.FromJulianDate(StockChartX1.get_JDateByIndex(record));
            DateTime date;
            // A date the current culture cannot parse becomes DateTime.MinValue rather than
            // failing.
            return DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date) ? date : DateTime.MinValue;
        }

        /// <summary>Record where the last day of the chart starts (pivot lines start there).</summary>
        private void FindLastDay()
        {
            _lastDayRecord = 1;
            if (m_BarList.Count == 0) return;
            var lastDay = m_BarList[m_BarList.Count - 1].TradeDate.Date;
            // Walks back while the date matches the last bar's date. For bars dated Mon, Tue, Tue,
            // Tue the result is record 2.
            for (var i = m_BarList.Count - 1; i >= 0; i--)
            {
                if (m_BarList[i].TradeDate.Date != lastDay) break;
                _lastDayRecord = i + 1;
            }
        }

        /// <summary>Reloads the chart in its current periodicity, size and range.</summary>
        private void ReloadChart()
        {
            // A name unique to this chart and moment, so concurrent reloads of different charts do
            // not share a file.
            var drawings = Path.Combine(Path.GetTempPath(), "chart" + GetHashCode() + "_" + DateTime.Now.Ticks);
            // Drawings are saved before LoadHistory rebuilds the series, because the rebuild
            // removes them.
            StockChartX1.SaveObjectTemplate(drawings);
            m_Bars = BarsFor(m_Periodicity, m_BarSize);
            // Drawings come back only when the new history arrived; otherwise the old chart is
            // still showing them.
            if (LoadHistory()) RestoreDrawings(drawings);
            try
            {
                // The temporary file is removed in every case; a failed delete is ignored.
                File.Delete(drawings);
            }
            catch (Exception)
            {
            }
            UpdateTitle();
        }

        /// <summary>Puts back the drawings (trend lines, studies, markers, texts) saved in an object template.</summary>
        private void RestoreDrawings(string path)
        {
            if (!File.Exists(path)) return;
            // Loads trend lines, studies, markers and texts; the keyed lines below are redrawn
            // separately from their dictionaries.
            StockChartX1.LoadObjectTemplate(path);
            // Horizontal and vertical lines and separators are drawn from their own lists.
            RepaintHorizontalLines(false, false);
            RepaintVerticalLines();
        }

        private void UpdateTitle()
        {
            // A chart not yet placed in a document, or built from a file, keeps its title.
            if (document == null || _isExcelChart) return;
            document.Text = m_ctlData.GetChartTitle(m_Exchange, m_Symbol, m_Periodicity, m_BarSize);
        }

        /// <summary>Applies the default template of the settings, when one is chosen.</summary>
        private void ApplyDefaultTemplate()
        {
            var settings = m_frmMain.AppSettings.ChartColorSettings;
            if (!settings.DefaultTemplate) return;
            // Option 2 wins, then option 3; otherwise the first template address is used.
            var name = settings.RboTemplate2 ? settings.TemplateAddress2 : settings.RboTemplate3 ? settings.TemplateAddress3 : settings.TemplateAddress1;
            if (string.IsNullOrEmpty(name)) return;
            // A relative name is looked up under the application's Res\Templates folder.
            var path = Path.IsPathRooted(name) ? name : Path.Combine(Application.StartupPath, "Res", "Templates", name);
            // A name without an extension is also tried with ".sct".
            if (!File.Exists(path) && Path.GetExtension(path) == "") path += ".sct";
            if (!File.Exists(path)) return;
            try
            {
                // A template that fails to load is logged and the chart keeps its current look.
                StockChartX1.LoadGeneralTemplate(path);
            }
            catch (Exception ex)
            {
                DataManager.LogFile("Template " + path + ": " + ex.Message, "Chart");
            }
        }

        /// <summary>Takes the chart look and the chart options from the user settings.</summary>
        private void ApplyChartSettings()
        {
            var settings = m_frmMain.AppSettings.ChartColorSettings;
            StockChartX1.UpColor = settings.UpTickColor;
            StockChartX1.DownColor = settings.DownTickColor;
            StockChartX1.LineColor = settings.ToolColor;
            StockChartX1.HorizontalSeparators = settings.PanelSeparator;
            StockChartX1.XGrid = settings.XGrid;
            StockChartX1.YGrid = settings.YGrid;
            StockChartX1.ThreeDStyle = settings.ThreeDStyle;
            StockChartX1.DarvasBoxes = settings.DarvasBox;
            EnableVolPanel = settings.PanelVolume;
            mnuVolume.Checked = settings.PanelVolume;
            // Day separators are only kept for minute, hour and second charts, whatever the
            // setting says.
            EnableDaySep = settings.DaySeparator && IsIntraday;
            mnuDaySeperator.Checked = EnableDaySep;
            EnableCrosshair = settings.CrossHair;
            menuCrossHair.Checked = settings.CrossHair;
            StockChartX1.CrossHairs = settings.CrossHair;
            // Crosshairs and region zoom share the mouse, so region zoom is disabled while
            // crosshairs are on.
            mnuZoomSelectedRegion.Enabled = !settings.CrossHair;
            EnableDatabox = settings.DataBox;
            mnuOHLChover.Checked = settings.DataBox;
            ohlcText.Visible = settings.DataBox;
            if (settings.PivotLines)
            {
                EnablePivot = true;
                // Camarilla takes precedence, then Fibonacci, then Woodie; otherwise the basic
                // kind is used.
                _pivotKind = settings.CamarillaPivot ? "Camarilla" : settings.FibonacciPivot ? "Fibonacci" : settings.WoodiesPivot ? "Woodie" : "Basic";
                // Only the menu and kind are set here; LoadHistory draws the lines once bars
                // exist.
                PivotCommand(_pivotKind).Checked = true;
            }
            ToolbarChartMenu.Visible = settings.FloatingToolbar;
            mnuViewToolBar.Checked = settings.FloatingToolbar;
            mnuViewToolBar.Properties.Visible = settings.FloatingToolbar;
            Quicklimitorderdisplay(settings.QuickLimitOrder);
        }

        private bool IsIntraday
        {
            get
            {
                return m_Periodicity == DataManager.Periodicity.Minutely || m_Periodicity == DataManager.Periodicity.Hourly ||
                       m_Periodicity == DataManager.Periodicity.Secondly;
            }
        }

        #endregion

        #region Feed

        /// <summary>Stops the chart's watch on its symbol and gives back its feed subscription.</summary>
        private void ReleaseFeed()
        {
            // Returns at once when there is no watch, so repeated close and dispose events release
            // the feed once.
            if (!_feedWatched) return;
            _feedWatched = false;
            RemoveWatch();
            // Subscriptions are keyed by exchange and token, so this must run while _contract is
            // still the watched one.
            m_ctlData.RemoveAllsubscriptionsChart(_contract.Exchange + "_" + _contract.Token);
        }

        private void RemoveWatch()
        {
            // Walks backward so that RemoveAt does not shift entries not yet checked.
            for (var i = m_ctlData.m_WatchList.Count - 1; i >= 0; i--)
            {
                if (m_ctlData.m_WatchList[i].Subscriber == this) m_ctlData.m_WatchList.RemoveAt(i);
            }
            m_ctlData.RemoveSymbolWatch(_contract.Exchange + "_" + _contract.Token, this);
        }

        /// <summary>A chart whose document was closed stops taking prices and is disposed.</summary>
        private void Document_ParentChanged(object sender, EventArgs e)
        {
            var page = (Control)sender;
            // Reacts only when this chart's own page has lost its parent, which is how a closed
            // document shows up.
            if (page.Parent != null || page != document) return;
            // Unsubscribes first, so later parent changes of the page are not handled again.
            page.ParentChanged -= Document_ParentChanged;
            ReleaseFeed();
            // Disposal is posted to the main form so it runs after the current event has finished,
            // not during it.
            m_frmMain.BeginInvoke(new MethodInvoker(Dispose));
        }

        public IntPtr GetHandle()
        {
            // Returns IntPtr.Zero before the window exists, so reading Handle does not create it
            // early.
            return IsHandleCreated ? Handle : IntPtr.Zero;
        }

        /// <summary>A bar of the watched symbol finished: its final values replace the chart's.</summary>
        public void BarUpdate(string Symbol, DataManager.Periodicity BarType, int BarSize, DataManager.BarData Bar, bool IsNewBar)
        {
            // Feed callbacks may arrive on another thread; the call is re-queued on the main
            // form's thread and this one returns.
            if (m_frmMain.InvokeRequired)
            {
                m_frmMain.BeginInvoke(new MethodInvoker(() => BarUpdate(Symbol, BarType, BarSize, Bar, IsNewBar)));
                return;
            }
            if (IsDisposed || Bar == null || !string.Equals(Symbol, m_Symbol, StringComparison.OrdinalIgnoreCase)) return;
            // Bars of another periodicity or size are not this chart's bars.
            if (BarType != m_Periodicity || BarSize != m_BarSize) return;
            var index = m_BarList.FindLastIndex(b => b.TradeDate == Bar.TradeDate);
            // Only a bar already on the chart is replaced; new bars are opened by PriceUpdate.
            if (index < 0) return;
            m_BarList[index] = new DataManager.BarData
            {
                TradeDate = Bar.TradeDate, OpenPrice = Bar.OpenPrice, HighPrice = Bar.HighPrice,
                LowPrice = Bar.LowPrice, ClosePrice = Bar.ClosePrice, Volume = Bar.Volume
            };
            // Sends the finished values to the chart under the bar's date.
            AppendBar(m_BarList[index], Chartpricestyle == "Line Chart");
        }

        /// <summary>
        /// A price of the watched symbol: it moves the last bar, or opens a new one when it falls
        /// in the next bar of the chart's periodicity.
        /// </summary>
        public void PriceUpdate(string Symbol, DateTime TradeDate, double LastPrice, long Volume)
        {
            // Same thread hand-off as BarUpdate: the update is posted to the main form and applied
            // there.
            if (m_frmMain.InvokeRequired)
            {
                m_frmMain.BeginInvoke(new MethodInvoker(() => PriceUpdate(Symbol, TradeDate, LastPrice, Volume)));
                return;
            }
            // File charts take no prices, and a chart with no bars has no last bar to continue.
            if (IsDisposed || _isExcelChart || m_BarList.Count == 0) return;
            if (!string.Equals(Symbol, m_Symbol, StringComparison.OrdinalIgnoreCase)) return;
            // The bar time this price is filed under, for the chart's periodicity and size; it is
            // compared with the last bar's time below.
            var start = RayApi.BarStart(TradeDate, m_Periodicity.ToString(), m_BarSize);
            var last = m_BarList[m_BarList.Count - 1];
            // Prices belonging to a bar older than the last one are dropped.
            if (start < last.TradeDate) return;
            if (start == last.TradeDate)
            {
                // High and low only widen and the close takes the new price; Volume is added, so
                // each call's volume is counted once in the bar.
                last.HighPrice = Math.Max(last.HighPrice, LastPrice);
                last.LowPrice = Math.Min(last.LowPrice, LastPrice);
                last.ClosePrice = LastPrice;
                last.Volume += Volume;
            }
            else
            {
                // A price past the last bar opens a new bar with all four prices equal to it.
                last = new DataManager.BarData
                {
                    TradeDate = start, OpenPrice = LastPrice, HighPrice = LastPrice, LowPrice = LastPrice,
                    ClosePrice = LastPrice, Volume = Volume
                };
                m_BarList.Add(last);
            }
            AppendBar(last, Chartpricestyle == "Line Chart");
            // The repaint is skipped while the user is editing a drawing; the data is still
            // updated.
            if (!m_UserEditing) StockChartX1.Update();
        }

        public void NewTimeStamp(DateTime TimeStamp)
        {
            // TimeNow names the drawings folder in FrameFile, so after this call frames are saved
            // and found under the new time.
            TimeNow = TimeStamp;
        }

        #endregion

        #region Interval, range and style

        /// <summary>
        /// Shows the chart in another interval: "5M" minutes, "1H" hours, "Day", "Wkl" or "Mo". The
        /// drawings of the frame left are kept for it, and those kept for the new one come back.
        /// </summary>
        public void Multiframetimecall(string frame)
        {
            if (string.IsNullOrEmpty(frame) || _isExcelChart) return;
            frame = frame.Trim();
            DataManager.Periodicity periodicity;
            var size = 1;
            // The frame codes are "Day", "Wkl" and "Mo", or a number followed by "M" or "H", for
            // example "15M" for 15-minute bars or "2H" for 2-hour bars. Anything else, a missing
            // number or a number below 1 is ignored.
            if (frame == "Day") periodicity = DataManager.Periodicity.Daily;
            else if (frame == "Wkl") periodicity = DataManager.Periodicity.Weekly;
            else if (frame == "Mo") periodicity = DataManager.Periodicity.Monthly;
            else if (frame.EndsWith("M") || frame.EndsWith("H"))
            {
                if (!int.TryParse(frame.Substring(0, frame.Length - 1), out size) || size < 1) return;
                periodicity = frame.EndsWith("H") ? DataManager.Periodicity.Hourly : DataManager.Periodicity.Minutely;
            }
            else return;

            Cursor = Cursors.WaitCursor;
            _mtfclicked = true;
            MultiframeFlag = true;
            // The drawings of the frame left are kept under its bar size (Res\Drawings).
            if (m_frmMain.m_ActiveChart == this) m_frmMain.SaveTemplateAndDrawings();
            var oldFrame = FrameFile(m_Periodicity, m_BarSize);
            // Saved while m_Periodicity and m_BarSize still describe the frame being left, since
            // FrameFile names the file from them.
            if (oldFrame != null) StockChartX1.SaveObjectTemplate(oldFrame);

            var wasIntraday = IsIntraday;
            m_Periodicity = periodicity;
            m_BarSize = size;
            MfBarSize = size;
            // Separators are cleared when moving between intraday and other frames, or when they
            // are on for a non-intraday frame.
            if (IsIntraday != wasIntraday || (!IsIntraday && EnableDaySep)) DisableDaySepForFrame();
            // BarsFor reads RangeDays or RangeMonths depending on the new periodicity, so the
            // range kept for that kind of chart is used.
            m_Bars = BarsFor(m_Periodicity, m_BarSize);
            if (LoadHistory())
            {
                var newFrame = FrameFile(m_Periodicity, m_BarSize);
                // Drawings saved earlier for this frame come back only after a successful load; a
                // frame never saved has no file.
                if (newFrame != null) RestoreDrawings(newFrame);
            }
            UpdateTitle();
            ChangeDaysMonthsRange(m_Periodicity);
            UpdateChartIcon();
            MultiframeFlag = false;
            _mtfclicked = false;
            Cursor = Cursors.Default;
        }

        /// <summary>File under Res\Drawings\&lt;opened&gt; that keeps this chart's drawings for one frame.</summary>
        private string FrameFile(DataManager.Periodicity periodicity, int barSize)
        {
            // Contracts without a token, and file charts, keep no per-frame drawings.
            if (string.IsNullOrEmpty(_contract.Token)) return null;
            // Slashes and colons are stripped from the culture-formatted opening time, and the
            // text is split on whitespace into its date and time parts for the folder name.
            var time = TimeNow.ToString().Replace("/", "").Replace(":", "").Split();
            var folder = Path.Combine(Application.StartupPath, "Res", "Drawings", time[0] + "_" + (time.Length > 1 ? time[1] : ""));
            try
            {
                Directory.CreateDirectory(folder);
            }
            catch (Exception)
            {
                // When the folder cannot be made, no file is used and the frame's drawings are
                // neither saved nor restored.
                return null;
            }
            // One file per exchange, token, periodicity and bar size, for example
            // "MF_<exchange>_<token>_Minutely_15".
            return Path.Combine(folder, "MF_" + _contract.Exchange + "_" + _contract.Token + "_" + periodicity + "_" + barSize);
        }

        private void DisableDaySepForFrame()
        {
            RemoveDaySeparators();
            EnableDaySep = EnableDaySep && IsIntraday;
            mnuDaySeperator.Checked = EnableDaySep;
            // The separator menu is usable only on intraday charts.
            mnuDaySeperator.Enabled = IsIntraday;
        }

        /// <summary>Reloads the chart over another range: days for minute and hour charts, months otherwise.</summary>
        public void Dayschange(int val)
        {
            if (_isExcelChart || val < 0) return;
            // For intraday charts 0 means "Intra", the current session; for other charts 0 becomes
            // 12 months.
            if (IsIntraday) RangeDays = val;
            else RangeMonths = val == 0 ? 12 : val;
            Cursor = Cursors.WaitCursor;
            ReloadChart();
            Cursor = Cursors.Default;
        }

        /// <summary>Fills the range list for a periodicity: days for minute and hour charts, years otherwise.</summary>
        internal void ChangeDaysMonthsRange(DataManager.Periodicity periodicity)
        {
            cboDaysChart.Items.Clear();
            if (periodicity == DataManager.Periodicity.Minutely || periodicity == DataManager.Periodicity.Hourly ||
                periodicity == DataManager.Periodicity.Secondly)
                cboDaysChart.Items.AddRange(ChartMinHourDays);
            else
                cboDaysChart.Items.AddRange(ChartDailyMonths);
        }

        /// <summary>Writes the floating toolbar's interval, range and style labels from the chart's state.</summary>
        internal void UpdateChartIcon()
        {
            switch (m_Periodicity)
            {
                case DataManager.Periodicity.Minutely:
                case DataManager.Periodicity.Hourly:
                    DisplayToolbarIntervalText(m_Periodicity, m_BarSize);
                    DisplayToolbarDaysMenusettings(RangeDays);
                    break;
                case DataManager.Periodicity.Weekly:
                    mnuMTFC.Properties.Text = "Wkl";
                    ChangeMonthtoyearsettings(RangeMonths);
                    break;
                case DataManager.Periodicity.Monthly:
                    mnuMTFC.Properties.Text = " Mo";
                    ChangeMonthtoyearsettings(RangeMonths);
                    break;
                default:
                    mnuMTFC.Properties.Text = " Day";
                    ChangeMonthtoyearsettings(RangeMonths);
                    break;
            }
            // Chartpricestyle is only changed through ChartPriceStyle, which accepts keys of this
            // map alone, so the lookup finds the label.
            mnuPriceStyleChart.Properties.Text = PriceStyleMap[Chartpricestyle];
        }

        /// <summary>Applies a price style picked on either toolbar.</summary>
        public void ChartPriceStyle(string style)
        {
            // Names that are not price styles are ignored.
            if (!PriceStyleMap.ContainsKey(style)) return;
            _pricestyle = true;
            Chartpricestyle = style;
            ChangePriceStyle(style);
            StockChartX1.Update();
        }

        /// <summary>The floating toolbar's style label for a style; styles that are not time-based drop the day separator.</summary>
        internal void PriceStyleName(string style)
        {
            if (style == null || !PriceStyleMap.ContainsKey(style)) return;
            var label = PriceStyleMap[style];
            // Some labels are padded on the left with spaces to a fixed width; callers compare
            // labels after Trim, so the padding does not matter there.
            switch (style)
            {
                case "EquiVolume":
                case "Heikin Ashi":
                case "Three Line Break":
                    label = label.PadLeft(7);
                    break;
                case "Point & Figure":
                    label = label.PadLeft(8);
                    break;
                case "Renko":
                    label = label.PadLeft(6);
                    break;
            }
            mnuPriceStyleChart.Properties.Text = label;
            // Only line, bar and candle charts are time-based; for other styles the separator menu
            // is unchecked.
            if (style != "Line Chart" && style != "Bar Chart" && style != "Candle Chart")
                mnuDaySeperator.Checked = false;
            if (cboPriceStyleChart.Items.Contains(style)) cboPriceStyleChart.SelectedItem = style;
        }

        /// <summary>Turns the day separators off and locks their menu (for styles that are not time-based).</summary>
        private void DisableDaySep()
        {
            RemoveDaySeparators();
            mnuDaySeperator.Checked = false;
            mnuDaySeperator.Enabled = false;
            StockChartX1.Update();
        }

        #endregion

        #region Toolbar menus

        private void mnuMTFC_Click(object sender, CommandEventArgs e)
        {
            // With the floating toolbar, the chart's own combos are used; otherwise the combos on
            // the main form's fixed toolbar are used.
            if (m_frmMain.AppSettings.ChartColorSettings.FloatingToolbar)
            {
                cboDaysChart.Visible = false;
                cboTechnicalAnalysis.Visible = false;
                cboPriceStyleChart.Visible = false;
                // Only the interval combo is shown, already dropped down, and the other menu items
                // stay disabled until the choice is made.
                cboIntervalFrames.Visible = true;
                cboIntervalFrames.DroppedDown = true;
                DisableMenuItems();
            }
            else
            {
                m_frmMain.cboDaysChartFixed.Visible = false;
                m_frmMain.cboTechnicalAnalysisFixed.Visible = false;
                m_frmMain.cboPriceStyleChartFixed.Visible = false;
                m_frmMain.cboIntervalFrameFixed.Visible = true;
                m_frmMain.cboIntervalFrameFixed.DroppedDown = true;
                m_frmMain.DisableToolBarItem();
            }
        }

        private void mnuTechAnalysis_Click(object sender, CommandEventArgs e)
        {
            // Marks that an indicator is being picked; ResetTechAnalysis or an unknown pick clears
            // the flag again.
            _techAnalysis = true;
            if (m_frmMain.AppSettings.ChartColorSettings.FloatingToolbar)
            {
                cboDaysChart.Visible = false;
                cboIntervalFrames.Visible = false;
                cboPriceStyleChart.Visible = false;
                cboTechnicalAnalysis.Visible = true;
                cboTechnicalAnalysis.DroppedDown = true;
                DisableMenuItems();
            }
            else
            {
                m_frmMain.cboDaysChartFixed.Visible = false;
                m_frmMain.cboIntervalFrameFixed.Visible = false;
                m_frmMain.cboPriceStyleChartFixed.Visible = false;
                m_frmMain.cboTechnicalAnalysisFixed.Visible = true;
                m_frmMain.cboTechnicalAnalysisFixed.DroppedDown = true;
                m_frmMain.DisableToolBarItem();
            }
        }

        private void mnuPriceStyleChart_Click(object sender, CommandEventArgs e)
        {
            _pricestyle = true;
            if (m_frmMain.AppSettings.ChartColorSettings.FloatingToolbar)
            {
                cboDaysChart.Visible = false;
                cboIntervalFrames.Visible = false;
                cboTechnicalAnalysis.Visible = false;
                cboPriceStyleChart.Visible = true;
                cboPriceStyleChart.DroppedDown = true;
                DisableMenuItems();
            }
            else
            {
                m_frmMain.cboDaysChartFixed.Visible = false;
                m_frmMain.cboIntervalFrameFixed.Visible = false;
                m_frmMain.cboTechnicalAnalysisFixed.Visible = false;
                m_frmMain.cboPriceStyleChartFixed.Visible = true;
                m_frmMain.cboPriceStyleChartFixed.DroppedDown = true;
                m_frmMain.DisableToolBarItem();
            }
        }

        private void cboTechnicalAnalysis_DropDownClosed(object sender, EventArgs e)
        {
            cboTechnicalAnalysis.Visible = false;
            // Uses the typed text when nothing from the list was selected.
            var itemText = cboTechnicalAnalysis.SelectedItem == null ? cboTechnicalAnalysis.Text : cboTechnicalAnalysis.GetItemText(cboTechnicalAnalysis.SelectedItem);
            if (string.IsNullOrEmpty(itemText))
            {
                // An empty choice removes all indicators.
                ResetTechAnalysis();
                return;
            }
            // Text that is not an indicator name only closes the picker.
            if (!Global.IndicatorNameMapped.ContainsKey(itemText))
            {
                _techAnalysis = false;
                EnableMenuItems();
                return;
            }
            AddIndicator(itemText);
            EnableMenuItems();
        }

        private void cboPriceStyleChart_DropDownClosed(object sender, EventArgs e)
        {
            cboPriceStyleChart.Visible = false;
            if (cboPriceStyleChart.SelectedItem != null)
            {
                var style = cboPriceStyleChart.GetItemText(cboPriceStyleChart.SelectedItem);
                // The toolbar label is compared trimmed, so choosing the style already shown does
                // nothing.
                if (mnuPriceStyleChart.Properties.Text.Trim() != PriceStyleMap[style])
                {
                    ChartPriceStyle(style);
                    PriceStyleName(style);
                }
            }
            // Menus are re-enabled whether or not a style was picked.
            _pricestyle = false;
            EnableMenuItems();
        }

        private void mnuExpand_Click(object sender, CommandEventArgs e)
        {
            // The label ">>" means the items are hidden and should be shown.
            ShowhideMenuItems(mnuExpand.Properties.Text == ">>");
        }

        private void mnuBuySymbolChart_Click(object sender, CommandEventArgs e)
        {
            m_frmMain.mnuBuySymbol.PerformClick();
        }

        private void mnuSellSymbolChart_Click(object sender, CommandEventArgs e)
        {
            m_frmMain.mnuSellSymbol.PerformClick();
        }

        private void mnuExitSymbolChart_Click(object sender, CommandEventArgs e)
        {
            m_frmMain.mnuExitSymbol.PerformClick();
        }

        private void mnuTextChart_Click(object sender, CommandEventArgs e)
        {
            m_frmMain.mnuText.PerformClick();
        }

        private void mnuTemplateChart_Click(object sender, CommandEventArgs e)
        {
            m_frmMain.cmdTemplate.PerformClick();
        }

        /// <summary>Shows another trading symbol of the same exchange in this chart.</summary>
        private void mnuViewScrip_Click(object sender, CommandEventArgs e)
        {
            if (_isExcelChart) return;
            Dictionary<string, Contract> contracts;
            // Only symbols of the chart's own exchange are offered; an exchange with no contracts
            // opens nothing.
            if (!m_frmMain.ContractDictionary.TryGetValue(m_Exchange, out contracts)) return;
            using (var dialog = new Form
            {
                Text = "Change Scrip", FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent,
                ClientSize = new Size(260, 70), MaximizeBox = false, MinimizeBox = false, ShowInTaskbar = false
            })
            {
                var symbols = new ComboBox { Location = new Point(8, 8), Width = 244, AutoCompleteMode = AutoCompleteMode.SuggestAppend, AutoCompleteSource = AutoCompleteSource.ListItems };
                // Distinct, non-empty trading symbols in sorted order, completed as the user
                // types.
                symbols.Items.AddRange(contracts.Values.Select(c => c.StrTrdSymbol).Where(s => !string.IsNullOrEmpty(s)).Distinct().OrderBy(s => s).Cast<object>().ToArray());
                symbols.Text = m_Symbol;
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(96, 38) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(177, 38) };
                dialog.Controls.AddRange(new Control[] { symbols, ok, cancel });
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                var contract = m_ctlData.ReturnContractGivenExcgAndTrdSymbol(m_Exchange, symbols.Text.Trim());
                // An unknown symbol, or the one already shown, leaves the chart as it is.
                if (contract == null || contract.StrTrdSymbol == m_Symbol) return;
                ChangeScrip(contract);
            }
        }

        private void ChangeScrip(Contract contract)
        {
            ChangeScripFlag = true;
            // The outgoing symbol's template and drawings are saved while it is still the chart's
            // symbol.
            if (m_frmMain.m_ActiveChart == this) m_frmMain.SaveTemplateAndDrawings();
            // Must come before _contract is replaced, since the subscription key is built from the
            // current contract.
            ReleaseFeed();
            _contract = contract;
            if (_contract.StrSeries == null) _contract.StrSeries = "";
            m_Symbol = contract.StrTrdSymbol;
            _hasVolume = _contract.StrSeries != "INDEX" && !_contract.StrSeries.Contains("UND");
            // Drawings and lines belong to the old symbol's prices, so all of them are removed.
            DeleteDrawings(true);
            m_Bars = BarsFor(m_Periodicity, m_BarSize);
            // A new watch is taken only when history came and the contract has a token.
            if (LoadHistory() && !string.IsNullOrEmpty(_contract.Token))
            {
                m_ctlData.AddSymbol(_contract);
                _feedWatched = true;
            }
            UpdateTitle();
            QuickOrderQty();
            ChangeScripFlag = false;
        }

        #endregion

        #region Chart menu: crosshair, data box, lines, separators, pivots, volume, toolbar

        private void menuCrossHair_Click(object sender, CommandEventArgs e)
        {
            menuCrossHair.Checked = !menuCrossHair.Checked;
            StockChartX1.CrossHairs = menuCrossHair.Checked;
            // Region zoom is disabled while crosshairs are on, and enabled when they are turned
            // off.
            mnuZoomSelectedRegion.Enabled = !menuCrossHair.Checked;
            if (menuCrossHair.Checked) crosshairDrawing = false;
            StockChartX1.Update();
        }

        private void mnuOHLChover_Click(object sender, CommandEventArgs e)
        {
            mnuOHLChover.Checked = !mnuOHLChover.Checked;
            ohlcText.Visible = mnuOHLChover.Checked;
            if (mnuOHLChover.Checked) ohlcText.BringToFront();
        }

        private void mnuZoomSelectedRegion_Click(object sender, CommandEventArgs e)
        {
            mnuZoomSelectedRegion.Checked = !mnuZoomSelectedRegion.Checked;
            // Entering or leaving zoom mode forgets any drag already started.
            _zoomStartRecord = -1;
            StockChartX1.Cursor = mnuZoomSelectedRegion.Checked ? Cursors.SizeWE : Cursors.Default;
        }

        private void mnuDaySeperator_Click(object sender, CommandEventArgs e)
        {
            mnuDaySeperator.Checked = !mnuDaySeperator.Checked;
            // Checking the menu on a non-intraday chart keeps the separators off.
            EnableDaySep = mnuDaySeperator.Checked && IsIntraday;
            if (EnableDaySep) DrawDaySeparators();
            else RemoveDaySeparators();
            StockChartX1.Update();
        }

        /// <summary>Vertical "newsession" lines where each day of an intraday chart starts.</summary>
        private void DrawDaySeparators()
        {
            RemoveDaySeparators();
            // Starts at the second bar, comparing each bar's date with the previous one. If bars 1
            // to 75 fall on one day and 76 onward on the next, the loop meets i = 75 and stores
            // record 76 under "newsession76".
            for (var i = 1; i < m_BarList.Count; i++)
            {
                if (m_BarList[i].TradeDate.Date == m_BarList[i - 1].TradeDate.Date) continue;
                m_vertLines["newsession" + (i + 1)] = new VertLine { Panel = 0, XValue = i + 1, thickness = 1, color = Color.Gray };
            }
            RepaintVerticalLines();
        }

        private void RemoveDaySeparators()
        {
            // The key list is copied first because the dictionary is changed inside the loop.
            foreach (var key in m_vertLines.Keys.Where(k => k.Contains("newsession")).ToList())
            {
                StockChartX1.RemoveObject(ObjectType.otHTrendLine, key);
                m_vertLines.Remove(key);
            }
        }

        private void mnuVolume_Click(object sender, CommandEventArgs e)
        {
            mnuVolume.Checked = !mnuVolume.Checked;
            EnableVolPanel = mnuVolume.Checked;
            // The menu state and flag always follow the click; the panel itself changes only on
            // charts with volume data from the feed.
            if (!_hasVolume || _isExcelChart) return;
            var hasPanel = StockChartX1.get_SeriesPanel(m_Symbol + ".volume") >= 0;
            if (EnableVolPanel && !hasPanel)
            {
                AddVolumePanel();
                // The new volume series is filled from the kept bars, not refetched.
                foreach (var bar in m_BarList)
                    StockChartX1.AppendValue(m_Symbol + ".volume", JulianOf(bar.TradeDate), bar.Volume);
            }
            else if (!EnableVolPanel && hasPanel)
            {
                StockChartX1.RemoveSeries(m_Symbol + ".volume");
            }
            // Panels changed, so horizontal lines are drawn again.
            RepaintHorizontalLines(false, false);
            StockChartX1.Update();
        }

        private void mnuViewToolBar_Click(object sender, CommandEventArgs e)
        {
            mnuViewToolBar.Checked = !mnuViewToolBar.Checked;
            ToolbarChartMenu.Visible = mnuViewToolBar.Checked;
        }

        private NCommand PivotCommand(string kind)
        {
            switch (kind)
            {
                case "Camarilla": return mnuCamarillaPivot;
                case "Fibonacci": return mnuFibonacciPivot;
                case "Woodie": return mnuWoodiePivot;
                default: return mnuBasicPivot;
            }
        }

        private void mnuBasicPivot_Click(object sender, CommandEventArgs e)
        {
            TogglePivot("Basic");
        }

        private void mnuCamarillaPivot_Click(object sender, CommandEventArgs e)
        {
            TogglePivot("Camarilla");
        }

        private void mnuFibonacciPivot_Click(object sender, CommandEventArgs e)
        {
            TogglePivot("Fibonacci");
        }

        private void mnuWoodiePivot_Click(object sender, CommandEventArgs e)
        {
            TogglePivot("Woodie");
        }

        private void TogglePivot(string kind)
        {
            // Read before RemovePivot, which unchecks every pivot menu. Clicking the kind already
            // on turns pivots off, and clicking another kind switches to it.
            var on = !PivotCommand(kind).Checked;
            RemovePivot();
            if (!on) return;
            PivotCommand(kind).Checked = true;
            _pivotKind = kind;
            EnablePivot = true;
            DrawPivots(kind);
            StockChartX1.Update();
        }

        /// <summary>Removes the pivot lines and unchecks the pivot menus.</summary>
        internal void RemovePivot()
        {
            // Pivot lines are the horizontal lines whose key contains "pivot".
            foreach (var key in m_horzLines.Keys.Where(k => k.Contains("pivot")).ToList())
            {
                StockChartX1.RemoveObject(ObjectType.otHTrendLine, key);
                m_horzLines.Remove(key);
            }
            mnuBasicPivot.Checked = false;
            mnuCamarillaPivot.Checked = false;
            mnuFibonacciPivot.Checked = false;
            mnuWoodiePivot.Checked = false;
            _pivotKind = "";
            EnablePivot = false;
            StockChartX1.Update();
        }

        /// <summary>Pivot levels from the previous day's high, low and close, drawn from the last day's first bar.</summary>
        private void DrawPivots(string kind)
        {
            double high, low, close;
            // Without a previous day, no pivots are drawn and the old ones stay removed.
            if (!PreviousDay(out high, out low, out close)) return;
            var range = high - low;
            var levels = new Dictionary<string, double>();
            switch (kind)
            {
                case "Camarilla":
                    // Camarilla steps are 1.1 × range over 2, 4, 6 and 12 around the close. For a
                    // previous high 110, low 90 and close 100 (range 20), R4 is 111 and R1 is
                    // about 101.83.
                    levels["R4"] = close + range * 1.1 / 2;
                    levels["R3"] = close + range * 1.1 / 4;
                    levels["R2"] = close + range * 1.1 / 6;
                    levels["R1"] = close + range * 1.1 / 12;
                    levels["S1"] = close - range * 1.1 / 12;
                    levels["S2"] = close - range * 1.1 / 6;
                    levels["S3"] = close - range * 1.1 / 4;
                    levels["S4"] = close - range * 1.1 / 2;
                    break;
                case "Fibonacci":
                    // With high 110, low 90 and close 100, P is 100, R1 is 107.64, R2 is 112.36
                    // and R3 is 120.
                    var p = (high + low + close) / 3;
                    levels["P"] = p;
                    levels["R1"] = p + 0.382 * range;
                    levels["R2"] = p + 0.618 * range;
                    levels["R3"] = p + range;
                    levels["S1"] = p - 0.382 * range;
                    levels["S2"] = p - 0.618 * range;
                    levels["S3"] = p - range;
                    break;
                case "Woodie":
                    // The close is weighted twice: with high 110, low 90 and close 100, P is 100,
                    // R1 is 110 and S1 is 90.
                    var w = (high + low + 2 * close) / 4;
                    levels["P"] = w;
                    levels["R1"] = 2 * w - low;
                    levels["R2"] = w + range;
                    levels["S1"] = 2 * w - high;
                    levels["S2"] = w - range;
                    break;
                default:
                    // Basic levels with high 110, low 90 and close 100: P 100, R1 110, R2 120, R3
                    // 130, S1 90, S2 80, S3 70.
                    var b = (high + low + close) / 3;
                    levels["P"] = b;
                    levels["R1"] = 2 * b - low;
                    levels["R2"] = b + range;
                    levels["R3"] = high + 2 * (b - low);
                    levels["S1"] = 2 * b - high;
                    levels["S2"] = b - range;
                    levels["S3"] = low - 2 * (high - b);
                    break;
            }
            foreach (var level in levels)
                m_horzLines["pivot" + level.Key] = new HorzLine { Panel = 0, YValue = level.Value, thickness = 1, color = ColorTranslator.FromHtml("#cd3700") };
            RepaintHorizontalLines(false, false);
        }

        private bool PreviousDay(out double high, out double low, out double close)
        {
            // All three are 0 whenever false is returned.
            high = low = close = 0;
            if (m_BarList.Count == 0) return false;
            List<DataManager.BarData> days;
            if (IsIntraday)
            {
                var lastDay = m_BarList[m_BarList.Count - 1].TradeDate.Date;
                // For intraday charts the previous day is the latest date before the last bar's
                // date; its high and low span all its bars and its close is its last bar's close.
                var previous = m_BarList.Where(b => b.TradeDate.Date < lastDay).ToList();
                if (previous.Count > 0)
                {
                    var day = previous[previous.Count - 1].TradeDate.Date;
                    var bars = previous.Where(b => b.TradeDate.Date == day).ToList();
                    high = bars.Max(b => b.HighPrice);
                    low = bars.Min(b => b.LowPrice);
                    close = bars[bars.Count - 1].ClosePrice;
                    return true;
                }
                // The range holds one day only: the day before comes from the daily bars.
                days = m_ctlData.GetHistory(m_Symbol, null, DataManager.Periodicity.Daily, 1, 3);
                if (days == null) return false;
                days = days.Where(d => d.TradeDate.Date < lastDay).ToList();
            }
            else days = m_BarList.Take(m_BarList.Count - 1).ToList();
            if (days.Count == 0) return false;
            var last = days[days.Count - 1];
            high = last.HighPrice;
            low = last.LowPrice;
            close = last.ClosePrice;
            return true;
        }

        #endregion

        #region Mouse

        private void StockChartX1_MouseDown(object sender, MouseEventArgs e)
        {
            m_Record = StockChartX1.GetRecordByPixel(e.X);
            m_Value = StockChartX1.GetYValueByPixel(e.Y);
            // A left press in zoom mode marks where the drag began.
            if (e.Button == MouseButtons.Left && mnuZoomSelectedRegion.Checked) _zoomStartRecord = m_Record;
        }

        private void StockChartX1_MouseMove(object sender, MouseEventArgs e)
        {
            if (!ohlcText.Visible || m_BarList.Count == 0) return;
            var record = StockChartX1.GetRecordByPixel(e.X);
            // Records count from 1, so record r is m_BarList[r - 1]; the pointer outside the bars
            // keeps the old text.
            if (record < 1 || record > m_BarList.Count) return;
            var bar = m_BarList[record - 1];
            ohlcText.Text = string.Format("{0}  O {1}  H {2}  L {3}  C {4}{5}", bar.TradeDate.ToString("dd-MM-yyyy HH:mm"),
                bar.OpenPrice.ToString("0.00"), bar.HighPrice.ToString("0.00"), bar.LowPrice.ToString("0.00"),
                bar.ClosePrice.ToString("0.00"), _hasVolume ? "  V " + bar.Volume.ToString("0") : "");
        }

        private void StockChartX1_MouseUp(object sender, MouseEventArgs e)
        {
            m_Record = StockChartX1.GetRecordByPixel(e.X);
            m_Value = StockChartX1.GetYValueByPixel(e.Y);
            if (e.Button == MouseButtons.Right)
            {
                // The right button opens the chart menu at the pointer and does nothing else.
                ctxChart.Show(StockChartX1, StockChartX1.PointToScreen(e.Location));
                return;
            }
            if (e.Button == MouseButtons.Left && mnuZoomSelectedRegion.Checked && _zoomStartRecord > 0)
            {
                // The two ends are ordered and clamped to the records, so a drag from 40 back to
                // 25 shows records 25 to 40.
                var first = Math.Max(1, Math.Min(_zoomStartRecord, m_Record));
                var last = Math.Min(StockChartX1.RecordCount, Math.Max(_zoomStartRecord, m_Record));
                _zoomStartRecord = -1;
                mnuZoomSelectedRegion.Checked = false;
                StockChartX1.Cursor = Cursors.Default;
                // Zoom mode ends either way; a span of fewer than three records changes nothing.
                if (last - first < 2) return;
                StockChartX1.FirstVisibleRecord = first;
                StockChartX1.LastVisibleRecord = last;
                RepaintHorizAndVerticalLine(this, EventArgs.Empty);
            }
            // Releasing the mouse ends the editing that paused live repaints.
            if (DrawingLineStudy) m_UserEditing = false;
        }

        #endregion

        #region Zoom and scroll

        private int VisibleCount
        {
            // Never 0, so the zoom and scroll arithmetic always moves by at least one record.
            get { return Math.Max(1, StockChartX1.LastVisibleRecord - StockChartX1.FirstVisibleRecord + 1); }
        }

        private void ShowRecords(int first, int last)
        {
            var count = StockChartX1.RecordCount;
            if (count == 0) return;
            // The window's width is kept while it is pushed back inside the records. With 100
            // records, asking for -5 to 45 shows 1 to 51, and asking for 60 to 110 shows 50 to
            // 100.
            var width = last - first;
            if (first < 1)
            {
                first = 1;
                last = Math.Min(count, first + width);
            }
            if (last > count)
            {
                last = count;
                first = Math.Max(1, last - width);
            }
            StockChartX1.FirstVisibleRecord = first;
            StockChartX1.LastVisibleRecord = last;
            RepaintHorizAndVerticalLine(this, EventArgs.Empty);
        }

        /// <summary>Shows a third fewer bars, keeping the last visible bar.</summary>
        public void ZoomIn()
        {
            var count = VisibleCount;
            // Ten bars or fewer are not zoomed further.
            if (count <= 10) return;
            var last = StockChartX1.LastVisibleRecord;
            // Keeps two thirds of the bars, at least 10. With 90 visible and the last at 200,
            // records 141 to 200 are shown.
            ShowRecords(last - Math.Max(10, count * 2 / 3) + 1, last);
        }

        /// <summary>Shows half as many bars again, up to all of them.</summary>
        public void ZoomOut()
        {
            var last = StockChartX1.LastVisibleRecord;
            var count = VisibleCount;
            // Adds half the count, at least one bar, capped at all records: 60 visible become 90.
            ShowRecords(last - Math.Min(StockChartX1.RecordCount, count + Math.Max(1, count / 2)) + 1, last);
        }

        /// <summary>Moves the view a tenth of its width to older bars.</summary>
        public void ScrollLeft()
        {
            // A tenth of the visible bars, at least 1; ShowRecords stops the window at the first
            // record.
            var step = Math.Max(1, VisibleCount / 10);
            ShowRecords(StockChartX1.FirstVisibleRecord - step, StockChartX1.LastVisibleRecord - step);
        }

        /// <summary>Moves the view a tenth of its width to newer bars.</summary>
        public void ScrollRight()
        {
            var step = Math.Max(1, VisibleCount / 10);
            ShowRecords(StockChartX1.FirstVisibleRecord + step, StockChartX1.LastVisibleRecord + step);
        }

        /// <summary>Scrolls so that the last bar is the last one shown.</summary>
        private void Latestcandle()
        {
            var count = VisibleCount;
            // The visible count stays the same while the window moves to the end.
            ShowRecords(StockChartX1.RecordCount - count + 1, StockChartX1.RecordCount);
        }

        #endregion

        #region Drawings and indicators

        /// <summary>
        /// Removes the user's drawings: trend lines, studies, markers and texts, and with
        /// withLines also the horizontal and vertical lines.
        /// </summary>
        public void DeleteDrawings(bool withLines)
        {
            // Every key of a drawn tool, whether it has a weight, a colour or both.
            var keys = ChartToolsThicknessDictionary.Keys.Union(ChartToolsColorDictionary.Keys).ToList();
            foreach (var key in keys)
            {
                var isLine = m_horzLines.ContainsKey(key) || m_vertLines.ContainsKey(key);
                // Without withLines, keyed horizontal and vertical lines are kept along with their
                // weight and colour.
                if (isLine && !withLines) continue;
                // The key's object type is not stored, so removal is tried under each of the four
                // types.
                foreach (ObjectType type in new[] { ObjectType.otHTrendLine, ObjectType.oblLineStudy, ObjectType.oblChartSym, ObjectType.oblText })
                    StockChartX1.RemoveObject(type, key);
                ChartToolsThicknessDictionary.Remove(key);
                ChartToolsColorDictionary.Remove(key);
                m_horzLines.Remove(key);
                m_vertLines.Remove(key);
            }
            if (withLines)
            {
                // User horizontal lines start with "hline"; those containing "over" are indicator
                // guide lines and stay.
                foreach (var key in m_horzLines.Keys.Where(k => k.StartsWith("hline") && !k.Contains("over")).ToList())
                {
                    StockChartX1.RemoveObject(ObjectType.otHTrendLine, key);
                    m_horzLines.Remove(key);
                }
                foreach (var key in m_vertLines.Keys.Where(k => k.StartsWith("vline")).ToList())
                {
                    StockChartX1.RemoveObject(ObjectType.otHTrendLine, key);
                    m_vertLines.Remove(key);
                }
            }
            DrawingLineStudy = false;
            m_UserEditing = false;
            StockChartX1.Update();
        }

        /// <summary>The chart's series names (price series and indicators); refreshes the panel of each.</summary>
        private List<string> GetSeries()
        {
            var names = new List<string>();
            m_SeriesNamesPanel.Clear();
            // Series are read by index from 0, and each one's panel is stored by name as it is
            // read.
            for (var i = 0; i < StockChartX1.SeriesCount; i++)
            {
                var name = StockChartX1.get_SeriesName(i);
                names.Add(name);
                m_SeriesNamesPanel[name] = StockChartX1.get_SeriesPanel(name);
            }
            return names;
        }

        /// <summary>Removes every indicator and its panel and guide lines.</summary>
        public void ResetTechAnalysis()
        {
            foreach (var added in addedIndicatorMap)
            {
                if (!Global.IndicatorNameMapped.ContainsKey(added.Value)) continue;
                // The series name is rebuilt the same way RestoreIndicators builds it: the mapped
                // name plus the key's suffix.
                StockChartX1.RemoveSeries(Global.IndicatorNameMapped[added.Value] + added.Key.Substring(added.Value.Length));
            }
            addedIndicatorMap.Clear();
            foreach (var name in eachIndicatorCount.Keys.ToList()) eachIndicatorCount[name] = 0;
            // Indicator guide lines are the horizontal lines whose key contains "over".
            foreach (var key in m_horzLines.Keys.Where(k => k.Contains("over")).ToList())
            {
                StockChartX1.RemoveObject(ObjectType.otHTrendLine, key);
                m_horzLines.Remove(key);
            }
            IndicatorCount = 0;
            currentindicator = "";
            _techAnalysis = false;
            cboTechnicalAnalysis.SelectedItem = null;
            m_frmMain.cboTechnicalAnalysisFixed.Visible = false;
            cboTechnicalAnalysis.Visible = false;
            RepaintHorizontalLines(false, false);
            RepaintVerticalLines();
            EnableMenuItems();
        }

        private void EnableControls(bool enable)
        {
            ToolbarChartMenu.Enabled = enable;
            StockChartX1.Enabled = enable;
            QuickOrderNPanel.Enabled = enable;
        }

        /// <summary>A cell's text ("" when empty); row and col count from the base cell, both from 1.</summary>
        private static string getCellValue(Excel.Worksheet ws, int baseCol, int baseRow, int row, int col)
        {
            // Row and column 1 are the base cell itself: base column 2, base row 3, row 1 and
            // column 1 read Cells[3, 2].
            var cell = ws.Cells[baseRow + row - 1, baseCol + col - 1];
            object value = cell.Value2;
            if (value == null) return "";
            // A date cell holds its serial number; the date column is read back as a date.
            if (col == 1 && value is double) return DateTime.FromOADate((double)value).ToString(CultureInfo.CurrentCulture);
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        #endregion

        #region Save and export

        /// <summary>
        /// Saves the chart to disk: a file whose name carries the interval, range, symbol and
        /// exchange (read back by the main form's load), and the chart's template, drawings and
        /// lines, written by the main form. An empty name asks for one.
        /// </summary>
        public void SaveChart(string fileName)
        {
            if (_isExcelChart) return;
            if (string.IsNullOrEmpty(fileName))
            {
                // An empty name asks the user; cancelling saves nothing.
                using (var dialog = new SaveFileDialog { Filter = "Chart|*.cht", FileName = m_Symbol })
                {
                    if (dialog.ShowDialog(this) != DialogResult.OK) return;
                    fileName = dialog.FileName;
                }
            }
            var folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
            var name = Path.GetFileNameWithoutExtension(fileName);
            var days = IsIntraday ? RangeDays : RangeMonths;
            // The name carries the state, for example "mine_Minutely_5_3_<symbol>_<exchange>.cht"
            // for a 5-minute chart over 3 days. The range is in days for intraday charts and in
            // months otherwise.
            var chartFile = Path.Combine(folder, name + "_" + m_Periodicity + "_" + m_BarSize + "_" + days + "_" + m_Symbol + "_" + m_Exchange + ".cht");
            // Six lines: exchange, symbol, periodicity, bar size, range and price style. Numbers
            // are written in the invariant culture so they read back in any culture.
            File.WriteAllLines(chartFile, new[]
            {
                m_Exchange, m_Symbol, m_Periodicity.ToString(), m_BarSize.ToString(CultureInfo.InvariantCulture),
                days.ToString(CultureInfo.InvariantCulture), Chartpricestyle
            });
            // The template and drawings are written by the main form, and only when this chart is
            // the active one.
            if (m_frmMain.m_ActiveChart == this) m_frmMain.SaveTemplateAndDrawings();
            m_frmMain.ShowStatus("Chart saved to " + chartFile, Color.Black);
        }

        /// <summary>Exports the chart's bars to a CSV or Excel file the user picks.</summary>
        public void ExportToExcel()
        {
            // Suggests a CSV name; the user may pick an Excel name instead.
            using (var dialog = new SaveFileDialog { Filter = "CSV files (*.csv)|*.csv|Excel Files|*.xls;*.xlsx", FileName = m_Symbol + ".csv" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                ExportToExcel(dialog.FileName);
            }
        }

        /// <summary>Writes the chart's bars (Date, Open, High, Low, Close and Volume when there is one) to a workbook file.</summary>
        internal void ExportToExcel(string fileName)
        {
            var app = new Excel.Application();
            var book = app.Workbooks.Add();
            var sheet = (Excel.Worksheet)book.Sheets[1];
            string[] headers = { "Date", "Open", "High", "Low", "Close", "Volume" };
            // The volume column is written only for charts with volume.
            var columns = _hasVolume ? 6 : 5;
            // The header takes row 1, and bars follow from row 2 in chart order.
            for (var c = 0; c < columns; c++) sheet.Cells[1, c + 1] = headers[c];
            var row = 2;
            foreach (var bar in m_BarList)
            {
                sheet.Cells[row, 1] = bar.TradeDate;
                sheet.Cells[row, 2] = bar.OpenPrice;
                sheet.Cells[row, 3] = bar.HighPrice;
                sheet.Cells[row, 4] = bar.LowPrice;
                sheet.Cells[row, 5] = bar.ClosePrice;
                if (_hasVolume) sheet.Cells[row, 6] = bar.Volume;
                row++;
            }
            book.SaveAs(fileName);
            book.Close();
            app.Quit();
            m_frmMain.ShowStatus("Exported " + m_BarList.Count + " bars to " + fileName, Color.Black);
        }

        #endregion

        #region Quick order

        /// <summary>Shows or hides the quick order panel (never for an index or a file chart).</summary>
        internal void Quicklimitorderdisplay(bool show)
        {
            // Shown only when asked for, and never for a file chart, a missing contract or an
            // index.
            QuickOrderNPanel.Visible = show && !_isExcelChart && _contract != null && _contract.StrSeries != "INDEX";
            _quickorderVis = false;
            if (QuickOrderNPanel.Visible)
            {
                QuickOrderQty();
                QuickOrderNPanel.BringToFront();
            }
        }

        /// <summary>The quick order quantity: the settings' multiplier, in lots for derivatives.</summary>
        internal void QuickOrderQty()
        {
            if (_contract == null) return;
            var orders = m_frmMain.AppSettings.OrderSettings;
            // These four exchanges are treated as derivatives and quoted in lots; every other
            // exchange uses plain quantities.
            var derivative = _contract.Exchange == "NFO" || _contract.Exchange == "BFO" || _contract.Exchange == "MCX" || _contract.Exchange == "CDS";
            var multiplier = Math.Max(1, derivative ? orders.OrderQtyFnO : orders.OrderQtyCm);
            // Derivatives get multiplier × lot size, so 2 lots of 50 give 100; otherwise the
            // multiplier is the quantity, for example 3. Both factors are at least 1.
            var qty = derivative ? multiplier * Math.Max(1, _contract.LLotSize) : multiplier;
            txtQuickQty.Text = qty.ToString("0", CultureInfo.InvariantCulture);
        }

        private void btnQuickBuy_Click(object sender, EventArgs e)
        {
            QuickOrder("BUY");
        }

        private void btnQuickSell_Click(object sender, EventArgs e)
        {
            QuickOrder("SELL");
        }

        private void QuickOrder(string side)
        {
            int qty;
            // A quantity that is not a whole number, or is below 1, stops the order with a
            // message.
            if (!int.TryParse(txtQuickQty.Text, out qty) || qty < 1)
            {
                MessageBox.Show("Enter a quantity.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // The order form is shared; when none can be had, nothing happens.
            var order = frmOrder.GetInstance(m_ctlData, m_frmMain);
            if (order == null) return;
            order.FrmNewOrder(_contract, side, qty);
            if (PoppedOut) order.TopMost = true;
            order.Activate();
        }

        #endregion

        #region IExpertAdvisorClient

        public void ClearExpertAdvisors()
        {
            _expertAdvisors.Clear();
            // With no advisors left, their command is hidden.
            cmdEAs.Visible = false;
        }

        public void AddExpertAdvisor(ExpertAdvisor ea)
        {
            // Removing first keeps a single entry when the same advisor is added again.
            _expertAdvisors.Remove(ea);
            _expertAdvisors.Add(ea);
            cmdEAs.Visible = true;
        }

        public bool FindExpertAdvisor(string name)
        {
            // Matches advisor names exactly, with case.
            return _expertAdvisors.Exists(ea => ea.Name == name);
        }

        private void mnuConsensusReport_Click(object sender, CommandEventArgs e)
        {
            ConsensusReport.ShowConsensusReport(this);
        }

        #endregion
    }
}
