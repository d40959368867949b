/*
 * xUnit tests that drive the one market watch (MW) inside the main form (Main) and check what it
 * shows and stores. Every step that touches controls or shared dictionaries runs inside
 * TestApp.Ui. Results that arrive later from the price feed or a download are polled with
 * TestApp.WaitFor until they appear or its timeout passes. Non-public handlers and fields are
 * reached by name through TestApp's Call and Field. All tests share the same MW and Main, so most
 * begin with Clear(). Tests that add contracts, files, forms or settings undo them before they
 * end, many inside finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using GALNOTIA.Forms;
using Nevron.UI.WinForm.Controls;
using Xunit;
using static GALNOTIA.Tests.TestApp;

namespace GALNOTIA.Tests
{
    /// <summary>
    /// The market watch (DDFDataManager) as frmMain creates it: contracts and pickers, adding and
    /// removing rows, live prices, search, sorting, dragging, themes, workspaces and presets,
    /// snap quote, exchange messages and the windows its menu opens.
    /// </summary>
    public class MarketWatchTests
    {
        #region helpers

        /// <summary>
        /// The cast throws InvalidCastException if the named field of MW is not a ComboBox.
        /// </summary>
        private static ComboBox Combo(string name)
        {
            return (ComboBox)Field(MW, name);
        }

        /// <summary>A key as the market watch's key preview gets it.</summary>
        private static void Key(Keys keys)
        {
            // Calls the handler directly rather than raising a real key event, so no window needs
            // focus.
            Call(MW, "TrappedKeyDown", new KeyEventArgs(keys));
        }

        private static List<string> Rows()
        {
            // Lists each row's TradingSymbol in display order; a separator row has a null cell,
            // which Convert.ToString turns into "", so tests can assert "" for it.
            return TestApp.Ui(() => MW.dgvPrices.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells["TradingSymbol"].Value)).ToList());
        }

        private static DataGridViewRow Row(string symbol)
        {
            // First throws if no row has the symbol, and returns the topmost one if several do.
            return MW.dgvPrices.Rows.Cast<DataGridViewRow>().First(r => Convert.ToString(r.Cells["TradingSymbol"].Value) == symbol);
        }

        /// <summary>Empties the market watch the way a workspace load does.</summary>
        private static void Clear()
        {
            TestApp.Ui(() =>
            {
                // Makes the "Default MW" document active first, so the empty list is loaded into
                // that document as during a workspace load.
                Main.m_DocMan.ActiveDocument = Main.m_DocMan.GetDocumentByText("Default MW");
                MW.LoadSymbols(new List<string>());
            });
        }

        /// <summary>Chooses the exchange afresh, so the whole picker cascade runs.</summary>
        private static void Exchange(string exchange)
        {
            // Clearing the selection first makes the next assignment a real change even when the
            // same exchange was already chosen; a ComboBox raises no selection event for an
            // unchanged item, and the dependent pickers would not refill.
            Combo("cboExng").SelectedIndex = -1;
            Combo("cboExng").SelectedItem = exchange;
        }

        /// <summary>Picks a symbol with the pickers and presses Enter; waits for its row.</summary>
        private static void AddWithPickers(string exchange, string symbol)
        {
            TestApp.Ui(() =>
            {
                Main.DefaultWorkspace = false;
                Exchange(exchange);
                Combo("cboSymbol").SelectedItem = symbol;
                Key(Keys.Return);
            });
            // The row is named by the trading symbol the cascade composed (INFY picks INFY-EQ),
            // not by the symbol picked, so it is read back from cboTrdSymbol.
            string trading = TestApp.Ui(() => Combo("cboTrdSymbol").Text);
            Assert.True(TestApp.WaitFor(() => Rows().Contains(trading), 15), trading + " did not appear");
        }

        /// <summary>The message texts of the output pane's list of that name, newest first.</summary>
        private static List<string> Output(string list)
        {
            // All walks the controls of the output window and Single needs exactly one ListView
            // with that name; the message text is in the second column.
            return All(MW.OutputWindow1).OfType<ListView>().Single(l => l.Name == list).Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToList();
        }

        private static string Key(string exchange, string trading)
        {
            // Builds the key the watch files a contract under in m_symbols, workspaces and
            // SymbolAcrossAllMktWtchDictionary: exchange, underscore, token, e.g. "NSE_NIFTY NEXT
            // 50" for the index added later.
            var contract = TestApp.Ui(() => MW.ReturnContractGivenExcgAndTrdSymbol(exchange, trading));
            return contract.Exchange + "_" + contract.Token;
        }

        #endregion

        [Fact]
        public void Startup_LoadsContractsIntoCacheFiles_AndFillsThePickersPerExchange()
        {
            var exchanges = TestApp.Ui(() => UserProfile.Exchanges.ToList());
            Assert.Contains("NFO", exchanges);
            foreach (var exchange in exchanges)
            {
                // Every profile exchange must have its cache file <exchange>_contract.bin in the
                // working directory and be offered in the exchange picker.
                Assert.True(File.Exists(exchange + "_contract.bin"), exchange);
                Assert.Contains(exchange, TestApp.Ui(() => Combo("cboExng").Items.Cast<object>().ToList()));
            }
            var orders = TestApp.Ui(() => Output("lstOrdersAndAlerts"));
            // Either message passes, because a start that finds a fresh cache reads it and one
            // that doesn't downloads.
            Assert.Contains(orders, t => t.StartsWith("Downloading contracts for exchange") || t.StartsWith("Reading contracts for exchange"));

            TestApp.Ui(() =>
            {
                // The cache of the next start gives the same contracts.
                var nse = Main.ContractDictionary["NSE"].ToDictionary(p => p.Key, p => p.Value.StrTrdSymbol);
                Main.ContractDictionary["NSE"].Clear();
                // ReadSavedContractAndUpdateUi reports success with true; equal snapshots show the
                // cache file restores the same contracts.
                Assert.True(MW.ReadSavedContractAndUpdateUi("NSE_contract.bin", "NSE"));
                Assert.Equal(nse, Main.ContractDictionary["NSE"].ToDictionary(p => p.Key, p => p.Value.StrTrdSymbol));

                // A cached contract whose exchange name has spaces around it is filed under the name,
                // and a BFO stock option is listed under OPTSTK.
                var cached = new Dictionary<string, Contract>
                {
                    { "873002", new Contract { Exchange = "BFO ", Token = "873002", StrInstType = "IO", StrTrdSymbol = "SENSEX24JUN75000CE" } },
                    { "873001", new Contract { Exchange = "BFO", Token = "873001", StrInstType = "SO", StrTrdSymbol = "RELIANCE24JUN2900CE" } }
                };
                // The test writes its cache with BinaryFormatter, in the form
                // ReadSavedContractAndUpdateUi reads it back.
                using (var stream = File.Create("BFO_contract.bin"))
                    new BinaryFormatter().Serialize(stream, cached);
                try
                {
                    Assert.True(MW.ReadSavedContractAndUpdateUi("BFO_contract.bin", "BFO"));
                    // The "IO" contract, stored under "BFO ", comes back under the trimmed "BFO"
                    // with series OPTIDX, and no padded key is made.
                    Assert.Equal("OPTIDX", Main.ContractDictionary["BFO"]["873002"].StrSeries);
                    Assert.False(Main.ContractDictionary.ContainsKey("BFO "));
                    Assert.Equal("OPTSTK", Main.ContractDictionary["BFO"]["873001"].StrSeries);
                }
                finally
                {
                    // Runs whether or not the asserts pass, so these two made-up BFO contracts
                    // never reach later tests.
                    Main.ContractDictionary.Remove("BFO");
                    File.Delete("BFO_contract.bin");
                }

                // Futures and options of the NSE segment get their expiry, strike and option type.
                Call(MW, "processContract", new Dictionary<string, List<Ray.RayContract>>
                {
                    { "NSE", new List<Ray.RayContract>
                        {
                            new Ray.RayContract { code = "990001", symbol = "XYZ JUN24 FUT", exchange = "NSE", trading_symbol = "XYZ24JUNFUT", lotSize = 50 },
                            new Ray.RayContract { code = "990002", symbol = "XYZ 27JUN24 100 CE", exchange = "NSE", trading_symbol = "XYZ24JUN100CE", lotSize = 50 }
                        }
                    }
                });
                // processContract files each contract under its exchange by code; the test keeps
                // the two objects and removes them at once so the fake XYZ contracts don't reach
                // the pickers.
                var future = Main.ContractDictionary["NSE"]["990001"];
                var option = Main.ContractDictionary["NSE"]["990002"];
                Main.ContractDictionary["NSE"].Remove("990001");
                Main.ContractDictionary["NSE"].Remove("990002");
                // Fields come from the space-separated symbol: "XYZ JUN24 FUT" gives expiry JUN24,
                // and "XYZ 27JUN24 100 CE" gives 27JUN24, strike 100 and type CE.
                Assert.Equal("JUN24", future.StrExpiryDate);
                Assert.Equal(new[] { "27JUN24", "100", "CE" }, new[] { option.StrExpiryDate, option.StrikePrice, option.StrOptionType });

                Exchange("NFO");
                // For NFO the instrument picker holds exactly FUT then OPT, in that order.
                Assert.Equal(new object[] { "FUT", "OPT" }, Combo("cboInstName").Items.Cast<object>().ToArray());
                Combo("cboInstName").SelectedItem = "OPT";
                Combo("cboSymbol").SelectedItem = "NIFTY";
                // The expiry is whatever the cascade preselected, since it depends on the
                // contracts loaded that day.
                var expiry = Combo("cboExpiry").Text;
                Combo("cboStrike").SelectedItem = "22600";
                Combo("cboType").SelectedItem = "PE";
                // The trading symbol is put together as symbol, expiry, strike and type, e.g.
                // NIFTY, the expiry, 22600 and PE.
                Assert.Equal("NIFTY" + expiry + "22600PE", Combo("cboTrdSymbol").Text);
            });

            // A later day's start finds the cache stale and a backup left by an earlier refresh:
            // the contracts are downloaded and saved again.
            var stale = new DateTime(2000, 1, 1);
            // Backdating each cache file makes it older than the current day, so the next profile
            // run treats it as stale.
            foreach (var exchange in exchanges)
            {
                File.SetLastWriteTime(exchange + "_contract.bin", stale);
                Global.ContractDownloadFlag[exchange] = 1;
            }
            // The .bk copy plays the backup left by an earlier refresh, which a successful refresh
            // must remove.
            File.Copy("NSE_contract.bin", "NSE_contract.bin.bk", true);
            TestApp.Ui(() => Call(MW, "ProfileAsync"));
            // Passes only when the backup is gone and NSE's cache was rewritten after the stale
            // date; the longer timeout allows for a real download.
            Assert.True(TestApp.WaitFor(() => !File.Exists("NSE_contract.bin.bk") && File.GetLastWriteTime("NSE_contract.bin") > stale, 60));

            // An exchange left without contracts is dropped, and the exchanges after it are still saved.
            TestApp.Ui(() =>
            {
                Main.ContractDictionary["BFO"] = new Dictionary<string, Contract>();
                // An exchange with an empty contract list is put first, so the remaining exchanges
                // are processed after it.
                UserProfile.Exchanges.Insert(0, "BFO");
                File.SetLastWriteTime("NSE_contract.bin", stale);
                MW.StartPopulatingContract();
                // BFO is gone again from both the profile's exchange list and the contract
                // dictionary, and NSE, later in the list, was still saved.
                Assert.Equal(exchanges, UserProfile.Exchanges);
                Assert.False(Main.ContractDictionary.ContainsKey("BFO"));
                Assert.True(File.GetLastWriteTime("NSE_contract.bin") > stale);
            });
        }

        [Fact]
        public void AddWithPickersAndEnter_RefusesADuplicate_RemovesWithDelete_AndInsertsASeparatorWithSpace()
        {
            Clear();
            AddWithPickers("NSE", "INFY");
            // Picking INFY gives the trading symbol INFY-EQ, whose key is checked here.
            var infy = Key("NSE", "INFY-EQ");
            TestApp.Ui(() =>
            {
                Assert.Contains(infy, MW.m_symbols);
                // The tick size and price band come with the broker's scrip information.
                var contract = Main.ContractDictionary["NSE"].Values.First(c => c.StrTrdSymbol == "INFY-EQ");
                // The tick size and price band were filled in when the row was added; the band's
                // lower bound is positive and below the upper.
                Assert.Equal(0.05, contract.LTickSize);
                Assert.True(contract.Lpr > 0 && contract.Hpr > contract.Lpr);
                // The count of watches using this key is taken before removal, so the drop by one
                // can be checked.
                int users = Main.SymbolAcrossAllMktWtchDictionary[infy];
                // Dialogs collects the texts of the messages shown during the call: a second Enter
                // with the same pickers gives one refusal and adds no row.
                var refused = Dialogs(() => Key(Keys.Return));
                Assert.Equal(new[] { "Script Already Present" }, refused);
                Assert.Single(Rows());

                Row("INFY-EQ").Selected = true;
                // Space inserts a separator above the selected row: blank trading symbol, and a
                // token beginning "space".
                Key(Keys.Space);
                Assert.Equal(new[] { "", "INFY-EQ" }, Rows());
                Assert.StartsWith("space", Convert.ToString(MW.dgvPrices.Rows[0].Cells["Token"].Value));

                Row("INFY-EQ").Selected = true;
                // Delete removes the row, its key from m_symbols, and one use from the shared
                // count; a count that reaches zero may drop the key, which TryGetValue reads as 0.
                Key(Keys.Delete);
                Assert.Equal(new[] { "" }, Rows());
                Assert.DoesNotContain(infy, MW.m_symbols);
                Assert.Equal(users - 1, Main.SymbolAcrossAllMktWtchDictionary.TryGetValue(infy, out int left) ? left : 0);
                // A separator row can be selected and deleted the same way.
                MW.dgvPrices.Rows[0].Selected = true;
                Key(Keys.Delete);
                Assert.Empty(Rows());
            });
        }

        [Fact]
        public void LiveTicks_ChangeThePrices_AndTheChangeColumnsFollowThem()
        {
            Clear();
            AddWithPickers("NSE", "SBIN");
            // Records the update time shown now, so the wait below ends only after a later tick
            // reaches the row.
            var first = TestApp.Ui(() => Convert.ToString(Row("SBIN-EQ").Cells["lastUpdateTime"].Value));
            Assert.True(TestApp.WaitFor(() => Convert.ToString(Row("SBIN-EQ").Cells["lastUpdateTime"].Value) != first, 10));
            TestApp.Ui(() =>
            {
                var row = Row("SBIN-EQ");
                // Cells hold prices as strings in invariant format.
                double last = double.Parse((string)row.Cells["Last"].Value, CultureInfo.InvariantCulture);
                double prev = double.Parse((string)row.Cells["PrevClose"].Value, CultureInfo.InvariantCulture);
                // Change percentage is (last - prev) / prev * 100 rounded to two places, and net
                // change is last - prev; e.g. last 101 and previous close 100 give 1.00 for both.
                Assert.Equal(Math.Round((last - prev) / prev * 100, 2), double.Parse((string)row.Cells["ChangePercentage"].Value, CultureInfo.InvariantCulture), 2);
                Assert.Equal(Math.Round(last - prev, 2), double.Parse((string)row.Cells["netChange"].Value, CultureInfo.InvariantCulture), 2);
            });
        }

        [Fact]
        public void LetterKeys_SelectTheNextSymbolWithThatLetter_AndFindSymbolAddsTheChosenContract()
        {
            Clear();
            // Rows are loaded from keys in this order: ITC-EQ, INFY-EQ, TCS-EQ.
            TestApp.Ui(() => MW.LoadSymbols(new List<string> { Key("NSE", "ITC-EQ"), Key("NSE", "INFY-EQ"), Key("NSE", "TCS-EQ") }));
            TestApp.Ui(() =>
            {
                Call(MW, "dgvPrices_KeyUp", MW.dgvPrices, new KeyEventArgs(Keys.Z));
                Call(MW, "dgvPrices_KeyUp", MW.dgvPrices, new KeyEventArgs(Keys.I));
                Assert.Equal("ITC-EQ", MW.GetSelectedTrdSymbolFromGrid());
                Call(MW, "dgvPrices_KeyUp", MW.dgvPrices, new KeyEventArgs(Keys.I));
                Assert.Equal("INFY-EQ", MW.GetSelectedTrdSymbolFromGrid());
                Call(MW, "dgvPrices_KeyUp", MW.dgvPrices, new KeyEventArgs(Keys.I));
                Assert.Equal("ITC-EQ", MW.GetSelectedTrdSymbolFromGrid());
                Assert.Single(MW.dgvPrices.SelectedRows);

                var find = FrmFindSymbol.GetInstance(MW, Main);
                find.Show();
                ((TextBox)Field(find, "txtSearch")).Text = "wipro";
                // The lowercase search still lists WIPRO-EQ; the first NSE result is the one
                // chosen.
                var results = (ListView)Field(find, "lvResults");
                var nse = results.Items.Cast<ListViewItem>().First(i => i.SubItems[0].Text == "NSE");
                Assert.Equal("WIPRO-EQ", nse.SubItems[1].Text);
                nse.Selected = true;
                Call(find, "AddSelected");
                find.Close();
                // FindSymbolAdd is false again once the add has been handed on and the window
                // closed.
                Assert.False(Main.FindSymbolAdd);
            });
            // The row itself arrives later, so it is polled for.
            Assert.True(TestApp.WaitFor(() => Rows().Contains("WIPRO-EQ"), 15));
        }

        [Fact]
        public void SortingByAPriceColumn_OrdersByValue_AndARowDraggedOntoAnotherMovesThere()
        {
            Clear();
            var list = new[] { "MARUTI-EQ", "PNB-EQ", "TCS-EQ", "ITC-EQ" };
            TestApp.Ui(() => MW.LoadSymbols(list.Select(s => Key("NSE", s)).ToList()));
            // Sorting needs a price in each row, so the test waits until every Last cell is
            // filled.
            Assert.True(TestApp.WaitFor(() => MW.dgvPrices.Rows.Cast<DataGridViewRow>().All(r => r.Cells["Last"].Value != null), 15));
            TestApp.Ui(() =>
            {
                MW.dgvPrices.Sort(MW.dgvPrices.Columns["Last"], System.ComponentModel.ListSortDirection.Ascending);
                var prices = MW.dgvPrices.Rows.Cast<DataGridViewRow>().Select(r => double.Parse((string)r.Cells["Last"].Value, CultureInfo.InvariantCulture)).ToList();
                // The parsed prices are already in ascending order, so the sort compared them as
                // numbers here; the test data expects PNB-EQ to be cheapest.
                Assert.Equal(prices.OrderBy(p => p).ToList(), prices);
                Assert.Equal("PNB-EQ", Rows()[0]);

                var order = Rows();
                // Display rectangles of rows 0 and 2; points 5 pixels inside them fall on those
                // rows.
                Rectangle from = MW.dgvPrices.GetRowDisplayRectangle(0, false), to = MW.dgvPrices.GetRowDisplayRectangle(2, false);
                // A left press on row 0 starts the drag of that row.
                Call(MW, "dgvPrices_MouseDown", MW.dgvPrices, new MouseEventArgs(MouseButtons.Left, 1, from.X + 5, from.Y + 5, 0));
                // Drag events carry screen coordinates, so the drop point inside row 2 is
                // converted from client coordinates.
                var drop = MW.dgvPrices.PointToScreen(new Point(to.X + 5, to.Y + 5));
                Call(MW, "dgvPrices_DragDrop", MW.dgvPrices, new DragEventArgs(new DataObject(MW.dgvPrices.Rows[0]), 0, drop.X, drop.Y, DragDropEffects.Move, DragDropEffects.Move));
                // The dragged row takes index 2 and the rows between shift up: [a, b, c, d]
                // becomes [b, c, a, d].
                Assert.Equal(new[] { order[1], order[2], order[0], order[3] }, Rows());
            });
        }

        [Fact]
        public void Themes_FromTheStyleMenu_SetTheWatchColours_GridLines_AndTickChartStyle()
        {
            Clear();
            TestApp.Ui(() => MW.LoadSymbols(new List<string> { Key("NSE", "ITC-EQ") }));
            // The saved style is kept so it can be restored at the end.
            string kept = GALNOTIA.Properties.Settings.Default.Style;
            TestApp.Ui(() =>
            {
                var chart = (DataGridViewTickChartCell)MW.dgvPrices.Rows[0].Cells["Chart"];
                // Starting from unchecked, the first click turns grid lines on, as the check after
                // the dark theme confirms.
                Main.mnuMWGridLines.Checked = false;
                Main.mnuMWGridLines.PerformClick();
                Main.mnuStyle.Commands.First(c => c.Properties.Text == "DarkTheme").PerformClick();
                // The dark theme sets the watch background to (34, 34, 34) and the tick chart to a
                // filled sine wave.
                Assert.Equal(Color.FromArgb(34, 34, 34).ToArgb(), MW.BackColor.ToArgb());
                Assert.Equal(DataGridViewTickChartCell.DisplayStyles.SineWaveFill, chart.DisplayStyle);
                Assert.True(Main.mnuMWGridLines.Checked);
                // Grid lines go off again; after Office2007Blue the grid has no cell borders and
                // the menu item stays unchecked.
                Main.mnuMWGridLines.PerformClick();
                Main.mnuStyle.Commands.First(c => c.Properties.Text == "Office2007Blue").PerformClick();
                Assert.Equal(Color.FromArgb(183, 215, 255).ToArgb(), MW.BackColor.ToArgb());
                Assert.Equal(DataGridViewTickChartCell.DisplayStyles.SineWave, chart.DisplayStyle);
                Assert.Equal(DataGridViewCellBorderStyle.None, MW.dgvPrices.CellBorderStyle);
                Assert.False(Main.mnuMWGridLines.Checked);
                // The chosen theme is stored in the application settings.
                Assert.Equal("Office2007Blue", GALNOTIA.Properties.Settings.Default.Style);
                // Restores both the form's style and the setting to what they were before the
                // test.
                Main.m_Style = GALNOTIA.Properties.Settings.Default.Style = kept;
            });
        }

        [Fact]
        public void SavedWorkspace_ComesBackInOrderWithItsSeparator_AndEachIndexPresetLoadsItsList()
        {
            Clear();
            // A saved list mixing an NSE equity, a separator token, a BSE scrip and the first NFO
            // future found.
            var saved = new List<string> { Key("NSE", "TCS-EQ"), "space1", Key("BSE", "RELIANCE"), Key("NFO", TestApp.Ui(() => Main.ContractDictionary["NFO"].Values.First(c => c.StrSeries == "FUT").StrTrdSymbol)) };
            TestApp.Ui(() =>
            {
                MW.LoadSymbols(new List<string>(saved));
                // The active document must be the Default MW before SaveWorkspace.
                Main.m_DocMan.ActiveDocument = Main.m_DocMan.GetDocumentByText("Default MW");
                Main.SaveWorkspace();
                // The workspace file holds one entry per line, in grid order, with the separator
                // token written as is.
                Assert.Equal(new[] { saved[0], "space1", saved[2], saved[3] }, File.ReadAllLines(frmMain.WorkspaceFile("Default")));
                MW.LoadSymbols(new List<string>());
                // With DefaultWorkspace set, LoadWorkspace brings back the same entries in the
                // same order.
                Main.DefaultWorkspace = true;
                Main.LoadWorkspace();
                Assert.Equal(saved, frmMain.WorkspaceEntries(MW));
                File.Delete(frmMain.WorkspaceFile("Default"));
            });

            // Every index preset of the NSE and BSE menus, 26 in all.
            var presets = TestApp.Ui(() => Main.mnuNSE.Commands.Concat(Main.mnuBSE.Commands).ToList());
            Assert.Equal(26, presets.Count);
            foreach (var preset in presets)
            {
                TestApp.Ui(() => preset.PerformClick());
                var status = TestApp.Ui(() => Main.nStatusBarPanel1.Text);
                // The first word of the status bar text names the preset, and with it the list
                // file under Res/Data/Stocks/<exchange>.
                var name = status.Split(' ')[0];
                var exchange = Main.mnuBSE.Commands.Contains(preset) ? "BSE" : "NSE";
                // Blank lines in the preset file are not symbols and are skipped.
                var tokens = File.ReadAllLines(Path.Combine(Application.StartupPath, "Res", "Data", "Stocks", exchange, name + ".workspace")).Where(l => l.Trim() != "").ToList();
                // Rows arrive later, so the test waits until there is one per listed token.
                Assert.True(TestApp.WaitFor(() => MW.dgvPrices.RowCount == tokens.Count, 15), preset.Properties.Text);
                var keys = TestApp.Ui(() => frmMain.WorkspaceEntries(MW));
                // Entries are compared without regard to order, each token prefixed with its
                // exchange and an underscore.
                Assert.Equal(tokens.Select(t => exchange + "_" + t).OrderBy(k => k), keys.OrderBy(k => k));
            }
            Clear();
        }

        [Fact]
        public void F6_OpensTheSnapQuoteOfTheSelectedRow_AndTicksUpdateIt()
        {
            Clear();
            // In an empty market watch F6 has no row to quote.
            TestApp.Ui(() =>
            {
                // With no rows, F6 opens no snap quote.
                Key(Keys.F6);
                Assert.Empty(Application.OpenForms.OfType<frmSnapQuote>());
            });
            AddWithPickers("NSE", "LT");
            var quote = TestApp.Ui(() =>
            {
                Row("LT-EQ").Selected = true;
                Key(Keys.F6);
                // Single requires exactly one snap quote window to be open.
                return Application.OpenForms.OfType<frmSnapQuote>().Single();
            });
            try
            {
                TestApp.Ui(() => Assert.Equal("LT-EQ", quote.ContractData.StrTrdSymbol));
                // The time label changes when a tick reaches the quote.
                var time = TestApp.Ui(() => ((Label)Field(quote, "lblTime")).Text);
                Assert.True(TestApp.WaitFor(() => ((Label)Field(quote, "lblTime")).Text != time, 10));
                TestApp.Ui(() =>
                {
                    // The quote's close and open labels use the same DivFormat as the price update
                    // stored under the contract's key.
                    var pu = Main.m_priceUpdates[Key("NSE", "LT-EQ")];
                    Assert.Equal(string.Format(pu.DivFormat, pu.ClosePrice), ((Label)Field(quote, "lblClose")).Text);
                    Assert.Equal(string.Format(pu.DivFormat, pu.OpenPrice), ((Label)Field(quote, "lblOpen")).Text);
                });
            }
            finally
            {
                // Closed in finally so later tests never find a second snap quote.
                TestApp.Ui(() => quote.Close());
            }
        }

        [Fact]
        public void ExchangeMessages_ShowWithTheirExchangeAndTime_AndOneContainedInTheLastIsNotRepeated()
        {
            TestApp.Ui(() =>
            {
                // Shown as "exchange: time: text"; a timestamp of 3600 s after 1970-01-01 is
                // displayed as 06:30, so the shown time is 5 h 30 min ahead of the raw seconds.
                Call(MW, "MarketDataSource_ExchangeMessageUpdateEvent", new Ray.ExchangeMessage { Exchange = "NSE", Message = "Trading in XYZ is suspended", ExchangeTimeStamp = 3600 });
                Assert.Equal("NSE: " + new DateTime(1970, 1, 1, 6, 30, 0) + ": Trading in XYZ is suspended", Output("lstExchangeMessages")[0]);
                var count = Output("lstExchangeMessages").Count;
                // Text contained in the newest message is not listed again, even with a different
                // timestamp.
                Call(MW, "MarketDataSource_ExchangeMessageUpdateEvent", new Ray.ExchangeMessage { Exchange = "NSE", Message = "XYZ is suspended", ExchangeTimeStamp = 3700 });
                Assert.Equal(count, Output("lstExchangeMessages").Count);
            });
        }

        [Fact]
        public void MarketIndices_ClosedWithItsX_AreShownAgainAndHiddenFromTheViewMenu()
        {
            TestApp.Ui(() =>
            {
                // Instance gives the indices window, and closing it plays the click on its X.
                frmMarketIndices.Instance(Main, MW).Close();
                // The view menu item shows the window again, with filled indices, and becomes
                // checked; a second click hides it and clears the check.
                Main.mnuViewIndices.PerformClick();
                var indices = Application.OpenForms.OfType<frmMarketIndices>().Single();
                Assert.True(indices.Visible && Main.mnuViewIndices.Checked);
                Assert.NotEmpty(((ListView)Field(indices, "lvIndices")).Items);
                Main.mnuViewIndices.PerformClick();
                Assert.False(indices.Visible || Main.mnuViewIndices.Checked);

                // An index filed with its name as token, as the index-name callback files it, is
                // watched like any other.
                Call(MW, "CallBackObj_GetIndexNames", "NSE", "NIFTY NEXT 50");
                // The index contract is filed under NSE by its name, so adding it gives one user
                // of "NSE_NIFTY NEXT 50".
                MW.AddSymbol(Main.ContractDictionary["NSE"]["NIFTY NEXT 50"]);
                Assert.Equal(1, Main.SymbolAcrossAllMktWtchDictionary["NSE_NIFTY NEXT 50"]);
                // Removing the row and the contract leaves NSE's contract list as it was.
                MW.RemoveSymbolBasedOnExngToken("NSE_NIFTY NEXT 50");
                Main.ContractDictionary["NSE"].Remove("NIFTY NEXT 50");
            });
        }

        [Fact]
        public void MenuEntries_OpenTheOrderWindow_ScriptProperties_BasicAlert_AndSnapQuote()
        {
            Clear();
            AddWithPickers("NSE", "ITC");
            TestApp.Ui(() =>
            {
                Row("ITC-EQ").Selected = true;
                var opened = new List<Form>();
                foreach (var item in new[] { "ctmBuy", "ctmScripProperty", "ctmBasicAlert", "ctmSnapQuote" })
                {
                    // Open forms are recorded before each command, so the form it opens is the new
                    // one in the difference.
                    var before = Application.OpenForms.Cast<Form>().ToList();
                    ((NCommand)Field(MW, item)).PerformClick();
                    // If no new form appears, an already open order window is taken, in case the
                    // buy command reuses one.
                    var form = Application.OpenForms.Cast<Form>().Except(before).SingleOrDefault() ?? Application.OpenForms.OfType<frmOrder>().FirstOrDefault();
                    Assert.True(form != null, item);
                    opened.Add(form);
                }
                // Results follow the command order: order window, script properties, basic alert,
                // snap quote.
                Assert.IsType<frmOrder>(opened[0]);
                Assert.Equal("ITC-EQ", ((frmScriptProperties)opened[1]).ContractData.StrTrdSymbol);
                Assert.IsType<frmBasicAlert>(opened[2]);
                Assert.Equal("ITC-EQ", ((frmSnapQuote)opened[3]).ContractData.StrTrdSymbol);
                foreach (var form in opened) form.Close();
            });
        }

        [Fact]
        public void RemoveByExchangeAndToken_TakesTheRowOut_AndAnUnknownUpdateAddsNoRow()
        {
            Clear();
            var itc = Key("NSE", "ITC-EQ");
            TestApp.Ui(() =>
            {
                // A separator is loaded before ITC so that one row remains after the removal.
                MW.LoadSymbols(new List<string> { "space0", itc });
                // The remove path for exchanges outside the profile matches the row by exchange and token.
                Assert.True((bool)Call(MW, "OmneRemove", itc));
                // Only the separator remains.
                Assert.Equal(new[] { "" }, Rows());

                // An update for a symbol with no row leaves the grid with one row.
                Call(MW, "AddGridRecord", new DDFDataManager.PriceUpdate { Exchange = "NSE", TradingSymbol = "NOSUCH-EQ", DivFormat = "{0:0.00}", Divisor = 1 });
                Assert.Single(Rows());
            });
            Clear();
        }

        [Fact]
        public void ContractDownloadEnd_IsReported_AndAThreeLetterExpiryStillFindsTheStrike()
        {
            TestApp.Ui(() =>
            {
                Call(MW, "MarketDataSource_ContractStartEndEvent", "MCX", "end");
                // The end of a download is reported as the newest message in the orders and alerts
                // list.
                Assert.Equal("Contract Download for exchange MCX has ended.", Output("lstOrdersAndAlerts")[0]);

                // Only the pickers are set up here: GOLD options for February and March, with
                // March and CE chosen.
                Combo("cboTrdSymbol").Items.Clear();
                Combo("cboTrdSymbol").Items.AddRange(new object[] { "GOLDFEB7000CE", "GOLDMAR7000CE", "GOLDMAR7100CE" });
                Combo("cboExpiry").Items.Clear();
                Combo("cboExpiry").Items.Add("MAR");
                Combo("cboExpiry").SelectedIndex = 0;
                Combo("cboType").SelectedItem = "CE";
                Combo("cboStrike").Items.Clear();
                Combo("cboStrike").Items.AddRange(new object[] { "7000", "7100" });
                Combo("cboStrike").SelectedItem = "7100";
                // Choosing strike 7100 selects GOLDMAR7100CE, the item with the three-letter
                // expiry, the strike and the type.
                Assert.Equal("GOLDMAR7100CE", Combo("cboTrdSymbol").SelectedItem);

                // A BFO option with a full expiry date finds the symbol of that month's code (6 for
                // JUN), whichever week of it the date falls in.
                Combo("cboExng").Text = "BFO";
                // The trading symbol list holds a May code (SEN15C75000) and June codes for weeks
                // 1 to 6.
                Combo("cboInstName").Text = "OPTSTK";
                Combo("cboSymbol").Text = "SENSEX";
                Combo("cboTrdSymbol").Items.Clear();
                Combo("cboTrdSymbol").Items.AddRange(new object[] { "SEN15C75000", "SEN16C75000", "SEN26C75000", "SEN36C75000", "SEN46C75000", "SEN56C75000", "SEN66C75000" });
                Combo("cboExpiry").Items.Clear();
                Combo("cboExpiry").Items.Add("2024-06-27");
                Combo("cboExpiry").SelectedIndex = 0;
                Combo("cboStrike").Items.Clear();
                Combo("cboStrike").Items.Add("75000");
                Combo("cboStrike").SelectedItem = "75000";
                // The expiry 2024-06-27 picks one of the June codes, week digit 1 to 6 followed by
                // 6, never the May one.
                Assert.Matches("^SEN[1-6]6C75000$", (string)Combo("cboTrdSymbol").SelectedItem);
                // Clears the exchange text so the pickers are left without BFO.
                Combo("cboExng").Text = "";
            });
        }

        [Fact]
        public void McxLots_AreReadAsKeyTradingUnitAndLotSize_WithTheirRatio()
        {
            // The lots file is read from the application folder; its content is kept for
            // restoring.
            var file = Path.Combine(Application.StartupPath, "mcxLots.txt");
            var shipped = File.ReadAllText(file);
            try
            {
                // The program leaves the file open, so it is replaced rather than overwritten.
                File.Delete(file);
                // Tab-separated lines of name, trading unit and lot size; the blank line is
                // skipped and "Zinc " is stored trimmed and uppercased as ZINC.
                File.WriteAllText(file, "Zinc \t5\t5000\n\nABC\t4\t10\n");
                TestApp.Ui(() =>
                {
                    Call(MW, "PopulateMcxLots");
                    // The ratio is lot size over trading unit: 5000 / 5 = 1000 and 10 / 4 = 2.5.
                    Assert.Equal(1000.0, MW.mcxRatios["ZINC"].LotSizeRatio);
                    Assert.Equal(2.5, MW.mcxRatios["ABC"].LotSizeRatio);
                });
            }
            finally
            {
                // The original file is put back in the same delete-and-write way and read again,
                // so later tests see the shipped ratios.
                File.Delete(file);
                File.WriteAllText(file, shipped);
                TestApp.Ui(() => Call(MW, "PopulateMcxLots"));
            }
        }
    }
}
