/*
 * Keeps the dgvPrices market-watch grid in step with the symbol list m_symbols and with live price
 * updates. LoadSymbols and LoadPreDefMwSymbols replace the whole list: they drop tokens with no
 * known contract, unwatch and clear the old symbols, then re-add and watch the new ones.
 * OmneRemove takes one symbol out of the list and the grid. UpdateGrid writes each PriceUpdate
 * into the matching row and, for a listed symbol that has no row yet, hands it to AddGridRecord.
 * The symbol-count status panel, _addedContractsToDataGrid and the default-workspace loading state
 * (workspaceSymbolsToLoad, DefaultworkIndex) are shared by these methods, so each change to one
 * must keep the others consistent.
 */
using GALNOTIA.DataFeed;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace GALNOTIA
{
	public partial class DDFDataManager : DataManager
	{
		/// <summary>
		/// Removes one "Exchange_Token" key from the list and the grid; returns false when the
		/// symbol is watched by the system, or is still in m_WatchList, in which case RemoveSymbol
		/// is not called.
		/// </summary>
		internal bool OmneRemove(string ExngToken, string exchange)
		{
			if (IsWatchedBySystem(ExngToken)) return false;
			// Only the first case-insensitive match is removed, and the shared count and its
			// status panel drop by one only when a match is found.
			for (int j = 0; j < m_symbols.Count; j++)
			{
				if (string.Compare(m_symbols[j], ExngToken, true) == 0)
				{
					m_symbols.RemoveAt(j);
					m_frmMain.SymbolCountAcrossAllMw--;
					m_frmMain.nStatusBarPanel5.Text = m_frmMain.SymbolCountAcrossAllMw.ToString();
					break;
				}
			}
			// Any change to the symbol list refreshes whether saving the workspace is enabled.
			m_frmMain.WindowSwitchFlag = false;
			m_frmMain.UpdateSaveWorkspaceEnabledStatus();
			// Rows are keyed as the Exchange cell text, "_", then the Token cell, compared
			// ignoring case; spacer rows have no Exchange value and are skipped. The loop stops
			// after the first removed row, so RemoveAt never shifts a row that is still to be
			// visited.
			for (int k = 0; k < dgvPrices.RowCount; k++)
			{
				if (dgvPrices.Rows[k].Cells["Exchange"].Value != null)
				{
					string rowKey = dgvPrices.Rows[k].Cells["Exchange"].Value.ToString() + "_" + dgvPrices.Rows[k].Cells["Token"].Value.ToString();
					if (rowKey == null || string.Compare(rowKey, ExngToken, StringComparison.OrdinalIgnoreCase) == 0)
					{
						dgvPrices.Rows.RemoveAt(k);
						break;
					}
				}
			}
			m_frmMain.nStatusBarPanel1.Text = "";
			for (int l = 0; l < m_WatchList.Count; l++)
			{
				if (m_WatchList[l].Symbol == ExngToken)
				{
					return false;
				}
			}
			RemoveSymbol(ExngToken);
			return true;
		}
		public void LoadSymbols(List<string> exngTokens, string exch = "")
		{
			// DefaultworkIndex starts at zero so that the first row AddGridRecord inserts during a
			// default-workspace load goes to index 0.
			DefaultworkIndex = 0;
			for (int n = 0; n < exngTokens.Count; n++)
			{
				Contract contract = null;
				// Every entry that is not a spacer must have the form Exchange_Token; an entry
				// with no underscore leaves parts with one element and parts[1] throws.
				string[] parts = exngTokens[n].Split(new char[]
				{
					'_'
				});
				if (!exngTokens[n].Contains("space"))
				{
					if (exch == "")
					{
						contract = this.ReturnContractGivenExchangeAndToken(parts[0], parts[1]);
					}
					else
					{
						contract = this.ReturnContractGivenExchangeAndToken(parts[0], parts[1]);
					}
					// Entries with no contract are removed from the caller's own list, and n is
					// stepped back so the entry that shifts into slot n is checked next. Example:
					// ["NSE_1", "X_9", "NSE_2"] with X_9 unknown: at n = 1 it is removed, n
					// becomes 0, the loop raises it to 1 and "NSE_2" is checked.
					if (contract == null)
					{
						exngTokens.Remove(exngTokens[n]);
						n--;
					}
				}
			}
			// workspaceSymbolsToLoad refers to the same filtered list, so AddGridRecord's later
			// Clear also empties the list the caller passed in.
			workspaceSymbolsToLoad = exngTokens;
			int lastIndex = m_symbols.Count - 1;
			// The old symbols are taken off the count shared across all market watches before
			// their watches are removed, so the count then reflects only the new symbols as they
			// are added.
			if (lastIndex >= 0)
			{
				m_frmMain.SymbolCountAcrossAllMw -= m_symbols.Count;
			}
			for (int i = 0; i <= lastIndex; i++)
			{
				RemoveSymbolBasedOnExngToken(this.m_symbols[i]);
			}
			dgvPrices.Rows.Clear();
			// The rows are gone, so no symbol counts as already given a row.
			_addedContractsToDataGrid.Clear();
			this.m_symbols.Clear();
			lastIndex = exngTokens.Count - 1;
			// Row i is inserted at index i, so the grid shows the entries in list order, with
			// spacer entries becoming empty rows.
			for (int i = 0; i <= lastIndex; i++)
			{
				if (exngTokens[i].Contains("space"))
				{
					AddGridRecord(exngTokens[i], null, i);
				}
				else
				{
					// A duplicate key is counted and stored once, but it still gets a row of its
					// own at its position.
					if (this.m_symbols.IndexOf(exngTokens[i]) == -1)
					{
						this.m_symbols.Add(exngTokens[i]);
						this.m_frmMain.SymbolCountAcrossAllMw++;
						this.m_frmMain.nStatusBarPanel5.Text = this.m_frmMain.SymbolCountAcrossAllMw.ToString();
					}
					Contract rowContract = null;
					string[] rowParts = exngTokens[i].Split(new char[]
					{
						'_'
					});
					if (exch == "")
					{
						rowContract = this.ReturnContractGivenExchangeAndToken(rowParts[0], rowParts[1]);
					}
					else
					{
						rowContract = this.ReturnContractGivenExchangeAndToken(rowParts[0], rowParts[1]);
					}
					if (rowContract != null)
					{
						AddGridRecord(exngTokens[i], rowContract, i);
						// A zero upper or lower circuit price or tick size means the contract
						// lacks its scrip details, so they are requested asynchronously from the
						// data server.
						if (rowContract.Hpr == 0.0 || rowContract.Lpr == 0.0 || rowContract.LTickSize == 0.0)
						{
							Ray.RayApi.Instance(Global.data_server, Global.feed_server).ScripinfoAsync(rowContract.Exchange, rowContract.Token);
						}
						OmneWatch(exngTokens[i]);
					}
				}
			}
			m_frmMain.WindowSwitchFlag = false;
			m_frmMain.UpdateSaveWorkspaceEnabledStatus();
		}
		/// <summary>
		/// Like LoadSymbols, but tokens are bare tokens of the single exchange exch; no grid rows
		/// are inserted here, only watches and scrip-info requests.
		/// </summary>
		public void LoadPreDefMwSymbols(List<string> tokens, string exch)
		{
			DefaultworkIndex = 0;
			// Unknown tokens are removed from the caller's list in place; stepping i back keeps
			// the shifted next token from being skipped.
			for (int i = 0; i < tokens.Count; i++)
			{
				if (ReturnContractGivenExchangeAndToken(exch, tokens[i]) == null)
				{
					tokens.Remove(tokens[i]);
					i--;
				}
			}
			workspaceSymbolsToLoad = tokens;
			int lastIndex = m_symbols.Count - 1;
			if (lastIndex >= 0)
			{
				m_frmMain.SymbolCountAcrossAllMw -= m_symbols.Count;
			}
			for (int j = 0; j <= lastIndex; j++)
			{
				RemoveSymbolBasedOnExngToken(m_symbols[j]);
			}
			dgvPrices.Rows.Clear();
			_addedContractsToDataGrid.Clear();
			m_symbols.Clear();
			lastIndex = tokens.Count - 1;
			for (int k = 0; k <= lastIndex; k++)
			{
				Contract contract = ReturnContractGivenExchangeAndToken(exch, tokens[k]);
				if (contract != null)
				{
					// The watch key is rebuilt from the contract, giving the Exchange_Token form
					// that the rest of the class uses.
					string exchangeToken = contract.Exchange + "_" + contract.Token;
					OmneWatch(exchangeToken);
					if (contract.Hpr == 0.0 || contract.Lpr == 0.0 || contract.LTickSize == 0.0)
					{
						Ray.RayApi.Instance(Global.data_server, Global.feed_server).ScripinfoAsync(contract.Exchange, contract.Token);
					}
				}
			}
			m_frmMain.WindowSwitchFlag = false;
			m_frmMain.UpdateSaveWorkspaceEnabledStatus();
		}
		/// <summary>
		/// Stops one subscriber's watch on an Exchange_Token key and drops the key from
		/// chartIndices_symbols; returns true only when the contract is found and the data API
		/// reports that the watch was removed.
		/// </summary>
		public bool RemoveSymbolWatch(string ExchangeToken, IDataSubscriber Subscriber)
		{
			// The key must contain an underscore, otherwise parts[1] throws.
			string[] parts = ExchangeToken.Split(new char[]
			{
				'_'
			});
			Contract contract = this.ReturnContractGivenExchangeAndToken(parts[0], parts[1]);
			if (chartIndices_symbols.Contains(ExchangeToken))
			{
				chartIndices_symbols.Remove(ExchangeToken);
			}
			if (contract != null && m_frmMain.DataApi.RemoveWatch(contract.StrTrdSymbol, Subscriber))
			{
				IsWatchedBySystem(ExchangeToken);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Reports data-server connection state changes in the output window, and does nothing once
		/// the manager has been disposed.
		/// </summary>
		private void Connection_StatusChange(object sender, ddfplus.Net.StatusChangeEventArgs e)
		{
			if (m_Disposed)
			{
				return;
			}
			// The event can arrive on a feed thread, so the handler re-enters itself on the UI
			// thread through Invoke; any exception from that call is dropped and the status is not
			// shown.
			if (this.InvokeRequired)
			{
				try
				{
					DDFDataManager.NewConnectionStatusDelegate method = new DDFDataManager.NewConnectionStatusDelegate(this.Connection_StatusChange);
					object[] args = new object[]
					{
						sender,
						e
					};
					this.Invoke(method, args);
				}
				catch (Exception)
				{
				}
				return;
			}
			// Each known status prints one message; statuses not listed here print nothing.
			switch (e.NewStatus)
			{
			case ddfplus.Net.Status.DISCONNECTED:
				OutputWindow1.DisplayOrdersAndAlerts("Disconnected from data server!", OutputWindow.OutputIcon.Warning);
				return;
			case ddfplus.Net.Status.CONNECTING:
				OutputWindow1.DisplayOrdersAndAlerts("Connecting to data server...", OutputWindow.OutputIcon.Info);
				return;
			case ddfplus.Net.Status.CONNECTED:
				OutputWindow1.DisplayOrdersAndAlerts("Connected to data server!", OutputWindow.OutputIcon.Info);
				return;
			case ddfplus.Net.Status.DISCONNECTING:
				OutputWindow1.DisplayOrdersAndAlerts("Disconnecting from data server!", OutputWindow.OutputIcon.Warning);
				return;
			case ddfplus.Net.Status.RETRY:
				OutputWindow1.DisplayOrdersAndAlerts("Retrying data server connection...", OutputWindow.OutputIcon.Report);
				return;
			case ddfplus.Net.Status.MAX:
				OutputWindow1.DisplayOrdersAndAlerts("Data server connection error!", OutputWindow.OutputIcon.Warning);
				return;
			default:
				return;
			}
		}
		/// <summary>
		/// Writes a price update into the row for its Exchange_Token key, or queues a new row when
		/// the symbol is listed but has no row yet; updates for symbols not in m_symbols change
		/// nothing.
		/// </summary>
		public void UpdateGrid(DDFDataManager.PriceUpdate pu, int multiplier)
		{
			bool watched = false;
			int lastIndex = m_symbols.Count - 1;
			string exchangeToken = pu.Exchange + "_" + pu.Token;
			if (string.IsNullOrEmpty(exchangeToken))
			{
				return;
			}
			// The scan does not stop at the first match, so watched is true if any entry equals
			// the key, ignoring case.
			for (int i = 0; i <= lastIndex; i++)
			{
				if (string.Compare(m_symbols[i], exchangeToken, StringComparison.OrdinalIgnoreCase) == 0)
				{
					watched = true;
				}
			}
			Contract contract = this.m_frmMain.ContractDictionary[pu.Exchange][pu.Token];
			if (contract == null)
			{
				return;
			}
			if (watched)
			{
				int rowCount = dgvPrices.RowCount;
				for (int j = 0; j <= rowCount - 1; j++)
				{
					// Spacer rows, whose Token holds "space" followed by a number, are never
					// matched.
					if (dgvPrices.Rows[j].Cells["Token"].Value != null && !dgvPrices.Rows[j].Cells["Token"].Value.ToString().Contains("space"))
					{
						string rowKey = dgvPrices.Rows[j].Cells["Exchange"].Value.ToString() + "_" + dgvPrices.Rows[j].Cells["Token"].Value.ToString();
						if (rowKey != null && string.Compare(rowKey, exchangeToken, StringComparison.OrdinalIgnoreCase) == 0)
						{
							// Each price is divided by Divisor and rounded to Precision places
							// before formatting. Example: Price 10525, Divisor 100, Precision 2
							// gives 105.25 shown through DivFormat.
							dgvPrices.Rows[j].Cells["Last"].Value = string.Format(pu.DivFormat, Math.Round(pu.Price / pu.Divisor, pu.Precision));
							dgvPrices.Rows[j].Cells["Bid"].Value = string.Format(pu.DivFormat, Math.Round(pu.Bid / pu.Divisor, pu.Precision));
							dgvPrices.Rows[j].Cells["BidSize"].Value = (int)pu.BidSize;
							dgvPrices.Rows[j].Cells["Ask"].Value = string.Format(pu.DivFormat, Math.Round(pu.Ask / pu.Divisor, pu.Precision));
							dgvPrices.Rows[j].Cells["AskSize"].Value = (int)pu.AskSize;
							dgvPrices.Rows[j].Cells["Volume"].Value = (int)pu.Volume;
							dgvPrices.Rows[j].Cells["Open"].Value = string.Format(pu.DivFormat, Math.Round(pu.OpenPrice / pu.Divisor, pu.Precision));
							dgvPrices.Rows[j].Cells["High"].Value = string.Format(pu.DivFormat, Math.Round(pu.HighPrice / pu.Divisor, pu.Precision));
							dgvPrices.Rows[j].Cells["Low"].Value = string.Format(pu.DivFormat, Math.Round(pu.LowPrice / pu.Divisor, pu.Precision));
							dgvPrices.Rows[j].Cells["PrevClose"].Value = string.Format(pu.DivFormat, Math.Round(pu.PrevClose / pu.Divisor, pu.Precision));
							dgvPrices.Rows[j].Cells["LTQ"].Value = pu.LastTradeQty;
							dgvPrices.Rows[j].Cells["AverageTradePrice"].Value = string.Format(pu.DivFormat, pu.AvgPrice / pu.Divisor);
							dgvPrices.Rows[j].Cells["OpenInterest"].Value = pu.CurrentOpenInterest;
							dgvPrices.Rows[j].Cells["TotalBidQty"].Value = pu.TotBuyQuan;
							dgvPrices.Rows[j].Cells["TotalAskQty"].Value = pu.TotSellQuan;
							dgvPrices.Rows[j].Cells["LotQuantity"].Value = pu.LotQuantity;
							dgvPrices.Rows[j].Cells["OptionType"].Value = pu.OptionType;
							dgvPrices.Rows[j].Cells["Token"].Value = pu.Token;
							dgvPrices.Rows[j].Cells["SeriesExpiry"].Value = pu.SeriesExpiry;
							if (multiplier == -1)
							{
								multiplier = 1;
							}
							dgvPrices.Rows[j].Cells["StrikePrice"].Value = contract.StrikePrice;
							dgvPrices.Rows[j].Cells["InstrumentName"].Value = pu.InstrumentName;
							if (pu.Exchange != null && Global.ExchangeMap.ContainsKey(pu.Exchange))
							{
								dgvPrices.Rows[j].Cells["Exchange"].Value = Global.ExchangeMap[pu.Exchange];
							}
							// Equity (series EQ) and BSE rows have no expiry date.
							dgvPrices.Rows[j].Cells["ExpiryDate"].Value = ((pu.SeriesExpiry == "EQ" || pu.Exchange == "BSE") ? "" : contract.DtExpiryData);
							dgvPrices.Rows[j].Cells["Market"].Value = pu.MarketType;
							// The circuit limits prefer the range carried by the update, fall back
							// to the contract's value when that is positive, and otherwise leave
							// the cell unchanged.
							if (pu.HighPriceRange > 0.0)
							{
								dgvPrices.Rows[j].Cells["UpperCktPrice"].Value = string.Format(pu.DivFormat, Math.Round(pu.HighPriceRange / pu.Divisor, pu.Precision));
							}
							else if (contract.Hpr > 0.0)
							{
								dgvPrices.Rows[j].Cells["UpperCktPrice"].Value = contract.Hpr;
							}
							if (pu.LowPriceRange > 0.0)
							{
								dgvPrices.Rows[j].Cells["LowerCktPrice"].Value = string.Format(pu.DivFormat, Math.Round(pu.LowPriceRange / pu.Divisor, pu.Precision));
							}
							else if (contract.Lpr > 0.0)
							{
								dgvPrices.Rows[j].Cells["LowerCktPrice"].Value = contract.Lpr;
							}
							dgvPrices.Rows[j].Cells["Symbol"].Value = pu.Symbol;
							// Percent change uses the raw Price and PrevClose, since the divisor
							// cancels in the ratio; example: 210 against 200 gives "5.00". A
							// previous close within 0.0001 of zero shows "N.A" so there is no
							// division by zero.
							dgvPrices.Rows[j].Cells["ChangePercentage"].Value = ((Math.Abs(pu.PrevClose - 0.0) > 0.0001) ? string.Format("{0:0.00}", Math.Round((pu.Price - pu.PrevClose) / pu.PrevClose * 100.0, pu.Precision)) : "N.A");
							// A default DateTime hashes to zero, so an unset trade time leaves the
							// time cells as they were.
							if (pu.TradeDateTime.GetHashCode() != 0)
							{
								dgvPrices.Rows[j].Cells["lastUpdateTime"].Value = string.Format("{0:dd/MM/yyyy HH:mm:ss}", pu.TradeDateTime);
							}
							if (pu.ExchangeTradeTime.GetHashCode() != 0)
							{
								dgvPrices.Rows[j].Cells["lastTradeDate"].Value = string.Format("{0:dd/MM/yyyy}", pu.ExchangeTradeTime);
								dgvPrices.Rows[j].Cells["lastTradeTime"].Value = string.Format("{0:HH:mm:ss }", pu.ExchangeTradeTime);
							}
							// Net change is the rounded price minus the rounded previous close;
							// example: 105.25 against 104.00 gives 1.25. When the rounded price is
							// zero the cell shows that zero instead of a negative change.
							dgvPrices.Rows[j].Cells["netChange"].Value = ((Math.Round(pu.Price / pu.Divisor, pu.Precision) != 0.0) ? string.Format(pu.DivFormat, Math.Round(pu.Price / pu.Divisor, pu.Precision) - Math.Round(pu.PrevClose / pu.Divisor, pu.Precision)) : string.Format(pu.DivFormat, Math.Round(pu.Price / pu.Divisor, pu.Precision)));
							// The moving average runs only for rows whose exchange cell matches
							// NSE, NFO or BSE and only for trades timed within the
							// predictive-price window.
							if (pu.TradeDateTime.GetHashCode() != 0 && (dgvPrices.Rows[j].Cells["Exchange"].Value == "NSE" || dgvPrices.Rows[j].Cells["Exchange"].Value == "NFO" || dgvPrices.Rows[j].Cells["Exchange"].Value == "BSE") && pu.TradeDateTime.TimeOfDay >= this._predictivePriceStartTime && pu.TradeDateTime.TimeOfDay <= this._predictivePriceEndTime)
							{
								// The average is weighted by quantity and its running state is
								// stored back in pu. Example: QtyWindow 100 at MovingAvg 50.00,
								// then a trade of 10 at 51.00, gives (5000 + 510) / 110 = 50.09
								// with a window of 110. A combined quantity of zero or less skips
								// the update to avoid dividing by zero.
								double tradeValue = Convert.ToDouble(string.Format(pu.DivFormat, Math.Round(pu.Price / pu.Divisor, pu.Precision))) * pu.LastTradeQty;
								long newQtyWindow = pu.QtyWindow + pu.LastTradeQty;
								if (newQtyWindow > 0L)
								{
									double newMovingAvg = (pu.QtyWindow * pu.MovingAvg + tradeValue) / newQtyWindow;
									dgvPrices.Rows[j].Cells["movingAvgPrice"].Value = string.Format(pu.DivFormat, Math.Round(newMovingAvg, pu.Precision));
									pu.MovingAvg = newMovingAvg;
									pu.QtyWindow = newQtyWindow;
								}
							}
							((DataGridViewTickChartCell)dgvPrices.Rows[j].Cells["Chart"]).UpdateTickChart(pu.Price);
							// Only the first matching row is updated; returning here keeps the
							// add-row logic below from running for a symbol that already has a
							// row.
							return;
						}
					}
				}
				if (!m_symbols.Contains(exchangeToken))
				{
					return;
				}
				// Keys already given a row by a load are not added again, even if that row has not
				// been matched yet.
				if (_addedContractsToDataGrid.Contains(exchangeToken))
				{
					return;
				}
				// A new row needs the grid's columns to exist, and an update already marked
				// AddedinMW is not added a second time.
				if (dgvPrices.Columns.Count > 0 && !pu.AddedinMW)
				{
					AddGridRecord(pu);
				}
			}
		}
		/// <summary>
		/// Adds a placeholder row carrying only the upper-cased trading symbol unless some row
		/// already shows that symbol, ignoring case.
		/// </summary>
		private void TryAddSymbolToGrid(string symbol)
		{
			if (dgvPrices.Rows.Cast<DataGridViewRow>().Any((DataGridViewRow row) => string.Compare(row.Cells["TradingSymbol"].Value.ToString(), symbol, StringComparison.OrdinalIgnoreCase) == 0))
			{
				return;
			}
			AddGridRecord(new DDFDataManager.PriceUpdate
			{
				TradingSymbol = symbol.ToUpper()
			});
		}
		/// <summary>
		/// Inserts a row filled from a price update, or a spacer row when pu is null. Calls from
		/// other threads are queued with BeginInvoke and return at once, so the row appears later
		/// on the UI thread.
		/// </summary>
		private void AddGridRecord(DDFDataManager.PriceUpdate pu)
		{
			if (this.InvokeRequired)
			{
				base.BeginInvoke(new MethodInvoker(delegate
				{
					this.AddGridRecord(pu);
				}));
				return;
			}
			// An empty Style setting falls back to the dark theme for the tick-chart cell.
			string style = GALNOTIA.Properties.Settings.Default.Style;
			if (string.IsNullOrEmpty(style))
			{
				style = "DarkTheme";
			}
			// Row inserts are serialized on _objectDatagridWrite so that concurrent writers do not
			// compute the same insert index.
			lock (_objectDatagridWrite)
			{
				int rowIndex = 0;
				try
				{
					// The contract is looked up before any row is inserted, so an update whose
					// symbol is unknown adds nothing (a spacer, pu null, needs none).
					Contract contract = null;
					if (pu != null)
					{
						contract = this.ReturnContractGivenExcgAndTrdSymbol(pu.Exchange, pu.TradingSymbol);
						if (contract == null)
						{
							return;
						}
					}
					// During a default-workspace load, rows are appended. rowIndex ends as the
					// last row's index, plus DefaultworkIndex, which is 0 only for the first
					// insert. Example: with rows 0 to 2 present and DefaultworkIndex 1, the row
					// goes to index 3.
					if (m_frmMain.DefaultWorkspace && workspaceSymbolsToLoad.Count > 0)
					{
						foreach (DataGridViewRow row in dgvPrices.Rows)
						{
							rowIndex = row.Index;
						}
						rowIndex += DefaultworkIndex;
						if (DefaultworkIndex == 0)
						{
							DefaultworkIndex = 1;
						}
						// The row count is taken before this insert, so when it is one less than
						// the list size this insert is the last one and loading mode ends.
						if (dgvPrices.Rows.Count == workspaceSymbolsToLoad.Count - 1)
						{
							m_frmMain.DefaultWorkspace = false;
							DefaultworkIndex = 0;
							workspaceSymbolsToLoad.Clear();
						}
					}
					else
					{
						// Outside a workspace load the row goes at the index of the last entry in
						// SelectedRows, or at 0 when nothing is selected.
						foreach (DataGridViewRow row in dgvPrices.SelectedRows)
						{
							rowIndex = row.Index;
						}
					}
					DataGridViewRow newRow = new DataGridViewRow();
					dgvPrices.Rows.Insert(rowIndex, newRow);
					if (pu == null)
					{
						// The spacer key "space" plus the index is what other methods test with
						// Contains("space").
						dgvPrices.Rows[rowIndex].Cells["Token"].Value = "space" + rowIndex;
						dgvPrices.Rows[rowIndex].Cells["TradingSymbol"].Value = "";
					}
					else
					{
						DataGridViewTickChartCell chartCell;
						if (style == "DarkTheme")
						{
							chartCell = new DataGridViewTickChartCell(DataGridViewTickChartCell.DisplayStyles.DarkTheme, pu.TradingSymbol);
						}
						else
						{
							chartCell = new DataGridViewTickChartCell(DataGridViewTickChartCell.DisplayStyles.Silver, pu.TradingSymbol);
						}
						// The tick chart keeps at most 50 points.
						chartCell.MaxRecordsOnChart = 50;
						dgvPrices.Rows[rowIndex].Cells["TradingSymbol"].Value = pu.TradingSymbol;
						dgvPrices.Rows[rowIndex].Cells["Chart"] = chartCell;
						dgvPrices.Rows[rowIndex].Cells["Last"] = new DataGridViewTextBoxColorCell
						{
							Value = string.Format(pu.DivFormat, Math.Round(pu.Price / pu.Divisor, pu.Precision))
						};
						dgvPrices.Rows[rowIndex].Cells["Bid"] = new DataGridViewTextBoxColorCell
						{
							Value = string.Format(pu.DivFormat, Math.Round(pu.Bid / pu.Divisor, pu.Precision))
						};
						dgvPrices.Rows[rowIndex].Cells["Ask"] = new DataGridViewTextBoxColorCell
						{
							Value = string.Format(pu.DivFormat, Math.Round(pu.Ask / pu.Divisor, pu.Precision))
						};
						dgvPrices.Rows[rowIndex].Cells["BidSize"].Value = (int)pu.BidSize;
						dgvPrices.Rows[rowIndex].Cells["AskSize"].Value = (int)pu.AskSize;
						dgvPrices.Rows[rowIndex].Cells["Volume"].Value = (int)pu.Volume;
						dgvPrices.Rows[rowIndex].Cells["Open"].Value = string.Format(pu.DivFormat, Math.Round(pu.OpenPrice / pu.Divisor, pu.Precision));
						dgvPrices.Rows[rowIndex].Cells["High"].Value = string.Format(pu.DivFormat, Math.Round(pu.HighPrice / pu.Divisor, pu.Precision));
						dgvPrices.Rows[rowIndex].Cells["Low"].Value = string.Format(pu.DivFormat, Math.Round(pu.LowPrice / pu.Divisor, pu.Precision));
						dgvPrices.Rows[rowIndex].Cells["PrevClose"].Value = string.Format(pu.DivFormat, Math.Round(pu.PrevClose / pu.Divisor, pu.Precision));
						dgvPrices.Rows[rowIndex].Cells["LTQ"].Value = pu.LastTradeQty;
						dgvPrices.Rows[rowIndex].Cells["AverageTradePrice"].Value = string.Format(pu.DivFormat, pu.AvgPrice / pu.Divisor);
						dgvPrices.Rows[rowIndex].Cells["OpenInterest"].Value = pu.CurrentOpenInterest;
						dgvPrices.Rows[rowIndex].Cells["TotalBidQty"].Value = pu.TotBuyQuan;
						dgvPrices.Rows[rowIndex].Cells["TotalAskQty"].Value = pu.TotSellQuan;
						dgvPrices.Rows[rowIndex].Cells["LotQuantity"].Value = pu.LotQuantity;
						dgvPrices.Rows[rowIndex].Cells["OptionType"].Value = pu.OptionType;
						dgvPrices.Rows[rowIndex].Cells["SeriesExpiry"].Value = pu.SeriesExpiry;
						// A strike price that is absent or zero shows blank; otherwise the
						// contract's strike is shown in the update's format.
						dgvPrices.Rows[rowIndex].Cells["StrikePrice"].Value = ((pu.StrikePrice == 0.0 || !pu.StrikePrice.HasValue) ? "" : string.Format(pu.DivFormat, contract.StrikePrice));
						dgvPrices.Rows[rowIndex].Cells["InstrumentName"].Value = pu.InstrumentName;
						if (pu.Exchange != null && Global.ExchangeMap.ContainsKey(pu.Exchange))
						{
							dgvPrices.Rows[rowIndex].Cells["Exchange"].Value = Global.ExchangeMap[pu.Exchange];
						}
						dgvPrices.Rows[rowIndex].Cells["Token"].Value = pu.Token;
						dgvPrices.Rows[rowIndex].Cells["ExpiryDate"].Value = ((pu.SeriesExpiry == "EQ" || pu.Exchange == "BSE") ? "" : contract.DtExpiryData);
						dgvPrices.Rows[rowIndex].Cells["Market"].Value = pu.MarketType;
						dgvPrices.Rows[rowIndex].Cells["UpperCktPrice"].Value = contract.Hpr;
						dgvPrices.Rows[rowIndex].Cells["LowerCktPrice"].Value = contract.Lpr;
						dgvPrices.Rows[rowIndex].Cells["Symbol"].Value = pu.Symbol;
						dgvPrices.Rows[rowIndex].Cells["ChangePercentage"].Value = ((Math.Abs(pu.PrevClose - 0.0) > 0.0001) ? string.Format("{0:0.00}", Math.Round((pu.Price - pu.PrevClose) / pu.PrevClose * 100.0, pu.Precision)) : "N.A");
						dgvPrices.Rows[rowIndex].Cells["Symbol"].Value = pu.Symbol;
						if (pu.TradeDateTime.GetHashCode() != 0)
						{
							dgvPrices.Rows[rowIndex].Cells["lastUpdateTime"].Value = string.Format("{0:dd/MM/yyyy HH:mm:ss}", pu.TradeDateTime);
						}
						if (pu.ExchangeTradeTime.GetHashCode() != 0)
						{
							dgvPrices.Rows[rowIndex].Cells["lastTradeDate"].Value = string.Format("{0:dd/MM/yyyy}", pu.ExchangeTradeTime);
							dgvPrices.Rows[rowIndex].Cells["lastTradeTime"].Value = string.Format("{0:HH:mm:ss }", pu.ExchangeTradeTime);
						}
					}
				}
				catch (Exception)
				{
					// Any failure while adding ends default-workspace loading, so later rows fall
					// back to the selected-row position.
					m_frmMain.DefaultWorkspace = false;
					DefaultworkIndex = 0;
					workspaceSymbolsToLoad.Clear();
				}
			}
		}
		/// <summary>
		/// Inserts a row at a fixed index for a workspace load: a spacer row for a key containing
		/// "space", otherwise a row holding only the token, trading symbol and mapped exchange,
		/// with prices left for UpdateGrid.
		/// </summary>
		private void AddGridRecord(string exchangeToken, Contract contract, int index)
		{
			try
			{
				DataGridViewRow newRow = new DataGridViewRow();
				dgvPrices.Rows.Insert(index, newRow);
				// The key is recorded as soon as the row exists, even when contract is null and
				// the row stays empty, so UpdateGrid never adds a second row for it.
				this._addedContractsToDataGrid.Add(exchangeToken);
				if (exchangeToken.Contains("space"))
				{
					dgvPrices.Rows[index].Cells["Token"].Value = exchangeToken;
					dgvPrices.Rows[index].Cells["TradingSymbol"].Value = "";
				}
				else
				{
					if (contract == null)
					{
						return;
					}
					// The Token, TradingSymbol and Exchange cells are set through newRow, which is
					// the row instance that was inserted.
					newRow.Cells["Token"].Value = contract.Token;
					newRow.Cells["TradingSymbol"].Value = contract.StrTrdSymbol;
					if (contract.Exchange != null && Global.ExchangeMap.ContainsKey(contract.Exchange))
					{
						newRow.Cells["Exchange"].Value = Global.ExchangeMap[contract.Exchange];
					}
					// Last, Bid and Ask get colour cells here so that later price updates are
					// written into those cell types.
					dgvPrices.Rows[index].Cells["Last"] = new DataGridViewTextBoxColorCell();
					dgvPrices.Rows[index].Cells["Bid"] = new DataGridViewTextBoxColorCell();
					dgvPrices.Rows[index].Cells["Ask"] = new DataGridViewTextBoxColorCell();
				}
			}
			catch (Exception)
			{
				// An insert failure, such as an index past the end of the grid, also ends
				// default-workspace loading.
				m_frmMain.DefaultWorkspace = false;
				DefaultworkIndex = 0;
				workspaceSymbolsToLoad.Clear();
			}
		}
	}
}
