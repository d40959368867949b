/*
 * Builds a list of the biggest gainers or losers among the stocks of a predefined index. The
 * index's preset file gives the tokens, and the broker's daily history gives each stock's close at
 * the start of the chosen period. The three drop-downs and the timer all go through
 * RefreshScreener. It reads the choices and the preset file on the window's thread, runs Screen on
 * a pool thread, then filters, sorts and shows the rows in the grid. Two flags keep refreshes to
 * one at a time, and each open drop-down holds the timer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using Nevron.UI.WinForm.Controls;
using Newtonsoft.Json.Linq;
using Ray;

namespace GALNOTIA.User_Controls
{
    /// <summary>
    /// Top gainers or losers among the stocks of a predefined index, over a chosen period, from the
    /// broker's prices and daily history. The list is refreshed by the timer while it is shown.
    /// </summary>
    public partial class ctlScreeners : UserControl
    {
        private IContainer components;
        private NUIPanel headerPanel;
        private NUIPanel footerPanel;
        internal NComboBox cboDays;
        internal NComboBox cboGainerLoser;
        internal NComboBox cboPredefinedIndex;
        private Timer timer1;
        internal NRichTextLabel LblTimeUpdate;
        internal NDataGridView ScreenersDataGridView;
        private DataGridViewTextBoxColumn dgvSymbol;
        private DataGridViewTextBoxColumn dgvLTP;
        private DataGridViewTextBoxColumn dgvDaysChange;
        private DataGridViewTextBoxColumn dgvDaysPerChange;
        private DataGridViewTextBoxColumn dgvVolume;
        private DataGridViewTextBoxColumn dgvTurnoverValue;
        private DataGridViewTextBoxColumn dgvPrevClose;
        private DataGridViewTextBoxColumn dgvExchange;
        private DataGridViewTextBoxColumn dgvToken;

        /// <summary>One stock of the screen, with its figures over the chosen period.</summary>
        internal class ScreenRow
        {
            public string Symbol;
            public string Exchange;
            public string Token;
            public double Ltp;
            public double PrevClose;
            public long Volume;
            public double Turnover;
            public double Change { get { return Ltp - PrevClose; } }
            /// <summary>
            /// Percent move against the reference close, zero when that close is not positive. For
            /// example, PrevClose 200 and Ltp 210 give Change 10 and PerChange 5.
            /// </summary>
            public double PerChange { get { return PrevClose > 0 ? Change / PrevClose * 100 : 0; } }
        }

        /// <summary>The periods offered, as the calendar span back to the reference close.</summary>
        private static readonly KeyValuePair<string, Func<DateTime, DateTime>>[] Periods =
        {
            new KeyValuePair<string, Func<DateTime, DateTime>>("1 Day", d => d.AddDays(-1)),
            new KeyValuePair<string, Func<DateTime, DateTime>>("1 Week", d => d.AddDays(-7)),
            new KeyValuePair<string, Func<DateTime, DateTime>>("1 Month", d => d.AddMonths(-1)),
            new KeyValuePair<string, Func<DateTime, DateTime>>("3 Months", d => d.AddMonths(-3)),
            new KeyValuePair<string, Func<DateTime, DateTime>>("6 Months", d => d.AddMonths(-6)),
            new KeyValuePair<string, Func<DateTime, DateTime>>("1 Year", d => d.AddYears(-1))
        };

        /// <summary>
        /// The main form, used for the contract list, the status line and the up and down colours.
        /// </summary>
        private readonly frmMain _main;
        /// <summary>Index name against its exchange and preset list file.</summary>
        private readonly Dictionary<string, KeyValuePair<string, string>> _indexFiles = new Dictionary<string, KeyValuePair<string, string>>();
        /// <summary>
        /// Both flags are touched only on the window's thread, since RefreshScreener resumes there
        /// after its await, so they need no locking.
        /// </summary>
        private bool _refreshing;
        /// <summary>
        /// Set when a refresh is asked for while one is running, so that one more refresh follows
        /// it.
        /// </summary>
        private bool _refreshAgain;

        public ctlScreeners(frmMain main)
        {
            _main = main;
            InitializeComponent();
            foreach (var exchange in new[] { "NSE", "BSE" })
            {
                // Preset lists are looked up under the application folder, one subfolder per
                // exchange; a missing folder just offers no indexes for it.
                var folder = Path.Combine(Application.StartupPath, "Res", "Data", "Stocks", exchange);
                if (!Directory.Exists(folder)) continue;
                foreach (var file in Directory.GetFiles(folder, "*.workspace").OrderBy(f => f))
                {
                    var name = Path.GetFileNameWithoutExtension(file);
                    // The file name is the index name shown in the list; a name found in both
                    // folders keeps the BSE file in the dictionary.
                    _indexFiles[name] = new KeyValuePair<string, string>(exchange, file);
                    cboPredefinedIndex.Items.Add(name);
                }
            }
            cboGainerLoser.Items.AddRange(new object[] { "Top Gainers", "Top Losers" });
            foreach (var period in Periods)
                cboDays.Items.Add(period.Key);
            cboGainerLoser.SelectedIndex = 0;
            cboDays.SelectedIndex = 0;
            // RefreshScreener returns while any of the three lists has no selection, so this last
            // choice is the first that can start a screen.
            if (cboPredefinedIndex.Items.Count > 0)
                cboPredefinedIndex.SelectedIndex = 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region handlers
        private void cboDays_AfterDrop(object sender, EventArgs e)
        {
            // The list is not refreshed under an open drop-down.
            timer1.Stop();
        }

        private void cboDays_CloseDrop(object sender, EventArgs e)
        {
            timer1.Start();
        }

        private void cboDays_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshScreener();
        }

        private void cboGainerLoser_AfterDrop(object sender, EventArgs e)
        {
            timer1.Stop();
        }

        private void cboGainerLoser_CloseDrop(object sender, EventArgs e)
        {
            timer1.Start();
        }

        private void cboGainerLoser_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshScreener();
        }

        private void cboPredefinedIndex_AfterDrop(object sender, EventArgs e)
        {
            timer1.Stop();
        }

        private void cboPredefinedIndex_CloseDrop(object sender, EventArgs e)
        {
            timer1.Start();
        }

        private void cboPredefinedIndex_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshScreener();
        }

        /// <summary>
        /// The timer's tick is the periodic refresh while the control is shown.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // A closed document leaves the control without a parent; its timer stops with it.
            if (Parent == null)
            {
                timer1.Stop();
                return;
            }
            RefreshScreener();
        }
        #endregion

        /// <summary>
        /// Works out the screen away from the window's thread and shows it when done. A refresh
        /// asked for while one runs follows it, with the choices made meanwhile.
        /// </summary>
        private async void RefreshScreener()
        {
            if (_refreshing)
            {
                _refreshAgain = true;
                return;
            }
            // Before the lists are filled, or when no preset file was found, there is nothing to
            // screen.
            if (cboPredefinedIndex.SelectedIndex < 0 || cboDays.SelectedIndex < 0 || cboGainerLoser.SelectedIndex < 0)
                return;
            _refreshing = true;
            try
            {
                // The index is looked up by its displayed text; a text that is not a key throws,
                // and the catch below reports it on the status line.
                var index = _indexFiles[cboPredefinedIndex.Text];
                var from = Periods[cboDays.SelectedIndex].Value;
                var gainers = cboGainerLoser.SelectedIndex == 0;
                // The choices and the preset file are read here, on the window's thread, before
                // the work moves to a pool thread; later changes wait for the next refresh.
                var contracts = ReadIndexContracts(index.Key, index.Value);
                var rows = await Task.Run(() => Screen(contracts, from, DateTime.Now));
                // Gainers are rows with a positive change, largest percent first; losers have a
                // negative change and are sorted most negative first. Unchanged stocks appear in
                // neither list.
                ShowRows(gainers ? rows.Where(r => r.Change > 0).OrderByDescending(r => r.PerChange) : rows.Where(r => r.Change < 0).OrderBy(r => r.PerChange));
                LblTimeUpdate.Text = "Last Updated Time : " + Global.LatestCurrentTime.ToString("dd-MM-yyyy HH:mm:ss");
                LblTimeUpdate.Visible = true;
            }
            catch (Exception ex)
            {
                _main.ShowStatus("Screener: " + ex.Message);
            }
            finally
            {
                // Cleared in finally so that a failed refresh does not block all later ones.
                _refreshing = false;
            }
            // A refresh asked for meanwhile runs now, with the current selections.
            if (_refreshAgain)
            {
                _refreshAgain = false;
                RefreshScreener();
            }
        }

        /// <summary>
        /// The contracts of an index preset list (one token a line, the exchange being the list's
        /// folder) that the contract list knows.
        /// </summary>
        private List<Contract> ReadIndexContracts(string exchange, string file)
        {
            var contracts = new List<Contract>();
            foreach (var line in File.ReadAllLines(file))
            {
                if (line.Trim() == "") continue;
                // Blank lines are skipped, and tokens the contract list does not know are dropped
                // without a message.
                var contract = _main.m_ctlData.ReturnContractGivenExchangeAndToken(exchange, line.Trim());
                if (contract != null)
                    contracts.Add(contract);
            }
            return contracts;
        }

        /// <summary>
        /// Each stock's last price against its close at the start of the period (the last daily
        /// close on or before that date), with the volume and turnover of the days since.
        /// </summary>
        internal static List<ScreenRow> Screen(IEnumerable<Contract> contracts, Func<DateTime, DateTime> periodStart, DateTime now)
        {
            // Runs on a pool thread and waits on each history request in turn, one contract after
            // another.
            var api = RayApi.Instance(Global.data_server, Global.feed_server);
            // For example, "1 Day" run on a Monday gives Sunday; the reference below is then the
            // last bar on or before it, Friday's close.
            var since = periodStart(now.Date);
            var rows = new List<ScreenRow>();
            foreach (var contract in contracts)
            {
                // History starts ten days before the period start, so that a reference bar exists
                // even when that date falls on a weekend or holiday.
                var answer = JObject.Parse(api.HistoryAsync(contract.Exchange, contract.Token, "day", 1, since.AddDays(-10), now).Result);
                // Stocks whose request does not report success are left out rather than failing
                // the screen.
                if ((string)answer["status"] != "success") continue;
                var bars = ((JArray)answer["data"]).Select(b => new
                {
                    Time = (DateTime)b["time"],
                    Close = (double)b["close"],
                    Volume = (long)b["volume"]
                }).ToList();
                // The reference is the last daily bar dated on or before the period start; a stock
                // with no such bar, such as one listed later, is skipped.
                var reference = bars.LastOrDefault(b => b.Time.Date <= since);
                if (reference == null || bars.Count == 0) continue;
                // Only the days after the reference count towards volume and turnover.
                var period = bars.Where(b => b.Time.Date > reference.Time.Date).ToList();
                rows.Add(new ScreenRow
                {
                    Symbol = contract.StrTrdSymbol,
                    Exchange = contract.Exchange,
                    Token = contract.Token,
                    Ltp = bars.Last().Close,
                    PrevClose = reference.Close,
                    Volume = period.Sum(b => b.Volume),
                    Turnover = period.Sum(b => b.Volume * b.Close)
                });
            }
            return rows;
        }

        private void ShowRows(IEnumerable<ScreenRow> rows)
        {
            // The grid is rebuilt from scratch on each refresh.
            ScreenersDataGridView.Rows.Clear();
            foreach (var r in rows)
            {
                var row = ScreenersDataGridView.Rows[ScreenersDataGridView.Rows.Add()];
                row.Cells["dgvSymbol"].Value = r.Symbol;
                row.Cells["dgvLTP"].Value = r.Ltp.ToString("N2");
                row.Cells["dgvDaysChange"].Value = r.Change.ToString("N2");
                row.Cells["dgvDaysPerChange"].Value = r.PerChange.ToString("N2");
                // Volume is shown in thousands, so 2,500,000 shares read as 2,500.00.
                row.Cells["dgvVolume"].Value = (r.Volume / 1000.0).ToString("N2");
                row.Cells["dgvTurnoverValue"].Value = r.Turnover.ToString("N0");
                row.Cells["dgvPrevClose"].Value = r.PrevClose.ToString("N2");
                row.Cells["dgvExchange"].Value = r.Exchange;
                row.Cells["dgvToken"].Value = r.Token;
                // A zero change takes the up colour; the filters upstream pass only nonzero
                // changes.
                var color = r.Change >= 0 ? _main.UpPrice : _main.DownPrice;
                row.Cells["dgvDaysChange"].Style.ForeColor = color;
                row.Cells["dgvDaysPerChange"].Style.ForeColor = color;
            }
        }
    }
}
