// Stand-in for the outside trading-script engine that ctlGeneticProgramming (Backtest),
// frmCreateGA (Validator) and ConsensusReport (Alert) use. Scripts are parsed and evaluated by
// ScriptLanguage.cs over the bars given to each object; every result is computed from those bars.
// License is kept as given; the stand-in has no licence check of its own.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Modulus.Evo2.Interfaces;
using Modulus.TradeScript.Language;

namespace Modulus.TradeScript
{
    public class ScriptErrorEventArgs : EventArgs
    {
        public ScriptErrorEventArgs(string description) { Description = description; }
        public string Description { get; private set; }
    }

    /// <summary>Checks that a script parses: returns "" when it does, else "Error: ...".</summary>
    public class Validator
    {
        public string License { get; set; }

        /// <summary>Help for the last error found by Validate, "" when there was none.</summary>
        public string ScriptHelp { get; private set; } = "";

        public string Validate(string script)
        {
            ScriptHelp = "";
            try
            {
                Parser.Parse(script);
                return "";
            }
            catch (ScriptException e)
            {
                ScriptHelp = ScriptHelpText.For(e.Topic);
                return "Error: " + e.Message;
            }
        }
    }

    /// <summary>
    /// Runs buy/sell scripts over the loaded bars and reports the trades. A buy signal closes a
    /// short and opens a long; a sell signal closes a long and opens a short; the exit scripts
    /// close the long or short. Fills are at the bar's close, moved against the trade by the
    /// slippage fraction. A position still open at the last bar is closed there.
    /// </summary>
    public class Backtest : IDataAppendAble
    {
        readonly BarSeries _bars = new BarSeries();
        readonly List<DateTime> _dates = new List<DateTime>();

        public string License { get; set; }
        public event EventHandler<ScriptErrorEventArgs> OnScriptError;

        /// <summary>Help for the last script error, "" when the last run had none.</summary>
        public string ScriptHelp { get; private set; } = "";

        public int RecordCount { get { return _bars.Count; } }

        public void ClearRecords()
        {
            _bars.Clear();
            _dates.Clear();
        }

        public void AppendRecord(DateTime date, double open, double high, double low, double close, long volume)
        {
            _dates.Add(date);
            _bars.Add(open, high, low, close, volume);
        }

        class Trade
        {
            public bool Long;
            public int EntryBar, ExitBar;
            public double EntryPrice, ExitPrice;
            public double Profit { get { return Long ? ExitPrice - EntryPrice : EntryPrice - ExitPrice; } }
            public double Return { get { return Profit / EntryPrice; } }
        }

        /// <summary>
        /// Returns the report: "Back tested from A to B", 23 summary lines (line 1 the number of
        /// trades, line 7 the percent profit, line 22 the risk to reward ratio), a blank line,
        /// "Trade Log:" and one line per trade. On a script error it raises OnScriptError and
        /// returns "". A run with no trades still returns its report and raises OnScriptError
        /// with a description containing "no trades".
        /// </summary>
        public string RunBacktest(string buyScript, string sellScript, string exitLongScript, string exitShortScript, double slippage)
        {
            ScriptHelp = "";
            if (_bars.Count == 0)
            {
                Fail("No bars have been loaded for the back test.", HelpTopic.Data);
                return "";
            }
            double[] buy, sell, exitLong, exitShort;
            try
            {
                buy = Signals("buy", buyScript);
                sell = Signals("sell", sellScript);
                exitLong = Signals("exit long", exitLongScript);
                exitShort = Signals("exit short", exitShortScript);
            }
            catch (ScriptException e)
            {
                Fail(e.Message, e.Topic);
                return "";
            }

            var trades = new List<Trade>();
            Trade open = null;
            int n = _bars.Count;
            for (int i = 0; i < n; i++)
            {
                bool b = Node.IsTrue(buy[i]), s = Node.IsTrue(sell[i]);
                bool exited = false;
                if (open != null && ((open.Long && (s || Node.IsTrue(exitLong[i]))) || (!open.Long && (b || Node.IsTrue(exitShort[i])))))
                {
                    Close(open, i, slippage);
                    trades.Add(open);
                    exited = true;
                    open = null;
                }
                if (open == null && b != s && !(exited && trades[trades.Count - 1].Long == b))
                {
                    double close = _bars.Close[i];
                    open = new Trade { Long = b, EntryBar = i, EntryPrice = b ? close * (1 + slippage) : close * (1 - slippage) };
                }
            }
            bool openAtEnd = open != null;
            if (openAtEnd)
            {
                Close(open, n - 1, slippage);
                trades.Add(open);
            }

            string report = Report(trades, openAtEnd, slippage);
            if (trades.Count == 0)
                Fail("The back test generated no trades.", HelpTopic.None);
            return report;
        }

        double[] Signals(string name, string script)
        {
            if (script == null || script.Trim() == "") return new double[_bars.Count];
            try
            {
                return Parser.Parse(script).Evaluate(_bars);
            }
            catch (ScriptException e)
            {
                throw new ScriptException("In the " + name + " script: " + e.Message, e.Topic);
            }
        }

        void Close(Trade t, int bar, double slippage)
        {
            double close = _bars.Close[bar];
            t.ExitBar = bar;
            t.ExitPrice = t.Long ? close * (1 - slippage) : close * (1 + slippage);
        }

        void Fail(string description, HelpTopic topic)
        {
            ScriptHelp = ScriptHelpText.For(topic);
            if (OnScriptError != null) OnScriptError(this, new ScriptErrorEventArgs(description));
        }

        static string Num(double v)
        {
            if (double.IsPositiveInfinity(v)) return "Infinity";
            return v.ToString("0.00", CultureInfo.InvariantCulture);
        }

        string Date(int bar)
        {
            return _dates[bar].ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        }

        string Report(List<Trade> trades, bool openAtEnd, double slippage)
        {
            int count = trades.Count, longs = 0, wins = 0, losses = 0, barsIn = 0;
            int run = 0, maxWinRun = 0, maxLossRun = 0;
            double gain = 0, loss = 0, largestWin = 0, largestLoss = 0, equity = 1;
            double cumulative = 0, peak = 0, drawdown = 0;
            foreach (Trade t in trades)
            {
                double p = t.Profit;
                if (t.Long) longs++;
                barsIn += t.ExitBar - t.EntryBar + 1;
                equity *= 1 + t.Return;
                if (p > 0)
                {
                    wins++; gain += p; largestWin = Math.Max(largestWin, p);
                    run = run > 0 ? run + 1 : 1;
                    maxWinRun = Math.Max(maxWinRun, run);
                }
                else if (p < 0)
                {
                    losses++; loss += p; largestLoss = Math.Min(largestLoss, p);
                    run = run < 0 ? run - 1 : -1;
                    maxLossRun = Math.Max(maxLossRun, -run);
                }
                else run = 0;
                cumulative += p;
                peak = Math.Max(peak, cumulative);
                drawdown = Math.Max(drawdown, peak - cumulative);
            }
            double averageWin = wins > 0 ? gain / wins : 0;
            double averageLoss = losses > 0 ? loss / losses : 0;
            double riskToReward = averageWin > 0 ? -averageLoss / averageWin : (losses > 0 ? double.PositiveInfinity : 0);
            double profitFactor = loss < 0 ? gain / -loss : (gain > 0 ? double.PositiveInfinity : 0);

            var sb = new StringBuilder();
            Action<string> line = text => sb.Append(text).Append("\r\n");
            line("Back tested from " + Date(0) + " to " + Date(_bars.Count - 1));
            line("Total number of trades: " + count);                                     // 1
            line("Bars tested: " + _bars.Count);                                          // 2
            line("Long trades: " + longs);                                                // 3
            line("Short trades: " + (count - longs));                                     // 4
            line("Winning trades: " + wins);                                              // 5
            line("Losing trades: " + losses);                                             // 6
            line("Percent profit: " + Num((equity - 1) * 100) + "%");                     // 7
            line("Net profit: " + Num(gain + loss));                                      // 8
            line("Gross profit: " + Num(gain));                                           // 9
            line("Gross loss: " + Num(loss));                                             // 10
            line("Slippage: " + (slippage * 100).ToString("0.#####", CultureInfo.InvariantCulture) + "%"); // 11
            line("Largest winning trade: " + Num(largestWin));                            // 12
            line("Largest losing trade: " + Num(largestLoss));                            // 13
            line("Average trade: " + Num(count > 0 ? (gain + loss) / count : 0));         // 14
            line("Bars in the market: " + barsIn);                                        // 15
            line("Average winning trade: " + Num(averageWin));                            // 16
            line("Average losing trade: " + Num(averageLoss));                            // 17
            line("Percent winning trades: " + Num(count > 0 ? 100.0 * wins / count : 0) + "%"); // 18
            line("Maximum consecutive wins: " + maxWinRun);                               // 19
            line("Maximum consecutive losses: " + maxLossRun);                            // 20
            line("Maximum drawdown: " + Num(drawdown));                                   // 21
            line("Risk to reward ratio: " + Num(riskToReward));                           // 22
            line("Profit factor: " + Num(profitFactor));                                  // 23
            line("");
            line("Trade Log:");
            for (int i = 0; i < trades.Count; i++)
            {
                Trade t = trades[i];
                line((t.Long ? "Long" : "Short") + " entry " + Date(t.EntryBar) + " at " + Num(t.EntryPrice) +
                     ", exit " + Date(t.ExitBar) + " at " + Num(t.ExitPrice) +
                     (openAtEnd && i == trades.Count - 1 ? " (open at the end of the test)" : "") +
                     ", profit " + Num(t.Profit) + " (" + Num(t.Return * 100) + "%)");
            }
            return sb.ToString();
        }
    }

    public delegate void AlertEventHandler(string symbol, string alertName);

    /// <summary>
    /// Holds bars (dates are whatever number the caller keeps, e.g. Julian dates) and a script.
    /// Each AppendRecord, when OnAlert has a handler, evaluates the script over all records and
    /// raises OnAlert(Symbol, AlertName) if it is true on the last one. Records are numbered from
    /// 1 to RecordCount.
    /// </summary>
    public class Alert
    {
        readonly BarSeries _bars = new BarSeries();
        readonly List<double> _dates = new List<double>();
        string _script = "";
        Node _parsed;
        bool _failed;

        public string License { get; set; }
        public string Symbol { get; set; } = "";
        public string AlertName { get; set; } = "";

        public string AlertScript
        {
            get { return _script; }
            set { _script = value ?? ""; _parsed = null; _failed = false; }
        }

        public event AlertEventHandler OnAlert;
        /// <summary>Raised once per script when it does not parse; the alert then never fires.</summary>
        public event EventHandler<ScriptErrorEventArgs> OnScriptError;

        public int RecordCount { get { return _bars.Count; } }

        public void ClearRecords()
        {
            _bars.Clear();
            _dates.Clear();
        }

        public void AppendRecord(double date, double open, double high, double low, double close, int volume)
        {
            _dates.Add(date);
            _bars.Add(open, high, low, close, volume);
            if (OnAlert == null || _script.Trim() == "" || _failed) return;
            if (_parsed == null)
            {
                try
                {
                    _parsed = Parser.Parse(_script);
                }
                catch (ScriptException e)
                {
                    _failed = true;
                    if (OnScriptError != null) OnScriptError(this, new ScriptErrorEventArgs(e.Message));
                    return;
                }
            }
            double[] result = _parsed.Evaluate(_bars);
            if (Node.IsTrue(result[result.Length - 1]))
                OnAlert(Symbol, AlertName);
        }

        public void GetRecordByIndex(int index, ref double date, ref double open, ref double high, ref double low, ref double close, ref int volume)
        {
            if (index < 1 || index > _bars.Count)
                throw new ArgumentOutOfRangeException("index", "Records are numbered from 1 to " + _bars.Count + ".");
            int i = index - 1;
            date = _dates[i];
            open = _bars.Open[i];
            high = _bars.High[i];
            low = _bars.Low[i];
            close = _bars.Close[i];
            volume = (int)_bars.Volume[i];
        }
    }
}
