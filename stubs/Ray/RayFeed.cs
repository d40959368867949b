// Stands in for the broker's streaming server (it can't be had): keeps the subscribed
// (exchange code, token) pairs, computes their quotes from the walk about once a second, lets the
// order book check its orders against the same prices, and delivers every update in order on one
// feed thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Ray
{
    internal sealed class RayFeed
    {
        private sealed class Live
        {
            public Instrument Inst;
            public int Day = -1;
            public int LastSecond;
            public double Open, High, Low, PrevClose, Value;
            public long Volume;
        }

        private readonly Market _market;
        private readonly Dictionary<string, Live> _subscribed = new Dictionary<string, Live>();
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Timer _timer;
        private int _busy;

        public readonly MarketDataSource MarketSource;
        public readonly OrderDataSource Orders = new OrderDataSource();
        public Broker Broker;

        public RayFeed(Market market)
        {
            _market = market;
            MarketSource = new MarketDataSource(this);
            var thread = new Thread(Dispatch) { IsBackground = true, Name = "Ray feed" };
            thread.Start();
            _timer = new Timer(OnTimer, null, 1000, 1000);
        }

        /// <summary>Queues an update; updates are raised one at a time, in the order queued.</summary>
        public void Post(Action raise)
        {
            _queue.Add(raise);
        }

        private void Dispatch()
        {
            foreach (var raise in _queue.GetConsumingEnumerable())
            {
                try
                {
                    raise();
                }
                catch (Exception e)
                {
                    Trace.WriteLine("Ray feed: a subscriber threw: " + e);
                }
            }
        }

        private static string Key(int exchangeCode, int token)
        {
            return exchangeCode + "_" + token;
        }

        public void Subscribe(List<Tuple<int, int>> pairs)
        {
            if (pairs == null) return;
            lock (_subscribed)
            {
                foreach (var pair in pairs)
                {
                    // A pair that names no contract of this broker is ignored, as a feed server does.
                    var inst = _market.Find(pair.Item1, pair.Item2);
                    if (inst != null && !_subscribed.ContainsKey(Key(pair.Item1, pair.Item2)))
                        _subscribed[Key(pair.Item1, pair.Item2)] = new Live { Inst = inst };
                }
            }
        }

        public void Unsubscribe(List<Tuple<int, int>> pairs)
        {
            if (pairs == null) return;
            lock (_subscribed)
            {
                foreach (var pair in pairs)
                    _subscribed.Remove(Key(pair.Item1, pair.Item2));
            }
        }

        /// <summary>
        /// Every requested code that names an exchange with contracts gets the same fixed "normal
        /// market is open" message, stamped with the current UTC time whatever the hour; codes
        /// without contracts are simply left out, and no closed or halted status is ever reported.
        /// </summary>
        public IEnumerable<ExchangeMessage> ExchangeMessages(List<int> exchangeCodes)
        {
            var list = new List<ExchangeMessage>();
            if (exchangeCodes == null) return list;
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            foreach (int code in exchangeCodes)
            {
                string name;
                if (_market.ExchangeNames.TryGetValue(code, out name) && _market.Instruments.ContainsKey(name))
                    list.Add(new ExchangeMessage { Exchange = name, ExchangeTimeStamp = now, Message = name + " normal market is open" });
            }
            return list;
        }

        /// <summary>
        /// Each subscribed pair gets a quote about once a second, built from the seeded walk and
        /// not from exchange trades, and it is sent whether or not the price moved.
        /// </summary>
        private void OnTimer(object state)
        {
            // A slow round (a large first scan) makes the next one skip rather than pile up.
            if (Interlocked.Exchange(ref _busy, 1) == 1)
                return;
            try
            {
                var now = DateTime.Now;
                now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
                Broker?.OnClock(now);
                List<Live> live;
                lock (_subscribed)
                    live = new List<Live>(_subscribed.Values);
                foreach (var l in live)
                {
                    var tick = Quote(l, now);
                    Post(() => MarketSource.RaiseTick(tick));
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Ray feed: " + e);
            }
            finally
            {
                Interlocked.Exchange(ref _busy, 0);
            }
        }

        private RayTick Quote(Live l, DateTime now)
        {
            var inst = l.Inst;
            int day = Market.DayOf(now), sec = Market.SecondOf(now);
            if (l.Day != day || sec < l.LastSecond || sec - l.LastSecond > 120)
            {
                _market.DaySoFar(inst, now, out l.Open, out l.High, out l.Low, out l.Volume, out l.Value);
                l.PrevClose = _market.PrevClose(inst, now);
                l.Day = day;
            }
            else
            {
                for (int s = l.LastSecond + 1; s <= sec; s++)
                {
                    var t = now.Date.AddSeconds(s);
                    double p = _market.Price(inst, t);
                    long q = _market.TradedInSecond(inst, t);
                    l.High = Math.Max(l.High, p);
                    l.Low = Math.Min(l.Low, p);
                    l.Volume += q;
                    l.Value += q * p;
                }
            }
            l.LastSecond = sec;

            double price = _market.Price(inst, now);
            var tick = new RayTick
            {
                Exchange = inst.Exchange,
                ExchangeCode = _market.ExchangeCodes[inst.Exchange],
                Token = inst.Token,
                TradingSymbol = inst.TradingSymbol,
                SymbolName = inst.Name,
                Series = inst.Series,
                Expiry = inst.ExpiryText ?? "",
                Strike = inst.Kind == InstrumentKind.Option ? inst.Strike : (double?)null,
                OptionType = inst.OptionType ?? "",
                IsIndex = inst.IsIndex,
                LotSize = inst.Lot,
                TickSize = inst.Tick,
                Decimals = inst.Decimals,
                Time = now,
                LastPrice = price,
                LastQuantity = _market.TradedInSecond(inst, now),
                Volume = l.Volume,
                AveragePrice = l.Volume > 0 ? Math.Round(l.Value / l.Volume, inst.Decimals) : price,
                Open = l.Open,
                High = l.High,
                Low = l.Low,
                PrevClose = l.PrevClose
            };
            // The best bid and ask sit one to three ticks either side of the walk price, and their
            // quantities are random lot multiples drawn per second or per minute; no order book
            // produces them.
            if (!inst.IsIndex)
            {
                int spread = 1 + _market.Draw(inst, now, 0, 3);
                tick.Bid = Math.Round(Math.Max(inst.Tick, price - spread * inst.Tick), inst.Decimals);
                tick.Ask = Math.Round(price + spread * inst.Tick, inst.Decimals);
                tick.BidQuantity = (long)inst.Lot * (1 + _market.Draw(inst, now, 1, 50));
                tick.AskQuantity = (long)inst.Lot * (1 + _market.Draw(inst, now, 2, 50));
                tick.TotalBuyQuantity = (long)inst.Lot * (500 + _market.DrawPerMinute(inst, now, 3, 2000));
                tick.TotalSellQuantity = (long)inst.Lot * (500 + _market.DrawPerMinute(inst, now, 4, 2000));
            }
            if (inst.Kind == InstrumentKind.Future || inst.Kind == InstrumentKind.Option)
                tick.OpenInterest = (double)inst.Lot * (2000 + _market.DrawPerMinute(inst, now, 5, 1000));
            if (inst.CircuitPct > 0)
            {
                tick.UpperCircuit = Math.Round(Math.Round(l.PrevClose * (1 + inst.CircuitPct) / inst.Tick) * inst.Tick, inst.Decimals);
                tick.LowerCircuit = Math.Round(Math.Round(l.PrevClose * (1 - inst.CircuitPct) / inst.Tick) * inst.Tick, inst.Decimals);
            }
            return tick;
        }
    }
}
