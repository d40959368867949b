/*
 * Keeps a market-watch price grid in step with feed data and manages which symbols the grid is
 * subscribed to. Index ticks arrive through CallBackObj_IndexUpdate, which moves onto the UI
 * thread and forwards in-window ticks to m_frmMain.DataApi. It then inserts or refreshes the
 * index's grid row and, on refresh, passes the row's values on through Senddatatoexcel. Index
 * names from CallBackObj_GetIndexNames become Contract entries in m_frmMain.ContractDictionary,
 * which the lookup methods search by exchange plus trading symbol, alternate symbol, or token.
 * Adding and removing symbols goes through OmneWatch and OmneRemove, which update m_symbols and
 * the grid. The per-"Exchange_Token" counts in m_frmMain.SymbolAcrossAllMktWtchDictionary are
 * shared with other watches, so a feed unsubscribe is sent only once no watch still counts the
 * key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using Nevron.UI;
using Ray;
using GALNOTIA.DataFeed;
using GALNOTIA.Properties;

namespace GALNOTIA
{
    public partial class DDFDataManager : DataManager
    {
        #region Queries

        private void CallBackObj_IndexUpdate(Index index)
        {
            // Feed callbacks can arrive on a worker thread, and grid cells may only be touched on
            // the UI thread. The call is queued on the UI thread with the same argument and this
            // invocation returns, so the body below always runs there.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => CallBackObj_IndexUpdate(index)));

                return;
            }
            // Ticks for indices that neither this watch nor a chart subscribed to are dropped, as
            // are ticks arriving after the grid is disposed.
            if ((!m_symbols.Contains(index.StrIndexName) && !chartIndices_symbols.Contains(index.StrIndexName)) || dgvPrices.IsDisposed) return;

            var feedTime = Global.LatestCurrentTime;
            // Only ticks whose feed time falls inside the startTime..endTime window reach the data
            // API. The value is scaled by 100, so an LValue of 1834550 is sent as 18345.50.
            if (feedTime.TimeOfDay <= endTime && feedTime.TimeOfDay >= startTime)
            {
                m_frmMain.DataApi.RealTimeUpdate(index.StrIndexName.ToUpper(), feedTime, (index.LValue / 100.0), 0, true, index.StrExchSeg);
            }
            

            // If subscription is only for chart then no need to add it in the datagrid
            if (!m_symbols.Contains(index.StrIndexName) && chartIndices_symbols.Contains(index.StrIndexName))
            { return; }
            
            #region Workspace load
            // While a default workspace is loading, rows must be created in the saved order. A
            // tick is accepted only if its name contains the saved symbol at position RowCount,
            // which is the next row to fill; ticks for other indices are dropped until their turn.
            if (m_frmMain.DefaultWorkspace == true && workspaceSymbolsToLoad.Count() > 0)
            {
                try
                {
                    // Once RowCount reaches the end of workspaceSymbolsToLoad, the indexer throws
                    // and the empty catch lets the tick through, so it is handled like a normal
                    // tick.
                    if (!index.StrIndexName.Contains(workspaceSymbolsToLoad[dgvPrices.RowCount]))
                    {
                        return;
                    }
                }
                catch
                {

                }
                System.Threading.Thread.Sleep(10);
            }
            #endregion
            // rowNum remains -1 when no row's TradingSymbol matches the index name, ignoring case;
            // that value selects the insert branch below.
            int rowNum = -1;

            for (int i = 0; i < dgvPrices.RowCount; i++)
            {
                var valueInCell = dgvPrices.Rows[i].Cells["TradingSymbol"].Value;
                // Rows whose TradingSymbol cell is empty are skipped rather than compared.
                if (valueInCell == null) continue;
                if (String.Compare(valueInCell.ToString(), index.StrIndexName, StringComparison.OrdinalIgnoreCase) != 0) continue;
                {
                    rowNum = i;
                    break;
                }
            }
            int exponent = 100; // This should change as per the data feed. Now hardcoding it to 100.
            int round = 2; // This should change as per the data feed. Now hardcoding it to 2.
            // Two decimal places, to match the rounding to 2 places used with it.
            string formatForIndices = "{0:0.00}";

            if (rowNum < 0)  //row does not exists so new row is inserted
            {
                #region New index is fed
                // Row insertion and the moving-average seeding are done under
                // _objectDatagridWrite.
                lock (_objectDatagridWrite)
                {
                    #region Moving average
                    // The count is seeded at 1 and the average at 0, so the first refresh computes
                    // ((1 - 1) * 0 + v) / 1 = v, making its own value the starting average.
                    if (!QtyMovingAvg.ContainsKey(index.StrIndexName))
                        QtyMovingAvg[index.StrIndexName] = 1;

                    if (!IndexMovingAvg.ContainsKey(index.StrIndexName))
                        IndexMovingAvg[index.StrIndexName] = 0;
                    #endregion




                    // rowIndex decides where the new row goes. During workspace loading it becomes
                    // the last existing row index plus DefaultworkIndex: on an empty grid that is
                    // 0 + 0 = 0, and with one row it is 0 + 1 = 1, so each row is appended in
                    // order.
                    int rowIndex = 0;
                    try
                    {
                        if (m_frmMain.DefaultWorkspace == true && workspaceSymbolsToLoad.Count() > 0)
                        {
                            foreach (DataGridViewRow row in this.dgvPrices.Rows)
                            {
                                rowIndex = row.Index;
                            }
                            rowIndex = rowIndex + DefaultworkIndex;
                            if (DefaultworkIndex == 0)
                            {
                                DefaultworkIndex = 1;
                            }
                            // The count is read before this row is inserted, so equality with
                            // Count() - 1 means this is the last saved symbol. Workspace-load mode
                            // is then switched off and its state reset.
                            if (dgvPrices.Rows.Count == workspaceSymbolsToLoad.Count() - 1)
                            {
                                m_frmMain.DefaultWorkspace = false;
                                DefaultworkIndex = 0;
                                workspaceSymbolsToLoad.Clear();
                            }
                        }
                        else
                        {
                            // Outside workspace loading, the new row takes the index of the last
                            // entry in SelectedRows, which pushes that row down. With nothing
                            // selected, rowIndex stays 0 and the row goes to the top.
                            foreach (DataGridViewRow row in this.dgvPrices.SelectedRows)
                            {
                                rowIndex = row.Index;
                            }

                        }



                    }
                    catch
                    {
                        // Any failure while choosing the position ends workspace-load mode, and
                        // the row is still inserted at the rowIndex reached so far.
                        m_frmMain.DefaultWorkspace = false;
                        DefaultworkIndex = 0;
                        workspaceSymbolsToLoad.Clear();

                    }

                    double prevClose = 0;
                    var newRow = new DataGridViewRow();
                    dgvPrices.Rows.Insert(rowIndex, newRow);
                    dgvPrices.Rows[rowIndex].Cells["Symbol"].Value = index.StrIndexName;
                    dgvPrices.Rows[rowIndex].Cells["TradingSymbol"].Value = index.StrIndexName;
                    dgvPrices.Rows[rowIndex].Cells["Exchange"].Value = Global.ExchangeMap[index.StrExchSeg];
                    DataGridViewRow indexRow = dgvPrices.Rows[rowIndex];

                    // The Last cell is replaced by a DataGridViewTextBoxColorCell, and its first
                    // value is scaled by 100 and formatted to two decimals.
                    dgvPrices.Rows[rowIndex].Cells["Last"] = new DataGridViewTextBoxColorCell() { Value = (index.LValue / 100.0).ToString("N2") };

                    // High, low, open and previous close are written only when the feed sends a
                    // positive value, so zero fields leave the cells blank.
                    if (index.LHighValue > 0)
                    {
                        indexRow.Cells["High"].Value = String.Format(formatForIndices, Math.Round((double)index.LHighValue / exponent, round));

                    }

                    if (index.LLowValue > 0)
                    {
                        indexRow.Cells["Low"].Value = string.Format(formatForIndices, Math.Round((double)index.LLowValue / exponent, round));

                    }

                    if (index.LOpenValue > 0)
                    {
                        indexRow.Cells["Open"].Value = string.Format(formatForIndices, Math.Round((double)index.LOpenValue / exponent, round));

                    }

                    if (index.LCloseValue > 0)
                    {
                        indexRow.Cells["PrevClose"].Value = string.Format(formatForIndices, Math.Round((double)index.LCloseValue / exponent, round));
                        // prevClose keeps the unscaled close, so it can be divided directly by the
                        // unscaled LValue.
                        prevClose = index.LCloseValue;

                    }
                    if (index.LValue > 0 && prevClose > 0)
                    {
                        // Both values are in the same units, so with LValue 10200 and close 10000
                        // the result is (1.02 - 1) * 100 = 2.00.
                        indexRow.Cells["ChangePercentage"].Value = ((index.LValue / prevClose - 1) * 100).ToString("N2");
                    }


                    // Adding Ticker chart style corresponding to Workspace Style
                    DataGridViewTickChartCell chartcell = new DataGridViewTickChartCell(DataGridViewTickChartCell.DisplayStyles.DarkTheme, index.StrIndexName);
                    dgvPrices.Rows[rowIndex].Cells["Chart"] = chartcell;
                    // The DarkTheme style set by the constructor is overwritten here. Only the
                    // "DarkTheme" workspace style keeps the dark chart, and every other style,
                    // including unknown ones, gets Silver.
                    switch (m_frmMain.m_Style)
                    {
                        case "Office2007Blue": chartcell.DisplayStyle = DataGridViewTickChartCell.DisplayStyles.Silver; break;
                        case "Office2007Silver": chartcell.DisplayStyle = DataGridViewTickChartCell.DisplayStyles.Silver; break;
                        case "DarkTheme": chartcell.DisplayStyle = DataGridViewTickChartCell.DisplayStyles.DarkTheme; break;
                        default: chartcell.DisplayStyle = DataGridViewTickChartCell.DisplayStyles.Silver; break;
                    }

                    // The previous close is stored in Global.IndexPrevClose so that later ticks without a
                    // close can still compute the change percentage.
                    if (index.LCloseValue > 0)
                    {
                        if (Global.IndexPrevClose.ContainsKey(index.StrIndexName))
                        {
                            Global.IndexPrevClose[index.StrIndexName] = index.LCloseValue;
                        }
                        else
                        {

                            Global.IndexPrevClose.Add(index.StrIndexName, index.LCloseValue);
                        }
                    }

                }
                #endregion
            }
            else // row already exists so update it
            {
                #region index is fed again - market watch row refresh
                // prevClose starts from the close stored in Global.IndexPrevClose when the row was
                // inserted, and stays 0 when none was stored.
                double prevClose = 0.00;

                if (Global.IndexPrevClose.ContainsKey(index.StrIndexName))
                {
                    prevClose = Global.IndexPrevClose[index.StrIndexName];
                }

                DataGridViewRow row = dgvPrices.Rows[rowNum];

                // On refresh the Symbol cell shows the name with its exchange segment in brackets.
                // TradingSymbol keeps the plain name, which is the value the row lookup above
                // compares against.
                row.Cells["Symbol"].Value = index.StrIndexName + " [" + index.StrExchSeg + "]";
                if (index.LValue > 0)
                {
                    // A zero LValue leaves the last price as it was instead of showing zero.
                    row.Cells["Last"].Value = string.Format(formatForIndices, Math.Round((double)index.LValue / exponent, round));
                }

                if (index.LHighValue > 0)
                {
                    row.Cells["High"].Value = String.Format(formatForIndices, Math.Round((double)index.LHighValue / exponent, round));

                }

                if (index.LLowValue > 0)
                {
                    row.Cells["Low"].Value = string.Format(formatForIndices, Math.Round((double)index.LLowValue / exponent, round));

                }

                if (index.LOpenValue > 0)
                {
                    row.Cells["Open"].Value = string.Format(formatForIndices, Math.Round((double)index.LOpenValue / exponent, round));

                }

                if (index.LCloseValue > 0)
                {
                    row.Cells["PrevClose"].Value = string.Format(formatForIndices, Math.Round((double)index.LCloseValue / exponent, round));
                    // A close sent with this tick overrides the stored value for this calculation
                    // only; Global.IndexPrevClose is not updated on this path.
                    prevClose = index.LCloseValue;

                }
                if (index.LValue > 0 && prevClose > 0)
                {
                    row.Cells["ChangePercentage"].Value = ((index.LValue / prevClose - 1) * 100).ToString("N2");
                }

                ((DataGridViewTickChartCell)dgvPrices.Rows[rowNum].Cells["Chart"]).UpdateTickChart(index.LValue);

                // The moving average advances only while the latest feed time is inside the
                // _predictivePriceStartTime.._predictivePriceEndTime window; outside it, the count
                // and average stay as they were.
                if (Global.LatestCurrentTime.TimeOfDay >= _predictivePriceStartTime && Global.LatestCurrentTime.TimeOfDay <= _predictivePriceEndTime)
                {

                    if (QtyMovingAvg.ContainsKey(index.StrIndexName))
                    {
                        // The value is scaled by 100 in decimal, rounded to two places, and then
                        // converted through a formatted string back to a double; for example,
                        // 1834567 becomes 18345.67.
                        double indexValue = Convert.ToDouble(string.Format("{0:0.00}", Math.Round((decimal)index.LValue / exponent, round)));
                        int count = QtyMovingAvg[index.StrIndexName];
                        if (count > 0)
                        {
                            // Running mean, where count is the number of samples including this
                            // one: new = ((count - 1) * old + v) / count. With an old average of
                            // 100 over one sample, a count of 2 and v = 110, it gives (100 + 110)
                            // / 2 = 105, and the count becomes 3.
                            double movingAvg = (((QtyMovingAvg[index.StrIndexName] - 1) * IndexMovingAvg[index.StrIndexName]) + indexValue) / (count);

                            row.Cells["movingAvgPrice"].Value = string.Format("{0:0.00}", Math.Round(movingAvg, round));

                            IndexMovingAvg[index.StrIndexName] = movingAvg;
                            QtyMovingAvg[index.StrIndexName] = count + 1;
                        }
                    }

                }
                // The outgoing update is read back from the grid's formatted cells, so its prices
                // are already scaled, which is why Divisor is 1. A cell that was never set
                // converts to 0.
                PriceUpdate priceUpdate = new PriceUpdate();
                priceUpdate.Price = Convert.ToDouble(row.Cells["Last"].Value);
                priceUpdate.TradingSymbol = index.StrIndexName;
                priceUpdate.HighPrice = Convert.ToDouble(row.Cells["High"].Value);
                priceUpdate.LowPrice = Convert.ToDouble(row.Cells["Low"].Value);
                priceUpdate.OpenPrice = Convert.ToDouble(row.Cells["Open"].Value);
                priceUpdate.PrevClose = Convert.ToDouble(row.Cells["PrevClose"].Value);
                priceUpdate.Exchange = index.StrExchSeg;
                var dt = new DateTime(1970, 1, 1);
                DateTime.TryParse(index.ExchangeDateTime, out dt);
                // Exchange and trade time both come from the one timestamp parsed from the feed's
                // ExchangeDateTime string.
                priceUpdate.ExchangeTradeTime = dt;
                priceUpdate.TradeDateTime = dt;
                priceUpdate.Divisor = 1;      // Index value need not be divided by 100




                m_frmMain.Senddatatoexcel(priceUpdate);
                #endregion
            }
        }

        /// <summary>
        /// Records the index name under its exchange in IndexExchangeList. On an exchange's first
        /// report, its list is created and the name is added when it is not null. For an exchange
        /// already present, the name is added only if the list does not already contain it.
        /// </summary>
        private void CallBackObj_GetIndexNames(string exchangeName, string indexName)
        {
            if (!IndexExchangeList.ContainsKey(exchangeName))
            {
                IndexExchangeList.Add(exchangeName, new List<string>());
                if (indexName != null)
                {
                    if (IndexExchangeList.ContainsKey(exchangeName))
                    {
                        IndexExchangeList[exchangeName].Add(indexName);
                    }
                }
            }
            else if (IndexExchangeList.ContainsKey(exchangeName))
            {
                if (IndexExchangeList.ContainsKey(exchangeName))
                {
                    if (!IndexExchangeList[exchangeName].Contains(indexName))
                    {
                        IndexExchangeList[exchangeName].Add(indexName);
                    }
                }
            }
            // A null name gets no contract.
            if (m_frmMain != null && indexName != null)
            {
                if (!m_frmMain.ContractDictionary.ContainsKey(exchangeName))
                {
                    if (indexName != null) m_frmMain.ContractDictionary[exchangeName] = new Dictionary<string, Contract>();
                }
                // Any earlier contract stored under the same exchange and index name is replaced
                // by a fresh one.
                var contract = m_frmMain.ContractDictionary[exchangeName][indexName] = new Contract();
                contract.Exchange = exchangeName;
                contract.Token = indexName;
                contract.StrSymbolName = indexName;
                contract.StrSeries = "INDEX";
                contract.StrTrdSymbol = indexName;
                contract.LMultiplier = 1;
                contract.LPrecision = 2;
                contract.StrSeries = "INDEX";
                m_frmMain.ContractDictionary[exchangeName][indexName] = contract;
            }
        }
        #endregion

        #region Public controls

        public List<string> GetSymbols()
        {
            // Returns the watch's own list instance, so changes made by a caller also change what
            // this watch treats as subscribed.
            return m_symbols;
        }
        /// <summary>
        /// return contract object corresponding to trading symbol
        /// </summary>
        public Contract ReturnContractGivenExcgAndTrdSymbol(String exchange, String trdSymbol)
        {
            Contract contract = null;
            if (exchange == null) return null;
            if (!m_frmMain.ContractDictionary.ContainsKey(exchange)) return null;
            // A ToList snapshot of the exchange's contracts is searched, and the first one whose
            // trading symbol matches exactly, including case, is returned. When there is no match,
            // the search is repeated on alternate trading symbols.
            foreach (var itemContract in m_frmMain.ContractDictionary[exchange].ToList())
            {
                if (itemContract.Value.StrTrdSymbol != trdSymbol) continue;
                contract = itemContract.Value;
                return contract;
            }

            //Co-relate with other exg
            if(contract == null)
            contract = this.ReturnContractGivenExcgAndAltTrdSymbol(exchange, trdSymbol);

            return contract;
        }
        /// <summary>
        /// return contract object corresponding to alternate trading symbol
        /// </summary>
        public Contract ReturnContractGivenExcgAndAltTrdSymbol(String exchange, String trdSymbol)
        {
            Contract contract = null;
            if (exchange == null) return null;
            if (!m_frmMain.ContractDictionary.ContainsKey(exchange)) return null;
            // Contracts without an alternate symbol are skipped, and the comparison is exact and
            // case-sensitive. The result is null when nothing matches.
            foreach (var itemContract in m_frmMain.ContractDictionary[exchange].ToList())
            {
                if (itemContract.Value.AlternateTrdSymbol == null) continue;
                if (itemContract.Value.AlternateTrdSymbol != trdSymbol) continue;
                contract = itemContract.Value;
                return contract;
            }
            return contract;
            
        }
        /// <summary>
        /// return contract object corresponding to trading symbol only
        /// </summary>
        public Contract ReturnContractGivenSymbol(string strTrdSymbol)
        {
            // Searches every exchange's contracts and compares trading symbols ignoring case. The
            // first match in dictionary order is returned, so the same symbol listed on two
            // exchanges yields only one of them. A null symbol matches nothing.
            var contractPair = m_frmMain.ContractDictionary.ToList().SelectMany(exchange => exchange.Value, (exchange, pair) => new { exchange, pair }).Where(a => strTrdSymbol != null && a.pair.Value.StrTrdSymbol.ToUpper() == strTrdSymbol.ToUpper()).Select(a => a.pair);
            foreach (var itemContractPair in contractPair)
            {
                return itemContractPair.Value;
            }
            return null;
        }

        /// <summary>
        /// return contract object corresponding to exchange and token
        /// </summary>
        public Contract ReturnContractGivenExchangeAndToken(string exchange, string token)
        {
            
            if (exchange == null) return null;
            if (!m_frmMain.ContractDictionary.ContainsKey(exchange)) return null;
            // Tokens are compared as exact strings, so "0123" and "123" are different tokens.
            foreach (var itemContract in m_frmMain.ContractDictionary[exchange].ToList())
            {
                if (itemContract.Value.Token != token) continue;
                return itemContract.Value;

            }
            return null;
        }

        /// <summary>
        /// sends request for removing a specific symbol token to server 
        /// </summary>
        public void RemoveSymbol(string exngToken)
        {
            if (m_Disposed) return;

            // The key must have the form "Exchange_Token". Splitting on '_' must give exactly two
            // parts, so any key whose parts contain an underscore falls through with no effect
            // outside simulation.
            string[] contractSplit = exngToken.Split('_');
            if (this.SIMULATION == true)
            {
                // In simulation only the first simulated symbol with this key is dropped, and no
                // subscription counts are changed.
                var sim = _simulatedSymbols.FirstOrDefault(o => o.Symbol == exngToken);
                if (sim != null)
                {
                    _simulatedSymbols.Remove(sim);

                }
                return;
            }
            if (contractSplit.Length == 2)
            {
                //update number of subscriptions
                Contract contract = this.ReturnContractGivenExchangeAndToken(contractSplit[0], contractSplit[1]);
                if (contract != null)
                {
                    // One reference is released from the count shared by all market watches, and
                    // the key is removed when the count reaches 0.
                    if (m_frmMain.SymbolAcrossAllMktWtchDictionary.ContainsKey(exngToken))
                    {
                        int count = m_frmMain.SymbolAcrossAllMktWtchDictionary[exngToken] - 1;
                        m_frmMain.SymbolAcrossAllMktWtchDictionary[exngToken] = count;
                        if (count == 0) m_frmMain.SymbolAcrossAllMktWtchDictionary.Remove(exngToken);

                    }
                    // The feed unsubscribe is sent when no count remains for the key, either
                    // because this was the last reference or because the key was never counted.
                    // Only numeric tokens are sent.
                    if (!m_frmMain.SymbolAcrossAllMktWtchDictionary.ContainsKey(exngToken))
                    {
                        if (Int32.TryParse(contract.Token, out int tkn))
                        {
                            List<Tuple<int, int>> symlist = new List<Tuple<int, int>>();
                            symlist.Add(Tuple.Create(Global.ExchangeCodeMap[contract.Exchange], Convert.ToInt32(contract.Token)));
                            api.Broadcaster.MarketDataSource.UnSubMktPriceFeed(symlist);
                        }

                    }
                }
            }
        }
        /// <summary>
        /// send a request for removing a specific list  of symbol tokens to server 
        /// </summary>
        public void RemoveSymbolBasedOnExngToken(string ExchangeToken)
        {
            if (m_Disposed) return;
            if (this.SIMULATION == true)
            {
                // Removing simulated symbols
                var sim = _simulatedSymbols.FirstOrDefault(o => o.Symbol == ExchangeToken);
                if (sim != null)
                {
                    _simulatedSymbols.Remove(sim);

                }

            }
            else
            {
                // Same release steps as RemoveSymbol, except that a null key is ignored and the
                // unsubscribe is done through UnsubscribeScrip.
                if (ExchangeToken != null)
                {
                    Contract contract = null;
                    string[] contractSplit = ExchangeToken.Split('_');
                    if (contractSplit.Length == 2)
                    {
                        contract = this.ReturnContractGivenExchangeAndToken(contractSplit[0], contractSplit[1]);
                    }
                    if (contract != null)
                    {
                        //update number of subscriptions
                        if (m_frmMain.SymbolAcrossAllMktWtchDictionary.ContainsKey(ExchangeToken))
                        {
                            int count = m_frmMain.SymbolAcrossAllMktWtchDictionary[ExchangeToken] - 1;
                            m_frmMain.SymbolAcrossAllMktWtchDictionary[ExchangeToken] = count;
                            if (count == 0) m_frmMain.SymbolAcrossAllMktWtchDictionary.Remove(ExchangeToken);

                        }
                        if (!m_frmMain.SymbolAcrossAllMktWtchDictionary.ContainsKey(ExchangeToken))
                        {
                            UnsubscribeScrip(contract);
                        }
                    }
                }
            }
        }

        internal void UnsubscribeScrip(Contract contract)
        {
            // The feed expects (exchange code, numeric token) pairs, so non-numeric tokens such as
            // index names send nothing. A list with a single pair is sent.
            if (Int32.TryParse(contract.Token, out int tkn))
            {
                List<Tuple<int, int>> symlist = new List<Tuple<int, int>>();
                symlist.Add(Tuple.Create(Global.ExchangeCodeMap[contract.Exchange], Convert.ToInt32(contract.Token)));
                api.Broadcaster.MarketDataSource.UnSubMktPriceFeed(symlist);
            }
        }

        /// <summary>
        /// sends a request for subscribing  a specific symbol token to server 
        /// </summary>

        public void AddSymbol(Contract contract)
        {
            if (m_Disposed) return;

            if (contract == null) return;
            // The counting key uses the same "Exchange_Token" form that the remove methods split
            // on '_'.
            string exchangeToken = contract.Exchange + "_" + contract.Token;
            if (this.SIMULATION == true)
            {
                _simulatedSymbols.Add(new SimulatedSymbol(exchangeToken));
            }
            else
            {
                if (!String.IsNullOrWhiteSpace(exchangeToken))
                {
                    // The shared count starts at 1 for a new key and otherwise goes up by one, so
                    // each AddSymbol call must be matched by a release for the unsubscribe to
                    // happen.
                    if (!m_frmMain.SymbolAcrossAllMktWtchDictionary.ContainsKey(exchangeToken))
                    {
                        m_frmMain.SymbolAcrossAllMktWtchDictionary.Add(exchangeToken, 1);
                    }
                    else if (m_frmMain.SymbolAcrossAllMktWtchDictionary.ContainsKey(exchangeToken))
                    {
                        int count = m_frmMain.SymbolAcrossAllMktWtchDictionary[exchangeToken];
                        m_frmMain.SymbolAcrossAllMktWtchDictionary[exchangeToken] = count + 1;
                    }

                    // The subscribe request is sent on every call, not only when the count is
                    // first created.
                    SubscribeScrip(contract);
                }
            }
        }


        internal void SubscribeScrip(Contract contract)
        {
            // Non-numeric tokens, such as index names, are not feed-subscribed by number.
            if (!Int32.TryParse(contract.Token, out int tkn)) return;
            // Builds the same single-pair (exchange code, numeric token) list used by the
            // unsubscribe path.
            List<Tuple<int, int>> symlist = new List<Tuple<int, int>>();
            symlist.Add(Tuple.Create(Global.ExchangeCodeMap[contract.Exchange], Convert.ToInt32(contract.Token)));
            api.Broadcaster.MarketDataSource.SubscribeMktPriceFeed(symlist);
        }
        #endregion



        #region Add-Remove symbols from market watch
        /// <summary>
        /// Adding a symbol by hand ends any workspace load in progress, so later ticks are no
        /// longer held back for the saved order.
        /// </summary>
        private void cmdAdd_Click(object sender, CommandEventArgs e)
        {
            if (m_frmMain.DefaultWorkspace == true)
            {
                m_frmMain.DefaultWorkspace = false;
                DefaultworkIndex = 0;
                workspaceSymbolsToLoad.Clear();
            }
            if (String.IsNullOrEmpty(this.cboExng.Text)) return;

            if (String.IsNullOrEmpty(this.cboTrdSymbol.Text)) return;

            // A symbol already in the grid is selected instead of being added again. The
            // comparison is exact and case-sensitive against the trimmed combo text, and
            // FindSymbolAdd decides between a dialog and a status-bar message.
            for (int i = 0; i < dgvPrices.Rows.Count; i++)
            {
                if (dgvPrices.Rows[i].Cells["TradingSymbol"].Value.ToString() == this.cboTrdSymbol.Text.Trim())
                {
                    dgvPrices.Rows[i].Cells["TradingSymbol"].Selected = true;
                    if (!m_frmMain.FindSymbolAdd)
                    {
                        MessageBox.Show("Script Already Present", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    else
                    {
                        m_frmMain.nStatusBarPanel1.Text = "Script(s) already present in selected MW.";
                        m_frmMain.nStatusBarPanel1.ForeColor = Color.Red;
                        return;
                    }
                }
            }
            Contract contract = ReturnContractGivenExcgAndTrdSymbol(cboExng.Text.Trim(), cboTrdSymbol.Text.Trim());
            if (contract == null) return;
            int symbolRowCount = 0;
            // Only rows with a non-empty trading symbol count toward the limit. The limit itself
            // is capped at 500 by rewriting Global.ScripCount, which changes it for all users of
            // that value.
            for (int i = 0; i < dgvPrices.RowCount; i++)
            {
                if (dgvPrices.Rows[i].Cells["TradingSymbol"].Value.ToString().Trim() != "") symbolRowCount++;
            }
            if (Global.ScripCount > 500)
                Global.ScripCount = 500;
            if (symbolRowCount >= Global.ScripCount)
            {
                m_frmMain.nStatusBarPanel1.Text = "Max Limit of " + Global.ScripCount + " has reached for scripts in Market Watch";
                m_frmMain.nStatusBarPanel1.ForeColor = Color.Red;

                return;
            }
            m_frmMain.nStatusBarPanel1.Text = "";
            String exngToken = contract.Exchange + "_" + contract.Token;
            if (String.IsNullOrEmpty(exngToken)) return;


            Settings.Default.Symbol = exngToken;
            // When the upper or lower price band or the tick size is still 0, a scrip-info request
            // is started without waiting for it; the row is added regardless.
            if (contract.Hpr ==0 || contract.Lpr ==0 || contract.LTickSize == 0)
            {
                Ray.RayApi.Instance(Global.data_server, Global.feed_server).ScripinfoAsync(contract.Exchange, contract.Token);
            }
            // If a price update is already cached for this key, a grid row is built from it at
            // once and the update is marked as shown in this watch, so the row does not have to
            // wait for the next tick.
            foreach (var priceUpdate in m_frmMain.m_priceUpdates)
            {
                if (priceUpdate.Key == exngToken)
                {
                    AddGridRecord(priceUpdate.Value);
                    priceUpdate.Value.AddedinMW = true;
                    break;
                }
            }
            
            // Subscription and bookkeeping run after the row is built. DoEvents then processes
            // pending UI messages before the handler returns.
            OmneWatch(exngToken);
            Application.DoEvents();
        }

        void cmdRemove_Click(String ExchangeToken)
        {
            if (ExchangeToken == null) return;

                // OmneRemove returns false both when the system watches the symbol and when
                // m_WatchList still holds it. Both cases produce the "in use" message, although in
                // the second case the symbol has already been taken out of the grid.
                if (OmneRemove(ExchangeToken) == false)
                {
                    OutputWindow1.DisplayExchangeMessage("Can't remove " + ExchangeToken + " because it is in use.", OutputWindow.OutputIcon.Report);
                }
           

        }


        void OmneWatch(string exngToken)
        {
            if (String.IsNullOrEmpty(exngToken)) return;
            // The key is split on '_' and the first two parts are used as exchange and token. If
            // no contract matches, nothing is subscribed or recorded.
            string[] exngTokenArray = exngToken.Split('_');
            Contract contract = ReturnContractGivenExchangeAndToken(exngTokenArray[0], exngTokenArray[1]);
            if (contract == null) return;
            // AddSymbol is called even when the key is already in m_symbols, so every call adds
            // one shared subscription reference.
            AddSymbol(contract);
            int rowsUnder50 = 0;
            rowsUnder50 = 50 - dgvPrices.RowCount;
            
            if (m_symbols.IndexOf(exngToken) == -1)
            {
                m_symbols.Add(exngToken);
                // The cross-watch symbol count and the status panel go up only for a newly added
                // key while the grid has fewer than 50 rows.
                if (rowsUnder50 > 0)
                {
                    m_frmMain.SymbolCountAcrossAllMw = m_frmMain.SymbolCountAcrossAllMw + 1;
                    m_frmMain.nStatusBarPanel5.Text = m_frmMain.SymbolCountAcrossAllMw.ToString();
                }
            }
            m_frmMain.WindowSwitchFlag = false;

            // Update status of save workspace button
            m_frmMain.UpdateSaveWorkspaceEnabledStatus();


        }

        private bool OmneRemove(string ExchangeToken)
        {
            // Symbols watched by the system are never removed here, and the grid, the counts and
            // the subscription are left untouched.
            if (IsWatchedBySystem(ExchangeToken) == true) return false;

            // Only the first case-insensitive match is removed from m_symbols, and the cross-watch
            // count goes down by one for it.
            for (int i = 0; i < m_symbols.Count; i++)
            {
                if (String.Compare(m_symbols[i], ExchangeToken, true) == 0)
                {
                    m_symbols.RemoveAt(i);
                    m_frmMain.SymbolCountAcrossAllMw = m_frmMain.SymbolCountAcrossAllMw - 1;
                    m_frmMain.nStatusBarPanel5.Text = m_frmMain.SymbolCountAcrossAllMw.ToString();
                    break;
                }
            }
            m_frmMain.WindowSwitchFlag = false;

            // Update status of save workspace button
            m_frmMain.UpdateSaveWorkspaceEnabledStatus();


            for (int i = 0; i < dgvPrices.RowCount; i++)
            {
                // The row key is built from Exchange plus Token to match the "Exchange_Token"
                // argument; an empty cell (a separator row has no exchange) reads as "".
                if (String.Compare(Convert.ToString(this.dgvPrices.Rows[i].Cells["Exchange"].Value) +
                    "_" + Convert.ToString(this.dgvPrices.Rows[i].Cells["Token"].Value), ExchangeToken, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    dgvPrices.Rows.RemoveAt(i);
                    break;
                }
            }

            m_frmMain.nStatusBarPanel1.Text = "";

            // If m_WatchList still holds the key (exact match), the subscription is kept and false
            // is returned, even though the grid row and the m_symbols entry are already gone.
            for (int i = 0; i < m_WatchList.Count; i++)
            {
                if (m_WatchList[i].Symbol == ExchangeToken)
                {
                    return false;
                }
            }

            // Releases one shared reference, and the feed is unsubscribed only when no other watch
            // still counts the key.
            RemoveSymbolBasedOnExngToken(ExchangeToken);
            return true;
        }
        public void RemoveAllsubscriptionsChart(string exchangeToken)
        {
            // Releases a single shared subscription reference for the key through the same path as
            // a grid removal; the grid and m_symbols are not changed.
            RemoveSymbolBasedOnExngToken(exchangeToken);
        }


        #endregion
    }

}
