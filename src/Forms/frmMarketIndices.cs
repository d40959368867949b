/*
 * Shows, in one small tool window, the market indices that MIndex names per exchange, and keeps
 * their values current from the feed. SubscribeIndex finds each name's INDEX contract, adds a row
 * and subscribes the contract through the market watch. Rows are keyed "EXCHANGE_TOKEN", the same
 * key the feed ticks and the main window's last-price cache use. Ticks arrive on the feed thread
 * and are posted to the UI thread before a row is touched. Closing unhooks the tick handler and
 * unsubscribes every row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using Nevron.UI.WinForm.Controls;

namespace GALNOTIA.Forms
{
    /// <summary>
    /// A small window of the market indices chosen in the settings (MIndex: exchange → index
    /// names), each with its value, change and change %, updated by the index ticks.
    /// </summary>
    public class frmMarketIndices : NForm
    {
        /// <summary>
        /// Closing disposes the form, so Instance builds a fresh one on the next call and ignores
        /// the arguments otherwise.
        /// </summary>
        private static frmMarketIndices _instance;

        /// <summary>The indices to show, by exchange, as the settings give them.</summary>
        public static Dictionary<string, List<string>> MIndex = new Dictionary<string, List<string>>();

        private readonly frmMain _main;
        private readonly DDFDataManager _marketWatch;
        private readonly ListView lvIndices;
        /// <summary>Subscribed indices: "EXCHANGE_TOKEN" → their row.</summary>
        private readonly Dictionary<string, ListViewItem> _rows = new Dictionary<string, ListViewItem>();

        public static frmMarketIndices Instance(frmMain main, DDFDataManager marketWatch)
        {
            if (_instance == null || _instance.IsDisposed)
                _instance = new frmMarketIndices(main, marketWatch);
            return _instance;
        }

        private frmMarketIndices(frmMain main, DDFDataManager marketWatch)
        {
            _main = main;
            _marketWatch = marketWatch;
            lvIndices = new ListView
            {
                Name = "lvIndices",
                Dock = DockStyle.Fill,
                View = View.Details,
                FullRowSelect = true,
                HeaderStyle = ColumnHeaderStyle.Nonclickable
            };
            lvIndices.Columns.Add("Index", 110);
            lvIndices.Columns.Add("Value", 80, HorizontalAlignment.Right);
            lvIndices.Columns.Add("Change", 70, HorizontalAlignment.Right);
            lvIndices.Columns.Add("%", 55, HorizontalAlignment.Right);
            Controls.Add(lvIndices);
            Text = "Market Indices";
            ClientSize = new Size(330, 120);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            // Keeps the window near the right edge of the primary work area, clamped at 0: a work
            // area whose right edge is 1920 puts it at x 1570.
            Location = new Point(Math.Max(0, Screen.PrimaryScreen.WorkingArea.Right - 350), 110);
            if (main != null)
                Owner = main;
            // FormClosed removes this handler again; otherwise the feed event would keep a closed
            // form reachable.
            _main.DataApi.MarketDataUpdate += DataApi_MarketDataUpdate;
            FormClosed += frmMarketIndices_FormClosed;
        }

        /// <summary>
        /// Gives each index of MIndex a row and keeps its feed on; names that match no index
        /// contract of their exchange are left out.
        /// </summary>
        public void SubscribeIndex()
        {
            lvIndices.BeginUpdate();
            foreach (var exchange in MIndex)
            {
                Dictionary<string, Contract> contracts;
                if (!_main.ContractDictionary.TryGetValue(exchange.Key, out contracts))
                    continue;
                foreach (string name in exchange.Value)
                {
                    Contract index = null;
                    foreach (var contract in contracts.Values)
                    {
                        // The first INDEX contract whose trading symbol or symbol name equals the
                        // name, ignoring case, wins.
                        if (contract.StrSeries == "INDEX" && (string.Equals(contract.StrTrdSymbol, name, StringComparison.OrdinalIgnoreCase) || string.Equals(contract.StrSymbolName, name, StringComparison.OrdinalIgnoreCase)))
                        {
                            index = contract;
                            break;
                        }
                    }
                    if (index == null)
                        continue;
                    string key = index.Exchange + "_" + index.Token;
                    // A name listed twice, or a second call of SubscribeIndex, adds no second row
                    // or subscription.
                    if (_rows.ContainsKey(key))
                        continue;
                    var item = new ListViewItem(new[] { index.StrTrdSymbol, "-", "", "" });
                    lvIndices.Items.Add(item);
                    _rows[key] = item;
                    _marketWatch.AddSymbol(index);
                    DDFDataManager.PriceUpdate last;
                    // The cached last quote fills the row at once instead of leaving "-" until the
                    // next tick.
                    if (_main.m_priceUpdates.TryGetValue(key, out last))
                        ShowValue(item, last);
                }
            }
            lvIndices.EndUpdate();
        }

        /// <summary>Raised on the feed thread for every tick; ticks of the listed indices are shown.</summary>
        private void DataApi_MarketDataUpdate(DDFDataManager.PriceUpdate pu)
        {
            // BeginInvoke needs a window handle, so ticks before the handle exists or after
            // disposal are dropped.
            if (pu == null || IsDisposed || !IsHandleCreated)
                return;
            // _rows and the row items are only touched on the UI thread; the check is repeated
            // because the form can close before the posted call runs.
            BeginInvoke(new MethodInvoker(() =>
            {
                ListViewItem item;
                if (!IsDisposed && _rows.TryGetValue(pu.Exchange + "_" + pu.Token, out item))
                    ShowValue(item, pu);
            }));
        }

        private static void ShowValue(ListViewItem item, DDFDataManager.PriceUpdate pu)
        {
            // Without a format or with a zero divisor the row keeps its old text.
            if (pu.DivFormat == null || pu.Divisor == 0)
                return;
            double value = Math.Round(pu.Price / pu.Divisor, pu.Precision);
            double close = Math.Round(pu.PrevClose / pu.Divisor, pu.Precision);
            item.SubItems[1].Text = string.Format(pu.DivFormat, value);
            // A zero previous close would divide by zero, so only the value is shown and the
            // change columns keep their text. With value 19523 and close 19400, change is 123 and
            // the percent shows "0.63".
            if (close == 0)
                return;
            double change = value - close;
            item.SubItems[2].Text = string.Format(pu.DivFormat, change);
            item.SubItems[3].Text = (change / close * 100).ToString("0.00");
            item.ForeColor = change > 0 ? Color.Green : change < 0 ? Color.Red : SystemColors.WindowText;
        }

        private void frmMarketIndices_FormClosed(object sender, FormClosedEventArgs e)
        {
            _main.DataApi.MarketDataUpdate -= DataApi_MarketDataUpdate;
            // Each subscription is released by the same "EXCHANGE_TOKEN" key it was stored under.
            foreach (string key in _rows.Keys)
                _marketWatch.RemoveSymbolBasedOnExngToken(key);
            _rows.Clear();
        }
    }
}
