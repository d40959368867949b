// Stands in for the broker's market side (its server can't be had): the contract master built from
// Ray/Data/contracts.json, a seeded random walk per underlying that gives every price, live or
// historical, and the bars made from that walk.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Ray
{
    internal enum InstrumentKind { Equity, Index, Future, Option, Spot }

    /// <summary>One listed contract of the stand-in broker.</summary>
    internal sealed class Instrument
    {
        public string Exchange;
        public string Token;
        public string Segment;          // key of the contract master answer: NSE, NSE-IND, NSE-FUT, NSE-OPT, MCX, BSE, BSE-IND, CDS-UND
        public string Symbol;           // master "symbol": words separated by spaces
        public string TradingSymbol;
        public string Name;             // underlying name
        public string Series;           // EQ, INDEX, FUT, OPT, SPOT
        public string ExpiryText;       // MAR25 (futures), 27MAR25 (options)
        public DateTime Expiry;         // expiry day, 15:30
        public double Strike;
        public string OptionType;       // CE, PE
        public int Lot;
        public double Tick;
        public int Decimals;
        public double CircuitPct;
        public int MeanLotsPerMinute;
        public InstrumentKind Kind;
        public Walk Walk;
        public ulong Id;

        public bool IsIndex { get { return Kind == InstrumentKind.Index; } }
    }

    /// <summary>
    /// The log-price path of one underlying. Daily closes follow a mean-reverting walk from a
    /// fixed origin day; inside a day the path is a bridge from the previous close to the day's
    /// close on a minute grid, and inside a minute a bridge on a second grid. Every value comes
    /// from a hash of (seed, walk, day, minute, second), so any instant can be priced on its own
    /// and the same instant always has the same price.
    /// </summary>
    internal sealed class Walk
    {
        public string Name;
        public double Base;
        public double Vol;              // annual volatility, as a fraction
        public ulong Id;
        public readonly List<double> Daily = new List<double> { 0.0 };
        public readonly Dictionary<int, double[]> MinuteBridges = new Dictionary<int, double[]>();
        public long SecondKey = -1;
        public double[] SecondBridge;
    }

    internal sealed class Market
    {
        public static readonly DateTime Origin = new DateTime(2015, 1, 1);
        private const double Reversion = 0.02;
        private const double Rate = 0.07;

        private readonly ulong _seed;
        public readonly Dictionary<string, int> ExchangeCodes = new Dictionary<string, int>();
        public readonly Dictionary<int, string> ExchangeNames = new Dictionary<int, string>();
        public readonly Dictionary<string, Dictionary<string, Instrument>> Instruments = new Dictionary<string, Dictionary<string, Instrument>>();
        private readonly Dictionary<string, Walk> _walks = new Dictionary<string, Walk>();
        private readonly object _sync = new object();

        /// <summary>
        /// The whole contract master is built from the local file and today's date. Derivative and
        /// commodity tokens are composed by formula from an id, a month index and a strike slot.
        /// </summary>
        public Market(string contractsFile, DateTime today)
        {
            var root = JObject.Parse(File.ReadAllText(contractsFile));
            _seed = (ulong)(long)root["seed"];
            foreach (var p in ((JObject)root["exchange_codes"]).Properties())
            {
                ExchangeCodes[p.Name] = (int)p.Value;
                ExchangeNames[(int)p.Value] = p.Name;
            }

            // Only the next three monthly expiries, each on the last Thursday at 15:30, are
            // listed; the NFO, MCX and CDS futures and the options all share these dates.
            var expiries = MonthlyExpiries(today, 3);
            foreach (JObject e in (JArray)root["equities"])
            {
                string sym = (string)e["symbol"];
                var walk = NewWalk(sym, (double)e["price"], (double)e["vol"]);
                Add(new Instrument { Exchange = "NSE", Segment = "NSE", Token = (string)e["nse"], Symbol = sym, TradingSymbol = sym + "-EQ", Name = sym, Series = "EQ", Lot = 1, Tick = 0.05, Decimals = 2, CircuitPct = 0.20, MeanLotsPerMinute = 400, Kind = InstrumentKind.Equity, Walk = walk });
                Add(new Instrument { Exchange = "BSE", Segment = "BSE", Token = (string)e["bse"], Symbol = sym, TradingSymbol = sym, Name = sym, Series = "EQ", Lot = 1, Tick = 0.05, Decimals = 2, CircuitPct = 0.20, MeanLotsPerMinute = 150, Kind = InstrumentKind.Equity, Walk = walk });
                int lot = (int?)e["lot"] ?? 0;
                if (lot > 0)
                    AddDerivatives(sym, (int)e["nse"] - 1000, walk, lot, (double?)e["step"] ?? 0, (bool?)e["options"] ?? false, 1, 5, expiries);
            }
            foreach (JObject i in (JArray)root["indices"])
            {
                string name = (string)i["name"];
                string exch = (string)i["exchange"];
                var walk = NewWalk(name, (double)i["price"], (double)i["vol"]);
                Add(new Instrument { Exchange = exch, Segment = exch + "-IND", Token = (string)i["token"], Symbol = name, TradingSymbol = name, Name = name, Series = "INDEX", Lot = 1, Tick = 0.01, Decimals = 2, Kind = InstrumentKind.Index, Walk = walk });
                string fo = (string)i["fo"];
                if (fo != null)
                    AddDerivatives(fo, 900 + (int)i["token"] % 100, walk, (int)i["lot"], (double)i["step"], (bool?)i["options"] ?? false, 2, 10, expiries);
            }
            foreach (JObject c in (JArray)root["commodities"])
            {
                string sym = (string)c["symbol"];
                var walk = NewWalk(sym, (double)c["price"], (double)c["vol"]);
                double tick = (double)c["tick"];
                foreach (var exp in expiries)
                {
                    string mmmyy = exp.ToString("MMMyy", CultureInfo.InvariantCulture).ToUpperInvariant();
                    Add(new Instrument { Exchange = "MCX", Segment = "MCX", Token = (1100000000 + (int)c["id"] * 1000000 + MonthIndex(exp) * 1000 + 999).ToString(), Symbol = sym + " " + mmmyy + " FUT", TradingSymbol = sym + mmmyy.Substring(3) + mmmyy.Substring(0, 3) + "FUT", Name = sym, Series = "FUT", ExpiryText = mmmyy, Expiry = exp, Lot = (int)c["lot"], Tick = tick, Decimals = Decimals(tick), CircuitPct = 0.06, MeanLotsPerMinute = 10, Kind = InstrumentKind.Future, Walk = walk });
                }
            }
            foreach (JObject c in (JArray)root["currencies"])
            {
                string sym = (string)c["symbol"];
                var walk = NewWalk(sym, (double)c["price"], (double)c["vol"]);
                double tick = (double)c["tick"];
                Add(new Instrument { Exchange = "CDS", Segment = "CDS-UND", Token = (string)c["token"], Symbol = sym, TradingSymbol = sym, Name = sym, Series = "SPOT", Lot = (int)c["lot"], Tick = tick, Decimals = 4, Kind = InstrumentKind.Spot, Walk = walk });
                foreach (var exp in expiries)
                {
                    string mmmyy = exp.ToString("MMMyy", CultureInfo.InvariantCulture).ToUpperInvariant();
                    Add(new Instrument { Exchange = "CDS", Segment = "NSE-FUT", Token = (1200000000 + (int)c["id"] * 1000000 + MonthIndex(exp) * 1000 + 999).ToString(), Symbol = sym + " " + mmmyy + " FUT", TradingSymbol = sym + mmmyy.Substring(3) + mmmyy.Substring(0, 3) + "FUT", Name = sym, Series = "FUT", ExpiryText = mmmyy, Expiry = exp, Lot = (int)c["lot"], Tick = tick, Decimals = 4, CircuitPct = 0.03, MeanLotsPerMinute = 50, Kind = InstrumentKind.Future, Walk = walk });
                }
            }
        }

        private static int Decimals(double tick)
        {
            return tick >= 1 ? 2 : Math.Max(2, (int)Math.Ceiling(-Math.Log10(tick) - 1e-9));
        }

        private Walk NewWalk(string name, double price, double vol)
        {
            var w = new Walk { Name = name, Base = price, Vol = vol / 100.0, Id = Hash(Fnv(name)) };
            _walks[name] = w;
            return w;
        }

        private void Add(Instrument inst)
        {
            inst.Id = Hash(Fnv(inst.Exchange + "|" + inst.Token));
            Dictionary<string, Instrument> byToken;
            if (!Instruments.TryGetValue(inst.Exchange, out byToken))
                Instruments[inst.Exchange] = byToken = new Dictionary<string, Instrument>();
            byToken[inst.Token] = inst;
        }

        /// <summary>
        /// NFO futures for the listed months and, when asked, options on the first
        /// <paramref name="optionMonths"/> months with strikes around the base price.
        /// </summary>
        private void AddDerivatives(string name, int uid, Walk walk, int lot, double step, bool options, int optionMonths, int strikesEachSide, List<DateTime> expiries)
        {
            for (int m = 0; m < expiries.Count; m++)
            {
                var exp = expiries[m];
                string mmmyy = exp.ToString("MMMyy", CultureInfo.InvariantCulture).ToUpperInvariant();
                int tokenBase = 40000000 + uid * 1000000 + MonthIndex(exp) * 1000;
                Add(new Instrument { Exchange = "NFO", Segment = "NSE-FUT", Token = (tokenBase + 999).ToString(), Symbol = name + " " + mmmyy + " FUT", TradingSymbol = name + mmmyy.Substring(3) + mmmyy.Substring(0, 3) + "FUT", Name = name, Series = "FUT", ExpiryText = mmmyy, Expiry = exp, Lot = lot, Tick = 0.05, Decimals = 2, CircuitPct = 0.10, MeanLotsPerMinute = 20, Kind = InstrumentKind.Future, Walk = walk });
                if (!options || m >= optionMonths || step <= 0)
                    continue;
                string dd = exp.ToString("dd", CultureInfo.InvariantCulture);
                double centre = Math.Round(walk.Base / step) * step;
                for (int s = -strikesEachSide; s <= strikesEachSide; s++)
                {
                    double strike = centre + s * step;
                    if (strike <= 0)
                        continue;
                    string k = strike.ToString("0.##", CultureInfo.InvariantCulture);
                    for (int t = 0; t < 2; t++)
                    {
                        string type = t == 0 ? "CE" : "PE";
                        Add(new Instrument { Exchange = "NFO", Segment = "NSE-OPT", Token = (tokenBase + (s + strikesEachSide) * 2 + t).ToString(), Symbol = name + " " + dd + " " + mmmyy + " " + k + " " + type, TradingSymbol = name + dd + mmmyy + k + type, Name = name, Series = "OPT", ExpiryText = dd + mmmyy, Expiry = exp, Strike = strike, OptionType = type, Lot = lot, Tick = 0.05, Decimals = 2, MeanLotsPerMinute = 50, Kind = InstrumentKind.Option, Walk = walk });
                    }
                }
            }
        }

        private static int MonthIndex(DateTime d)
        {
            return (d.Year % 10) * 12 + d.Month - 1;
        }

        /// <summary>The next monthly expiries (last Thursday of the month, 15:30) not before today.</summary>
        private static List<DateTime> MonthlyExpiries(DateTime today, int count)
        {
            var list = new List<DateTime>();
            var month = new DateTime(today.Year, today.Month, 1);
            while (list.Count < count)
            {
                var last = month.AddMonths(1).AddDays(-1);
                while (last.DayOfWeek != DayOfWeek.Thursday)
                    last = last.AddDays(-1);
                if (last >= today.Date)
                    list.Add(last.AddHours(15).AddMinutes(30));
                month = month.AddMonths(1);
            }
            return list;
        }

        public Instrument Find(string exchange, string token)
        {
            Dictionary<string, Instrument> byToken;
            Instrument inst;
            if (exchange != null && token != null && Instruments.TryGetValue(exchange.Trim().ToUpperInvariant(), out byToken) && byToken.TryGetValue(token.Trim(), out inst))
                return inst;
            return null;
        }

        public Instrument Find(int exchangeCode, int token)
        {
            string exchange;
            return ExchangeNames.TryGetValue(exchangeCode, out exchange) ? Find(exchange, token.ToString(CultureInfo.InvariantCulture)) : null;
        }

        #region hashing

        private static ulong Fnv(string s)
        {
            ulong h = 14695981039346656037UL;
            foreach (char c in s)
            {
                h ^= c;
                h *= 1099511628211UL;
            }
            return h;
        }

        private static ulong Hash(ulong x)
        {
            x += 0x9E3779B97F4A7C15UL;
            x = (x ^ (x >> 30)) * 0xBF58476D1CE4E5B9UL;
            x = (x ^ (x >> 27)) * 0x94D049BB133111EBUL;
            return x ^ (x >> 31);
        }

        private ulong Key(ulong id, long a, long b, long c, long kind)
        {
            ulong h = Hash(_seed ^ id);
            h = Hash(h ^ (ulong)a);
            h = Hash(h ^ (ulong)b);
            h = Hash(h ^ (ulong)c);
            return Hash(h ^ (ulong)kind);
        }

        /// <summary>An approximately standard normal number (sum of four uniforms).</summary>
        private double Normal(ulong id, long a, long b, long c, long kind)
        {
            ulong h = Key(id, a, b, c, kind);
            double sum = (h & 0xFFFF) + ((h >> 16) & 0xFFFF) + ((h >> 32) & 0xFFFF) + (h >> 48);
            return (sum / 65535.0 - 2.0) * 1.7320508075688772;
        }

        private double Uniform(ulong id, long a, long b, long c, long kind)
        {
            return (Key(id, a, b, c, kind) >> 11) / 9007199254740992.0;
        }

        #endregion

        #region the walk

        private double DailyValue(Walk w, int day)
        {
            double sd = w.Vol / Math.Sqrt(252.0);
            while (w.Daily.Count <= day)
            {
                int d = w.Daily.Count;
                w.Daily.Add(w.Daily[d - 1] * (1 - Reversion) + sd * Normal(w.Id, d, 0, 0, 1));
            }
            return w.Daily[day];
        }

        private double[] MinuteBridge(Walk w, int day)
        {
            double[] b;
            if (w.MinuteBridges.TryGetValue(day, out b))
                return b;
            if (w.MinuteBridges.Count > 64)
                w.MinuteBridges.Clear();
            double sm = w.Vol / Math.Sqrt(252.0) / Math.Sqrt(1440.0);
            b = new double[1441];
            for (int k = 1; k <= 1440; k++)
                b[k] = b[k - 1] + sm * Normal(w.Id, day, k, 0, 2);
            double end = b[1440];
            for (int k = 0; k <= 1440; k++)
                b[k] -= end * k / 1440.0;
            w.MinuteBridges[day] = b;
            return b;
        }

        private double[] SecondBridge(Walk w, int day, int minute)
        {
            long key = (long)day * 1440 + minute;
            if (w.SecondKey == key)
                return w.SecondBridge;
            double ss = w.Vol / Math.Sqrt(252.0) / Math.Sqrt(86400.0);
            var b = new double[61];
            for (int j = 1; j <= 60; j++)
                b[j] = b[j - 1] + ss * Normal(w.Id, day, minute, j, 3);
            double end = b[60];
            for (int j = 0; j <= 60; j++)
                b[j] -= end * j / 60.0;
            w.SecondKey = key;
            w.SecondBridge = b;
            return b;
        }

        /// <summary>The underlying's value at second <paramref name="sec"/> (0..86399) of day <paramref name="day"/>.</summary>
        private double Spot(Walk w, int day, int sec)
        {
            int k = sec / 60, j = sec % 60;
            double x0 = DailyValue(w, day - 1), x1 = DailyValue(w, day);
            double[] mb = MinuteBridge(w, day);
            double l = x0 + (x1 - x0) * sec / 86400.0 + mb[k];
            if (j > 0)
                l += (mb[k + 1] - mb[k]) * j / 60.0 + SecondBridge(w, day, k)[j];
            return w.Base * Math.Exp(l);
        }

        private static double Cnd(double x)
        {
            double t = 1.0 / (1.0 + 0.2316419 * Math.Abs(x));
            double d = 0.3989422804014327 * Math.Exp(-x * x / 2);
            double p = d * t * (0.319381530 + t * (-0.356563782 + t * (1.781477937 + t * (-1.821255978 + t * 1.330274429))));
            return x > 0 ? 1 - p : p;
        }

        /// <summary>
        /// Futures are priced at cost of carry and options by a Black-Scholes formula on the walk,
        /// so derivative prices follow the underlying exactly, with no separate trading of their
        /// own.
        /// </summary>
        private double RawPrice(Instrument inst, int day, int sec)
        {
            double s = Spot(inst.Walk, day, sec);
            if (inst.Kind != InstrumentKind.Future && inst.Kind != InstrumentKind.Option)
                return s;
            double years = Math.Max(0.0, (inst.Expiry - Origin.AddDays(day).AddSeconds(sec)).TotalDays / 365.0);
            double carry = inst.Exchange == "CDS" ? 0.03 : inst.Exchange == "MCX" ? 0.05 : Rate;
            if (inst.Kind == InstrumentKind.Future)
                return s * Math.Exp(carry * years);
            double k = inst.Strike;
            if (years <= 0)
                return inst.OptionType == "CE" ? Math.Max(0, s - k) : Math.Max(0, k - s);
            double v = inst.Walk.Vol * Math.Sqrt(years);
            double d1 = (Math.Log(s / k) + (Rate + inst.Walk.Vol * inst.Walk.Vol / 2) * years) / v;
            double d2 = d1 - v;
            double df = Math.Exp(-Rate * years);
            return inst.OptionType == "CE" ? s * Cnd(d1) - k * df * Cnd(d2) : k * df * Cnd(-d2) - s * Cnd(-d1);
        }

        private static double Round(Instrument inst, double raw)
        {
            double p = Math.Round(raw / inst.Tick) * inst.Tick;
            if (p < inst.Tick)
                p = inst.Tick;
            return Math.Round(p, inst.Decimals);
        }

        private double PriceAt(Instrument inst, int day, int sec)
        {
            return Round(inst, RawPrice(inst, day, sec));
        }

        /// <summary>Traded lots in minute <paramref name="minute"/> of a day.</summary>
        private int MinuteLots(Instrument inst, int day, int minute)
        {
            if (inst.MeanLotsPerMinute == 0)
                return 0;
            return (int)(Uniform(inst.Id, day, minute, 0, 4) * 2 * inst.MeanLotsPerMinute);
        }

        /// <summary>Traded lots in seconds [0, <paramref name="upTo"/>) of a minute; upTo 60 gives MinuteLots.</summary>
        private int LotsBefore(Instrument inst, int day, int minute, int upTo)
        {
            int lots = MinuteLots(inst, day, minute);
            if (lots == 0 || upTo <= 0)
                return 0;
            if (upTo >= 60)
                return lots;
            double total = 0, part = 0;
            for (int j = 0; j < 60; j++)
            {
                double w = 1 + (Key(inst.Id, day, minute, j, 5) & 3);
                total += w;
                if (j < upTo)
                    part += w;
            }
            return (int)Math.Floor(lots * part / total);
        }

        #endregion

        #region public pricing, under one lock

        public static int DayOf(DateTime t)
        {
            return (int)(t.Date - Origin).TotalDays;
        }

        public static int SecondOf(DateTime t)
        {
            return (int)t.TimeOfDay.TotalSeconds;
        }

        /// <summary>
        /// The walk gives a price at every second of every calendar day, nights and weekends
        /// included, so quotes keep moving outside exchange session hours.
        /// </summary>
        public double Price(Instrument inst, DateTime t)
        {
            lock (_sync)
                return PriceAt(inst, DayOf(t), SecondOf(t));
        }

        /// <summary>Close of the day before <paramref name="t"/>.</summary>
        public double PrevClose(Instrument inst, DateTime t)
        {
            lock (_sync)
                return PriceAt(inst, DayOf(t) - 1, 86399);
        }

        /// <summary>The day so far at <paramref name="t"/>: open, high, low, volume and traded value.</summary>
        public void DaySoFar(Instrument inst, DateTime t, out double open, out double high, out double low, out long volume, out double value)
        {
            lock (_sync)
            {
                int day = DayOf(t), sec = SecondOf(t), minute = sec / 60;
                open = high = low = PriceAt(inst, day, 0);
                volume = 0;
                value = 0;
                for (int k = 0; k < minute; k++)
                {
                    double p = PriceAt(inst, day, k * 60);
                    high = Math.Max(high, p);
                    low = Math.Min(low, p);
                    long q = (long)MinuteLots(inst, day, k) * inst.Lot;
                    volume += q;
                    value += q * p;
                }
                for (int j = 0; j <= sec % 60; j++)
                {
                    double p = PriceAt(inst, day, minute * 60 + j);
                    high = Math.Max(high, p);
                    low = Math.Min(low, p);
                }
                long rest = (long)LotsBefore(inst, day, minute, sec % 60 + 1) * inst.Lot;
                volume += rest;
                value += rest * PriceAt(inst, day, sec);
            }
        }

        /// <summary>Quantity traded in the second that contains <paramref name="t"/>.</summary>
        public long TradedInSecond(Instrument inst, DateTime t)
        {
            lock (_sync)
            {
                int day = DayOf(t), sec = SecondOf(t);
                return (long)(LotsBefore(inst, day, sec / 60, sec % 60 + 1) - LotsBefore(inst, day, sec / 60, sec % 60)) * inst.Lot;
            }
        }

        /// <summary>A hash-drawn whole number in [0, range) for a quote detail, fixed for the given second.</summary>
        public int Draw(Instrument inst, DateTime t, int what, int range)
        {
            lock (_sync)
                return (int)(Uniform(inst.Id, DayOf(t), SecondOf(t), what, 6) * range);
        }

        public int DrawPerMinute(Instrument inst, DateTime t, int what, int range)
        {
            lock (_sync)
                return (int)(Uniform(inst.Id, DayOf(t), SecondOf(t) / 60, what, 7) * range);
        }

        #endregion

        #region bars

        public sealed class Bar
        {
            public DateTime Time;
            public double Open, High, Low, Close;
            public long Volume;
        }

        public enum Unit { Second, Minute, Hour, Day, Week, Month }

        public static bool TryParseUnit(string text, out Unit unit)
        {
            string t = (text ?? "").Trim().ToLowerInvariant();
            unit = Unit.Minute;
            if (t.StartsWith("sec")) unit = Unit.Second;
            else if (t.StartsWith("min")) unit = Unit.Minute;
            else if (t.StartsWith("hour")) unit = Unit.Hour;
            else if (t.StartsWith("da")) unit = Unit.Day;
            else if (t.StartsWith("week")) unit = Unit.Week;
            else if (t.StartsWith("month")) unit = Unit.Month;
            else return false;
            return true;
        }

        /// <summary>
        /// Start of the bar that holds <paramref name="t"/> (local time, returned without a kind).
        /// Intraday bars are counted from midnight (a bar never spans two days), days from the
        /// origin day, weeks from Monday and months from January 2015.
        /// </summary>
        public static DateTime BarStart(DateTime t, Unit unit, int n)
        {
            if (n < 1) n = 1;
            t = DateTime.SpecifyKind(t, DateTimeKind.Unspecified);
            switch (unit)
            {
                case Unit.Second:
                case Unit.Minute:
                case Unit.Hour:
                    long len = (unit == Unit.Second ? 1 : unit == Unit.Minute ? 60 : 3600) * (long)n;
                    long sec = SecondOf(t);
                    return t.Date.AddSeconds(sec - sec % len);
                case Unit.Day:
                    int d = DayOf(t);
                    return Origin.AddDays(d - ((d % n) + n) % n);
                case Unit.Week:
                    var monday = t.Date.AddDays(-(((int)t.DayOfWeek + 6) % 7));
                    int weeks = (int)((monday - Origin.AddDays(-(((int)Origin.DayOfWeek + 6) % 7))).TotalDays / 7);
                    return monday.AddDays(-7 * (((weeks % n) + n) % n));
                default:
                    int m = (t.Year - Origin.Year) * 12 + t.Month - 1;
                    m -= ((m % n) + n) % n;
                    return Origin.AddMonths(m);
            }
        }

        private static DateTime NextBar(DateTime start, Unit unit, int n)
        {
            if (n < 1) n = 1;
            switch (unit)
            {
                case Unit.Second:
                case Unit.Minute:
                case Unit.Hour:
                    var next = start.AddSeconds((unit == Unit.Second ? 1 : unit == Unit.Minute ? 60 : 3600) * (long)n);
                    return next.Date > start.Date ? start.Date.AddDays(1) : next;
                case Unit.Day:
                    return start.AddDays(n);
                case Unit.Week:
                    return start.AddDays(7 * n);
                default:
                    return start.AddMonths(n);
            }
        }

        /// <summary>
        /// Bars from the bar holding <paramref name="from"/> to the one holding
        /// min(<paramref name="to"/>, <paramref name="now"/>); the last bar of the walk closes at the
        /// price of <paramref name="now"/>, the same price the live feed gives. At most
        /// <paramref name="maxBars"/> bars, the latest ones.
        /// </summary>
        public List<Bar> Bars(Instrument inst, Unit unit, int n, DateTime from, DateTime to, DateTime now, int maxBars)
        {
            var bars = new List<Bar>();
            DateTime end = to < now ? to : now;
            end = end.AddTicks(-(end.Ticks % TimeSpan.TicksPerSecond));
            if (from < Origin.AddDays(1)) from = Origin.AddDays(1);
            if (from > end)
                return bars;
            // Move the start forward when far more bars are asked for than are kept.
            double perBar = unit == Unit.Second ? n : unit == Unit.Minute ? 60.0 * n : unit == Unit.Hour ? 3600.0 * n : unit == Unit.Day ? 86400.0 * n : unit == Unit.Week ? 604800.0 * n : 2629800.0 * n;
            double span = (end - from).TotalSeconds;
            // When the span holds more than 1.5 times maxBars bars, the start is moved forward
            // instead of computing the whole range. For example, 1-minute bars over 30 days with
            // maxBars 1000 give a span of 43200 bars, so only the last 1500 minutes are priced.
            if (span / perBar > maxBars * 1.5)
                from = end.AddSeconds(-perBar * maxBars * 1.5);
            lock (_sync)
            {
                for (var start = BarStart(from, unit, n); start <= end; start = NextBar(start, unit, n))
                {
                    var stop = NextBar(start, unit, n);
                    DateTime last = stop.AddSeconds(-1) < end ? stop.AddSeconds(-1) : end;
                    var bar = unit <= Unit.Minute ? FineBar(inst, start, last) : CoarseBar(inst, start, last);
                    if (bar != null)
                        bars.Add(bar);
                }
            }
            if (bars.Count > maxBars)
                bars.RemoveRange(0, bars.Count - maxBars);
            return bars;
        }

        /// <summary>A bar inside one day, priced at every second from <paramref name="first"/> to <paramref name="last"/>.</summary>
        private Bar FineBar(Instrument inst, DateTime first, DateTime last)
        {
            int day = DayOf(first), a = SecondOf(first), b = SecondOf(last);
            var bar = new Bar { Time = first, Open = PriceAt(inst, day, a) };
            bar.High = bar.Low = bar.Open;
            for (int s = a; s <= b; s++)
            {
                double p = PriceAt(inst, day, s);
                if (p > bar.High) bar.High = p;
                if (p < bar.Low) bar.Low = p;
                bar.Close = p;
            }
            bar.Volume = Volume(inst, day, a, b);
            return bar;
        }

        /// <summary>A bar priced at each minute start, plus its exact first and last seconds.</summary>
        private Bar CoarseBar(Instrument inst, DateTime first, DateTime last)
        {
            Bar bar = null;
            for (var day = first.Date; day <= last.Date; day = day.AddDays(1))
            {
                int d = DayOf(day);
                int a = day == first.Date ? SecondOf(first) : 0;
                int b = day == last.Date ? SecondOf(last) : 86399;
                double open = PriceAt(inst, d, a), close = PriceAt(inst, d, b);
                if (bar == null)
                    bar = new Bar { Time = first, Open = open, High = open, Low = open };
                bar.High = Math.Max(bar.High, Math.Max(open, close));
                bar.Low = Math.Min(bar.Low, Math.Min(open, close));
                for (int s = (a / 60 + 1) * 60; s < b; s += 60)
                {
                    double p = PriceAt(inst, d, s);
                    if (p > bar.High) bar.High = p;
                    if (p < bar.Low) bar.Low = p;
                }
                bar.Close = close;
                bar.Volume += Volume(inst, d, a, b);
            }
            return bar;
        }

        /// <summary>Quantity traded in seconds <paramref name="a"/>..<paramref name="b"/> of a day.</summary>
        private long Volume(Instrument inst, int day, int a, int b)
        {
            if (inst.MeanLotsPerMinute == 0)
                return 0;
            long lots = 0;
            for (int k = a / 60; k <= b / 60; k++)
            {
                int from = k == a / 60 ? a % 60 : 0;
                int to = k == b / 60 ? b % 60 + 1 : 60;
                lots += LotsBefore(inst, day, k, to) - LotsBefore(inst, day, k, from);
            }
            return lots * inst.Lot;
        }

        #endregion
    }
}
