/*
 * Drives the strategy tools through their private controls and click handlers, reached by name.
 * Fill and Settings type statements and "tag,max,min,step" ranges into the settings dialog, whose
 * OK click leaves the starting genomes in a static list on the form's type. The search tests
 * either open the control from the Tools menu or build one directly and append bars to its back
 * test. The advisor tests run against a throw-away data folder from WithService. Each test asserts
 * on the message texts that Dialogs returns while an action runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using GALNOTIA.modulusfe.platform;
using Modulus.Evo2;
using Modulus.Evo2.Interfaces;
using Modulus.TradeScript;
using Nevron.UI.WinForm.Controls;
using Xunit;
using static GALNOTIA.Tests.TestApp;

namespace GALNOTIA.Tests
{
    /// <summary>
    /// The strategy tools: the genetic search for trading scripts (Tools > Genetic Programming)
    /// and its settings dialog, the back-test report it scores with, expert advisors kept by the
    /// advisors' service, and the consensus report over a chart's advisors.
    /// </summary>
    public class StrategyTests
    {
        #region helpers

        /// <summary>
        /// Reads the Text of a private control field looked up by name, so one helper serves
        /// buttons, labels and text boxes.
        /// </summary>
        private static string Text(object target, string control)
        {
            return Field<Control>(target, control).Text;
        }

        /// <summary>Fills the settings dialog as the user would: statements, then "tag,max,min,step" variables.</summary>
        private static void Fill(frmCreateGA form, string[] statements, params string[] vars)
        {
            foreach (string statement in statements)
            {
                Field<TextBox>(form, "txtStatement").Text = statement;
                Click(form, "cmdAddStatement_Click");
            }
            foreach (string var in vars)
            {
                // Each variable needs at least four comma-separated parts, because indexes 0 to 3
                // are read unchecked; "$N1, , , " still splits into four parts, one tag and three
                // blanks.
                string[] parts = var.Split(',');
                Field<TextBox>(form, "txtVarName").Text = parts[0];
                Field<TextBox>(form, "txtMax").Text = parts[1];
                Field<TextBox>(form, "txtMin").Text = parts[2];
                Field<TextBox>(form, "txtStep").Text = parts[3];
                Click(form, "cmdAddVar_Click");
            }
        }

        /// <summary>The settings dialog, filled and confirmed as a search's starting genomes.</summary>
        private static readonly Action<Form> Settings = form =>
        {
            // The handler may be offered any form that opens, so anything other than the settings
            // dialog is left alone.
            var settings = form as frmCreateGA;
            if (settings == null) return;
            Fill(settings, new[] { "$MA($OHLC, $N1) $EOP $MA2($OHLC2, $N2)" }, "$N1,15,2,1", "$N2,40,16,2");
            Click(settings, "cmdOK_Click");
        };

        private static ctlGeneticProgramming OpenGeneticProgramming()
        {
            Click(Main, "mnuGeneticProgramming_Click");
            // Single fails if the menu opened no genetic programming document or more than one,
            // which is how reuse of an open document is caught.
            return Main.m_DocMan.Documents.Select(d => d.Client).OfType<ctlGeneticProgramming>().Single();
        }

        private static void SetData(ctlGeneticProgramming control, string symbol, string bars)
        {
            Field<Control>(control, "txtSymbol").Text = symbol;
            // Interval 1 with "Minute" periodicity asks for one-minute bars; only the symbol and
            // the bar count vary between tests.
            Field<Control>(control, "txtInterval").Text = "1";
            Field<Control>(control, "txtBars").Text = bars;
            Field<Control>(control, "cboPeriodicity").Text = "Minute";
        }

        /// <summary>A control with bars loaded into its back test: each bar is "open,close".</summary>
        private static ctlGeneticProgramming WithBars(params string[] bars)
        {
            // Built directly rather than from the menu, so the control is in no document and needs
            // no closing.
            var control = new ctlGeneticProgramming(Main, Main.m_ctlData);
            // The back test is appended to through its IDataAppendAble interface, which exposes
            // AppendRecord.
            IDataAppendAble backtest = Field<Backtest>(control, "oBacktest");
            for (int i = 0; i < bars.Length; i++)
            {
                double[] oc = bars[i].Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                // Bars are one minute apart, with high one above and low one below the larger and
                // smaller of open and close, and a fixed volume of 1000; "100,110" becomes open
                // 100, high 111, low 99, close 110.
                backtest.AppendRecord(new DateTime(2024, 1, 1, 9, 15, 0).AddMinutes(i), oc[0], Math.Max(oc[0], oc[1]) + 1, Math.Min(oc[0], oc[1]) - 1, oc[1], 1000);
            }
            return control;
        }

        /// <summary>Points the advisors' service at an empty folder for the action.</summary>
        private static void WithService(Action action)
        {
            string saved = Service.DataFolder;
            // The Guid in "N" format gives a fresh folder name, so saved advisors from other runs
            // cannot leak in.
            Service.DataFolder = Path.Combine(Path.GetTempPath(), "StrategyTests" + Guid.NewGuid().ToString("N"));
            try
            {
                action();
            }
            finally
            {
                // The folder exists only if the action saved something, hence the check before the
                // recursive delete; restoring the saved path in the finally keeps later tests on
                // the real folder even when an assertion fails.
                if (Directory.Exists(Service.DataFolder)) Directory.Delete(Service.DataFolder, true);
                Service.DataFolder = saved;
            }
        }

        #endregion

        #region genetic programming settings (frmCreateGA)

        [Fact]
        public void Settings_BuildOneGenomePerIndividual_WithGenesInTheirRanges()
        {
            List<Genome> genomes = TestApp.Ui(() =>
            {
                var form = new frmCreateGA();
                Fill(form, new[] { "$MA($OHLC, $N1) $EOP $OHLC2", "AND CLOSE > $N12" }, "$N1,15,3,1", "$N12,40,20,5");
                Assert.Equal(new[] { "$N1,15,3,1", "$N12,40,20,5" }, Field<ListBox>(form, "lstNumericVars").Items.Cast<string>());
                // The genome list is static, so it is emptied first so that only this OK click's
                // genomes are counted.
                SetField(typeof(frmCreateGA), "_genomes", new List<Genome>());
                // No message is expected: both ranges are valid and both statements are accepted.
                Assert.Empty(Dialogs(() => Click(form, "cmdOK_Click")));
                Assert.Equal(DialogResult.OK, form.DialogResult);
                return Field<List<Genome>>(typeof(frmCreateGA), "_genomes");
            });

            // 50 male and 50 female individuals, each once, with a pair of chromosomes per statement.
            Assert.Equal(100, genomes.Distinct().Count());
            Assert.Equal(100, genomes.Count);
            Assert.Equal(50, genomes.Count(g => g.Sex == Gender.Male));
            // Two statements give four chromosomes, one pair each.
            Assert.All(genomes, g => Assert.Equal(4, g.Chromosomes.Count));
            foreach (Gene gene in genomes.SelectMany(g => g.Genes).Where(g => g.Tag == "$N12" || g.Tag == "$N1"))
            {
                Assert.InRange(gene.Value, gene.Min, gene.Max);
                // With a step of 5 and a range of 20 to 40, the only legal $N12 values are 20, 25,
                // 30, 35 and 40; $N1 with step 1 may take any whole value from 3 to 15.
                Assert.Equal(0, gene.Value % gene.StepSize);
            }

            // The twelfth variable alone: its statement holds no "$N1", so no gene is looked up for it.
            List<Genome> twelfth = TestApp.Ui(() =>
            {
                var form = new frmCreateGA();
                Fill(form, new[] { "CLOSE > $N12" }, "$N12,40,20,5");
                Assert.Empty(Dialogs(() => Click(form, "cmdOK_Click")));
                return Field<List<Genome>>(typeof(frmCreateGA), "_genomes");
            });
            Assert.Equal(100, twelfth.Count);
            Assert.All(twelfth.SelectMany(g => g.Genes), gene => Assert.Equal("$N12", gene.Tag));
        }

        [Fact]
        public void Settings_RefuseBlankReversedOrZeroStepRanges()
        {
            // Four rejected inputs: all three numbers blank, a maximum of 3 below a minimum of 5,
            // a zero step, and a step that is not a number.
            foreach (string bad in new[] { "$N1, , , ", "$N1,3,5,1", "$N1,15,5,0", "$N1,15,5,x" })
            {
                TestApp.Ui(() =>
                {
                    var form = new frmCreateGA();
                    // No statements are added, so the only message must come from the rejected
                    // variable.
                    Assert.Equal(new[] { "Invalid values." }, Dialogs(() => Fill(form, new string[0], bad)));
                    // A rejected range must not reach the variables list.
                    Assert.Empty(Field<ListBox>(form, "lstNumericVars").Items);
                });
            }
        }

        [Fact]
        public void Settings_PreviewReplacesTwoDigitTags()
        {
            string preview = TestApp.Ui(() =>
            {
                var form = new frmCreateGA();
                Fill(form, new[] { "$MA10(CLOSE, 5) $EOP12 $OHLC11" });
                return Text(form, "txtPreview");
            });
            // The numbered tags are read by their names alone: $MA10 becomes SMA, $EOP12 becomes
            // "=", and $OHLC11 becomes CLOSE; Trim drops any surrounding whitespace.
            Assert.Equal("SMA(CLOSE, 5) = CLOSE", preview.Trim());
        }

        #endregion

        #region genetic search (ctlGeneticProgramming, TradeScriptGA)

        [Fact]
        public void GeneticProgramming_FromToolsMenu_SearchesHistoryUntilStopped()
        {
            // Takes the trading symbol of the first EQ-series contract on NSE, which is expected
            // to have history to search.
            string symbol = TestApp.Ui(() => Main.ContractDictionary["NSE"].Values.First(c => c.StrSeries == "EQ").StrTrdSymbol);
            TestApp.Ui(() =>
            {
                ctlGeneticProgramming control = OpenGeneticProgramming();
                // Opening the tool again must return the same control rather than a second
                // document.
                Assert.Same(control, OpenGeneticProgramming());
                SetData(control, symbol, "300");
                List<double> best = null;
                // Settings answers the settings dialog, and the last callback is the user's Stop
                // press.
                List<string> shown = Dialogs(() => Click(control, "cmdRun_Click"), Settings, () =>
                {
                    // The user presses Stop once four generations are in the error graph.
                    if (control.errorGraph1.Values.Count > 0 && control.errorGraph1.Values[0].Count >= 4 && Text(control, "cmdRun") == "&Stop")
                        Click(control, "cmdRun_Click");
                });
                Assert.Empty(shown);
                Assert.Equal("&Run", Text(control, "cmdRun"));
                best = control.errorGraph1.Values[0];
                Assert.True(best.Count >= 4);
                // The best error per generation must never rise from one generation to the next.
                for (int i = 1; i < best.Count; i++) Assert.True(best[i] <= best[i - 1]);
                // Over the whole run the last best error must be strictly below the first, so the
                // search actually improved.
                Assert.True(best.Last() < best.First());
                // The buy script must be the Settings statement with every tag filled in: two
                // moving averages of a price field joined by one operator token.
                Assert.Matches(@"^(S|E|V|W|T|TS)MA\((OPEN|HIGH|LOW|CLOSE), \d+\) \S+ (S|E|V|W|T|TS)MA\((OPEN|HIGH|LOW|CLOSE), \d+\)$", Text(control, "txtBuyScript"));
                Assert.Contains("Total number of trades: ", Text(control, "lblReport"));
                ((NUIDocument)control.Parent).Close();
            });
        }

        [Fact]
        public void GeneticProgramming_RefusesUnknownSymbolsZeroBarsAndMissingHistory()
        {
            var contract = new Contract { Exchange = "NSE", Token = "99999", StrTrdSymbol = "NOBARS-EQ", StrSeries = "EQ" };
            TestApp.Ui(() =>
            {
                // A contract that resolves by symbol but has no history, so the last two checks
                // get past the symbol test.
                Main.ContractDictionary["NSE"]["99999"] = contract;
                ctlGeneticProgramming control = OpenGeneticProgramming();
                try
                {
                    SetData(control, "NOSUCH-EQ", "300");
                    // The message text is matched exactly as the control shows it.
                    Assert.Equal(new[] { "Trading Symbol does not exit." }, Dialogs(() => Click(control, "cmdRun_Click")));
                    SetData(control, "NOBARS-EQ", "0");
                    Assert.Equal(new[] { "Bars cannot be zero." }, Dialogs(() => Click(control, "cmdRun_Click")));

                    // The broker has no history for this contract: the search does not start.
                    SetData(control, "NOBARS-EQ", "300");
                    Assert.Equal(new[] { "Couldn't load data." }, Dialogs(() => Click(control, "cmdRun_Click"), Settings));
                    Assert.Equal("&Run", Text(control, "cmdRun"));
                    Assert.Empty(control.errorGraph1.Values);

                    // The user declines a history above 1,000 bars: the search does not start either.
                    SetData(control, "NOBARS-EQ", "2000");
                    // "No" answers the question about a history above 1,000 bars, before the
                    // settings dialog would be needed.
                    Assert.Single(Dialogs(() => Click(control, "cmdRun_Click"), "No", Settings), t => t.StartsWith("It is recommended to use less than 1,000 records."));
                    Assert.Equal("&Run", Text(control, "cmdRun"));
                    Assert.Empty(control.errorGraph1.Values);
                }
                finally
                {
                    // Removing the contract in the finally keeps the shared contract table as it
                    // was for other tests.
                    Main.ContractDictionary["NSE"].Remove("99999");
                    ((NUIDocument)control.Parent).Close();
                }
            });
        }

        [Fact]
        public void ScriptError_IsReportedThroughOnScriptError_AndEndsTheSearch()
        {
            TestApp.Ui(() =>
            {
                ctlGeneticProgramming control = WithBars("100,101", "101,99", "99,102", "102,103");
                int trades;
                double riskToReward, profitPercent;
                // A run without trades is not reported.
                Assert.Empty(Dialogs(() => control.RunBacktest(out trades, out riskToReward, out profitPercent, "CLOSE > 1000", "CLOSE < 0")));

                var ga = new TradeScriptGA(control);
                // A search is attached and the button set to "&Stop" so that the control behaves
                // as if a search were running when the error arrives.
                SetField(control, "ga", ga);
                Field<Control>(control, "cmdRun").Text = "&Stop";
                // A period of 0 for SMA makes the buy script fail.
                List<string> shown = Dialogs(() => control.RunBacktest(out trades, out riskToReward, out profitPercent, "SMA(CLOSE, 0) > CLOSE", "CLOSE < OPEN"));
                Assert.Single(shown);
                Assert.StartsWith("Your script generated an error:\r\nIn the buy script: The period of SMA must be at least 1.", shown[0]);
                Assert.True(control.Stop);
                // The error must stop both the control and its search and put the button back to
                // "&Run".
                Assert.True(ga.Stop);
                Assert.Equal("&Run", Text(control, "cmdRun"));
            });
        }

        [Fact]
        public void Backtest_ReportFiguresAreReadInAnyCulture()
        {
            TestApp.Ui(() =>
            {
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                // German culture writes decimals with a comma, so report figures formatted and
                // parsed by culture would go wrong here.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    // Long 110 -> 115, short 115 -> 108, long 108 -> 100, short 100 -> 100 (closed at the end).
                    ctlGeneticProgramming control = WithBars("100,100", "100,110", "110,120", "120,115", "115,105", "105,108", "108,100");
                    int trades;
                    double riskToReward, profitPercent;
                    control.RunBacktest(out trades, out riskToReward, out profitPercent, "CLOSE > OPEN", "CLOSE < OPEN");

                    Assert.Equal(4, trades);
                    Assert.InRange(profitPercent, 2.6, 2.75);       // 1.04545 * 1.06087 * 0.92593 - 1
                    Assert.InRange(riskToReward, 0.64, 0.69);       // average loss (8 + slippage) / 2 against average win 6
                    string[] report = Text(control, "lblReport").Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    // Seven one-minute bars starting at 09:15 end at 09:21; the first line is the
                    // tested span.
                    Assert.Equal("2024-01-01 09:15 to 2024-01-01 09:21", report[0]);
                    Assert.Equal("Total number of trades: 4", report[1]);
                    Assert.Equal(15, report.Length);
                    // The report has exactly 15 non-empty lines, and these four headings must not
                    // be among them.
                    Assert.DoesNotContain(report, line => line.StartsWith("Bars tested") || line.StartsWith("Slippage") || line.StartsWith("Bars in the market") || line.StartsWith("Percent winning"));
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                }
            });
        }

        #endregion

        #region expert advisors and the consensus report

        [Fact]
        public void ExpertAdvisors_AreSavedListedLoadedAndDeleted()
        {
            WithService(() =>
            {
                var io = new ExpertAdvisorIO();
                // The message template "[Buy|Sell] now" holds the choice that ParseMessage fills
                // in.
                io.SaveExpertAdvisor(new ExpertAdvisor("Crossing", "Fast over slow", "EMA(CLOSE, 3) > EMA(CLOSE, 8)", "EMA(CLOSE, 3) < EMA(CLOSE, 8)", "[Buy|Sell] now", frmMain.LicenseKey, false));

                ExpertAdvisor listed = io.LoadExpertAdvisors()["Crossing"];
                // The listed entry is passed back in to load the full advisor, scripts included.
                ExpertAdvisor loaded = io.LoadExpertAdvisor(listed);
                Assert.Equal("EMA(CLOSE, 3) < EMA(CLOSE, 8)", loaded.SellScript);
                // For a sell signal, "[Buy|Sell]" becomes "Sell" and the signal name is put in
                // front: "Sell : Sell now".
                Assert.Equal("Sell : Sell now", loaded.ParseMessage(ExpertAdvisor.BuyOrSell.Sell));

                io.DeleteExpertAdvisor(listed);
                // Deleting the only advisor must leave the list empty.
                Assert.Empty(io.LoadExpertAdvisors());
            });
        }

        [Fact]
        public void PublicAdvisor_IsNotDeletedWithoutItsLicence()
        {
            WithService(() =>
            {
                var io = new ExpertAdvisorIO();
                // Saved as public under a licence key other than the app's own.
                io.SaveExpertAdvisor(new ExpertAdvisor("Shared", "", "CLOSE > OPEN", "CLOSE < OPEN", "", "Public", true));

                ExpertAdvisor listed = io.LoadExpertAdvisors()["Shared"];
                Assert.True(listed.IsPublic);
                var refused = Assert.Throws<ExpertAdvisorIOException>(() => io.DeleteExpertAdvisor(listed));
                Assert.Equal("You do not have permission to delete this expert advisor", refused.Message);
                // The refused delete must leave the advisor on disk.
                Assert.True(io.LoadExpertAdvisors().ContainsKey("Shared"));
            });
        }

        [Fact]
        public void ConsensusReport_RanksTheChartsAdvisorsOverTheLastBars()
        {
            // Takes the second EQ contract on NSE.
            string symbol = TestApp.Ui(() => Main.ContractDictionary["NSE"].Values.Where(c => c.StrSeries == "EQ").Skip(1).First().StrTrdSymbol);
            WithService(() => TestApp.Ui(() =>
            {
                var io = new ExpertAdvisorIO();
                io.SaveExpertAdvisor(new ExpertAdvisor("Always Up", "", "CLOSE > 0", "CLOSE < 0", "", frmMain.LicenseKey, false));
                io.SaveExpertAdvisor(new ExpertAdvisor("Candles", "", "CLOSE > OPEN", "CLOSE <= OPEN", "", frmMain.LicenseKey, false));
                Main.CreateNewChart("NSE", symbol);
                ctlChart chart = Main.m_DocMan.Documents.Select(d => d.Client).OfType<ctlChart>().Last(c => c.m_Symbol == symbol);
                try
                {
                    // The chart has no advisors, so the report loads the saved ones onto it.
                    Assert.Empty(Dialogs(() => Click(chart, "mnuConsensusReport_Click"), form =>
                    {
                        // The report's dialog has one text box, for the number of bars, and is
                        // confirmed with its OK button.
                        form.Controls.OfType<TextBox>().Single().Text = "10";
                        form.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                    }));
                    // The report opens as its own window, found by the title that starts with the
                    // symbol.
                    Form report = Application.OpenForms.Cast<Form>().Single(f => f.Text.StartsWith("Consensus Report: " + symbol));
                    Assert.Equal(new[] { "Always Up", "Candles" }, chart._expertAdvisors.Select(ea => ea.Name).OrderBy(n => n));
                    Assert.True(chart._consensusReportRan);

                    // The last 11 bars: "Always Up" is bullish on each, "Candles" on the up bars.
                    AxPiCHARTLib.AxStockChartX chartX = chart.StockChartX1;
                    // Eleven indices, from RecordCount minus 10 through RecordCount, are the bars
                    // the report counts for "the last 10 bars"; up counts those whose close is
                    // above their open.
                    int up = Enumerable.Range(chartX.RecordCount - 10, 11).Count(r => chartX.get_ValueByIndex(symbol + ".close", r) > chartX.get_ValueByIndex(symbol + ".open", r));
                    // Each advisor scores its majority direction times one minus minority over
                    // majority, and zero on a tie; with 7 up and 4 down, Candles scores 1 - 4/7 =
                    // 0.43, and with 4 up it scores -0.43.
                    double candles = up == 11 - up ? 0 : (up > 11 - up ? 1 : -1) * (1 - (double)Math.Min(up, 11 - up) / Math.Max(up, 11 - up));
                    // The ranking averages the two advisors' scores and maps the -1 to 1 range
                    // onto 0 to 1; Always Up scores 1, so 7 up bars give (1 + 0.43) / 2 = 0.71.
                    string ranking = ((1 + candles) / 2).ToString("0.00", CultureInfo.InvariantCulture);
                    Assert.StartsWith("Ranking over the last 10 bars: " + ranking, report.Controls.OfType<Label>().Single().Text);
                    string text = report.Controls.OfType<RichTextBox>().Single().Text;
                    Assert.Contains("The 'Always Up' expert advisor generated 11 bullish signals and 0 bearish signals within the previous 10 bars:", text);
                    Assert.Contains("The 'Candles' expert advisor generated " + up + " bullish signal", text);
                    // The newest bar, at index RecordCount, must show a bullish signal labelled
                    // with its date converted from the chart's Julian date.
                    Assert.Contains("Bullish Signal " + chartX.FromJulianDate(chartX.get_JDateByIndex(chartX.RecordCount)), text);
                    report.Close();
                }
                finally
                {
                    // The chart is closed even on failure so that later tests do not find it among
                    // the documents.
                    chart.document.Close();
                }
            }));
        }

        #endregion
    }
}
