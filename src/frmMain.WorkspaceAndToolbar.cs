/*
 * Manages market-watch workspaces and keeps the fixed chart toolbar in step with the active chart.
 * Index menu handlers call LoadStocksWorkSpace, which reads a preset token list from the NSE or
 * BSE folder into the active market watch, m_ctlData. SaveWorkspace writes that watch's rows,
 * built by WorkspaceEntries, to "<name>_default.workspace" under the startup path. Depending on
 * settings, it also saves a window layout file and a list of open charts. LoadWorkspace,
 * LoadAllCustomMktWatch, RestoreLayout and LoadingCustomWorkspacewithSavedCharts read those files
 * back. The toolbar methods copy the active chart's price style, interval and range into short
 * button labels, either on the chart's own menu or on the fixed toolbar, as
 * AppSettings.ChartColorSettings.FloatingToolbar decides.
 */
using static GALNOTIA.DataManager;
using GALNOTIA.Forms;
using GALNOTIA.Properties;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace GALNOTIA
{
	public partial class frmMain : NForm
	{
		/// <summary>
		/// Each index menu handler below works the same way: it sets DefaultWorkspace to true, then
		/// calls LoadStocksWorkSpace with quiet set to false. If the name has no list file, a
		/// message is shown and DefaultWorkspace is set back to false.
		/// </summary>
		private void mnuNifty50_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("Nifty50", false);
		}
		
		private void mnuBankNifty_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("NiftyBank", false);
		}
		
		private void mnuNiftyMidCap50_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("NiftyMidCap50", false);
		}
		
		private void mnuNiftyNext50_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("NiftyNext50", false);
		}
		
		private void mnuNiftyEnergy_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("NiftyEnergy", false);
		}
		
		private void mnuNiftyfmcg_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("NiftyFMCG", false);
		}
		
		private void mnuNiftyAuto_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("NiftyAuto", false);
		}
		
		private void mnuNiftyIT_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("NiftyIT", false);
		}
		
		private void mnuNiftyInfra_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("NiftyInfra", false);
		}
		
		private void mnuNiftyMetal_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("NiftyMetal", false);
		}
		
		private void mnuNiftyPharma_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("NiftyPharma", false);
		}
		
		private void mnuNiftyRealty_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("NiftyRealty", false);
		}
		
		/// <summary>
		/// The BSE handlers go through the same search, and it checks the NSE folder before the BSE
		/// folder. A file such as BSEAuto.workspace found under NSE would therefore be loaded with
		/// "NSE" as its exchange.
		/// </summary>
		private void mnuBSEAuto_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("BSEAuto", false);
		}
		
		private void mnuBSEFMC_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("BSEFMC", false);
		}
		
		private void mnuBSEIT_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("BSEIT", false);
		}
		
		private void mnuBSEMetal_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("BSEMetal", false);
		}
		
		private void mnuBSERealty_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("BSERealty", false);
		}
		
		private void mnuBSEPower_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("BSEPower", false);
		}
		
		private void mnuBSEOnG_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("BSEOnG", false);
		}
		
		private void mnuNiftyCommodities_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("NiftyCommodities", false);
		}
		
		private void mnuNiftyConsumption_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("NiftyConsumption", false);
		}
		
		private void mnuNiftyMedia_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("NiftyMedia", false);
		}
		
		private void mnuNiftyMNC_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("NiftyMNC", false);
		}
		
		private void mnuNiftyPSE_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("NiftyPSE", false);
		}
		
		private void mnuNiftyPSUBank_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("NiftyPSUBank", false);
		}
		
		private void mnuNiftyServSector_Click(object sender, CommandEventArgs e)
		{
			this.DefaultWorkspace = true;
			this.LoadStocksWorkSpace("NiftyServSector", false);
		}

		/// <summary>The file that keeps the rows of the market watch of this name, in the program folder.</summary>
		internal static string WorkspaceFile(string marketWatch)
		{
			// The suffix here must match the one LoadAllCustomMktWatch strips to recover the name.
			// For example, "Swing" maps to "<startup folder>\Swing_default.workspace", and that
			// file maps back to "Swing".
			return Path.Combine(Application.StartupPath, marketWatch + "_default.workspace");
		}

		/// <summary>
		/// The rows of a market watch as its workspace file keeps them, top to bottom: one line per
		/// row, "EXCHANGE_TOKEN" for a symbol and "spaceN" for a blank separator row.
		/// </summary>
		internal static List<string> WorkspaceEntries(DDFDataManager marketWatch)
		{
			// Rows come out in grid order. Rows with an empty token or exchange are dropped, but
			// separator rows keep their grid index, so the numbers in "spaceN" can skip values.
			var entries = new List<string>();
			foreach (DataGridViewRow row in marketWatch.dgvPrices.Rows)
			{
				// Convert.ToString turns a null cell value into an empty string, so empty cells
				// fall through to the empty-string test instead of throwing.
				string token = Convert.ToString(row.Cells["Token"].Value);
				string exchange = Convert.ToString(row.Cells["Exchange"].Value);
				// The separator test comes before the exchange check, so a separator row is kept
				// even when its Exchange cell is empty. Example: the rows (NSE, 22), a blank row
				// and a separator give "NSE_22" and "space2".
				if (token.Contains("space"))
					entries.Add("space" + row.Index);
				else if (token != "" && exchange != "")
					entries.Add(exchange + "_" + token);
			}
			return entries;
		}

		/// <summary>
		/// Saves the rows of the active market watch to its workspace file; with the settings'
		/// layout and chart options on, the window layout and the open charts are saved too.
		/// </summary>
		public void SaveWorkspace()
		{
			// Without an active market watch there is nothing to save: no file is touched and no
			// status is shown.
			if (m_ctlData == null)
				return;
			// The entries are built before the try block, so the row count in the status message
			// matches what was written.
			List<string> entries = WorkspaceEntries(m_ctlData);
			try
			{
				// The file is overwritten in full. An empty watch writes an empty file, which
				// LoadWorkspace later reads as zero entries.
				File.WriteAllLines(WorkspaceFile(activeMarketWatch), entries);
				if (UserApplicationSettings != null && UserApplicationSettings.FontSettings.Layout)
				{
					// When the window is maximized or minimized, RestoreBounds holds its
					// normal-size rectangle, and that is what RestoreLayout applies before
					// restoring the state.
					Rectangle bounds = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
					// The format is "left,top,width,height,state", for example
					// "100,50,1024,768,Maximized". The name "Layout" is relative, so it resolves
					// against the current directory, and RestoreLayout reads the same relative
					// name.
					File.WriteAllText("Layout", bounds.Left + "," + bounds.Top + "," + bounds.Width + "," + bounds.Height + "," + WindowState);
				}
				if (UserApplicationSettings != null && UserApplicationSettings.FontSettings.SaveCharts)
				{
					var charts = new List<string>();
					// Only documents whose client is a ctlChart with a non-null _contract are
					// written. Other documents and charts without a contract are skipped.
					foreach (NUIDocument doc in m_DocMan.Documents)
					{
						var chart = doc.Client as ctlChart;
						if (chart == null || chart._contract == null)
							continue;
						// Each line is "exchange|symbol|periodicity|bar size|bars".
						// LoadingCustomWorkspacewithSavedCharts parses the last two fields as
						// integers and the periodicity as a Periodicity name, so a line that fails
						// those parses is skipped on load.
						charts.Add(chart._contract.Exchange + "|" + chart.m_Symbol + "|" + chart.m_Periodicity + "|" + chart.m_BarSize + "|" + chart.m_Bars);
					}
					// CreateDirectory does nothing when the folder already exists. Calling it
					// first makes sure WriteAllLines has a folder to write into.
					Directory.CreateDirectory(_savefolder);
					File.WriteAllLines(Path.Combine(_savefolder, "Workspace.charts"), charts);
				}
			}
			catch (Exception ex)
			{
				// A failure in any of the writes shows this warning and returns early, so the
				// status message and Save-button refresh are skipped. Files written before the
				// failure stay written.
				MessageBox.Show("Unable to save the workspace: " + ex.Message, Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			ShowStatus("Workspace " + activeMarketWatch + " saved, " + entries.Count + " row(s).");
			// Refreshes the Save buttons now that a workspace file exists for this watch.
			UpdateSaveWorkspaceEnabledStatus();
		}

		/// <summary>
		/// Puts the rows saved for the active market watch back in it, in their saved order.
		/// </summary>
		public void LoadWorkspace()
		{
			// Like SaveWorkspace, this needs an active market watch.
			if (m_ctlData == null)
				return;
			string file = WorkspaceFile(activeMarketWatch);
			if (!File.Exists(file))
			{
				// With no saved file, the watch is left unchanged and DefaultWorkspace is cleared.
				DefaultWorkspace = false;
				return;
			}
			var entries = new List<string>();
			// Lines are trimmed and blank lines dropped, and the rest keep their file order. A
			// separator row is passed on as its "spaceN" text, just as a symbol row is passed on
			// as "EXCHANGE_TOKEN".
			foreach (string line in File.ReadAllLines(file))
			{
				if (line.Trim() != "")
					entries.Add(line.Trim());
			}
			m_ctlData.LoadSymbols(entries);
		}

		/// <summary>
		/// Opens a market watch document for every saved workspace file other than the default
		/// market watch's, and fills it with its saved rows.
		/// </summary>
		public void LoadAllCustomMktWatch()
		{
			// Each path is expected to end in "_default.workspace". Substring removes that many
			// characters without checking, so a shorter file name would throw.
			foreach (string file in _defaultWorkSpaceNames)
			{
				string name = Path.GetFileName(file);
				name = name.Substring(0, name.Length - "_default.workspace".Length);
				// The check skips the "Default" watch, empty names and watches already in the
				// dictionary. Calling this again therefore opens no duplicate documents.
				if (name == "" || name == "Default" || _ddfUserMktWtchDictionary.ContainsKey(name))
					continue;
				var marketWatch = new DDFDataManager();
				// The watch is registered in the dictionary before its document is added.
				// UpdateSaveWorkspaceEnabledStatus, for example, works through this dictionary.
				_ddfUserMktWtchDictionary[name] = marketWatch;
				// Adding the document makes it the active one, so LoadWorkspace fills this watch.
				m_DockManager.DocumentManager.AddDocument(new NUIDocument(name + " MW", -1, marketWatch));
				// DefaultWorkspace is set to true before each load; LoadWorkspace sets it back to
				// false if that watch's file has gone.
				DefaultWorkspace = true;
				LoadWorkspace();
			}
		}

		/// <summary>
		/// Loads an index's preset list, Res\Data\Stocks\NSE|BSE\&lt;name&gt;.workspace (one token of
		/// that exchange per line), into the active market watch. Unless quiet, a missing list is
		/// reported.
		/// </summary>
		public void LoadStocksWorkSpace(string name, bool quiet)
		{
			if (m_ctlData == null)
				return;
			// NSE is tried before BSE, and the first list file found is the only one loaded. The
			// return inside the loop stops the search there.
			foreach (string exchange in new[] { "NSE", "BSE" })
			{
				string file = Path.Combine(Application.StartupPath, "Res", "Data", "Stocks", exchange, name + ".workspace");
				if (!File.Exists(file))
					continue;
				var tokens = new List<string>();
				foreach (string line in File.ReadAllLines(file))
				{
					if (line.Trim() != "")
						tokens.Add(line.Trim());
				}
				// The tokens are bare. The exchange whose folder held the file is passed alongside
				// them, instead of the "EXCHANGE_TOKEN" form that workspace files use.
				m_ctlData.LoadPreDefMwSymbols(tokens, exchange);
				ShowStatus(name + " loaded in " + activeMarketWatch + " MW.");
				return;
			}
			// This is reached only when neither folder has the list.
			DefaultWorkspace = false;
			if (!quiet)
				MessageBox.Show("The " + name + " list is not available.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// A market watch's Save button is enabled while it has symbols, or a saved workspace that
		/// an empty watch would replace.
		/// </summary>
		public void UpdateSaveWorkspaceEnabledStatus()
		{
			foreach (var pair in _ddfUserMktWtchDictionary)
			{
				// Closed market watches can stay in the dictionary, so disposed ones are skipped
				// instead of touching their controls.
				if (pair.Value.IsDisposed)
					continue;
				// Example: an empty watch with no saved file is disabled. The same empty watch
				// with a saved file stays enabled, so saving can overwrite the file with an empty
				// list.
				pair.Value.cmdSave.Enabled = pair.Value.GetSymbols().Count > 0 || pair.Value.dgvPrices.RowCount > 0 || File.Exists(WorkspaceFile(pair.Key));
			}
		}

		/// <summary>
		/// Puts the main window back where the saved layout ("Layout": left, top, width, height and
		/// window state) had it.
		/// </summary>
		public void RestoreLayout()
		{
			if (!File.Exists("Layout"))
				return;
			string[] parts = File.ReadAllText("Layout").Split(',');
			int left, top, width, height;
			FormWindowState state;
			// A missing field or a value that does not parse leaves the window as it is. The state
			// field is matched by its enum name, such as "Maximized".
			if (parts.Length < 5 || !int.TryParse(parts[0], out left) || !int.TryParse(parts[1], out top) ||
				!int.TryParse(parts[2], out width) || !int.TryParse(parts[3], out height) || !Enum.TryParse(parts[4].Trim(), out state))
				return;
			// Switching to Normal first makes the Bounds assignment set the normal-size rectangle.
			// The saved state goes on last, so a window saved maximized reopens maximized and
			// restores to the saved size.
			WindowState = FormWindowState.Normal;
			Bounds = new Rectangle(left, top, width, height);
			WindowState = state;
		}

		/// <summary>
		/// With the settings' save-charts option on, opens again the charts that were open when the
		/// workspace was saved (Res\Charts\Workspace.charts: exchange|symbol|periodicity|interval|bars).
		/// </summary>
		public void LoadingCustomWorkspacewithSavedCharts()
		{
			if (UserApplicationSettings == null || !UserApplicationSettings.FontSettings.SaveCharts)
				return;
			string file = Path.Combine(_savefolder, "Workspace.charts");
			if (!File.Exists(file))
				return;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] parts = line.Split('|');
				Periodicity periodicity;
				int interval, bars;
				// Malformed lines are skipped one at a time, and the other charts still open.
				// Fields 0 and 1 are used as they are, as exchange and symbol.
				if (parts.Length < 5 || !Enum.TryParse(parts[2], out periodicity) || !int.TryParse(parts[3], out interval) || !int.TryParse(parts[4], out bars))
					continue;
				// Charts are created one per valid line, in file order.
				CreateNewChart(new ChartSelection { Exchange = parts[0], Symbol = parts[1], Periodicity = periodicity, Interval = interval, Bars = bars });
			}
		}

		/// <summary>
		/// The latest values of the rows linked to a spreadsheet, by RTD topic ("EXCHANGE_SYMBOL"),
		/// for the spreadsheet's real-time data source to read.
		/// </summary>
		public readonly ConcurrentDictionary<string, DDFDataManager.PriceUpdate> ExcelLinkData = new ConcurrentDictionary<string, DDFDataManager.PriceUpdate>();

		/// <summary>Hands a row's latest values to the spreadsheet link.</summary>
		public void Senddatatoexcel(DDFDataManager.PriceUpdate update)
		{
			// An update without a trading symbol has no topic key, so it is dropped.
			if (update == null || string.IsNullOrEmpty(update.TradingSymbol))
				return;
			// Only the latest update per key is kept. A second update for "NSE_INFY" replaces the
			// first.
			ExcelLinkData[update.Exchange + "_" + update.TradingSymbol] = update;
		}

		/// <summary>
		/// Without an active chart, the chartname argument is ignored; the fixed chart-type button
		/// gets a short label for the combo's current text. With a chart, a known chartname selects
		/// the chart's Chartpricestyle in the combo. It also copies that style's PriceStyleMap
		/// label to both the chart's menu and the fixed button. An unknown chartname changes
		/// nothing.
		/// </summary>
		internal void PriceStyleNameFixed(string chartname)
		{
			if (this.m_ActiveChart == null)
			{
				string itemText = this.cboPriceStyleChartFixed.GetItemText(this.cboPriceStyleChartFixed.SelectedItem);
				if (itemText == "Line Chart")
				{
					this.cmdChartTypeFixed.Properties.Text = "Line";
				}
				else if (itemText == "Bar Chart")
				{
					this.cmdChartTypeFixed.Properties.Text = "Bar-Ch";
				}
				else if (itemText == "Candle Chart")
				{
					this.cmdChartTypeFixed.Properties.Text = "Candle";
				}
				else if (itemText == "Candle Volume")
				{
					this.cmdChartTypeFixed.Properties.Text = "CanVol";
				}
				else if (itemText == "EquiVolume")
				{
					// PadLeft(7) on the six characters of "Eq-Vol" adds one leading space; the
					// padding widths differ by label so each short text fills the button in its
					// own way.
					this.cmdChartTypeFixed.Properties.Text = "Eq-Vol".PadLeft(7);
				}
				else if (itemText == "EquiVolume Shadow")
				{
					this.cmdChartTypeFixed.Properties.Text = "E-Shad";
				}
				else if (itemText == "Heikin Ashi")
				{
					this.cmdChartTypeFixed.Properties.Text = "H-Ashi".PadLeft(7);
				}
				else if (itemText == "Kagi")
				{
					this.cmdChartTypeFixed.Properties.Text = "KagiCh";
				}
				else if (itemText == "Point & Figure")
				{
					// "P&&Fig" is six characters, so PadLeft(8) adds two leading spaces.
					this.cmdChartTypeFixed.Properties.Text = "P&&Fig".PadLeft(8);
				}
				else if (itemText == "Renko")
				{
					this.cmdChartTypeFixed.Properties.Text = "Renko".PadLeft(6);
				}
				else if (itemText == "Three Line Break")
				{
					// "3LBrk" is five characters, so PadLeft(7) adds two leading spaces. "Renko"
					// above gets one space from PadLeft(6).
					this.cmdChartTypeFixed.Properties.Text = "3LBrk".PadLeft(7);
				}
			}
			else if (chartname == "Line Chart")
			{
				// SelectedItem is set from the style string, so the combo's items must compare
				// equal to the Chartpricestyle text for the selection to take.
				this.cboPriceStyleChartFixed.SelectedItem = this.m_ActiveChart.Chartpricestyle;
				this.m_ActiveChart.mnuPriceStyleChart.Properties.Text = this.m_ActiveChart.PriceStyleMap[this.m_ActiveChart.Chartpricestyle];
				this.cmdChartTypeFixed.Properties.Text = this.m_ActiveChart.PriceStyleMap[this.m_ActiveChart.Chartpricestyle];
			}
			else if (chartname == "Bar Chart")
			{
				this.cboPriceStyleChartFixed.SelectedItem = this.m_ActiveChart.Chartpricestyle;
				this.m_ActiveChart.mnuPriceStyleChart.Properties.Text = this.m_ActiveChart.PriceStyleMap[this.m_ActiveChart.Chartpricestyle];
				this.cmdChartTypeFixed.Properties.Text = this.m_ActiveChart.PriceStyleMap[this.m_ActiveChart.Chartpricestyle];
			}
			else if (chartname == "Candle Chart")
			{
				this.cboPriceStyleChartFixed.SelectedItem = this.m_ActiveChart.Chartpricestyle;
				this.m_ActiveChart.mnuPriceStyleChart.Properties.Text = this.m_ActiveChart.PriceStyleMap[this.m_ActiveChart.Chartpricestyle];
				this.cmdChartTypeFixed.Properties.Text = this.m_ActiveChart.PriceStyleMap[this.m_ActiveChart.Chartpricestyle];
			}
			else if (chartname == "Candle Volume")
			{
				this.cboPriceStyleChartFixed.SelectedItem = this.m_ActiveChart.Chartpricestyle;
				this.m_ActiveChart.mnuPriceStyleChart.Properties.Text = this.m_ActiveChart.PriceStyleMap[this.m_ActiveChart.Chartpricestyle];
				this.cmdChartTypeFixed.Properties.Text = this.m_ActiveChart.PriceStyleMap[this.m_ActiveChart.Chartpricestyle];
				// From Candle Volume on, every style also unchecks the chart's day separator.
				// Line, Bar and Candle Chart leave it as it is.
				this.m_ActiveChart.mnuDaySeperator.Checked = false;
			}
			else if (chartname == "EquiVolume")
			{
				this.cboPriceStyleChartFixed.SelectedItem = this.m_ActiveChart.Chartpricestyle;
				// EquiVolume, Heikin Ashi, Point & Figure, Renko and Three Line Break pad the map
				// label to the same widths used in the no-chart branch. The other styles use the
				// label unpadded.
				this.m_ActiveChart.mnuPriceStyleChart.Properties.Text = this.m_ActiveChart.PriceStyleMap[this.m_ActiveChart.Chartpricestyle].PadLeft(7);
				this.cmdChartTypeFixed.Properties.Text = this.m_ActiveChart.PriceStyleMap[this.m_ActiveChart.Chartpricestyle].PadLeft(7);
				this.m_ActiveChart.mnuDaySeperator.Checked = false;
			}
			else if (chartname == "EquiVolume Shadow")
			{
				this.cboPriceStyleChartFixed.SelectedItem = this.m_ActiveChart.Chartpricestyle;
				this.m_ActiveChart.mnuPriceStyleChart.Properties.Text = this.m_ActiveChart.PriceStyleMap[this.m_ActiveChart.Chartpricestyle];
				this.cmdChartTypeFixed.Properties.Text = this.m_ActiveChart.PriceStyleMap[this.m_ActiveChart.Chartpricestyle];
				this.m_ActiveChart.mnuDaySeperator.Checked = false;
			}
			else if (chartname == "Heikin Ashi")
			{
				this.cboPriceStyleChartFixed.SelectedItem = this.m_ActiveChart.Chartpricestyle;
				this.m_ActiveChart.mnuPriceStyleChart.Properties.Text = this.m_ActiveChart.PriceStyleMap[this.m_ActiveChart.Chartpricestyle].PadLeft(7);
				this.cmdChartTypeFixed.Properties.Text = this.m_ActiveChart.PriceStyleMap[this.m_ActiveChart.Chartpricestyle].PadLeft(7);
				this.m_ActiveChart.mnuDaySeperator.Checked = false;
			}
			else if (chartname == "Kagi")
			{
				this.cboPriceStyleChartFixed.SelectedItem = this.m_ActiveChart.Chartpricestyle;
				this.m_ActiveChart.mnuPriceStyleChart.Properties.Text = this.m_ActiveChart.PriceStyleMap[this.m_ActiveChart.Chartpricestyle];
				this.cmdChartTypeFixed.Properties.Text = this.m_ActiveChart.PriceStyleMap[this.m_ActiveChart.Chartpricestyle];
				this.m_ActiveChart.mnuDaySeperator.Checked = false;
			}
			else if (chartname == "Point & Figure")
			{
				this.cboPriceStyleChartFixed.SelectedItem = this.m_ActiveChart.Chartpricestyle;
				this.m_ActiveChart.mnuPriceStyleChart.Properties.Text = this.m_ActiveChart.PriceStyleMap[this.m_ActiveChart.Chartpricestyle].PadLeft(8);
				this.cmdChartTypeFixed.Properties.Text = this.m_ActiveChart.PriceStyleMap[this.m_ActiveChart.Chartpricestyle].PadLeft(8);
				this.m_ActiveChart.mnuDaySeperator.Checked = false;
			}
			else if (chartname == "Renko")
			{
				this.cboPriceStyleChartFixed.SelectedItem = this.m_ActiveChart.Chartpricestyle;
				this.m_ActiveChart.mnuPriceStyleChart.Properties.Text = this.m_ActiveChart.PriceStyleMap[this.m_ActiveChart.Chartpricestyle].PadLeft(6);
				this.cmdChartTypeFixed.Properties.Text = this.m_ActiveChart.PriceStyleMap[this.m_ActiveChart.Chartpricestyle].PadLeft(6);
				this.m_ActiveChart.mnuDaySeperator.Checked = false;
			}
			else if (chartname == "Three Line Break")
			{
				this.cboPriceStyleChartFixed.SelectedItem = this.m_ActiveChart.Chartpricestyle;
				this.m_ActiveChart.mnuPriceStyleChart.Properties.Text = this.m_ActiveChart.PriceStyleMap[this.m_ActiveChart.Chartpricestyle].PadLeft(7);
				this.cmdChartTypeFixed.Properties.Text = this.m_ActiveChart.PriceStyleMap[this.m_ActiveChart.Chartpricestyle].PadLeft(7);
				this.m_ActiveChart.mnuDaySeperator.Checked = false;
			}
		}

		private void cboPriceStyleChartFixed_DropDownClosed(object sender, EventArgs e)
		{
			if (this.m_ActiveChart != null)
			{
				// The chosen text is stored on the chart before the comparison, so PriceStyleMap
				// is looked up with the new style.
				this.m_ActiveChart.Chartpricestyle = this.cboPriceStyleChartFixed.GetItemText(this.cboPriceStyleChartFixed.SelectedItem);
				// The button label is trimmed before it is compared with the unpadded map label.
				// Picking the style already shown therefore does not redraw the chart.
				if (this.cmdChartTypeFixed.Properties.Text.Trim() != this.m_ActiveChart.PriceStyleMap[this.m_ActiveChart.Chartpricestyle])
				{
					this.m_ActiveChart.ChartPriceStyle(this.m_ActiveChart.Chartpricestyle);
					this.PriceStyleNameFixed(this.m_ActiveChart.Chartpricestyle);
				}
				this.EnableToolBarItem();
				// _pricestyle is cleared whether or not the style changed.
				this.m_ActiveChart._pricestyle = false;
			}
		}

		private void cboTechnicalAnalysisFixed_DropDownClosed(object sender, EventArgs e)
		{
            if (this.m_ActiveChart != null)
			{
				// A null selection becomes an empty string here instead of being passed to
				// GetItemText.
				string itemText = this.cboTechnicalAnalysisFixed.SelectedItem == null ? "" : this.cboTechnicalAnalysisFixed.GetItemText(this.cboTechnicalAnalysisFixed.SelectedItem);
				// If nothing is selected and nothing is typed, the chart's technical analysis is
				// reset and no indicator is added.
				if (string.IsNullOrEmpty(this.cboTechnicalAnalysisFixed.SelectedText) && string.IsNullOrEmpty(itemText))
				{
		        	this.m_ActiveChart.ResetTechAnalysis();
				}
				else
				{
					if (string.IsNullOrEmpty(itemText))
					{
						// Typed text is used only when there is no selected item.
						itemText = this.cboTechnicalAnalysisFixed.SelectedText;
					}
					// This looks for an item whose text equals the chosen name. If none matches,
					// SelectedItem stays as it was, so typed text that matches no item adds
					// nothing while SelectedItem is null.
					IEnumerator enumerator = this.cboTechnicalAnalysisFixed.Items.GetEnumerator();
					while (enumerator.MoveNext())
					{
						if (enumerator.Current.ToString() == itemText)
						{
							this.cboTechnicalAnalysisFixed.SelectedItem = enumerator.Current;
							break;
						}
					}
					if (this.cboTechnicalAnalysisFixed.SelectedItem != null)
					{
						// After an indicator is added, the study button is disabled and this combo
						// is hidden.
						this.m_ActiveChart._techAnalysis = true;
						this.cmdStudyFixed.Enabled = false;
						this.m_ActiveChart.AddIndicator(itemText);
                    	this.cboTechnicalAnalysisFixed.Visible = false;
					}
				}
			}
		}

		private void cboIntervalFrameFixed_KeyDown(object sender, KeyEventArgs e)
		{
			// Marking Up and Down as handled stops the arrow keys from stepping the interval
			// selection while the list is closed.
			if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
			{
				e.Handled = true;
			}
		}

        private void cboIntervalFrameFixed_DropDownClosed(object sender, EventArgs e)
		{
			ctlChart chart = null;
			NUIDocument activeDocument = this.m_DockManager.DocumentManager.ActiveDocument;
			// The chart is found from the active document's client control by its Name. Any other
			// document leaves chart null, and nothing below runs.
			if (activeDocument.Client.Name == "ctlChart")
			{
				chart = (ctlChart)activeDocument.Client;
			}
			if (chart != null)
			{
				// The combo is disabled and hidden while the chart changes. It is enabled again at
				// the end but stays hidden.
				this.cboIntervalFrameFixed.Enabled = false;
				this.cboIntervalFrameFixed.Visible = false;
				// The chart is switched only when the picked interval differs from the trimmed
				// label already shown.
				if (this.cboIntervalFrameFixed.SelectedItem.ToString().Trim() != this.cmdMTFCFixed.Properties.Text.Trim())
				{
					chart.Multiframetimecall(this.cboIntervalFrameFixed.SelectedItem.ToString().Trim());
				}
				// Splitting on runs of non-digits leaves the leading number first: "15M" gives
				// "15". These parts are read only in the minute branch.
				string[] intervalParts = Regex.Split(this.cboIntervalFrameFixed.SelectedItem.ToString().Trim(), "\\D+");
				// "Wkl" and "Mo" are tested before the general "M"/"H" test because "Mo" contains
				// "M" and would otherwise be treated as a minute interval.
				if (this.cboIntervalFrameFixed.SelectedItem.ToString() == "Wkl")
				{
					this.cmdMTFCFixed.Properties.Text = "Wkl".PadLeft(4);
					this.ChangeMonthtoyear(chart.RangeMonths);
					this.cboDaysChartFixed.Items.Clear();
					this.cboDaysChartFixed.Items.AddRange(chart.ChartDailyMonths);
                }
				else if (this.cboIntervalFrameFixed.SelectedItem.ToString() == "Mo")
				{
					this.cmdMTFCFixed.Properties.Text = "Mo".PadLeft(4);
					this.ChangeMonthtoyear(chart.RangeMonths);
					this.cboDaysChartFixed.Items.Clear();
					this.cboDaysChartFixed.Items.AddRange(chart.ChartDailyMonths);
				}
				else if (this.cboIntervalFrameFixed.SelectedItem.ToString().Contains("M") | this.cboIntervalFrameFixed.SelectedItem.ToString().Contains("H"))
				{
					if (this.cboIntervalFrameFixed.SelectedItem.ToString().Contains("H"))
					{
						this.cmdMTFCFixed.Properties.Text = this.cboIntervalFrameFixed.SelectedItem.ToString().PadLeft(5);
					}
					else
					{
						// Example: "15M" is over 5, so it is shown as is; "5M" is padded to four
						// characters as "  5M".
						this.cmdMTFCFixed.Properties.Text = (Convert.ToInt16(intervalParts[0]) > 5) ? this.cboIntervalFrameFixed.SelectedItem.ToString() : this.cboIntervalFrameFixed.SelectedItem.ToString().PadLeft(4);
					}
					// Example range labels: 10 gives "10D", 3 gives "   3D" and 0 gives "Intra". A
					// negative RangeDays matches no branch and leaves the label unchanged.
					if (chart.RangeDays > 5)
					{
						this.cmdDayFixed.Properties.Text = chart.RangeDays + "D";
					}
					else if (chart.RangeDays <= 5 && chart.RangeDays != 0)
					{
						this.cmdDayFixed.Properties.Text = chart.RangeDays.ToString().PadLeft(4) + "D";
					}
					else if (chart.RangeDays == 0)
					{
						this.cmdDayFixed.Properties.Text = "Intra";
					}
					this.cboDaysChartFixed.Items.Clear();
					this.cboDaysChartFixed.Items.AddRange(chart.ChartMinHourDays);
				}
				else if (this.cboIntervalFrameFixed.SelectedItem.ToString() == "Day")
				{
					this.cmdMTFCFixed.Properties.Text = "Day".PadLeft(4);
					this.ChangeMonthtoyear(chart.RangeMonths);
					this.cboDaysChartFixed.Items.Clear();
					this.cboDaysChartFixed.Items.AddRange(chart.ChartDailyMonths);
				}
				this.cboIntervalFrameFixed.Enabled = true;
				this.EnableToolBarItem();
			}
		}

		internal void AdvancedChartToolbar()
		{
			// Splitting with an empty separator array splits on whitespace. The last title word
			// picks the daily, weekly or monthly case.
			string[] titleWords = this.m_DockManager.DocumentManager.ActiveDocument.Text.Split(new char[0]);
			if (this.m_ActiveChart == null)
			{
				// With no active chart, the fixed toolbar shows the default "  1M" interval and "
				// 1D" range labels.
				this.cmdMTFCFixed.Properties.Text = "1M".PadLeft(4);
				this.cmdDayFixed.Properties.Text = "1D".PadLeft(5);
			}
			else
			{
				this.cboDaysChartFixed.Location = new Point(536, 24);
				this.cboTechnicalAnalysisFixed.Location = new Point(654, 27);
				this.cboPriceStyleChartFixed.Location = new Point(591, 27);
				if (titleWords[titleWords.Length - 1] == "Daily")
				{
					this.cmdMTFCFixed.Properties.Text = "Day".PadLeft(4);
					this.ChangeMonthtoyear(this.m_ActiveChart.RangeMonths);
					this.cboDaysChartFixed.Items.Clear();
					this.cboDaysChartFixed.Items.AddRange(this.m_ActiveChart.ChartDailyMonths);
				}
				else if (titleWords[titleWords.Length - 1] == "Weekly")
				{
					this.cmdMTFCFixed.Properties.Text = "Wkl".PadLeft(4);
					this.ChangeMonthtoyear(this.m_ActiveChart.RangeMonths);
					this.cboDaysChartFixed.Items.Clear();
					this.cboDaysChartFixed.Items.AddRange(this.m_ActiveChart.ChartDailyMonths);
				}
				else if (titleWords[titleWords.Length - 1] == "Monthly")
				{
					this.cmdMTFCFixed.Properties.Text = "Mo".PadLeft(4);
					this.ChangeMonthtoyear(this.m_ActiveChart.RangeMonths);
					this.cboDaysChartFixed.Items.Clear();
					this.cboDaysChartFixed.Items.AddRange(this.m_ActiveChart.ChartDailyMonths);
				}
				else if (titleWords.Length >= 3)
				{
					// If MfBarSize is 0, the bar size comes from the second-to-last title word.
					// That word must then be a number, or Convert.ToInt16 throws.
					int barSize = this.m_ActiveChart.MfBarSize;
					if (barSize == 0)
					{
						barSize = Convert.ToInt16(titleWords[titleWords.Length - 2]);
					}
					switch (this.m_ActiveChart.m_Periodicity)
					{
					case Periodicity.Minutely:
						// Example: a bar size of 3 shows "  3M" and 15 shows "15M". A periodicity
						// other than Minutely or Hourly leaves the interval label unchanged.
						this.cmdMTFCFixed.Properties.Text = ((barSize > 5) ? (barSize + "M") : (barSize.ToString().PadLeft(3) + "M"));
						break;
					case Periodicity.Hourly:
						this.cmdMTFCFixed.Properties.Text = barSize.ToString().PadLeft(4) + "H";
						break;
					}
					this.DisplayToolbarDaysMenu(this.m_ActiveChart.RangeDays);
					this.cboDaysChartFixed.Items.Clear();
					this.cboDaysChartFixed.Items.AddRange(this.m_ActiveChart.ChartMinHourDays);
				}
			}
		}

		internal void CharttypeText()
		{
			if (this.m_ActiveChart != null)
			{
				if (this.AppSettings.ChartColorSettings.FloatingToolbar)
				{
					// In floating mode the chart sets its own menu label. In fixed mode
					// PriceStyleNameFixed updates the combo and labels.
					this.m_ActiveChart.PriceStyleName(this.m_ActiveChart.Chartpricestyle);
				}
				else
				{
					this.PriceStyleNameFixed(this.m_ActiveChart.Chartpricestyle);
				}
				// In both modes the fixed button then copies the chart menu's text, so the two
				// labels match.
				this.cmdChartTypeFixed.Properties.Text = this.m_ActiveChart.mnuPriceStyleChart.Properties.Text;
			}
		}

		internal void EnableDisableMtfcnScripsearch()
		{
			if (this.m_ActiveChart != null)
			{
				if (!this.AppSettings.ChartColorSettings.FloatingToolbar)
				{
					// Any of these makes the chart locked: a consensus report ran, expert advisors
					// are attached or their button shows, it is an alert or backtest chart, or
					// _data is non-empty. The interval, range, scrip-search and price-style
					// controls are then disabled.
					if (((this.m_ActiveChart._consensusReportRan | this.m_ActiveChart._expertAdvisors.Count >= 1) || this.m_ActiveChart.cmdEAs.Visible) || (this.m_ActiveChart.Genalertchart || this.m_ActiveChart.Backtestchart) || this.m_ActiveChart._data.Count >= 1)
					{
						this.cmdMTFCFixed.Enabled = false;
						this.cmdDayFixed.Enabled = false;
						this.cmdSearchScripFixed.Enabled = false;
						this.cboPriceStyleChartFixed.Enabled = false;
					}
					else if (this.m_ActiveChart._hidecnt == 0 & this.m_ActiveChart._showcnt == 0 && this.m_ActiveDocumentName == "ctlChart")
					{
						this.cmdMTFCFixed.Enabled = true;
						this.cmdDayFixed.Enabled = true;
						this.cmdSearchScripFixed.Enabled = true;
						this.cboPriceStyleChartFixed.Enabled = true;
					}
				}
				else if (((this.m_ActiveChart._consensusReportRan | this.m_ActiveChart._expertAdvisors.Count >= 1) || this.m_ActiveChart.cmdEAs.Visible) || (this.m_ActiveChart.Genalertchart || this.m_ActiveChart.Backtestchart) || this.m_ActiveChart._data.Count >= 1)
				{
					this.m_ActiveChart.mnuMTFC.Enabled = false;
					this.m_ActiveChart.mnuDay.Enabled = false;
					this.m_ActiveChart.mnuViewScrip.Enabled = false;
					this.m_ActiveChart.mnuPriceStyleChart.Enabled = false;
				}
				else if (this.m_ActiveChart._hidecnt == 0 & this.m_ActiveChart._showcnt == 0)
				{
					this.m_ActiveChart.mnuMTFC.Enabled = true;
					this.m_ActiveChart.mnuDay.Enabled = true;
					this.m_ActiveChart.mnuViewScrip.Enabled = true;
					this.m_ActiveChart.mnuPriceStyleChart.Enabled = true;
				}
			}
		}

		/// <summary>
		/// The fixed toolbar's text button simply runs the main menu's Text command.
		/// </summary>
		private void cmdTextFixed_Click(object sender, CommandEventArgs e)
		{
			this.mnuText.PerformClick();
		}

		private void cmdDayFixed_Click(object sender, CommandEventArgs e)
		{
			if (this.m_ActiveChart != null)
			{
				// The fixed range button forwards to the active chart's own range menu command.
				this.m_ActiveChart.mnuDay.PerformClick();
			}
		}

		private void cboDaysChartFixed_DropDownClosed(object sender, EventArgs e)
		{
			if (this.m_ActiveChart != null)
			{
				// The range combo acts only while a chart is the active document.
				if (this.m_ActiveDocumentName != "ctlChart")
				{
					return;
				}
				if (this.cboDaysChartFixed.SelectedItem == null)
				{
					// Closing the list without a choice just refreshes the toolbar.
					this.EnableToolBarItem();
				}
				else
				{
					int daysOrMonths = 0;
					// The leading number of the item is taken: "3D" gives 3, "2Y" gives 2, and
					// "Intra" is mapped to 0 before parsing.
					string[] rangeParts = Regex.Split(this.cboDaysChartFixed.SelectedItem.ToString().Trim(), "\\D+");
					daysOrMonths = (this.cboDaysChartFixed.SelectedItem.ToString() == "Intra" ? 0 : Convert.ToInt32(rangeParts[0]));
					if (this.m_ActiveChart.m_Periodicity == Periodicity.Daily || this.m_ActiveChart.m_Periodicity == Periodicity.Weekly || this.m_ActiveChart.m_Periodicity == Periodicity.Monthly)
					{
						 // On daily, weekly and monthly charts the picked value is in years and
						 // becomes months: 2 gives 24 and 10 gives 120. Other values pass through
						 // unchanged.
						 if (daysOrMonths == 1)
						{
							daysOrMonths = 12;
						}
						else if (daysOrMonths == 2)
						{
							daysOrMonths = 24;
						}
						else if (daysOrMonths == 3)
						{
							daysOrMonths = 36;
						}
						else if (daysOrMonths == 4)
						{
							daysOrMonths = 48;
						}
						else if (daysOrMonths == 5)
						{
							daysOrMonths = 60;
						}
						else if (daysOrMonths == 10)
						{
							daysOrMonths = 120;
						}
					}
					// The chart is reloaded only when the picked item differs from the trimmed
					// label now shown.
					if (this.cmdDayFixed.Properties.Text.Trim() != this.cboDaysChartFixed.SelectedItem.ToString())
					{
						this.m_ActiveChart.Dayschange(daysOrMonths);
					}
					this.cboDaysChartFixed.Visible = false;
					this.cboDaysChartFixed.DroppedDown = false;
					// The label is rebuilt from the value actually used: days for minute and hour
					// charts, and months shown as years otherwise.
					if (this.m_ActiveChart.m_Periodicity == Periodicity.Minutely || this.m_ActiveChart.m_Periodicity == Periodicity.Hourly)
					{
						this.DisplayToolbarDaysMenu(daysOrMonths);
					}
					else
					{
						this.ChangeMonthtoyear(daysOrMonths);
					}
					this.EnableToolBarItem();
				}
			}
		}

		/// <summary>
		/// Example labels: 5 gives "     5D", 30 gives "   30D", 0 gives "Intra" and 250 gives
		/// "250D". A negative value matches no branch and leaves the label unchanged. The floating
		/// branch writes the chart menu and the other branches write the fixed button, with the
		/// same rules.
		/// </summary>
		internal void DisplayToolbarDaysMenu(int dayval)
		{
			if (this.AppSettings.ChartColorSettings.FloatingToolbar)
			{
				if (dayval < 10 && dayval != 0)
				{
					this.m_ActiveChart.mnuDay.Properties.Text = dayval.ToString().PadLeft(6) + "D";
				}
				else if (dayval >= 10 && dayval < 100)
				{
					this.m_ActiveChart.mnuDay.Properties.Text = dayval.ToString().PadLeft(5) + "D";
				}
				else if (dayval == 0)
				{
					this.m_ActiveChart.mnuDay.Properties.Text = "Intra";
				}
				else if (dayval >= 100)
				{
					this.m_ActiveChart.mnuDay.Properties.Text = dayval + "D";
				}
			}
			else if (dayval < 10 && dayval != 0)
			{
				this.cmdDayFixed.Properties.Text = dayval.ToString().PadLeft(6) + "D";
			}
			else if (dayval >= 10 && dayval < 100)
			{
				this.cmdDayFixed.Properties.Text = dayval.ToString().PadLeft(5) + "D";
			}
			else if (dayval == 0)
			{
				this.cmdDayFixed.Properties.Text = "Intra";
			}
			else if (dayval >= 100)
			{
				this.cmdDayFixed.Properties.Text = dayval + "D";
			}
		}

		/// <summary>
		/// Only 12, 24, 36, 48, 60 and 120 months have their own labels. Any other value, such as
		/// 6, falls to the default and shows 1Y. The label is cleared before the switch, in both
		/// modes.
		/// </summary>
		internal void ChangeMonthtoyear(int monthval)
		{
			if (this.AppSettings.ChartColorSettings.FloatingToolbar)
			{
				this.m_ActiveChart.mnuDay.Properties.Text = "";
				switch (monthval)
				{
				case 12:
					// In floating mode the year text carries a leading space and is padded to
					// eight characters. "10Y" has no leading space and is padded to six.
					this.m_ActiveChart.mnuDay.Properties.Text = " 1Y".PadLeft(8);
					break;
				case 24:
					this.m_ActiveChart.mnuDay.Properties.Text = " 2Y".PadLeft(8);
					break;
				case 36:
					this.m_ActiveChart.mnuDay.Properties.Text = " 3Y".PadLeft(8);
					break;
				case 48:
					this.m_ActiveChart.mnuDay.Properties.Text = " 4Y".PadLeft(8);
					break;
				case 60:
					this.m_ActiveChart.mnuDay.Properties.Text = " 5Y".PadLeft(8);
					break;
				case 120:
					this.m_ActiveChart.mnuDay.Properties.Text = "10Y".PadLeft(6);
					break;
				default:
					this.m_ActiveChart.mnuDay.Properties.Text = " 1Y".PadLeft(8);
					break;
				}
			}
			else
			{
				this.cmdDayFixed.Properties.Text = "";
				switch (monthval)
				{
				case 12:
					// The fixed button pads the year labels to six characters, with no leading
					// space in the text. "10Y" is padded to five.
					this.cmdDayFixed.Properties.Text = "1Y".PadLeft(6);
					break;
				case 24:
					this.cmdDayFixed.Properties.Text = "2Y".PadLeft(6);
					break;
				case 36:
					this.cmdDayFixed.Properties.Text = "3Y".PadLeft(6);
					break;
				case 48:
					this.cmdDayFixed.Properties.Text = "4Y".PadLeft(6);
					break;
				case 60:
					this.cmdDayFixed.Properties.Text = "5Y".PadLeft(6);
					break;
				case 120:
					this.cmdDayFixed.Properties.Text = "10Y".PadLeft(5);
					break;
				default:
					this.cmdDayFixed.Properties.Text = "1Y".PadLeft(6);
					break;
				}
			}
		}
	}
}
