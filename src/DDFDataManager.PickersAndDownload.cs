/*
 * Drives the cascading contract pickers, builds chart titles, looks up last prices, and downloads
 * contract lists and turns them into Contract records stored per exchange and token. Each picker
 * is filled from a dictionary keyed by the earlier selections joined with underscores (exchange,
 * then normal-or-spread, instrument, symbol, expiry), so each handler reads combo box text that
 * earlier handlers set. Setting SelectedIndex on a box raises its SelectedIndexChanged handler, so
 * one exchange choice can fill the boxes down to the trading symbol. DownloadContracts fetches
 * each profile exchange, passes the parsed result to processContract, and then always calls
 * StartPopulatingContract and PerformTasksOnLoadComplete, even after a failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using Ray;
using Global = GALNOTIA.Global;
using Type = System.Type;

namespace GALNOTIA
{
    public partial class DDFDataManager : DataManager
    {
        /// <summary>
        /// Builds a title from the symbol plus a periodicity suffix. For example "ABC" with
        /// Minutely and 5 gives "ABC 5 Min", while Daily with BarSize 1 gives "ABC Daily" and with
        /// 3 gives "ABC 3 Day". Periodicities not listed in the switch leave the bare symbol.
        /// </summary>
        public string GetChartTitle(string exchange, string symbol, Periodicity BarPeriodicity, int BarSize)
        {
            // The contract lookup is only used to detect index contracts. A null result keeps the
            // symbol unchanged.
            var contract = ReturnContractGivenExcgAndTrdSymbol(exchange, symbol);

            if (contract != null && contract.StrSeries == "INDEX")
            {
                // Index symbols lose every whitespace character, so "ABC XYZ" becomes "ABCXYZ" in
                // the title.
                symbol = Regex.Replace(symbol, @"\s", "");
            }

            string title = symbol;
            switch (BarPeriodicity)
            {
                case Periodicity.Secondly: title = title + " " + BarSize + " Sec"; break;
                case Periodicity.Minutely: title = title + " " + BarSize + " Min"; break;
                case Periodicity.Hourly: title = title + " " + BarSize + " Hour"; break;
                case Periodicity.Daily: if (BarSize > 1) title = title + " " + BarSize + " Day"; else title = title + " Daily"; break;
                case Periodicity.Weekly: if (BarSize > 1) title = title + " " + BarSize + " Wk"; else title = title + " Weekly"; break;
                case Periodicity.Monthly: if (BarSize > 1) title = title + " " + BarSize + " Mon"; else title = title + " Monthly"; break;
            }
            return title;
        }

        public PriceUpdate GetLastPriceAndVolume(Contract contract)
        {
            // The flag is passed as false, so a fallback update built here is never marked as a
            // system watch.
            return GetLastPriceAndVolume(contract, false);
        }
        public PriceUpdate GetLastPriceAndVolume(string symbol)
        {
            // The symbol is a trading symbol of any exchange.
            Contract contract = ReturnContractGivenSymbol(symbol);
            if (contract != null)
                return GetLastPriceAndVolume(contract, false);
            // An unknown symbol gets a blank update stamped with the current time instead of null,
            // so callers never need a null check.
            return new PriceUpdate() { TradingSymbol = symbol, TradeDateTime = DateTime.Now };
        }
        /// <summary>
        /// Looks up the latest update by the key "exchange_token", scanning every entry of
        /// m_frmMain.m_priceUpdates in turn. When nothing matches, it returns a new update carrying
        /// the trading symbol, the given SystemWatch flag and the current time. That update is not
        /// stored in the collection.
        /// </summary>
        public PriceUpdate GetLastPriceAndVolume(Contract contract, bool SystemWatch = false)
        {
            string ExngToken = contract.Exchange + "_" + contract.Token;
            foreach (var update in m_frmMain.m_priceUpdates)
            {
                if (update.Key == ExngToken)
                {
                    return update.Value;
                }
            }
            return new PriceUpdate() { TradingSymbol = contract.StrTrdSymbol, SystemWatch = SystemWatch, TradeDateTime = DateTime.Now };
        }
        /// <summary>
        /// Uses the same "exchange_token" key as GetLastPriceAndVolume. A token with no stored
        /// update counts as not system-watched.
        /// </summary>
        bool IsWatchedBySystem(string ExngToken)
        {
            foreach (var update in m_frmMain.m_priceUpdates)
            {
                if (update.Key == ExngToken)
                {
                    return update.Value.SystemWatch;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns how many Thursdays fall between day 1 and the expiry's day, inclusive, counted
        /// in the current month. For example, an expiry on the third Thursday gives 3. Any expiry
        /// outside the current month gives 5. The result indexes Global.BfoWeekExpiryMapping in
        /// cboStrike_SelectedIndexChanged.
        /// </summary>
        int FindIndexOfExpiryDate(string date)
        {
            // Convert.ToDateTime throws on text it cannot parse. The only caller shown runs inside
            // a try block.
            DateTime d = Convert.ToDateTime(date);

            int day = d.Day;
            int month = d.Month;
            DateTime currentDate = DateTime.Now;
            if (currentDate.Month != month)
            {
                return 5;
            }
            int weekCounter = 0;
            for (int i = 0; i < day; i++)
            {
                // The days are built in the current year and month, so the count is only
                // meaningful because of the month check above.
                DateTime newDate = new DateTime(currentDate.Year, currentDate.Month, i + 1);
                if (newDate.DayOfWeek == DayOfWeek.Thursday)
                {
                    weekCounter++;
                }
            }
            return weekCounter;
        }
        /// <summary>
        /// Fills strikes from the Strike dictionary, whose key is the full five-part selection
        /// path. If there is no entry, the box is left empty with no selection.
        /// </summary>
        private void PopulateStrikePrice()
        {
            if (this.cboSymbol.Text == "")
            {
                return;
            }
            this.cboStrike.Items.Clear();
            if (Strike.ContainsKey(cboExng.Text + "_" + this.cboNormOrSpread.Text + "_" + this.cboInstName.Text + "_" + this.cboSymbol.Text + "_" + this.cboExpiry.Text))
            {
                this.cboStrike.Items.AddRange(Strike[cboExng.Text + "_" + this.cboNormOrSpread.Text + "_" + this.cboInstName.Text + "_" + this.cboSymbol.Text + "_" + this.cboExpiry.Text].ToArray());
            }

            // Clears leftover text so an old strike is not shown when the new list is empty.
            this.cboStrike.ResetText();
            if (this.cboStrike.Items.Count > 0)
            {
                // Selecting the first strike raises cboStrike_SelectedIndexChanged, which then
                // picks the matching trading symbol.
                this.cboStrike.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Fills expiries from the Expiry dictionary, keyed by exchange, normal-or-spread,
        /// instrument and symbol. The same path also keys TrdSymbols.
        /// </summary>
        private void PopulateExpiry()
        {
            if (this.cboSymbol.Text == "")
            {
                return;
            }

            this.cboExpiry.Items.Clear();
            var key = cboExng.Text + "_" + this.cboNormOrSpread.Text + "_" + this.cboInstName.Text + "_" + this.cboSymbol.Text;
            if (Expiry.ContainsKey(key))
            {
                this.cboExpiry.Items.AddRange(Expiry[cboExng.Text + "_" + this.cboNormOrSpread.Text + "_" + this.cboInstName.Text + "_" + this.cboSymbol.Text].ToArray());
            }


            this.cboExpiry.ResetText();
            if (this.cboExpiry.Items.Count > 0)
            {
                // Selecting the first expiry raises cboExpiry_SelectedIndexChanged, which selects
                // a trading symbol and then fills strikes.
                this.cboExpiry.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Resets the pickers below the exchange. Instrument and symbol are enabled, while type,
        /// strike and expiry stay disabled until cboInstName_SelectedIndexChanged decides what the
        /// instrument needs. The type picker is preset to "CE".
        /// </summary>
        private void PopulateInstrumentComboboxBasedOnExchange()
        {
            this.cboInstName.Enabled = true;
            this.cboSymbol.Enabled = true;

            this.cboType.Enabled = false;
            this.cboStrike.Enabled = false;
            this.cboExpiry.Enabled = false;

            this.cboType.ResetText();
            this.cboType.SelectedText = "CE";
            this.cboInstName.Items.Clear();
            this.cboSymbol.Items.Clear();

            // InstName is keyed by "exchange_normOrSpread", for example "NSE_" plus the selected
            // spread text.
            if (InstName.ContainsKey(cboExng.Text + "_" + this.cboNormOrSpread.Text))
            {
                this.cboInstName.Items.AddRange(InstName[cboExng.Text + "_" + this.cboNormOrSpread.Text].ToArray());
            }
            // NSE selects the "EQ" instrument by value instead of taking the first item, and
            // returns before the index-0 fallback below.
            if (cboExng.Text == "NSE")
            {
                this.cboInstName.SelectedItem = "EQ";
                return;
            }

            if (this.cboInstName.Items.Count > 0)
            {
                this.cboInstName.SelectedIndex = 0;
            }

        }

        /// <summary>
        /// Selecting index 0 needs NormOrSpread to hold an entry for the exchange with at least one
        /// item. Otherwise the box stays empty and the assignment throws.
        /// </summary>
        private void PopulateNormOrSpreadCombobox()
        {
            this.cboNormOrSpread.Items.Clear();
            if (NormOrSpread.ContainsKey(cboExng.Text))
            {
                this.cboNormOrSpread.Items.AddRange(NormOrSpread[cboExng.Text].ToArray());
            }
            // This selection raises cboNormOrSpread_SelectedIndexChanged, which continues the
            // cascade into the instrument picker.
            this.cboNormOrSpread.SelectedIndex = 0;
        }

        /// <summary>
        /// Fills trading symbols for the chosen symbol path and preselects the first one. Expiries
        /// are only loaded for instruments whose names start with FUT or OPT, so other instruments
        /// keep whatever the expiry box already held.
        /// </summary>
        private void FillTrdSymbolComboBox()
        {
            if (cboSymbol.Text == null || cboSymbol.Text.Trim() == "")
            {
                return;
            }

            this.cboTrdSymbol.Items.Clear();

            var key = (cboExng.Text + "_" + this.cboNormOrSpread.Text + "_" + this.cboInstName.Text + "_" + this.cboSymbol.Text);
            if (TrdSymbols.ContainsKey(key))
            {
                this.cboTrdSymbol.Items.AddRange(TrdSymbols[cboExng.Text + "_" + this.cboNormOrSpread.Text + "_" + this.cboInstName.Text + "_" + this.cboSymbol.Text].ToArray());
            }


            if (this.cboTrdSymbol.Items.Count > 0)
            {
                this.cboTrdSymbol.SelectedIndex = 0;
            }
            if (cboInstName.Text.StartsWith("FUT") || cboInstName.Text.StartsWith("OPT"))
            {
                PopulateExpiry();
            }
        }

        /// <summary>
        /// Blank exchange text stops the cascade. Otherwise the spread picker is rebuilt for the
        /// new exchange.
        /// </summary>
        private void cboExng_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cboExng.Text == null || cboExng.Text.Trim() == "")
            {
                return;
            }
            if (cboNormOrSpread.Items.Count > 0)
            {
                cboNormOrSpread.Items.Clear();
            }
            PopulateNormOrSpreadCombobox();
        }

        /// <summary>
        /// Sets the symbol dropdown width per exchange before anything else, so the width changes
        /// even when the instrument text is blank and the method returns early.
        /// </summary>
        private void cboInstName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cboExng.Text == "BSE")
            {
                cboSymbol.DropDownWidth = 250;
            }
            else if (cboExng.Text == "NFO")
            {
                cboSymbol.DropDownWidth = 100;
            }
            else { this.cboSymbol.DropDownWidth = 91; }
            if (cboInstName.Text == null || cboInstName.Text.Trim() == "")
            {
                return;
            }
            this.cboSymbol.Items.Clear();
            // Symbols are keyed by exchange, normal-or-spread and instrument. Selecting the first
            // symbol then triggers FillTrdSymbolComboBox through cboSymbol_SelectedIndexChanged.
            if (Symbols.ContainsKey(cboExng.Text + "_" + cboNormOrSpread.Text + "_" + this.cboInstName.Text))
            {
                this.cboSymbol.Items.AddRange(Symbols[cboExng.Text + "_" + cboNormOrSpread.Text + "_" + this.cboInstName.Text].ToArray());
            }

            if (this.cboSymbol.Items.Count > 0)
            {
                this.cboSymbol.SelectedIndex = 0;
            }
            // Options need strike, type and expiry, and futures need only expiry. Index and
            // underlying instruments need none of them. The checks run in this order, so a name
            // matching an earlier test never reaches a later one. A name matching none of them
            // keeps its previous enabled states.
            if ((cboInstName.Text.StartsWith("OPT")) || (cboInstName.Text.Contains("IO")) || (cboInstName.Text.Contains("SO")))
            {
                cboStrike.Enabled = true;
                cboType.Enabled = true;
                cboExpiry.Enabled = true;
            }
            else if ((cboInstName.Text.StartsWith("FUT")) || (cboInstName.Text.Contains("IF")) || (cboInstName.Text.Contains("SF")))
            {

                cboStrike.Enabled = false;
                cboType.Enabled = false;
                cboExpiry.Enabled = true;
            }
            else if (cboInstName.Text.Contains("INDEX"))
            {
                cboStrike.Enabled = false;
                cboExpiry.Enabled = false;
                cboType.Enabled = false;
            }
            else if (cboInstName.Text.Contains("UND"))
            {
                cboStrike.Enabled = false;
                cboType.Enabled = false;
                cboExpiry.Enabled = false;
            }
        }

        private void cboSymbol_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillTrdSymbolComboBox();
            // Clears the highlighted text left after the selection changes.
            cboSymbol.SelectionLength = 0;
        }

        /// <summary>
        /// Turns the expiry text into a search string and selects the first trading symbol that
        /// contains it. A five-character expiry such as "MAR24" becomes "24MAR", a three-character
        /// one such as "MAR" is used as is, and longer text is used whole. Lengths of 4 or under 3
        /// give an empty search string, which every symbol contains, so the first symbol is
        /// selected.
        /// </summary>
        private void cboExpiry_SelectedIndexChanged(object sender, EventArgs e)
        {
            string expiryMonth = "";
            string expiryYear = "";
            string expiry = cboExpiry.Text.Trim();
            //if date + month + year
            if (expiry.Length == 5)
            {
                expiryMonth = expiry.Substring(0, 3);
                expiryYear = expiry.Substring(expiry.Length - 2);

            }
            else if (expiry.Length == 3)
            {
                expiryMonth = expiry;
            }
            else if (expiry.Length > 5)
            {
                expiryMonth = expiry;
            }

            foreach (string symbol in this.cboTrdSymbol.Items)
            {
                var searchText = expiryYear + expiryMonth;
                //futures have the date in th prefix.
                if (symbol.Contains(searchText.ToUpper()))
                {
                    this.cboTrdSymbol.SelectedItem = symbol;
                    break;
                }
            }
            // Strikes are refilled after the symbol choice, and selecting a strike then narrows
            // the trading symbol further.
            this.PopulateStrikePrice();
        }

        /// <summary>
        /// Finds the trading symbol that matches the chosen expiry, strike and option type. Any
        /// exception is caught here and leaves the current selection unchanged.
        /// </summary>
        private void cboStrike_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string expiryMonth = "";
                string expiryText = "";
                if (cboExpiry.Text.Length > 5)
                {
                    expiryText = cboExpiry.Text;
                    // A full expiry date gives the month that the BFO month code is looked up by.
                    if (DateTime.TryParse(cboExpiry.Text, out DateTime expiryDate))
                        expiryMonth = expiryDate.ToString("MMM", System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (cboExpiry.Text.Length == 3)
                {
                    // A three-letter expiry is the month alone and is searched as it is.
                    expiryText = cboExpiry.Text;
                }
                else
                {
                    // This branch covers short expiries such as "MAR24", giving expiryMonth "MAR"
                    // and expiryText "24MAR". Text shorter than three characters makes Substring
                    // throw, which the catch below absorbs.
                    expiryMonth = cboExpiry.Text.Substring(0, 3);
                    expiryText = cboExpiry.Text.Substring(cboExpiry.Text.Length - 2, 2) + expiryMonth;
                }

                // BFO options are matched by decoding codes in the symbol. All other symbols must
                // contain expiry plus strike and end with the option type.
                foreach (string symbol in this.cboTrdSymbol.Items)
                {
                    //if its a BSE BADNIFTY we may have the Month at the end instead of being a prefix,handle this case
                    if (cboExng.Text == "BFO" && cboInstName.Text.StartsWith("OPT"))
                    {
                        // Only symbols containing the strike text are considered. Unlike the other
                        // branch, this loop has no break, so the last symbol that passes every
                        // check is the one selected.
                        if (symbol.Contains(cboStrike.Text))
                        {
                            if (cboSymbol.Text.Trim() == "")
                                continue;

                            //handle some wierd cases
                            string symbolWeOpenedWithTheOption = cboSymbol.Text;
                            //handle a wierd case where BSE BOM Option symbol comes in as BCRISIL instead of CRISIL 
                            symbolWeOpenedWithTheOption = symbolWeOpenedWithTheOption.Substring(0, symbolWeOpenedWithTheOption.Length - 3);
                            if (symbol.Contains(symbolWeOpenedWithTheOption))
                            {
                                // The remainder is everything after the shortened base name.
                                // Removing the strike length from its end leaves the code
                                // characters between the name and the strike.
                                string remainder = symbol.Substring(symbolWeOpenedWithTheOption.Length, symbol.Length - symbolWeOpenedWithTheOption.Length);
                                string strike = cboStrike.Text;
                                if (strike.Trim() == "")
                                    continue;
                                // Substring throws if the strike is longer than the remainder, and
                                // the catch below absorbs it.
                                remainder = remainder.Substring(0, remainder.Length - strike.Length);
                                if (remainder.Length == 3)// we now have got probably month and option flage Z-option W-week Y-option
                                {
                                    char[] codes = remainder.ToCharArray();
                                    var currentExpiryWeekNumber = FindIndexOfExpiryDate(cboExpiry.Text);
                                    // The first code must equal the week code for this expiry's
                                    // Thursday count, the second the month code for expiryMonth,
                                    // and the third the first letter of the option type.
                                    // expiryMonth is only set when the expiry text is longer than
                                    // five characters and parses as a date, so other expiries fail
                                    // the month lookup.
                                    if (codes[0] == Global.BfoWeekExpiryMapping[currentExpiryWeekNumber] && codes[1] == Global.BfoMonthMapping[expiryMonth.ToUpper()] && cboType.Text[0] == codes[2])
                                    {
                                        //okay found correct option
                                        this.cboTrdSymbol.SelectedItem = symbol;
                                    }
                                }
                            }
                        }
                    }
                    else if (symbol.Contains((expiryText + cboStrike.Text).ToUpper()) && symbol.Substring(symbol.Length - 2).Equals(cboType.Text.ToUpper()))
                    {
                        // For CDS options, a decimal strike is accepted on a symbol that also has
                        // a decimal point. Any symbol without a decimal point is also accepted, so
                        // the first qualifying symbol in list order wins.
                        if (cboExng.Text == "CDS" && cboInstName.Text.StartsWith("OPT"))
                        {
                            if (cboStrike.Text.Contains(".") && symbol.Contains("."))
                            {
                                this.cboTrdSymbol.SelectedItem = symbol;
                                break;
                            }
                            else if (!symbol.Contains("."))
                            {
                                this.cboTrdSymbol.SelectedItem = symbol;
                                break;
                            }
                        }
                        else
                        {
                            this.cboTrdSymbol.SelectedItem = symbol;
                            break;
                        }
                    }
                }
            }
            catch (Exception ee)
            {

            }
        }

        /// <summary>
        /// Reselects the trading symbol when the option type changes. The symbol must contain the
        /// symbol name and expiry plus strike, and must end with the type. For "MAR24" the expiry
        /// part becomes "24MAR", for "MAR" it stays "MAR", and longer expiry text is used whole.
        /// Exceptions are caught and leave the selection unchanged.
        /// </summary>
        private void cboType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string expiryMonth = "";
                string expiry = cboExpiry.Text.Trim();
                //if date + month + year
                switch (expiry.Length)
                {
                    case 3:
                        {
                            expiryMonth = expiry;
                            break;
                        }
                    case 5:
                        {
                            // Takes the three letters before the last two characters. For a
                            // five-character expiry such as "MAR24" this is "MAR", giving "24MAR".
                            string month = cboExpiry.Text.Substring(cboExpiry.Text.Length - 5, 3);
                            expiryMonth = cboExpiry.Text.Substring(cboExpiry.Text.Length - 2, 2) + month;
                            break;
                        }
                    default:
                        {
                            if (expiry.Length > 5)
                            {
                                expiryMonth = expiry;
                            }
                            break;
                        }
                }

                string type = cboType.Text.Trim();
                foreach (string symbol in this.cboTrdSymbol.Items)
                {
                    if (symbol.Contains(cboSymbol.Text.Trim()) && symbol.Contains(expiryMonth.ToUpper() + cboStrike.Text) && symbol.EndsWith(type))
                    {
                        this.cboTrdSymbol.SelectedItem = symbol;
                        break;
                    }
                }

            }
            catch (Exception ee)
            {

            }
        }

        private void cboNormOrSpread_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The instrument picker depends on both exchange and spread choice, so it is rebuilt
            // whenever the spread choice changes.
            PopulateInstrumentComboboxBasedOnExchange();
        }

        /// <summary>
        /// Matches a trading symbol on yy plus month plus strike, the last two characters as option
        /// type, and a length of at most 21 characters. For "MAR24" with strike 100 and CE, it
        /// needs "24MAR100" in the symbol and "CE" at its end. Expiry text shorter than five
        /// characters makes the Substring calls throw.
        /// </summary>
        private void BankniftyWeeklynMonthlyContractFix()
        {
            string month = cboExpiry.Text.Substring(cboExpiry.Text.Length - 5, 3);
            string expiryText = cboExpiry.Text.Substring(cboExpiry.Text.Length - 2, 2) + month;

            foreach (string symbol in this.cboTrdSymbol.Items)
            {
                if (symbol.Length <= 21 && symbol.Contains((expiryText + cboStrike.Text).ToUpper()) && symbol.Substring(symbol.Length - 2).Equals(cboType.Text.ToUpper()))
                {
                    this.cboTrdSymbol.SelectedItem = symbol;
                    break;
                }
            }
        }
        private async void DownloadContracts()
        {
            // Contract loading touches combo boxes and the output window, so a call from another
            // thread is re-posted to the UI thread and this call returns.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(DownloadContracts));
                return;
            }
            // Tracks the exchange being fetched so a failure message can name it. It starts as
            // "NSE" in case the failure comes before the first loop pass.
            string currentExchange = "NSE";
            try
            {
                foreach (string exchange in UserProfile.Exchanges)
                {
                    currentExchange = exchange;
                    OutputWindow1.DisplayOrdersAndAlerts("Downloading contracts for exchange " + exchange, OutputWindow.OutputIcon.Info);
                    // The exchange entry is split on spaces, so a single profile entry can request
                    // several exchanges in one call.
                    var output = await RayApi.Instance(Global.data_server, Global.feed_server).Contracts(new List<string>(exchange.Split(' ')));
                    // The response maps segment keys such as "NSE-OPT" to lists of feed contracts.
                    // processContract chooses its parsing rules by those keys.
                    var contractDictionaries = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, List<RayContract>>>(output);
                    processContract(contractDictionaries);
                    // An exchange is added to the picker only after its contracts have been
                    // processed, and never twice.
                    if (!cboExng.Items.Contains(exchange))
                    {
                        cboExng.Items.Add(exchange);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure stops the remaining downloads. Backup files named
                // "<exchange>_contract.bin.bk" are then renamed to "<exchange>_contract.bin" for
                // every profile exchange that has one, and the message shown depends on whether
                // any backup was found.
                bool copiedBackup = false;
                foreach (string exchange in UserProfile.Exchanges)
                {
                    if (File.Exists(exchange + "_contract.bin.bk"))
                    {
                        copiedBackup = true;
                        File.Move(exchange + "_contract.bin.bk", exchange + "_contract.bin");
                    }
                }
                if (copiedBackup)
                {
                    // A temporary topmost form owns the message box so it appears above other
                    // windows. It is disposed right after the box closes.
                    using (var owner = new Form { TopMost = true })
                        MessageBox.Show(owner, "Unable to download contracts, trying to use old contracts  " + ex.Message, Global.AppName);
                }
                else
                {
                    using (var owner = new Form { TopMost = true })
                        MessageBox.Show(owner, "Unable to download contract " + currentExchange + " ,please check internet connection/relogin  " + ex.Message, Global.AppName);
                }
            }

            // These run whether the download worked, fell back to backups or failed outright.
            StartPopulatingContract();
            PerformTasksOnLoadComplete();
        }


        /// <summary>
        /// Turns each feed contract into a Contract and adds it to m_frmMain.ContractDictionary
        /// under its exchange and token. The segment key decides how the space-separated feed
        /// symbol is split into series, expiry, strike and option type. A continue skips a contract
        /// entirely, which happens for expired dated options and for MCX names ending in a digit.
        /// Keys not handled by the switch still store a contract with only token, name, exchange
        /// and the common defaults.
        /// </summary>
        void processContract(Dictionary<string, List<RayContract>> contractsBySegment)
        {
            foreach (var segment in contractsBySegment)
            {
                foreach (var rayContract in segment.Value)
                {
                    Contract contract = new Contract
                    {
                        Token = rayContract.code
                    };

                    // The feed symbol is split on single spaces. words[0] is the base name, and the
                    // other parts' meaning depends on the segment key below.
                    var words = rayContract.symbol.Trim().Split(' ');
                    contract.StrSymbolName = words[0];
                    contract.Exchange = rayContract.exchange;

                    //NSE
                    switch (segment.Key)
                    {
                        case "NSE":
                            // The series comes from the symbol text: " FUT" anywhere means FUT, a
                            // trailing " CE" or " PE" means OPT, and anything else is EQ.
                            contract.StrSeries = rayContract.symbol.Contains(" FUT") ? "FUT" : rayContract.symbol.EndsWith(" CE") ||
                                                                                                                        rayContract.symbol.EndsWith(" PE") ? "OPT" : "EQ";
                            if (contract.StrSeries == "FUT")		//means futures contract
                            {
                                contract.StrSeries = "FUT";
                                contract.StrExpiryDate = words[1];

                                contract.StrTrdSymbol = rayContract.symbol.Trim().Replace(" ", "");
                                contract.StrTrdSymbol = rayContract.trading_symbol;
                            }
                            else if (contract.StrSeries == "OPT")	//means options contract
                            {
                                // Four words hold name, expiry, strike and type. Five words split
                                // the expiry into a day and a month-year, as in "ABC 7 MAR24 100
                                // CE".
                                if (words.Length == 4)
                                {
                                    contract.StrExpiryDate = words[1];
                                    contract.StrikePrice = words[2];
                                    contract.StrOptionType = words[words.Length - 1];

                                }
                                else if (words.Length == 5)
                                {
                                    contract.StrExpiryDate = words[1] + words[2];
                                    contract.StrikePrice = words[3];
                                    contract.StrOptionType = words[words.Length - 1];

                                    // The joined expiry, such as "7MAR24", is parsed as day, month
                                    // abbreviation and two-digit year. Text in any other shape
                                    // makes ParseExact throw, and that exception reaches
                                    // DownloadContracts' catch.
                                    DateTime date = DateTime.ParseExact(contract.StrExpiryDate, "dMMMyy", System.Globalization.CultureInfo.InvariantCulture);

                                    // Options that expired before today are not stored at all.
                                    if (date < DateTime.Now.Date)
                                        continue;
                                }
                                contract.StrTrdSymbol = rayContract.symbol.Trim().Replace(" ", "");
                                contract.StrTrdSymbol = rayContract.trading_symbol;
                            }
                            else if (string.Compare(contract.StrSeries, "EQ", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                contract.StrTrdSymbol = contract.StrSymbolName + "-" + contract.StrSeries;
                                contract.StrTrdSymbol = rayContract.trading_symbol;
                            }

                            break;
                        case "NSE-IND":

                            // Index entries keep the whole feed symbol, spaces included, as their
                            // name.
                            contract.StrSeries = "INDEX";
                            contract.StrSymbolName = rayContract.symbol;
                            contract.StrTrdSymbol = rayContract.symbol;
                            contract.StrTrdSymbol = rayContract.trading_symbol;

                            break;

                        case "NSE-FUT":

                            // The series is the last three characters of the key, so "NSE-FUT"
                            // gives "FUT".
                            contract.StrSeries = segment.Key.Substring(segment.Key.Length - 3, 3).Trim();
                            contract.StrExpiryDate = words[1];
                            // CDS contracts whose feed symbol starts with a digit are filed as
                            // OTHERS instead of FUT.
                            if (string.Compare(contract.Exchange, "CDS", StringComparison.OrdinalIgnoreCase) == 0 && Regex.Match(rayContract.symbol, @"^\d").Length > 0)
                            {
                                contract.StrSeries = "OTHERS";
                            }


                            // A month-only expiry gets a two-digit year. A month earlier than the
                            // current one is taken as next year, otherwise this year. For example,
                            // in NOV an expiry of "MAR" gets next year's number modulo 100 and is
                            // stored as "MAR" plus that number. Both Enum.Parse calls need the
                            // upper-cased month abbreviations to be names in Global.Month.
                            if (contract.StrExpiryDate.Length == 3)
                            {
                                int currentMonth = (int)Enum.Parse(typeof(Global.Month), DateTime.Now.ToString("MMM").ToUpper());
                                int year;
                                if ((int)Enum.Parse(typeof(Global.Month), contract.StrExpiryDate.ToUpper()) < currentMonth)
                                {
                                    year = (DateTime.Now.Year + 1) % 100;
                                }
                                else
                                {
                                    year = DateTime.Now.Year % 100;
                                }
                                contract.StrTrdSymbol = $"{words[0]}{year}{contract.StrExpiryDate}{words[2]}";
                                contract.StrExpiryDate = contract.StrExpiryDate + year;

                                contract.StrTrdSymbol = rayContract.trading_symbol;
                            }
                            else
                            {
                                contract.StrTrdSymbol = rayContract.symbol.Trim().Replace(" ", "");
                                contract.StrTrdSymbol = rayContract.trading_symbol;
                            }
                            break;

                        case "NSE-OPT":
                            // This also yields "OPT", from the last three characters of "NSE-OPT".
                            contract.StrSeries = segment.Key.Substring(segment.Key.Length - 3, 3).Trim();
                            if (words.Length == 4)
                            {

                                contract.StrExpiryDate = words[1];
                                // A strike ending in ".0", such as "100.0", is shortened to "100"
                                // before it is stored as StrikePrice.
                                if (Regex.Match(words[2], @"\.0$").Length > 0)
                                {
                                    words[2] = words[2].Replace(".0", "");
                                }
                                if (contract.StrExpiryDate.Length == 3)
                                {
                                    int currentMonth = (int)Enum.Parse(typeof(Global.Month), DateTime.Now.ToString("MMM").ToUpper());
                                    int year;
                                    if ((int)Enum.Parse(typeof(Global.Month), contract.StrExpiryDate.ToUpper()) < currentMonth)
                                    {
                                        year = (DateTime.Now.Year + 1) % 100;
                                    }
                                    else
                                    {
                                        year = DateTime.Now.Year % 100;
                                    }
                                    contract.StrTrdSymbol = $"{words[0]}{year}{contract.StrExpiryDate}{words[2]}{words[3]}";
                                    contract.StrExpiryDate = contract.StrExpiryDate + year;

                                    contract.StrTrdSymbol = rayContract.trading_symbol;
                                }
                                else
                                {
                                    contract.StrTrdSymbol = rayContract.symbol.Trim().Replace(" ", "");
                                    contract.StrTrdSymbol = rayContract.trading_symbol;
                                }
                                contract.StrikePrice = words[2];
                                contract.StrOptionType = words[words.Length - 1];


                            }
                            else if (words.Length == 5)
                            {
                                // composeSymbol marks feed symbols that need rewriting: a
                                // single-digit day, a strike ending in ".0" or any other decimal
                                // strike.
                                bool composeSymbol = false;
                                if (Regex.Match(words[1], @"^\d$").Length > 0) //day is a single digit
                                {
                                    // The day is padded before the expiry is joined, so "7" and
                                    // "MAR24" give StrExpiryDate "07MAR24".
                                    words[1] = "0" + words[1];
                                    composeSymbol = true;
                                }
                                if (Regex.Match(words[3], @"\.0$").Length > 0)
                                {
                                    composeSymbol = true;
                                    words[3] = words[3].Replace(".0", "");
                                }
                                else if (Regex.Match(words[3], @"\.\d+$").Length > 0)//0.0625 to 0.875 these are strikes like this in cds
                                {
                                    composeSymbol = true;
                                }
                                contract.StrExpiryDate = words[1] + words[2];
                                // The padded date is parsed here, and expired options are skipped
                                // before any symbol is stored.
                                DateTime date = DateTime.ParseExact(contract.StrExpiryDate, "dMMMyy", System.Globalization.CultureInfo.InvariantCulture);
                                if (date < DateTime.Now.Date)
                                    continue;
                                contract.StrikePrice = words[3];
                                contract.StrTrdSymbol = rayContract.symbol.Trim().Replace(" ", "");
                                contract.StrTrdSymbol = rayContract.trading_symbol;
                                if (composeSymbol)
                                {
                                    // When composeSymbol is set, this composed symbol (name,
                                    // two-digit day, month and year, strike, type) is the stored
                                    // trading symbol instead of the feed's.
                                    contract.StrTrdSymbol = $"{words[0]}{words[1]}{words[2]}{words[3]}{words[4]}";
                                    // CDS options also get an alternate symbol built as name,
                                    // two-digit year, month code, two-digit day, strike and type.
                                    // The month code is the digit 1 to 9 for JAN to SEP, then O, N
                                    // and D. For example, "ABC 7 MAR24 82.5 CE" gives
                                    // "ABC2430782.5CE".
                                    if (contract.Exchange.Contains("CDS"))
                                    {
                                        // The default of "1" stays if no month name is found in
                                        // the expiry.
                                        string cdsExpiryMonthNumber = "1";
                                        if (contract.StrExpiryDate.Contains("JAN"))
                                        {
                                            cdsExpiryMonthNumber = "1";
                                        }
                                        else if (contract.StrExpiryDate.Contains("FEB"))
                                        {
                                            cdsExpiryMonthNumber = "2";
                                        }
                                        else if (contract.StrExpiryDate.Contains("MAR"))
                                        {
                                            cdsExpiryMonthNumber = "3";
                                        }
                                        else if (contract.StrExpiryDate.Contains("APR"))
                                        {
                                            cdsExpiryMonthNumber = "4";
                                        }
                                        else if (contract.StrExpiryDate.Contains("MAY"))
                                        {
                                            cdsExpiryMonthNumber = "5";
                                        }
                                        else if (contract.StrExpiryDate.Contains("JUN"))
                                        {
                                            cdsExpiryMonthNumber = "6";
                                        }
                                        else if (contract.StrExpiryDate.Contains("JUL"))
                                        {
                                            cdsExpiryMonthNumber = "7";
                                        }
                                        else if (contract.StrExpiryDate.Contains("AUG"))
                                        {
                                            cdsExpiryMonthNumber = "8";
                                        }
                                        else if (contract.StrExpiryDate.Contains("SEP"))
                                        {
                                            cdsExpiryMonthNumber = "9";
                                        }
                                        else if (contract.StrExpiryDate.Contains("OCT"))
                                        {
                                            cdsExpiryMonthNumber = "O";
                                        }
                                        else if (contract.StrExpiryDate.Contains("NOV"))
                                        {
                                            cdsExpiryMonthNumber = "N";
                                        }
                                        else if (contract.StrExpiryDate.Contains("DEC"))
                                        {
                                            cdsExpiryMonthNumber = "D";
                                        }
                                        contract.AlternateTrdSymbol = $"{words[0]}{date.ToString("yy")}{cdsExpiryMonthNumber}{date.ToString("dd")}{words[3]}{words[4]}";
                                    }
                                }
                                contract.StrOptionType = words[words.Length - 1];
                            }
                            else
                            {
                                contract.StrTrdSymbol = rayContract.symbol.Trim().Replace(" ", "");
                                contract.StrTrdSymbol = rayContract.trading_symbol;
                            }
                            break;

                        case "NSE-OTH":

                            // The series is the second word when present, otherwise "EQ".
                            contract.StrSeries = words.Length > 1 ? words[1] : "EQ";

                            contract.StrTrdSymbol = contract.StrSymbolName + "-" + contract.StrSeries;
                            contract.StrTrdSymbol = rayContract.trading_symbol;
                            break;
                        //MCX
                        case "MCX":

                            // Contracts that are neither futures nor options are classed as OTHERS
                            // here, not EQ.
                            contract.StrSeries = rayContract.symbol.Contains(" FUT") ? "FUT" : rayContract.symbol.EndsWith(" CE") ||
                                                                                                                        rayContract.symbol.EndsWith(" PE") ? "OPT" : "OTHERS";

                            // Any MCX contract whose first word ends in a digit is skipped and
                            // never stored.
                            if (Regex.Match(words[0], @"\d$").Length > 0)
                            {
                                continue;
                            }
                            // Three words are treated as name, expiry and one more part. Four
                            // words are treated as an option with name, expiry, strike and type.
                            // Both use the same month-only year rule as the NSE futures branch.
                            if (words.Length == 3)
                            {
                                contract.StrExpiryDate = words[1];
                                if (contract.StrExpiryDate.Length == 3)
                                {
                                    int currentMonth = (int)Enum.Parse(typeof(Global.Month), DateTime.Now.ToString("MMM").ToUpper());
                                    int year;
                                    if ((int)Enum.Parse(typeof(Global.Month), contract.StrExpiryDate.ToUpper()) < currentMonth)
                                    {
                                        year = (DateTime.Now.Year + 1) % 100;
                                    }
                                    else
                                    {
                                        year = DateTime.Now.Year % 100;
                                    }
                                    contract.StrTrdSymbol = $"{words[0]}{year}{contract.StrExpiryDate}{words[2]}";
                                    contract.StrExpiryDate = contract.StrExpiryDate + year;

                                    contract.StrTrdSymbol = rayContract.trading_symbol;
                                }
                                else
                                {
                                    contract.StrTrdSymbol = rayContract.symbol.Trim().Replace(" ", "");
                                    contract.StrTrdSymbol = rayContract.trading_symbol;
                                }

                            }
                            else if (words.Length == 4)
                            {
                                contract.StrExpiryDate = words[1];
                                contract.StrikePrice = words[2];
                                contract.StrOptionType = words[words.Length - 1];
                                if (contract.StrExpiryDate.Length == 3)
                                {
                                    int currentMonth = (int)Enum.Parse(typeof(Global.Month), DateTime.Now.ToString("MMM").ToUpper());
                                    int year;
                                    if ((int)Enum.Parse(typeof(Global.Month), contract.StrExpiryDate.ToUpper()) < currentMonth)
                                    {
                                        year = (DateTime.Now.Year + 1) % 100;
                                    }
                                    else
                                    {
                                        year = DateTime.Now.Year % 100;
                                    }
                                    contract.StrTrdSymbol = $"{words[0]}{year}{contract.StrExpiryDate}{words[2]}{words[3]}";
                                    contract.StrExpiryDate = contract.StrExpiryDate + year;
                                    contract.StrTrdSymbol = rayContract.trading_symbol;
                                }
                                else
                                {
                                    contract.StrTrdSymbol = rayContract.symbol.Trim().Replace(" ", "");
                                    contract.StrTrdSymbol = rayContract.trading_symbol;
                                }
                            }
                            else
                            {
                                // Entries of any other word count become INDEX when the feed flags
                                // them as an index. Otherwise they keep the OTHERS or FUT/OPT
                                // series set above.
                                if(rayContract.index)
                                    contract.StrSeries = "INDEX";

                                contract.StrTrdSymbol = rayContract.symbol;
                                contract.StrTrdSymbol = rayContract.trading_symbol;
                            }

                            break;

                        case "BSE":

                            // When the symbol has more than one word, the series ends up as its
                            // last word. A single-word symbol ends up as "EQ", even if it starts
                            // with "$".
                            contract.StrSeries = contract.StrSymbolName.StartsWith("$") ? "OTHERS" : "EQ";
                            var seg = "";
                            if (words.Length > 1)
                            {
                                for (var i = words.Length - 1; i > 0; i--)
                                {
                                    seg = words[i];
                                    break;
                                }
                            }

                            contract.StrSeries = words.Length > 1 ? seg : "EQ";
                            contract.StrTrdSymbol = words[0];
                            contract.StrTrdSymbol = rayContract.trading_symbol;
                            break;

                        case "BSE-IND":

                            contract.StrSeries = "INDEX";
                            contract.StrSymbolName = rayContract.symbol;
                            contract.StrTrdSymbol = rayContract.symbol;
                            contract.StrTrdSymbol = rayContract.trading_symbol;

                            break;
                        case "CDS-UND":
                            // Underlying CDS entries are filed as SPOT and keep the full feed
                            // symbol as their name.
                            contract.StrSeries = "SPOT";
                            contract.StrSymbolName = rayContract.symbol;
                            contract.StrTrdSymbol = rayContract.symbol;
                            contract.StrTrdSymbol = rayContract.trading_symbol;
                            break;
                        default:
                            break;
                    }

                    // Every contract gets a multiplier and divisor of 1 and two-decimal precision.
                    // CDS contracts are raised to seven decimals.
                    contract.LMultiplier = 1;
                    contract.Divisor = 1;
                    contract.LPrecision = 2;
                    if (string.Compare(contract.Exchange, "CDS", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        contract.LPrecision = 7;
                    }
                    contract.LLotSize = rayContract.lotSize;

                    // A lot size of zero from the feed is stored as 1.
                    if (contract.LLotSize == 0)
                        contract.LLotSize = 1;

                    string exchange = contract.Exchange;
                    // The first contract seen for an exchange creates that exchange's dictionary,
                    // counts the exchange as downloaded and sets its download flag to 1. Later
                    // contracts of the same exchange skip this step.
                    if (!m_frmMain.ContractDictionary.ContainsKey(exchange))
                    {
                        _exchangesDownloadedComplete++;
                        Global.ContractDownloadFlag[exchange] = 1;
                        m_frmMain.ContractDictionary.Add(exchange, new Dictionary<string, Contract>());
                    }
                    // Tokens are unique per exchange, so the first contract with a token is kept
                    // and later duplicates are ignored.
                    if (!m_frmMain.ContractDictionary[exchange].ContainsKey(contract.Token))
                    {
                        m_frmMain.ContractDictionary[exchange].Add(contract.Token, contract);
                    }
                }
            }
        }
    }
}
