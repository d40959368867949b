/*
 * Loads, indexes and saves the contract lists of each exchange, and handles keyboard search,
 * numeric sorting and Excel export for the price grid. Contracts reach
 * m_frmMain.ContractDictionary either from a per-exchange binary file through
 * ReadSavedContractAndUpdateUi or through download events. Both paths can raise
 * _exchangesDownloadedComplete, and when it equals the number of the profile's exchanges the
 * exchange combo is filled and PerformTasksOnLoadComplete runs. StartPopulatingContract turns each
 * exchange's contracts into the cascading lookup lists InstName, Symbols, TrdSymbols, Expiry and
 * Strike, and writes freshly downloaded exchanges to the file the loader reads. The Excel export
 * writes an RTD formula into each cell so the sheet keeps pulling live values, and it kills
 * running Excel processes when it replaces a workbook.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Nevron.UI.WinForm.Controls;
using GALNOTIA.DataFeed;
namespace GALNOTIA
{

    public partial class DDFDataManager : DataManager
    {
        #region initialisation

        /// <summary>
        /// Merges the contracts saved in fileName into m_frmMain.ContractDictionary and returns
        /// true on success; false means the contracts have to be fetched instead. Each contract is
        /// filed under its own Exchange field, so the exchange argument only picks the BFO series
        /// mapping and names the exchange in the failure message.
        /// </summary>
        public bool ReadSavedContractAndUpdateUi(string fileName, string exchange, bool increaseExchangeCount = false)
        {

            // Resolved against the current directory, the same base StartPopulatingContract uses
            // when it writes the file.
            string path = Path.Combine(Directory.GetCurrentDirectory(), fileName);
            // The file must exist: with FileMode.Open a missing file throws here, outside the try
            // below, so the exception reaches the caller.
            using (Stream stream = File.Open(path, FileMode.Open))
            {
                // An empty file returns false without loading anything and without raising the
                // download counter.
                if (stream.Length > 0)
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    try
                    {
                        // The file holds one exchange's dictionary keyed by token, in the form
                        // StartPopulatingContract serializes it.
                        Dictionary<string, DataFeed.Contract> contracts = (Dictionary<string, DataFeed.Contract>)formatter.Deserialize(stream);
                        foreach (var pair in contracts)
                        {
                            DataFeed.Contract dataContract = pair.Value;
                            // The contract is filed under its exchange name without surrounding spaces.
                            dataContract.Exchange = dataContract.Exchange.Trim();
                            // Only the series is rewritten, from the instrument type code; a code
                            // other than these four leaves StrSeries as it was saved.
                            if (exchange == "BFO")
                            {
                                switch (pair.Value.StrInstType.Trim())
                                {
                                    case "SO":
                                        dataContract.StrSeries = "OPTSTK";
                                        break;
                                    case "IO":
                                        dataContract.StrSeries = "OPTIDX";
                                        break;
                                    case "IF":
                                        dataContract.StrSeries = "FUTIDX";
                                        break;
                                    case "SF":
                                        dataContract.StrSeries = "FUTSTK";
                                        break;
                                }
                            }

                            // An exchange name with more than one whitespace-separated word is
                            // marked SPREAD and a one-word name NORMAL; for example "X Y" splits
                            // into two parts and gives SPREAD. BFO contracts keep the MarketType
                            // they were saved with.
                            if (dataContract.Exchange != "BFO")
                            {
                                dataContract.MarketType = dataContract.Exchange.Split().Length > 1 ? "SPREAD" : "NORMAL";
                            }
                            // The name was trimmed above, so this check and the insert below use
                            // the same key.
                            if (!m_frmMain.ContractDictionary.ContainsKey(dataContract.Exchange))
                            {
                                m_frmMain.ContractDictionary[dataContract.Exchange] = new Dictionary<string, DataFeed.Contract>();
                            }
                            // A later contract with the same token replaces the earlier one.
                            m_frmMain.ContractDictionary[dataContract.Exchange.Trim()][dataContract.Token] = dataContract;
                        }
                        // Counts this exchange as loaded toward the total that
                        // MarketDataSource_ContractStartEndEvent compares with
                        // UserProfile.Exchanges.Count.
                        if (increaseExchangeCount)
                        {
                            _exchangesDownloadedComplete++;
                        }
                        return true;
                    }
                    catch (Exception) //if deserialize fails this will give problem
                    {
                        // Any failure while reading or filing deletes the saved file, so the next
                        // attempt downloads again, and clears the contracts of every exchange, not
                        // only this one. The stream is closed first because on Windows the open
                        // handle makes File.Delete fail.
                        stream.Close();
                        File.Delete(path);
                        m_frmMain.ContractDictionary.Clear();
                        OutputWindow1.DisplayOrdersAndAlerts("Quick Login not possible, fetching contracts for " + exchange, OutputWindow.OutputIcon.Report);
                        return false;
                    }
                }
                return false;
            }
        }

        #endregion
        #region On Completion

        private void MarketDataSource_ContractNewScripEvent(string data)
        {
        }

        private void MarketDataSource_ContractRemoveScripEvent(string data)
        {
        }

        /// <summary>
        /// Handles a download start or end for one exchange; any action other than "start" counts
        /// as an end. When raised off the UI thread it re-posts itself with BeginInvoke, so the
        /// combo and output window are only touched on the UI thread.
        /// </summary>
        private void MarketDataSource_ContractStartEndEvent(string exchange, string action)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => MarketDataSource_ContractStartEndEvent(exchange, action)));
                return;
            }
            string message = "";
            if (action == "start")
            {
                message = "Contract Download for exchange " + exchange + " has started.";
            }
            else
            {
                message = "Contract Download for exchange " + exchange + " has ended.";
                // Example: with three profile exchanges, two read from file with
                // increaseExchangeCount and the third ending its download here, the counter
                // reaches 3 and the completion check below fires.
                _exchangesDownloadedComplete++;
                // Only an exchange streamed by a ticker of its own is in WebsocketMap; the events
                // of the shared market data source stay until DeregisterEventsCall.
                Ray.MarketTicker ticker;
                if (WebsocketMap.TryGetValue(exchange, out ticker))
                {
                    ticker.ContractStartEndEvent -= MarketDataSource_ContractStartEndEvent;
                    ticker.ContractNewScripEvent -= MarketDataSource_ContractNewScripEvent;
                    ticker.ContractRemoveScripEvent -= MarketDataSource_ContractRemoveScripEvent;
                    WebsocketMap.Remove(exchange);
                }
                // Marks the exchange as freshly downloaded, which makes StartPopulatingContract
                // write its contracts to disk.
                Global.ContractDownloadFlag[exchange] = 1;

                GC.Collect();
            }
            OutputWindow1.DisplayOrdersAndAlerts(message, OutputWindow.OutputIcon.Info);
            // Fires only when the counter equals the count exactly, so the completion work runs at
            // the moment the last exchange is counted.
            if (_exchangesDownloadedComplete == UserProfile.Exchanges.Count)
            {

                // Adds only exchanges the combo does not already hold, so running this again
                // leaves no duplicates.
                foreach (var exchange1 in UserProfile.Exchanges)
                {
                    if (!cboExng.Items.Contains(exchange1))
                    {
                        cboExng.Items.Add(exchange1);
                    }
                }
                PerformTasksOnLoadComplete();
            }
        }
        /// <summary>
        /// Builds the lookup lists for each profile exchange and writes freshly downloaded ones to
        /// disk; it runs on the UI thread because it may remove items from the exchange combo.
        /// </summary>
        public void StartPopulatingContract()
        {

            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(StartPopulatingContract));
                return;
            }
            // A copy is walked, since an exchange without contracts is removed from the list.
            foreach (var exchange in new List<string>(UserProfile.Exchanges))
            {
                // A leftover .bk copy of the exchange file is deleted before the exchange is
                // processed.
                if (File.Exists(exchange + "_contract.bin.bk"))
                {
                    File.Delete(exchange + "_contract.bin.bk");
                }

                PopulateDictionariesForExchange(exchange);
                //Serialize The Contract Dictionary To File 

                if (Global.ContractDownloadFlag[exchange] > 0)
                {
                    // Only exchanges whose download flag is above zero, set when their download
                    // ends, are written, each to <exchange>_contract.bin in the current directory.
                    string fileName = exchange + "_contract.bin";
                    string path = Path.Combine(Directory.GetCurrentDirectory(), fileName);

                    // FileMode.Create truncates an existing file, so the saved set is replaced by
                    // the exchange's current dictionary.
                    using (Stream stream = File.Open(path, FileMode.Create))
                    {
                        var formatter = new BinaryFormatter();
                        formatter.Serialize(stream, m_frmMain.ContractDictionary[exchange]);
                    }

                }

            }
        }

        #endregion

        #region Populare Dictionary
        /// <summary>
        /// Adds one exchange's contracts to the shared cascading lists that feed the selection
        /// combos. For a contract on exchange X with series OPTIDX, symbol ABC, expiry text E and
        /// strike 100, it adds OPTIDX to InstName["X_NORMAL"], ABC to Symbols["X_NORMAL_OPTIDX"],
        /// the trading symbol to TrdSymbols["X_NORMAL_OPTIDX_ABC"], E to Expiry under that same key
        /// and 100 to Strike["X_NORMAL_OPTIDX_ABC_E"].
        /// </summary>
        private void PopulateDictionariesForExchange(string exchange)
        {
            if (!m_frmMain.ContractDictionary.ContainsKey(exchange))
            {
                // An exchange with no entry in the contract dictionary is skipped without any
                // change.
                return;
            }

            // An exchange whose dictionary is empty is dropped from the contract dictionary, from
            // the combo by its display name in Global.ExchangeMap, and from the profile list.
            if (m_frmMain.ContractDictionary[exchange].Count <= 0)
            {
                m_frmMain.ContractDictionary.Remove(exchange);
                cboExng.Items.Remove(Global.ExchangeMap[exchange]);
                UserProfile.Exchanges.Remove(exchange);
                return;
            }

            foreach (var pair in m_frmMain.ContractDictionary[exchange])
            {
                string symbolName = pair.Value.StrSymbolName, series = pair.Value.StrSeries, trdSymbol = pair.Value.StrTrdSymbol,
                    expiry = pair.Value.StrExpiryDate, strikeprice = pair.Value.StrikePrice;
                // Contracts without a trading symbol are left out of every list.
                if (trdSymbol != null)
                {
                    // normspread is NORMAL throughout this method, so every key built below
                    // carries _NORMAL_, and NormOrSpread gets a one-item NORMAL list the first
                    // time the exchange is seen.
                    string normspread = "NORMAL";
                    if (!NormOrSpread.ContainsKey(exchange))
                    {
                        NormOrSpread[exchange] = new List<string> { "NORMAL" };
                        normspread = "NORMAL";
                    }

                    // The first non-blank series of the exchange creates its InstName list and
                    // later ones are appended once each; an empty series skips the contract from
                    // every list below.
                    if (!InstName.ContainsKey(exchange + "_" + normspread) && series.Trim() != "")
                    {
                        InstName[exchange + "_" + normspread] = new List<string> { series };
                    }
                    else
                    {
                        if (series == "")
                        {
                            continue;
                        }
                        if (!InstName[exchange + "_" + normspread].Contains(series) && series.Trim() != "")
                        {
                            InstName[exchange + "_" + normspread].Add(series);
                        }
                    }

                    // Symbol and trading symbol lists grow without duplicates; List.Contains makes
                    // each insert linear in the length of the list.
                    if (!Symbols.ContainsKey(exchange + "_" + normspread + "_" + series))
                    {
                        Symbols[exchange + "_" + normspread + "_" + series] = new List<string> { pair.Value.StrSymbolName };
                    }
                    else
                    {
                        if (!Symbols[exchange + "_" + normspread + "_" + series].Contains(symbolName))
                        {
                            Symbols[exchange + "_" + normspread + "_" + series].Add(symbolName);
                        }
                    }

                    if (!TrdSymbols.ContainsKey(exchange + "_" + normspread + "_" + series + "_" + symbolName))
                    {
                        TrdSymbols[exchange + "_" + normspread + "_" + series + "_" + symbolName] = new List<string> { trdSymbol };
                    }
                    else
                    {
                        if (!TrdSymbols[exchange + "_" + normspread + "_" + series + "_" + symbolName].Contains(trdSymbol))
                        {
                            TrdSymbols[exchange + "_" + normspread + "_" + series + "_" + symbolName].Add(trdSymbol);
                        }
                    }

                    // Only futures and option series get expiry lists, and only options get strike
                    // lists, keyed one level further by the expiry text.
                    if (series.StartsWith("FUT") || series.StartsWith("OPT"))
                    {
                        if (normspread != "SPREAD")
                        {
                            if (!Expiry.ContainsKey(exchange + "_" + normspread + "_" + series + "_" + symbolName))
                            {
                                Expiry[exchange + "_" + normspread + "_" + series + "_" + symbolName] = new List<string> { expiry };
                            }
                            else
                            {
                                if (!Expiry[exchange + "_" + normspread + "_" + series + "_" + symbolName].Contains(expiry))
                                {
                                    Expiry[exchange + "_" + normspread + "_" + series + "_" + symbolName].Add(expiry);
                                }
                            }
                        }
                    }

                    if (series.StartsWith("OPT") && normspread != "SPREAD")
                    {
                        if (!Strike.ContainsKey(exchange + "_" + normspread + "_" + series + "_" + symbolName + "_" + expiry))
                        {
                            Strike[exchange + "_" + normspread + "_" + series + "_" + symbolName + "_" + expiry] = new List<string> { strikeprice };
                        }
                        else
                        {
                            if (!Strike[exchange + "_" + normspread + "_" + series + "_" + symbolName + "_" + expiry].Contains(strikeprice))
                            {
                                Strike[exchange + "_" + normspread + "_" + series + "_" + symbolName + "_" + expiry].Add(strikeprice);
                            }
                        }
                    }
                }
            }

            // These loops walk the whole shared dictionaries, so lists of exchanges populated by
            // earlier calls are sorted again, in the current culture's string order.
            foreach (var pair in InstName)
            {
                pair.Value.Sort();
            }

            foreach (var pair in Symbols)
            {
                pair.Value.Sort();
            }

            foreach (var pair in TrdSymbols)
            {
                pair.Value.Sort();
            }

            // Expiry texts are ordered by date, not alphabetically. A text that fits neither
            // format throws, the catch below swallows it, and that list is not date-sorted.
            foreach (var pair in Expiry)
            {
                if (!pair.Key.Contains("SPREAD"))
                {
                    try
                    {
                        if (pair.Key.Contains("OPT"))
                        {
                            // Each option expiry is turned into seconds since 1970; the seconds
                            // are sorted and the texts are written back in that order through the
                            // seconds-to-text map.
                            var expirySeconds = new List<double>();
                            var expiryBySeconds = new Dictionary<double, string>();
                            foreach (string expiryText in pair.Value)
                            {
                                DateTime expiryDate = new DateTime();
                                try
                                {
                                    // dMMMyy takes the day before the month name, and
                                    // InvariantCulture reads the month name in English.
                                    expiryDate = DateTime.ParseExact(expiryText, "dMMMyy", CultureInfo.InvariantCulture);
                                }
                                catch
                                {
                                    // A month-only text is placed at the last day of its month
                                    // plus one minute, so it sorts after every day-dated expiry in
                                    // that month.
                                    expiryDate = DateTime.ParseExact(expiryText, "MMMyy", CultureInfo.InvariantCulture);
                                    var daysinmonth = DateTime.DaysInMonth(expiryDate.Year, expiryDate.Month);
                                    expiryDate = new DateTime(expiryDate.Year, expiryDate.Month, daysinmonth).AddMinutes(1);
                                }
                                expirySeconds.Add(expiryDate.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
                                expiryBySeconds[expiryDate.Subtract(new DateTime(1970, 1, 1)).TotalSeconds] = expiryText;
                            }
                            expirySeconds.Sort();
                            pair.Value.Clear();
                            foreach (var sec in expirySeconds)
                            {
                                pair.Value.Add(expiryBySeconds[sec]);
                            }
                        }
                        else
                        {
                            // Other expiries are parsed as MMMyy only, and both texts are parsed
                            // again on every comparison.
                            pair.Value.Sort((a, b) => DateTime.ParseExact(a, "MMMyy", CultureInfo.InvariantCulture).CompareTo(DateTime.ParseExact(b, "MMMyy", CultureInfo.InvariantCulture)));
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

            }

            foreach (var pair in Strike)
            {
                try
                {
                    pair.Value.Sort((a, b) => Convert.ToDouble(a).CompareTo(Convert.ToDouble(b)));
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion

        #region Control Events

        /// <summary>
        /// Routes characters typed in a combo through AutoSearch for type-ahead selection.
        /// </summary>
        private void cboSymbol_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!(sender is ComboBox))
            {
                return;
            }

            AutoSearch((sender as ComboBox), e, false);
        }

        // Display an approximation of the full string for incomplete input
        public void AutoSearch(ComboBox combo, KeyPressEventArgs e, bool limitToList)
        {
            // The text before the caret plus the typed character is looked up with FindString, and
            // a match is selected with its untyped tail highlighted. Typed characters are always
            // marked handled, so one that matches no item is dropped.
            var searchExpression = "";

            //Handle backspace
            if (e.KeyChar == 8)
            {

                // Key code 8 is backspace: with the caret at or before the first character the
                // text is cleared; otherwise the key is left unhandled and the combo deletes as
                // usual.
                if (combo.SelectionStart <= 1)
                {
                    combo.Text = "";
                    return;
                }
            }
            else
            {
                // A caret past the end of the text, or a negative one, leaves the key to the
                // combo's default handling.
                if (combo.Text.Length < combo.SelectionStart || combo.SelectionStart < 0)
                {
                    return;
                }

                // With no selection the whole text is the prefix; with one, the highlighted tail
                // is replaced by the typed character. Example: text "ABCDE" with "CDE" selected
                // and X typed gives "ABX".
                if (combo.SelectionLength == 0)
                {
                    searchExpression = combo.Text + e.KeyChar;
                }
                else
                {
                    searchExpression = combo.Text.Substring(0, combo.SelectionStart) + e.KeyChar;
                }

                int index = -1;

                index = combo.FindString(searchExpression);

                if (index != -1)
                {
                    // Clearing the selection, selecting the item and then highlighting from the
                    // end of the prefix leaves the rest of the match ready to be overtyped; prefix
                    // "AB" matching "ABCD" leaves "CD" highlighted.
                    combo.SelectedText = "";
                    combo.SelectedIndex = index;
                    combo.SelectionStart = searchExpression.Length;
                    combo.SelectionLength = combo.Text.Length;
                    e.Handled = true;
                }
                else
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Numeric price columns sort by value instead of by text; every other column keeps the
        /// grid's default comparison.
        /// </summary>
        private void dgvPrices_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            if (e.Column == ChangePercentage || e.Column == Last || e.Column == Bid || e.Column == Ask || e.Column == Open || e.Column == High || e.Column == Low || e.Column == PrevClose || e.Column == UpperCktPrice || e.Column == LowerCktPrice
                || e.Column == AverageTradePrice || e.Column == netChange
                )
            {
                e.Handled = true;
                e.SortResult = Compare(e.CellValue1, e.CellValue2);
            }
        }
        /// <summary>
        /// Returns the numeric order of two cell values; a null or non-numeric value on either side
        /// compares as equal (0). Example: "12.5" against "3" gives 1, where text order would give
        /// -1.
        /// </summary>
        private int Compare(object o1, object o2)
        {
            if (o1 == null || o2 == null)
                return 0;
            double d1, d2;
            bool parsed1 = double.TryParse(o1.ToString(), out d1);
            bool parsed2 = double.TryParse(o2.ToString(), out d2);
            if (parsed1 && parsed2)
            {
                return d1.CompareTo(d2);
            }
            return 0;
        }

        private void dgvPrices_CellClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// A letter key jumps to the next row whose trading symbol starts with it. _oldkey maps one
        /// letter to the row index of its last match: the same letter again bumps that index, so
        /// the search starts after that row, and a different letter clears the map and starts from
        /// the top.
        /// </summary>
        private void dgvPrices_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z)
            {
                string shortcutKey = GetCharsFromKeys(e.KeyCode, false).ToUpper();
                if (_oldkey != null && _oldkey.ContainsKey(shortcutKey))
                {
                    _oldkey[shortcutKey]++;
                    _samekey = true;
                }
                else
                {
                    _oldkey.Clear();
                    _samekey = false;
                }
                search(shortcutKey, _samekey);
            }
        }

        /// <summary>
        /// Turns a virtual key into the character it types, calling ToUnicode with an empty
        /// keyboard state so no Shift or Caps Lock applies; the caller upper-cases the result.
        /// </summary>
        private string GetCharsFromKeys(Keys keys, bool shift = false)
        {
            var buf = new System.Text.StringBuilder(256);
            var keyboardState = new byte[256];

            try
            {
                ToUnicode((uint)keys, 0, keyboardState, buf, 256, 0);
            }
            catch (Exception ex) when (ex is EntryPointNotFoundException || ex is DllNotFoundException)
            {
                // Without user32 (Mono on Linux) a letter key gives its own letter.
                buf.Append((char)keys);
            }
            return buf.ToString();
        }

        /// <summary>
        /// Selects the first row, from the stored start index on, whose TradingSymbol starts with
        /// the letter, and stores that row's index for the next press of the same letter.
        /// </summary>
        private void search(string searchvalue, bool samekey = false)
        {
            dgvPrices.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            try
            {
                // A new letter starts its search at row 0.
                if (!samekey)
                    _oldkey.Add(searchvalue, 0);
                bool found = false;
                // Rows are matched case-sensitively against the upper-cased letter; an exception,
                // such as one from a null TradingSymbol cell, ends the search and is swallowed
                // below.
                for (int i = _oldkey[searchvalue]; i < dgvPrices.Rows.Count; i++)
                {
                    if (dgvPrices.Rows[i].Cells["TradingSymbol"].Value.ToString().StartsWith(searchvalue))
                    {
                        dgvPrices.Rows[i].Selected = true;
                        _oldkey[searchvalue] = i;
                        found = true;
                        break;
                    }
                }

                // A repeated letter with no match below the last one wraps to the top, so repeated
                // presses cycle through the matching rows. Example: matches at rows 2 and 7 are
                // selected in the order 2, 7, then 2 again.
                if (samekey && !found)
                {
                    _oldkey[searchvalue] = 0;
                    for (int i = _oldkey[searchvalue]; i < dgvPrices.Rows.Count; i++)
                    {
                        if (dgvPrices.Rows[i].Cells["TradingSymbol"].Value.ToString().StartsWith(searchvalue))
                        {
                            dgvPrices.Rows[i].Selected = true;
                            _oldkey[searchvalue] = i;
                            found = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

        }
        #endregion

        #region Find Symbol
        /// <summary>
        /// Fills the selection combos from a Find Symbol result, from exchange down to trading
        /// symbol and skipping disabled combos, then raises the Add button's click as if the user
        /// had pressed it.
        /// </summary>
        public void AddToGridViewFromFindSymbol(string exchange, string normalOrSpread, string series, string symbol, string expiry, string callOrPutType, string strikePrice, string tradingSymbol, string instrType)
        {
            cboExng.SelectedItem = exchange;
            if (cboNormOrSpread.Enabled)
            {
                cboNormOrSpread.SelectedItem = normalOrSpread;
            }
            if (cboInstName.Enabled)
            {
                // A series of XX or an empty series selects the instrument type in the series
                // combo instead.
                if (series == "XX" || series == "")
                {
                    cboInstName.SelectedItem = instrType;
                }
                else
                {
                    cboInstName.SelectedItem = series;
                }
            }
            if (cboSymbol.Enabled)
            {
                cboSymbol.SelectedItem = symbol;
            }
            if (cboExpiry.Enabled)
            {
                cboExpiry.SelectedItem = expiry;
            }
            if (cboType.Enabled)
            {
                cboType.SelectedItem = callOrPutType;
            }
            if (cboStrike.Enabled)
            {
                cboStrike.SelectedItem = strikePrice;
            }
            if (cboTrdSymbol.Enabled)
            {
                cboTrdSymbol.SelectedItem = tradingSymbol;
            }
            cmdAdd.PerformClick();
        }
        #endregion

        #region dispose
        /// <summary>
        /// Disposes the form, including its event unhooking, and then forces a garbage collection.
        /// </summary>
        public void DisposeEx()
        {
            Dispose(true);
            GC.Collect();
        }
        #endregion


        #region Link To Excel

        #region Download Excel
        public void DisposePopedUp()
        {
        }
        /// <summary>
        /// Exports the active market watch to a workbook in the LinkExcel folder beside the
        /// executable. Each cell gets an RTD formula, so Excel keeps reading live values instead of
        /// holding a snapshot.
        /// </summary>
        private void ctmLinktoexcel_Click(object sender, CommandEventArgs e)
        {

            try
            {
                string linkExcelFolder = Application.StartupPath + @"\LinkExcel";
                if (!Directory.Exists(linkExcelFolder))
                {
                    Directory.CreateDirectory(linkExcelFolder);
                }
                // Only these grid columns are exported, in the grid's column order rather than the
                // order of this list.
                var cols = new List<string> { "Exchange", "TradingSymbol", "Last", "LTQ", "Ask", "AskSize", "Bid", "BidSize", "Open", "High", "Low", "PrevClose", "Volume", "AverageTradePrice", "UpperCktPrice", "LowerCktPrice", "OpenInterest", "lastTradeTime", "lastUpdateTime", "TotalBidQty", "TotalAskQty" };
                // excelVersion returns null when no Excel is registered, and Convert.ToInt16 turns
                // null into 0; a version text such as "16" gives 16.
                int ver = Convert.ToInt16(excelVersion());

                if (ver == 0)
                {
                    MessageBox.Show(@"Excel application not found,please install Excel and try again!", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                // Windows with major version 5 or lower only gets a warning, and the export still
                // goes on.
                if (Global.os_version.Major <= 5)
                {
                    MessageBox.Show(@"This version of Windows OS is old,link to excel may not work!", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                string workbookPath = linkExcelFolder + "\\" + m_frmMain.activeMarketWatch + ".xlsx";
                // Version 11 and lower saves in the older .xls format.
                if (ver <= 11)
                    workbookPath = linkExcelFolder + "\\" + m_frmMain.activeMarketWatch + ".xls";

                if (File.Exists(workbookPath))
                {
                    // Answering No keeps the existing file and only opens it in a new Excel
                    // window.
                    if (MessageBox.Show(new Form { TopMost = true }, workbookPath + " already exists, do you want to replace it ?", Global.AppName, MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        Microsoft.Office.Interop.Excel.Application app1 = new Microsoft.Office.Interop.Excel.Application();
                        app1.Visible = true;

                        // Throws exception if file is open.

                        try
                        {
                            // Opening the file for reading throws when another process holds it
                            // locked, and the catch then opens the workbook read-only. The two
                            // Open calls differ only in the read-only argument.
                            File.Open(workbookPath, System.IO.FileMode.Open, System.IO.FileAccess.Read).Close();
                            app1.Workbooks.Open(workbookPath, 0, false, 5, "", "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, 1, 0);
                        }
                        catch
                        {
                            // file is readonly open a copy

                            app1.Workbooks.Open(workbookPath, 0, true, 5, "", "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, 1, 0);

                        }
                        return;
                    }
                    // Answering Yes kills every running Excel process, including ones the user
                    // opened, before the old file is deleted; the short wait gives the processes
                    // time to release the file.
                    closeExcel();
                    Thread.Sleep(100);
                    File.Delete(workbookPath);
                }
                Microsoft.Office.Interop.Excel.Application app = new Microsoft.Office.Interop.Excel.Application();
                app.Visible = true;
                Thread.Sleep(500);
                Microsoft.Office.Interop.Excel.Workbook workbook = app.Workbooks.Add(1);
                Microsoft.Office.Interop.Excel.Worksheet xlWorkSheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Worksheets[1];

                if (ver >= 12) // for excel 2007 or greater version
                {
                    // For 2007 and later the new workbook is saved to its path at once, before any
                    // cells are written.
                    xlWorkSheet.SaveAs(workbookPath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                }
                xlWorkSheet.Name = m_frmMain.activeMarketWatch;
                xlWorkSheet.Rows.HorizontalAlignment = HorizontalAlignment.Center;
                // j counts exported columns only, so the sheet has no gaps where grid columns are
                // skipped; colno is one past the column count because the loop starts at 1.
                int j = 0; int colno = dgvPrices.Columns.Count + 1;
                for (int c = 1; c < colno; c++)
                {
                    if (cols.Contains(dgvPrices.Columns[c - 1].Name))
                    {
                        xlWorkSheet.Cells[1, j + 1] = dgvPrices.Columns[c - 1].HeaderText;
                        j++;
                    }
                }
                xlWorkSheet.Cells.EntireColumn.AutoFit();
                for (int i = 0, rowno = dgvPrices.Rows.Count; i < rowno; i++)
                {
                    j = 0;
                    string rtdTopic = dgvPrices.Rows[i].Cells["Exchange"].Value + "_" + dgvPrices.Rows[i].Cells["TradingSymbol"].Value;
                    if (rtdTopic == "")
                    {
                        continue;
                    }
                    for (int c = 0; c < colno - 1; c++)
                    {
                        string header = dgvPrices.Columns[c].Name;
                        if (cols.Contains(header))
                        {
                            // Example: a row with exchange X and trading symbol ABC gets
                            // =RTD("Pi.RtdServer", ,"X_ABC", "Last") in its Last column. Data rows
                            // start at sheet row 2, below the header.
                            string formula = "=RTD(\"Pi.RtdServer\", ," + "\"" + rtdTopic + "\"" + ", " + "\"" + header + "\"" + ")";
                            xlWorkSheet.Cells[i + 2, j + 1] = formula;
                            j++;
                        }
                    }
                }
                // Older versions mark the workbook saved, write a copy through SaveCopyAs, kill
                // all Excel processes and reopen that copy in a new instance.
                if (ver <= 11)  // for 2000 to 2003 versions of excel
                {
                    workbook.Saved = true;
                    workbook.SaveCopyAs(workbookPath);
                    Thread.Sleep(100);
                    closeExcel();
                    Microsoft.Office.Interop.Excel.Application excelOpen1 = new Microsoft.Office.Interop.Excel.Application();
                    excelOpen1.Visible = true;
                    excelOpen1.Workbooks.Open(workbookPath, 0, false, 5, "", "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, 1, 0);
                }
            }
            catch (Exception exc)
            {
                // Any failure kills all Excel processes. An error text containing "Cannot access"
                // gets a retry message; any other error shows its own text.
                closeExcel();
                if (exc.Message.Contains("Cannot access"))
                {
                    MessageBox.Show(@"Old instances of excel are closed,please try Link to excel again!", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MessageBox.Show(exc.Message + " ,please try again", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }

        }
        #endregion

        /// <summary>
        /// Reads the default value of the CurVer key and returns the part after its last dot, or
        /// null when the key is absent. Example: a value ending in ".16" returns "16".
        /// </summary>
        public string excelVersion()
        {
            // The sub key is named from the root without a leading separator; with one, the key
            // is not found (Mono's registry throws for it).
            string key = "Excel.Application\\CurVer";
            RegistryKey excel = Registry.ClassesRoot.OpenSubKey(key, false);
            if (excel != null)
            {
                string curVer = (string)excel.GetValue(string.Empty);
                return curVer.Substring(curVer.LastIndexOf(".") + 1);
            }
            return null;
        }
        #endregion
        #region COM objects
        /// <summary>
        /// Kills every process named Excel on the machine, not only ones started here; a process
        /// that cannot be killed is skipped.
        /// </summary>
        private void closeExcel()
        {
            foreach (var process in Process.GetProcessesByName("Excel"))
            {
                if (!string.IsNullOrEmpty(process.ProcessName))
                {
                    try
                    {
                        process.Kill();
                    }
                    catch { }
                }
            }
        }
        #endregion

        #region Find Symbol
        /// <summary>
        /// Shows the Find Symbol window at its last saved position; when GetInstance returns null
        /// there is nothing to show.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            FrmFindSymbol dlgFind = FrmFindSymbol.GetInstance(this, m_frmMain);
            if (dlgFind == null)
            {
                return;
            }
            if (!Properties.Settings.Default.LastLocationFindSymbol.IsEmpty)
            {
                dlgFind.Location = Properties.Settings.Default.LastLocationFindSymbol;

            }
            dlgFind.Show();
        }
        #endregion

        /// <summary>
        /// Unhooks the market data and index handlers from m_frmMain.DataApi, so it no longer holds
        /// references to this form, and then disposes the designer components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_frmMain.DataApi.MarketDataUpdate -= DataApi_MarketDataUpdate;
                m_frmMain.DataApi.IndexUpdate -= DataApi_IndexUpdate;
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
