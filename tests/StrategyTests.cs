using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GALNOTIA;
using GALNOTIA.modulusfe.platform;
using Modulus.Evo2;
using Modulus.Evo2.Interfaces;
using Modulus.TradeScript;
using Xunit;

namespace GALNOTIA.Tests
{
    /// <summary>
    /// The strategy tools: the genetic search for trading scripts and its settings dialog, the
    /// back-test report it scores with, expert advisors kept by the advisors' service, and the
    /// consensus report over a chart's advisors.
    /// </summary>
    public class StrategyTests
    {
        #region helpers

        private static T Field<T>(object target, string name)
        {
            Type type = target as Type ?? target.GetType();
            FieldInfo field = null;
            for (Type t = type; field == null && t != null; t = t.BaseType)
                field = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            return (T)field.GetValue(target is Type ? null : target);
        }

        private static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        private static object Call(object target, string name, params object[] args)
        {
            MethodInfo method = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        private static void Click(object target, string handler)
        {
            Call(target, handler, target, EventArgs.Empty);
        }

        /// <summary>
        /// Runs the action and closes every message box it shows, returning their texts.
        /// </summary>
        private static List<string> Messages(Action action)
        {
            var texts = new List<string>();
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!form.GetType().Name.Contains("MessageBox")) continue;
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    texts.Add(text != null ? (string)text.GetValue(form) : form.Text);
                    form.Close();
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return texts;
        }

        /// <summary>Bars made from closes: each bar opens at the previous close.</summary>
        private static void AppendBars(IDataAppendAble target, params double[] closes)
        {
            DateTime date = new DateTime(2024, 1, 1, 9, 15, 0);
            double open = closes[0];
            for (int i = 0; i < closes.Length; i++)
            {
                target.AppendRecord(date.AddMinutes(i), open, Math.Max(open, closes[i]) + 1, Math.Min(open, closes[i]) - 1, closes[i], 1000 + i);
                open = closes[i];
            }
        }

        private static double[] Wave(int count)
        {
            var closes = new double[count];
            for (int i = 0; i < count; i++)
                closes[i] = 100 + 10 * Math.Sin(i / 6.0) + i * 0.05;
            return closes;
        }

        private static ctlGeneticProgramming NewControl()
        {
            return new ctlGeneticProgramming(null, null);
        }

        private static Backtest BacktestOf(ctlGeneticProgramming control)
        {
            return Field<Backtest>(control, "oBacktest");
        }

        /// <summary>Fills the settings dialog with statements and numeric variables, as the user would.</summary>
        private static frmCreateGA NewSettings(string[] statements, params string[] vars)
        {
            var form = new frmCreateGA();
            foreach (string statement in statements)
            {
                Field<TextBox>(form, "txtStatement").Text = statement;
                Click(form, "cmdAddStatement_Click");
            }
            foreach (string var in vars)
            {
                string[] parts = var.Split(',');
                Field<TextBox>(form, "txtVarName").Text = parts[0];
                Field<TextBox>(form, "txtMax").Text = parts[1];
                Field<TextBox>(form, "txtMin").Text = parts[2];
                Field<TextBox>(form, "txtStep").Text = parts[3];
                Click(form, "cmdAddVar_Click");
            }
            return form;
        }

        /// <summary>The genomes the settings dialog builds when OK is pressed.</summary>
        private static List<Genome> Genomes(frmCreateGA form)
        {
            SetField(form, "_genomes", new List<Genome>());
            Assert.Empty(Messages(() => Click(form, "cmdOK_Click")));
            Assert.Equal(DialogResult.OK, form.DialogResult);
            return Field<List<Genome>>(typeof(frmCreateGA), "_genomes");
        }

        #endregion

        #region genetic programming settings (frmCreateGA)

        [Fact]
        public void Settings_BuildOneGenomePerIndividual_WithGenesInTheirRanges()
        {
            frmCreateGA form = NewSettings(new[] { "$MA($OHLC, $N1) $EOP $OHLC2", "$COMP CLOSE > $N12" }, "$N1,15,3,1", "$N12,40,20,5");
            Assert.Equal(new[] { "$N1,15,3,1", "$N12,40,20,5" }, Field<ListBox>(form, "lstNumericVars").Items.Cast<string>());

            List<Genome> genomes = Genomes(form);

            // 50 male and 50 female individuals, each once, with a pair of chromosomes per statement.
            Assert.Equal(100, genomes.Count);
            Assert.Equal(100, genomes.Distinct().Count());
            Assert.Equal(50, genomes.Count(g => g.Sex == Gender.Male));
            Assert.All(genomes, g => Assert.Equal(4, g.Chromosomes.Count));
            foreach (Gene gene in genomes.SelectMany(g => g.Genes).Where(g => g.Tag == "$N12" || g.Tag == "$N1"))
            {
                Assert.InRange(gene.Value, gene.Min, gene.Max);
                Assert.Equal(0, gene.Value % gene.StepSize);
            }
        }

        [Fact]
        public void Settings_RefuseBlankReversedOrZeroStepRanges()
        {
            foreach (string bad in new[] { "$N1,,5,1", "$N1,3,5,1", "$N1,15,5,0", "$N1,15,5,x" })
            {
                frmCreateGA form = null;
                List<string> shown = Messages(() => form = NewSettings(new string[0], bad));
                Assert.Equal(new[] { "Invalid values." }, shown);
                Assert.Empty(Field<ListBox>(form, "lstNumericVars").Items);
            }
        }

        [Fact]
        public void Settings_PreviewReplacesTwoDigitTags()
        {
            frmCreateGA form = NewSettings(new[] { "$MA10(CLOSE, 5) $EOP12 $OHLC11" });
            Assert.Equal("SMA(CLOSE, 5) = CLOSE", Field<TextBox>(form, "txtPreview").Text.Trim());
        }

        #endregion

        #region genetic search (ctlGeneticProgramming, TradeScriptGA)

        [Fact]
        public void Genome_BecomesBuyAndSellScripts()
        {
            var genome = new Genome();
            var buy = new Chromosome("YY$MA($OHLC, $N1) $EOP $N12") { Sex = Gender.Male };
            buy.Add(new Gene("$N12", 100, 1, 1, 42));
            buy.Add(new Gene("$N1", 20, 1, 1, 7));
            buy.Add(new Gene("$OHLC", 4, 1, 1, 2));
            buy.Add(new Gene("$EOP", 6, 1, 1, 5));
            buy.Add(new Gene("$MA", 6, 1, 1, 2));
            var sell = new Chromosome("YX$MA($OHLC, $N1) $EOP $N12") { Sex = Gender.Female };
            sell.Add(new Gene("$N12", 100, 1, 1, 0.5));
            sell.Add(new Gene("$N1", 20, 1, 1, 3));
            sell.Add(new Gene("$OHLC", 4, 1, 1, 4));
            sell.Add(new Gene("$EOP", 6, 1, 1, 1));
            sell.Add(new Gene("$MA", 6, 1, 1, 6));
            genome.Add(buy);
            genome.Add(sell);

            Assert.Equal("EMA(HIGH, 7) >= 42", TradeScriptGA.BuyScript(genome));
            Assert.Equal("TSMA(CLOSE, 3) < 0.5", TradeScriptGA.SellScript(genome));
        }

        [Fact]
        public void Search_ErrorFallsAndBestSystemIsShown()
        {
            ctlGeneticProgramming control = NewControl();
            AppendBars(BacktestOf(control), Wave(300));
            var ga = new TradeScriptGA(control) { PopulationSize = 40, InbreedingDistance = 10, MaxGenerations = 6 };
            ga.Genomes.AddRange(Genomes(NewSettings(new[] { "$MA($OHLC, $N1) $EOP $MA2($OHLC2, $N2)" }, "$N1,15,2,1", "$N2,40,16,2")));

            ga.Run();

            List<double> best = control.errorGraph1.Values[0];
            Assert.Equal(7, best.Count);
            for (int i = 1; i < best.Count; i++) Assert.True(best[i] <= best[i - 1]);
            Assert.True(best.Last() < 0.5, "a profitable system was found");
            Assert.Equal(TradeScriptGA.BuyScript(ga.BestGenome), Field<Control>(control, "txtBuyScript").Text);
            Assert.Equal(TradeScriptGA.SellScript(ga.BestGenome), Field<Control>(control, "txtSellScript").Text);
            Assert.DoesNotContain("$", Field<Control>(control, "txtBuyScript").Text);
            Assert.StartsWith("Total number of trades: ", Field<Control>(control, "lblReport").Text.Split('\n')[1]);
        }

        #endregion
    }
}
