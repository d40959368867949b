/*
 * Drives the running program's main form (Main) through xUnit tests: each test opens one-minute
 * NSE charts the way the market watch does, fires toolbar and menu handlers by name with Click,
 * answers modal dialogs through Dialogs, and asserts on the chart control's records, series,
 * panels, lines and the files it writes. Most tests wrap their body in Run, which executes it on
 * the program's UI thread and closes the charts it opened in a finally block, so a failing test
 * does not leave charts behind for the next one. Temporary files, folders and changed settings are
 * restored in finally blocks for the same reason.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AxPiCHARTLib;
using Nevron.UI.WinForm.Controls;
using PiCHARTLib;
using Xunit;
using static GALNOTIA.Tests.TestApp;

namespace GALNOTIA.Tests
{
    /// <summary>Charts as the market watch opens them (frmMain.CreateNewChart, DDFDataManager.GetChart).</summary>
    public class ChartTests
    {
        #region helpers

        /// <summary>Answers a file dialog with a path.</summary>
        private static Action<Form> FileName(string path)
        {
            return form =>
            {
                // The editable combo box (DropDown style) is taken as the file-name field; if the
                // dialog has none, First throws and the test fails.
                var name = All(form).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                name.Text = path;
                All(form).OfType<Button>().First(b => b.Text.Contains("Open") || b.Text.Contains("Save")).PerformClick();
            };
        }

        /// <summary>
        /// Takes the first count NSE contracts in the EQ series, ordered by trading symbol, so the
        /// same contract list yields the same symbols each run; if fewer exist the list is shorter
        /// and indexing into it throws.
        /// </summary>
        private static List<string> Symbols(int count)
        {
            return TestApp.Ui(() => Main.ContractDictionary["NSE"].Values.Where(c => c.StrSeries == "EQ")
                .Select(c => c.StrTrdSymbol).OrderBy(s => s).Take(count).ToList());
        }

        /// <summary>
        /// OfType keeps only chart documents, so the market watch and other documents are left out;
        /// ToList gives a snapshot that stays valid while charts are closed.
        /// </summary>
        private static List<ctlChart> Charts()
        {
            return Main.m_DocMan.Documents.Select(d => d.Client).OfType<ctlChart>().ToList();
        }

        /// <summary>Opens a one-minute chart of an NSE symbol as the market watch does.</summary>
        private static ctlChart Open(string symbol)
        {
            // Single throws when no chart, or more than one chart, matches this symbol at one
            // minute, so an Open that did not create exactly one such chart fails here.
            Main.CreateNewChart("NSE", symbol);
            return Charts().Single(c => c.m_Symbol == symbol && c.m_Periodicity == DataManager.Periodicity.Minutely && c.m_BarSize == 1);
        }

        /// <summary>Runs a test body on the program's UI thread and closes the charts it opened.</summary>
        private static void Run(Action body)
        {
            try
            {
                TestApp.Ui(body);
            }
            finally
            {
                // Runs even when the body throws, so charts from a failed test do not count toward
                // the twelve-chart limit checked below.
                CloseCharts();
            }
        }

        private static void CloseCharts()
        {
            TestApp.Ui(() =>
            {
                Main.m_DocMan.ActiveDocument = Main.m_DocMan.GetDocumentByText("Default MW");
                // Charts() is a list built before the loop, so closing documents does not change
                // the collection being enumerated.
                foreach (var chart in Charts()) chart.document.Close();
            });
        }

        private static double Last(ctlChart chart, string part)
        {
            // Series are named symbol plus "." plus part (open, high, low, close, volume); the
            // index RecordCount reads the last bar, so record indexes run from 1.
            return chart.StockChartX1.get_ValueByIndex(chart.m_Symbol + "." + part, chart.StockChartX1.RecordCount);
        }

        private static void Press(AxStockChartX chart, string what, int x, int y)
        {
            // Builds a single left-button click at (x, y) and hands it to the chart's handler
            // named by what, such as "OnMouseDown".
            Call(chart, what, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        #endregion

        [Fact]
        public void OpenChart_FromTheMarketWatch_DocksItsHistory_ReusesIt_AndRefusesTheThirteenth()
        {
            // Thirteen symbols: twelve to reach the chart limit and one more for the open that
            // must be refused.
            var symbols = Symbols(13);
            Run(() =>
            {
                var chart = Open(symbols[0]);
                Assert.Equal(symbols[0] + " 1 Min", chart.document.Text);
                // 375 one-minute bars for the default one-day range; the interval test below
                // derives its counts from this figure.
                Assert.Equal(375, chart.StockChartX1.RecordCount);
                var contract = Main.m_ctlData.ReturnContractGivenExcgAndTrdSymbol("NSE", symbols[0]);
                // The watch is keyed "NSE_" plus the contract token, with the chart itself as
                // subscriber.
                Assert.Contains(Main.m_ctlData.m_WatchList, w => w.Subscriber == chart && w.Symbol == "NSE_" + contract.Token);

                // Opening a symbol that already has a chart must not add a second one.
                Main.CreateNewChart("NSE", symbols[0]);
                Assert.Single(Charts());
                // Symbols 1 to 11 bring the total to twelve charts.
                for (var i = 1; i < 12; i++) Open(symbols[i]);
                var refused = Dialogs(() => Main.CreateNewChart("NSE", symbols[12]));
                Assert.Contains(refused, t => t.StartsWith("Maximum limit of opening charts"));
                // The refused thirteenth chart leaves the count at twelve.
                Assert.Equal(12, Charts().Count);
            });
            // A closed chart lets its symbol's watch go.
            Assert.Empty(TestApp.Ui(() => Main.m_ctlData.m_WatchList.Where(w => w.Subscriber is ctlChart).ToList()));
        }

        [Fact]
        public void LiveTicks_MoveTheLastBar_AndOpenTheNextOne()
        {
            // Unlike the other tests this one does not use Run: RealTimeUpdate and WaitFor are
            // called on the test thread and only the chart reads go through TestApp.Ui, while
            // CloseCharts in finally still clears the chart away.
            var symbol = Symbols(1)[0];
            try
            {
                var chart = TestApp.Ui(() => Open(symbol));
                var high = TestApp.Ui(() => Last(chart, "high"));
                // A price from the feed hub reaches the chart through the watch its history set up.
                Main.DataApi.RealTimeUpdate(symbol, DateTime.Now, high + 50, 7, false, "NSE");
                // The new high should be high + 50; the 1e-9 margin allows for floating-point
                // rounding.
                Assert.True(TestApp.WaitFor(() => Last(chart, "high") >= high + 50 - 1e-9, 10));

                TestApp.Ui(() =>
                {
                    var count = chart.StockChartX1.RecordCount;
                    // A tick one minute later opens a new bar: the count grows by one, and the
                    // bar's open is the tick price and its volume the tick size, 3.
                    chart.PriceUpdate(symbol, DateTime.Now.AddMinutes(1), high + 60, 3);
                    Assert.Equal(count + 1, chart.StockChartX1.RecordCount);
                    Assert.Equal(high + 60, Last(chart, "open"));
                    Assert.Equal(3, Last(chart, "volume"));
                    // A tick for another symbol is ignored, so the new bar's low stays at its
                    // opening price, high + 60.
                    chart.PriceUpdate("OTHER-EQ", DateTime.Now.AddMinutes(1), 1, 1);
                    Assert.Equal(high + 60, Last(chart, "low"));
                });
            }
            finally
            {
                CloseCharts();
            }
        }

        [Fact]
        public void IntervalAndRange_SwitchFromTheChartToolbarAndTheFixedToolbar()
        {
            var symbol = Symbols(1)[0];
            Run(() =>
            {
                var chart = Open(symbol);
                // Setting SelectedItem does not apply it; the handler named by Click applies the
                // choice, as on the fixed toolbar below.
                chart.cboIntervalFrames.SelectedItem = "5M";
                Click(chart, "cboIntervalFrames_DropDownClosed");
                Assert.Equal(5, chart.m_BarSize);
                // Five-minute bars over one day: 375 / 5 = 75 records.
                Assert.Equal(75, chart.StockChartX1.RecordCount);
                Assert.Equal(symbol + " 5 Min", chart.document.Text);
                // The toolbar button shows the frame padded with leading spaces, exactly as
                // asserted.
                Assert.Equal("   5M", chart.mnuMTFC.Properties.Text);

                chart.cboDaysChart.SelectedItem = "3D";
                Click(chart, "cboDaysChart_DropDownClosed");
                Assert.Equal(3, chart.RangeDays);
                // Three days of five-minute bars: 3 × 75 = 225.
                Assert.Equal(225, chart.StockChartX1.RecordCount);

                Main.cboIntervalFrameFixed.SelectedItem = "Day";
                Click(Main, "cboIntervalFrameFixed_DropDownClosed");
                Assert.Equal(DataManager.Periodicity.Daily, chart.m_Periodicity);
                // The fixed toolbar changes the chart's periodicity to daily, giving 252 records
                // for the default month range.
                Assert.Equal(252, chart.StockChartX1.RecordCount);
                Assert.Equal(symbol + " Daily", chart.document.Text);
                Assert.Equal(" Day", Main.cmdMTFCFixed.Properties.Text);

                Main.cboDaysChartFixed.SelectedItem = "2Y";
                Click(Main, "cboDaysChartFixed_DropDownClosed");
                Assert.Equal(24, chart.RangeMonths);
                // A two-year range is 24 months, and the record count doubles to 2 × 252 = 504.
                Assert.Equal(504, chart.StockChartX1.RecordCount);
                Assert.Equal("    2Y", Main.cmdDayFixed.Properties.Text);

                // Back on an intraday frame the day range (3 days) is used again.
                Main.cboIntervalFrameFixed.SelectedItem = "1H";
                Click(Main, "cboIntervalFrameFixed_DropDownClosed");
                Assert.Equal(DataManager.Periodicity.Hourly, chart.m_Periodicity);
                // Seven hourly bars per day over the three-day range kept from before: 3 × 7 = 21.
                Assert.Equal(3 * 7, chart.StockChartX1.RecordCount);
            });
        }

        [Fact]
        public void PriceStyles_ApplyTheirBoxSize_AndTheLineStyleRebuildsTheSeries()
        {
            Run(() =>
            {
                var chart = Open(Symbols(1)[0]);
                // Picks a style on the fixed toolbar, fires its handler and answers the dialog it
                // raises by filling the text boxes in order with inputs and pressing the accept
                // button.
                Action<string, string[]> pick = (style, inputs) =>
                {
                    Main.cboPriceStyleChartFixed.SelectedItem = style;
                    Dialogs(() => Click(Main, "cboPriceStyleChartFixed_DropDownClosed"), f =>
                    {
                        var boxes = All(f).OfType<TextBox>().ToList();
                        for (var i = 0; i < inputs.Length; i++) boxes[i].Text = inputs[i];
                        ((IButtonControl)f.AcceptButton).PerformClick();
                    });
                };
                pick("Renko", new[] { "25" });
                Assert.Equal(PriceStyle.psRenko, chart.StockChartX1.PriceStyle);
                // Renko takes its box size from the single value entered.
                Assert.Equal(25, chart.StockChartX1.PriceStyleBoxSize);
                Assert.Equal("Renko", Main.cmdChartTypeFixed.Properties.Text.Trim());

                pick("Point & Figure", new[] { "10", "2" });
                Assert.Equal(PriceStyle.psPointAndFigure, chart.StockChartX1.PriceStyle);
                Assert.Equal(10, chart.StockChartX1.PriceStyleBoxSize);
                // Point & Figure takes box size 10 and reversal 2 from the two boxes, and the
                // day-separator menu is disabled.
                Assert.Equal(2, chart.StockChartX1.PriceStyleReversal);
                Assert.False(chart.mnuDaySeperator.Enabled);

                pick("Line Chart", new string[0]);
                Assert.Equal(PriceStyle.psPrice, chart.StockChartX1.PriceStyle);
                // The line style rebuilds the series: the open series is emptied to NullValue
                // while close keeps its values.
                Assert.Equal(AxStockChartX.NullValue, Last(chart, "open"));
                Assert.NotEqual(AxStockChartX.NullValue, Last(chart, "close"));

                pick("Candle Chart", new string[0]);
                // Going back to candles fills the open series again.
                Assert.NotEqual(AxStockChartX.NullValue, Last(chart, "open"));
                Assert.Equal("Candle", Main.cmdChartTypeFixed.Properties.Text);
            });
        }

        [Fact]
        public void Indicators_OverlayOrOwnPanel_AtMostTen_AndResetFromEitherPicker()
        {
            Run(() =>
            {
                var chart = Open(Symbols(1)[0]);
                var x = chart.StockChartX1;
                chart.AddIndicator("Simple Moving Average");
                // A moving average overlays the price panel, panel 0.
                Assert.Equal(0, x.get_SeriesPanel("SMA 1"));
                chart.AddIndicator("Relative Strength Index");
                Assert.Equal(2, x.get_SeriesPanel("RSI 1"));
                // RSI gets its own panel, number 2, bringing the panel count to 3, and adds an
                // overbought line keyed by the series name.
                Assert.Equal(3, x.PanelCount);
                Assert.Contains("hlineoverbRSI 1", chart.m_horzLines.Keys);

                // The fixed toolbar's study picker adds through the same path.
                Main.cboTechnicalAnalysisFixed.SelectedItem = "Exponential Moving Average";
                Click(Main, "cboTechnicalAnalysisFixed_DropDownClosed");
                Assert.Equal(0, x.get_SeriesPanel("EMA 1"));
                for (var i = 0; i < 7; i++) chart.AddIndicator("Exponential Moving Average");
                // Five base series plus ten indicators (SMA, RSI and eight EMAs) make 15, the
                // maximum.
                Assert.Equal(15, x.SeriesCount);
                Main.cboTechnicalAnalysisFixed.SelectedItem = "Average True Range";
                var refused = Dialogs(() => Click(Main, "cboTechnicalAnalysisFixed_DropDownClosed"));
                Assert.Contains("Maximum indicators added in the chart.", refused);
                // The eleventh indicator is refused and the series count stays at 15.
                Assert.Equal(15, x.SeriesCount);

                // A picker closed with nothing picked resets the indicators.
                Click(Main, "cboTechnicalAnalysisFixed_DropDownClosed");
                // After the reset only the five base series and two panels remain, the indicator
                // map is empty and the RSI overbought/oversold lines are gone.
                Assert.Equal(5, x.SeriesCount);
                Assert.Equal(2, x.PanelCount);
                Assert.Empty(chart.addedIndicatorMap);
                Assert.DoesNotContain(chart.m_horzLines.Keys, k => k.Contains("over"));
                chart.AddIndicator("Relative Strength Index");
                Assert.Equal(2, x.get_SeriesPanel("RSI 1"));
                // The chart's own indicator picker resets in the same way.
                Click(chart, "cboTechnicalAnalysis_DropDownClosed");
                Assert.Equal(5, x.SeriesCount);
            });
        }

        [Fact]
        public void DrawMenu_EachToolDrawsTheStudyItNames_AndDrawingsAreDeleted()
        {
            // Each draw-menu handler on the main form, paired with the study type it must draw.
            var tools = new Dictionary<string, StudyType>
            {
                { "mnuEllipse_Click", StudyType.ellipse }, { "mnuFibonacciArcs_Click", StudyType.fibonacciArcs },
                { "mnuFibonacciRetracements_Click", StudyType.FibonacciRetracements }, { "mnuFibonacciFan_Click", StudyType.FibonacciFan },
                { "mnuFibonacciTimeZones_Click", StudyType.timeCycles }, { "mnuTironeLevels_Click", StudyType.tironieLevels },
                { "mnuQuadrantLines_Click", StudyType.quadVector }, { "mnuRaffRegression_Click", StudyType.rafRegression },
                { "mnuErrorChannels_Click", StudyType.errorChannel }, { "mnuRectangle_Click", StudyType.rectangle },
                { "mnuFreehand_Click", StudyType.freehand }
            };
            // GetTempFileName creates an empty file, removed in finally.
            var file = Path.GetTempFileName();
            try
            {
                Run(() =>
                {
                    var chart = Open(Symbols(1)[0]);
                    foreach (var tool in tools)
                    {
                        Click(Main, tool.Key);
                        // Press and release at one point, then press at a second point, to place a
                        // study with two anchor points.
                        Press(chart.StockChartX1, "OnMouseDown", 100, 100);
                        Press(chart.StockChartX1, "OnMouseUp", 100, 100);
                        Press(chart.StockChartX1, "OnMouseDown", 300, 160);
                        chart.StockChartX1.SaveObjectTemplate(file);
                        // The last line of the saved object template describes the newest drawing,
                        // and its twelfth tab-separated field holds its study type name.
                        Assert.Equal(tool.Value.ToString(), File.ReadAllLines(file).Last().Split('\t')[11]);
                    }
                    // One line study per tool, eleven in all.
                    Assert.Equal(tools.Count, chart.StockChartX1.GetObjectCount(ObjectType.oblLineStudy));
                    // The fixed toolbar's delete command.
                    Click(Main, "cmdDelete_Click");
                    Assert.Equal(0, chart.StockChartX1.GetObjectCount(ObjectType.oblLineStudy));
                    // The delete command removes every line study and clears the thickness entries
                    // kept for them.
                    Assert.Empty(chart.ChartToolsThicknessDictionary);
                });
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void HorizontalAndVerticalLines_InNamedColours_AreSavedToHrzAndReadBack()
        {
            var symbols = Symbols(2);
            var file = Path.GetTempFileName();
            var settings = Main.AppSettings.ChartColorSettings;
            // The colour settings are shared by later tests, so the tool colour is restored in
            // finally.
            var toolColor = settings.ToolColor;
            try
            {
                Run(() =>
                {
                    // Set before the chart opens, so its tools are drawn in red.
                    settings.ToolColor = Color.Red;
                    var chart = Open(symbols[0]);
                    // The fixed toolbar's horizontal line, and a vertical line at the record clicked.
                    Click(Main, "cmdHorzLineFixed_Click");
                    Press(chart.StockChartX1, "OnMouseDown", 200, 100);
                    Press(chart.StockChartX1, "OnMouseUp", 200, 100);
                    Click(chart, "mnucVertLine_Click");
                    // Both lines are written to one file and then read into a second chart.
                    chart.HorzvertlinesWrite(file);

                    var other = Open(symbols[1]);
                    other.HorzvertlinesRead(file);
                    var horz = other.m_horzLines.Single(l => l.Key.StartsWith("hline")).Value;
                    Assert.Equal(Color.Red.ToArgb(), horz.color.ToArgb());
                    // The thickness read back is the one in the chart colour settings.
                    Assert.Equal(settings.ThickChartTools, horz.thickness);
                    var vert = other.m_vertLines.Single(l => l.Key.StartsWith("vline")).Value;
                    Assert.Equal(Color.Red.ToArgb(), vert.color.ToArgb());
                    // The vertical line keeps the x position of the record clicked on the first
                    // chart.
                    Assert.Equal(chart.m_vertLines.Values.Single().XValue, vert.XValue);
                });
            }
            finally
            {
                settings.ToolColor = toolColor;
                File.Delete(file);
            }
        }

        [Fact]
        public void ZoomScrollAndCrosshair()
        {
            Run(() =>
            {
                var x = Open(Symbols(1)[0]).StockChartX1;
                Click(Main, "cmdZoomIn_Click");
                // Zooming in on 375 records shows the last 250: records 126 to 375.
                Assert.Equal(375 - 250 + 1, x.FirstVisibleRecord);
                Assert.Equal(375, x.LastVisibleRecord);
                Click(Main, "cmdScrollLeft_Click");
                // Scrolling left moves the window by 25 records, to 101 to 350.
                Assert.Equal(126 - 25, x.FirstVisibleRecord);
                Assert.Equal(350, x.LastVisibleRecord);
                Click(Main, "cmdScrollRight_Click");
                Click(Main, "cmdScrollRight_Click");
                // Two steps to the right bring the window back to the last record; the second step
                // has no room left to move further.
                Assert.Equal(375, x.LastVisibleRecord);
                Click(Main, "cmdZoomOut_Click");
                Click(Main, "cmdZoomOut_Click");
                // Two zoom-outs show the chart from its first record.
                Assert.Equal(1, x.FirstVisibleRecord);
                Main.m_ActiveChart.menuCrossHair.PerformClick();
                Assert.True(x.CrossHairs);
                Main.m_ActiveChart.menuCrossHair.PerformClick();
                Assert.False(x.CrossHairs);
            });
        }

        [Fact]
        public void ChartColours_ArePickedInTheColourDialog()
        {
            Run(() =>
            {
                var x = Open(Symbols(1)[0]).StockChartX1;
                Dialogs(() => Click(Main, "mnuBackColor_Click"), f =>
                {
                    // Colour buttons in the dialog carry their colour in Tag; accepting applies
                    // LightCyan.
                    All(f).OfType<Button>().First(b => Color.LightCyan.Equals(b.Tag)).PerformClick();
                    ((IButtonControl)f.AcceptButton).PerformClick();
                });
                Assert.Equal(Color.LightCyan, x.ChartBackColor);
                Dialogs(() => Click(Main, "mnuGridColor_Click"), f =>
                {
                    All(f).OfType<Button>().First(b => Color.Navy.Equals(b.Tag)).PerformClick();
                    ((IButtonControl)f.CancelButton).PerformClick();
                });
                // Cancelling the grid dialog discards Navy, leaving the grid colour at Gainsboro.
                Assert.Equal(Color.Gainsboro, x.Gridcolor);
            });
        }

        [Fact]
        public void SaveChartToDisk_AndLoadItBackWithIndicatorsAndLines()
        {
            var symbol = Symbols(1)[0];
            // A Guid keeps the folder name unique, and finally deletes it with its contents.
            var folder = Path.Combine(Path.GetTempPath(), "charttests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                Run(() =>
                {
                    var chart = Open(symbol);
                    chart.AddIndicator("Relative Strength Index");
                    Click(Main, "cmdHorzLineFixed_Click");
                    // The user's horizontal line, told apart from the RSI overbought line whose
                    // key contains "over".
                    var level = chart.m_horzLines.Single(l => l.Key.StartsWith("hline") && !l.Key.Contains("over")).Value.YValue;
                    Dialogs(() => Click(Main, "mnuFileSaveChart_Click"), FileName(Path.Combine(folder, "mine")));
                    var saved = Directory.GetFiles(folder).Single();
                    // The saved name extends the chosen name with the periodicity, bar size,
                    // another number, symbol and exchange, in the order asserted.
                    Assert.EndsWith("mine_Minutely_1_1_" + symbol + "_NSE.cht", saved);
                    CloseCharts();

                    Dialogs(() => Click(Main, "mnuFileLoadChart_Click"), FileName(saved));
                    var loaded = Charts().Single();
                    Assert.Equal(symbol, loaded.m_Symbol);
                    Assert.StartsWith("Relative Strength Index ", loaded.addedIndicatorMap.Keys.Single());
                    Assert.Equal(3, loaded.StockChartX1.PanelCount);
                    // The level is compared to six decimal places.
                    Assert.Equal(level, loaded.m_horzLines.Single(l => l.Key.StartsWith("hline") && !l.Key.Contains("over")).Value.YValue, 6);
                    Assert.False(Main.loadfromChart);

                    // A file not named as a saved chart is refused, and the chart opened next is a new one.
                    CloseCharts();
                    // An empty file whose name does not follow the saved-chart pattern.
                    File.WriteAllText(Path.Combine(folder, "old.cht"), "");
                    var refused = Dialogs(() => Click(Main, "mnuFileLoadChart_Click"), FileName(Path.Combine(folder, "old.cht")));
                    Assert.Contains("Version of the saved chart is old/improper, please save a new chart and load it from disk.", refused);
                    // The refused load leaves nothing behind: a newly opened chart has no
                    // indicators.
                    Assert.Empty(Open(symbol).addedIndicatorMap);
                });
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void Template_IsSavedWithItsIndicators_AndLoadedOnAnotherChart()
        {
            var symbols = Symbols(2);
            var file = Path.Combine(Path.GetTempPath(), "charttests" + Guid.NewGuid().ToString("N") + ".sct");
            try
            {
                Run(() =>
                {
                    var chart = Open(symbols[0]);
                    chart.AddIndicator("Commodity Channel Index");
                    chart.StockChartX1.UpColor = Color.Blue;
                    Dialogs(() => Click(Main, "mnuFileSaveTemplate_Click"), FileName(file));
                    // The template file holds the indicator's name on a line of its own.
                    Assert.Contains("Commodity Channel Index 1", File.ReadAllLines(file));

                    var other = Open(symbols[1]);
                    Dialogs(() => Click(Main, "cmdTemplate_Click"), FileName(file));
                    // Loading the template on another chart recreates the CCI on panel 2 and
                    // copies the up colour.
                    Assert.Equal(2, other.StockChartX1.get_SeriesPanel("CCI 1"));
                    Assert.Equal(Color.Blue.ToArgb(), other.StockChartX1.UpColor.ToArgb());

                    // A name in a folder that does not exist saves nothing, and the user is told.
                    var missing = Path.Combine(Path.GetTempPath(), "charttests" + Guid.NewGuid().ToString("N"), "t.sct");
                    var refused = Dialogs(() => Click(Main, "mnuFileSaveTemplate_Click"), FileName(missing));
                    // The failure is reported in a message whose prefix is asserted.
                    Assert.Contains(refused, t => t.StartsWith("Unable to save the template: "));
                });
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void Print_OpensADialogForTheActiveChartOnly()
        {
            Run(() =>
            {
                Open(Symbols(1)[0]);
                var shown = 0;
                // Counts the dialogs shown and closes each one; with the chart active exactly one
                // appears.
                Dialogs(() => Click(Main, "cmdPrintChart_Click"), f => { shown++; f.Close(); });
                Assert.Equal(1, shown);
                Main.m_DocMan.ActiveDocument = Main.m_DocMan.GetDocumentByText("Default MW");
                Dialogs(() => Click(Main, "cmdPrintChart_Click"), f => { shown++; f.Close(); });
                // With the market watch active no print dialog opens, so the count stays 1.
                Assert.Equal(1, shown);
            });
        }

        [Fact]
        public void Excel_ExportsTheBars_ImportsThemAsAChart_AndRefusesAMalformedFile()
        {
            var folder = Path.Combine(Path.GetTempPath(), "charttests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var csv = Path.Combine(folder, "ABC~1.csv");
            var bad = Path.Combine(folder, "bad.csv");
            // A file without a Close column, used to check that a malformed import is refused.
            File.WriteAllLines(bad, new[] { "Date,Open,High,Low", "2024-01-01,1,2,1", "2024-01-02,1,2,1", "2024-01-03,1,2,1" });
            try
            {
                Run(() =>
                {
                    // Daily bars, one a day: the import pins hour 0 to noon of that day, so no two merge, whatever the clock.
                    var chart = Open(Symbols(1)[0]);
                    chart.cboIntervalFrames.SelectedItem = "Day";
                    Click(chart, "cboIntervalFrames_DropDownClosed");
                    Dialogs(() => Click(Main, "mnuFileExport_Click"), FileName(csv));
                    var lines = File.ReadAllLines(csv);
                    // The export begins with this header row, followed by one row per bar.
                    Assert.Equal("Date,Open,High,Low,Close,Volume", lines[0]);

                    Dialogs(() => Click(Main, "cmdImportExcel_Click"), FileName(csv));
                    var imported = (ctlChart)Main.m_DocMan.GetDocumentByText("Excel Chart").Client;
                    var last = lines.Last().Split(',');
                    // Every exported row except the header becomes a bar of the imported chart.
                    Assert.Equal(lines.Length - 1, imported.StockChartX1.RecordCount);
                    Assert.Equal(double.Parse(last[4], CultureInfo.InvariantCulture), Last(imported, "close"));
                    Assert.Equal(double.Parse(last[5], CultureInfo.InvariantCulture), Last(imported, "volume"));

                    var documents = Main.m_DocMan.Documents.Length;
                    var refused = Dialogs(() => Click(Main, "cmdImportExcel_Click"), FileName(bad));
                    Assert.Contains("Selection must be DateTime, Open, High, Low, Close, and optional volume.", refused);
                    // The refused import opens no document.
                    Assert.Equal(documents, Main.m_DocMan.Documents.Length);
                });
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
