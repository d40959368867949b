/*
 * A single search window lives in a static field and is reused: GetInstance points it at the
 * calling market watch and refreshes the exchange list. After that, each change of the search text
 * or exchange reruns Search over the main form's contract dictionary. Search lists prefix matches
 * ahead of substring matches, each group sorted by trading symbol, and keeps each Contract in its
 * row's Tag. AddSelected reads those tags back and passes each contract's fields to the market
 * watch, with the main form's FindSymbolAdd flag raised for the whole run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using Nevron.UI.WinForm.Controls;

namespace GALNOTIA
{
    /// <summary>
    /// Finds contracts by a part of their trading symbol or name, in one exchange or all, and adds
    /// the chosen ones to the market watch that opened the window (double-click, Enter or Add).
    /// </summary>
    public class FrmFindSymbol : NForm
    {
        /// <summary>
        /// Shared by every caller; GetInstance replaces a disposed instance rather than reusing it.
        /// </summary>
        private static FrmFindSymbol _instance;
        /// <summary>
        /// Caps the rows shown after sorting, so the best-ranked 300 matches are kept and the rest
        /// are dropped.
        /// </summary>
        private const int MaxResults = 300;

        /// <summary>
        /// Not readonly: each GetInstance call retargets it, so contracts go to the market watch of
        /// the latest caller.
        /// </summary>
        private DDFDataManager _marketWatch;
        private readonly frmMain _main;
        private readonly TextBox txtSearch;
        private readonly ComboBox cboExchange;
        private readonly ListView lvResults;
        private readonly Button btnAdd;
        private readonly Button btnClose;
        private readonly Label lblFind;

        /// <summary>
        /// The one Find Symbol window, now adding to <paramref name="marketWatch"/>; a closed one is
        /// made anew.
        /// </summary>
        public static FrmFindSymbol GetInstance(DDFDataManager marketWatch, frmMain main)
        {
            // Either argument null gives no window, so callers must handle a null return.
            if (marketWatch == null || main == null)
                return null;
            if (_instance == null || _instance.IsDisposed)
                _instance = new FrmFindSymbol(main);
            _instance._marketWatch = marketWatch;
            // Refilled on every call, so exchanges added to the main form's dictionary since the
            // last call appear; the earlier selection is kept when it is still present.
            _instance.FillExchanges();
            return _instance;
        }

        private FrmFindSymbol(frmMain main)
        {
            _main = main;
            lblFind = new Label { Text = "Symbol", Location = new Point(10, 14), Size = new Size(50, 18) };
            txtSearch = new TextBox { Name = "txtSearch", Location = new Point(62, 11), Size = new Size(200, 20) };
            cboExchange = new ComboBox { Name = "cboExchange", Location = new Point(270, 10), Size = new Size(80, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            lvResults = new ListView
            {
                Name = "lvResults",
                Location = new Point(10, 40),
                Size = new Size(540, 300),
                View = View.Details,
                FullRowSelect = true,
                HideSelection = false,
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
            };
            // This column order must match the order of the values built for each row in Search.
            foreach (var column in new[] { "Exchange", "Trading symbol", "Symbol", "Series", "Expiry", "Strike", "Type" })
                lvResults.Columns.Add(column, column == "Trading symbol" ? 160 : 70);
            btnAdd = new Button { Name = "btnAdd", Text = "Add", Location = new Point(394, 348), Size = new Size(75, 25), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnClose = new Button { Name = "btnClose", Text = "Close", Location = new Point(475, 348), Size = new Size(75, 25), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };

            // Every keystroke and every exchange change reruns the full search over all contracts.
            txtSearch.TextChanged += (s, e) => Search();
            txtSearch.KeyDown += TxtSearch_KeyDown;
            cboExchange.SelectedIndexChanged += (s, e) => Search();
            lvResults.DoubleClick += (s, e) => AddSelected();
            lvResults.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { e.Handled = true; AddSelected(); } };
            btnAdd.Click += (s, e) => AddSelected();
            btnClose.Click += (s, e) => Close();
            // Records the window's position in the user settings when it closes.
            FormClosing += (s, e) => Properties.Settings.Default.LastLocationFindSymbol = Location;

            Controls.AddRange(new Control[] { lblFind, txtSearch, cboExchange, lvResults, btnAdd, btnClose });
            Text = "Find Symbol";
            ClientSize = new Size(560, 382);
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Location = new Point(200, 150);
            // Enter in the search box triggers Add through AcceptButton, and Escape closes through
            // CancelButton.
            AcceptButton = btnAdd;
            CancelButton = btnClose;
            // Owned by the main form, so it stays above that form and closes with it.
            Owner = main;
        }

        private void FillExchanges()
        {
            // Captured before Clear, which drops the selection.
            string current = cboExchange.SelectedItem as string;
            cboExchange.Items.Clear();
            cboExchange.Items.Add("All");
            foreach (string exchange in _main.ContractDictionary.Keys)
                cboExchange.Items.Add(exchange);
            // Example: with NSE selected and NSE still in the dictionary, NSE stays selected;
            // otherwise the box falls back to All. The change of selection fires
            // SelectedIndexChanged, which reruns Search.
            cboExchange.SelectedItem = current != null && cboExchange.Items.Contains(current) ? current : "All";
        }

        private void TxtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Down moves focus into the results with the first row selected, so the keyboard alone
            // can go on to Enter to add.
            if (e.KeyCode == Keys.Down && lvResults.Items.Count > 0)
            {
                lvResults.Focus();
                lvResults.Items[0].Selected = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Lists the contracts whose trading symbol or name holds the typed text (any case);
        /// symbols that start with it come first.
        /// </summary>
        private void Search()
        {
            lvResults.BeginUpdate();
            lvResults.Items.Clear();
            // Upper-casing both sides with the invariant culture makes the match case-insensitive;
            // blank or whitespace-only text leaves the list empty.
            string text = txtSearch.Text.Trim().ToUpperInvariant();
            if (text.Length > 0)
            {
                string exchange = cboExchange.SelectedItem as string;
                var starts = new List<Contract>();
                var contains = new List<Contract>();
                foreach (var pair in _main.ContractDictionary)
                {
                    // A null selection, as before the box is filled, searches every exchange, as
                    // All does.
                    if (exchange != null && exchange != "All" && pair.Key != exchange)
                        continue;
                    foreach (var contract in pair.Value.Values)
                    {
                        string symbol = (contract.StrTrdSymbol ?? "").ToUpperInvariant();
                        string name = (contract.StrSymbolName ?? "").ToUpperInvariant();
                        // Each contract lands in at most one list, and a prefix match on either
                        // field wins over a substring match. Example: typing NIF puts NIFTY in
                        // starts and a name such as XNIFTY in contains.
                        if (symbol.StartsWith(text) || name.StartsWith(text))
                            starts.Add(contract);
                        else if (symbol.Contains(text) || name.Contains(text))
                            contains.Add(contract);
                    }
                }
                // Null trading symbols compare as smaller than any string, so they sort first
                // within each group.
                Comparison<Contract> bySymbol = (a, b) => string.Compare(a.StrTrdSymbol, b.StrTrdSymbol, StringComparison.OrdinalIgnoreCase);
                starts.Sort(bySymbol);
                contains.Sort(bySymbol);
                // Appending keeps prefix matches ahead of substring matches.
                starts.AddRange(contains);
                // Example: with 450 matches only the first 300 are shown, so substring matches are
                // cut before prefix ones.
                for (int i = 0; i < starts.Count && i < MaxResults; i++)
                {
                    var c = starts[i];
                    // Tag carries the Contract so AddSelected can read it back without a lookup;
                    // null optional fields show as empty text.
                    var item = new ListViewItem(new[] { c.Exchange, c.StrTrdSymbol, c.StrSymbolName, c.StrSeries, c.StrExpiryDate ?? "", c.StrikePrice ?? "", c.StrOptionType ?? "" }) { Tag = c };
                    lvResults.Items.Add(item);
                }
            }
            lvResults.EndUpdate();
        }

        /// <summary>Adds the chosen contracts to the market watch through its own symbol pickers.</summary>
        private void AddSelected()
        {
            // Does nothing when the market watch is disposed or no row is selected.
            if (_marketWatch == null || _marketWatch.IsDisposed || lvResults.SelectedItems.Count == 0)
                return;
            // Contracts are collected before any add call, and the loop below runs over this list
            // rather than over the live selection.
            var chosen = new List<Contract>();
            foreach (ListViewItem item in lvResults.SelectedItems)
                chosen.Add((Contract)item.Tag);
            // The flag stays raised across all the adds, and finally lowers it even if an add
            // throws.
            _main.FindSymbolAdd = true;
            try
            {
                foreach (var c in chosen)
                {
                    // An empty market type is passed as NORMAL.
                    _marketWatch.AddToGridViewFromFindSymbol(c.Exchange, string.IsNullOrEmpty(c.MarketType) ? "NORMAL" : c.MarketType,
                        c.StrSeries, c.StrSymbolName, c.StrExpiryDate, c.StrOptionType, c.StrikePrice, c.StrTrdSymbol, c.StrInstType);
                }
            }
            finally
            {
                _main.FindSymbolAdd = false;
            }
        }
    }
}
