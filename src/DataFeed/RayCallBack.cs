using System;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Globalization;
using Ray;

namespace GALNOTIA.DataFeed
{
    /// <summary>
    /// The program's feed hub. It takes the broker's quote, order and trade streams and hands
    /// them on as the program's own types, and it passes each price to the windows (charts and
    /// the like) that watch a trading symbol, closing their bars. All events are raised on the
    /// broker's feed thread.
    /// </summary>
    public class RayCallBack
    {
        private sealed class Watch
        {
            public IDataSubscriber Subscriber;
            public DataManager.Periodicity Periodicity;
            public int BarSize;
            public DataManager.BarData Bar;
        }

        private static readonly object InstanceLock = new object();
        private static RayCallBack _instance;

        private readonly Dictionary<string, List<Watch>> _watches = new Dictionary<string, List<Watch>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, DDFDataManager.PriceUpdate> _quotes = new Dictionary<string, DDFDataManager.PriceUpdate>();
        private readonly Dictionary<string, long> _lastVolume = new Dictionary<string, long>();

        public event Action<DDFDataManager.PriceUpdate> MarketDataUpdate;
        public event Action<Index> IndexUpdate;
        public event Action<StOrderUpdate> OrdUpdtEvent;
        public event Action<StTradeUpdate> TrdUpdtEvent;

        // Session times ("HH:mm") that the chart time file gives for each segment.
        public string _nsebseStartTime = "09:15";
        public string _nsebseEndTime = "15:30";
        public string _cdsStartTime = "09:00";
        public string _cdsEndTime = "17:00";
        public string _mcxStartTime = "09:00";
        public string _mcxEndTime = "23:30";

        public static RayCallBack Instance()
        {
            lock (InstanceLock)
            {
                if (_instance == null)
                    _instance = new RayCallBack();
                return _instance;
            }
        }

        private RayCallBack()
        {
            var broadcaster = RayApi.Instance(Global.data_server, Global.feed_server).Broadcaster;
            broadcaster.MarketDataSource.MarketDataUpdateEvent += MarketDataSource_MarketDataUpdateEvent;
            broadcaster.MarketDataSource.ScripInfoEvent += MarketDataSource_ScripInfoEvent;
            broadcaster.OrderDataSource.OrderUpdateEvent += OrderDataSource_OrderUpdateEvent;
            broadcaster.OrderDataSource.TradeUpdateEvent += OrderDataSource_TradeUpdateEvent;
        }

        /// <summary>
        /// Puts the tick size and the price band of a scrip information answer on the contract
        /// that asked for it.
        /// </summary>
        private void MarketDataSource_ScripInfoEvent(string json)
        {
            var data = JObject.Parse(json)["data"];
            Dictionary<string, Contract> contracts;
            Contract contract;
            if (data == null || frmMain.GInstance == null || !frmMain.GInstance.ContractDictionary.TryGetValue((string)data["exchange"], out contracts)
                || !contracts.TryGetValue((string)data["token"], out contract))
                return;
            contract.LTickSize = (double)data["tick_size"];
            contract.Hpr = (double)data["upper_circuit"];
            contract.Lpr = (double)data["lower_circuit"];
        }

        private void MarketDataSource_MarketDataUpdateEvent(RayTick tick)
        {
            // One quote object per contract is kept and refreshed, so what the program keeps on it
            // (SystemWatch, AddedinMW, the moving average window) lasts from tick to tick.
            string key = tick.Exchange + "_" + tick.Token;
            DDFDataManager.PriceUpdate pu;
            lock (_quotes)
            {
                if (!_quotes.TryGetValue(key, out pu))
                    _quotes[key] = pu = new DDFDataManager.PriceUpdate();
            }
            bool derivative = tick.Series == "FUT" || tick.Series == "OPT";
            pu.Key = tick.Token;
            pu.Token = tick.Token;
            pu.Exchange = tick.Exchange;
            pu.TradingSymbol = tick.TradingSymbol;
            pu.StrSymbol = tick.SymbolName;
            pu.Symbol = tick.Exchange + ":" + tick.TradingSymbol;
            pu.Divisor = 1;
            pu.Precision = tick.Decimals;
            pu.DivFormat = "{0:0." + new string('0', tick.Decimals) + "}";
            pu.TradeDateTime = tick.Time;
            pu.ExchangeTradeTime = tick.Time;
            pu.Price = tick.LastPrice;
            pu.Volume = tick.Volume;
            pu.LastTradeQty = (int)tick.LastQuantity;
            pu.Bid = tick.Bid;
            pu.BidSize = tick.BidQuantity;
            pu.Ask = tick.Ask;
            pu.AskSize = tick.AskQuantity;
            pu.OpenPrice = tick.Open;
            pu.HighPrice = tick.High;
            pu.LowPrice = tick.Low;
            pu.ClosePrice = tick.PrevClose;
            pu.PrevClose = tick.PrevClose;
            pu.HighPriceRange = tick.UpperCircuit;
            pu.LowPriceRange = tick.LowerCircuit;
            pu.AvgPrice = tick.AveragePrice;
            pu.TotBuyQuan = (int)tick.TotalBuyQuantity;
            pu.TotSellQuan = (int)tick.TotalSellQuantity;
            pu.CurrentOpenInterest = tick.OpenInterest;
            pu.InitialOpenInterest = tick.OpenInterest;
            pu.LotQuantity = tick.LotSize;
            pu.OptionType = tick.OptionType;
            pu.MarketType = "NORMAL";
            pu.InstrumentName = tick.Series;
            pu.StrikePrice = tick.Strike;
            pu.Strike = tick.Strike.HasValue ? tick.Strike.Value.ToString(CultureInfo.InvariantCulture) : "";
            pu.SeriesExpiry = derivative ? tick.Expiry : tick.Series;
            MarketDataUpdate?.Invoke(pu);

            if (tick.IsIndex)
            {
                IndexUpdate?.Invoke(new Index
                {
                    StrIndexName = tick.TradingSymbol,
                    StrExchSeg = tick.Exchange == "BSE" ? "bse_cm" : tick.Exchange == "MCX" ? "mcx_fo" : "nse_cm",
                    LValue = (long)Math.Round(tick.LastPrice * 100),
                    LOpenValue = (long)Math.Round(tick.Open * 100),
                    LHighValue = (long)Math.Round(tick.High * 100),
                    LLowValue = (long)Math.Round(tick.Low * 100),
                    LCloseValue = (long)Math.Round(tick.PrevClose * 100),
                    ExchangeDateTime = tick.Time.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture)
                });
            }

            // Charts get the quantity traded since this symbol's previous tick, so their bar
            // volumes add up to the day's volume.
            long traded;
            lock (_lastVolume)
            {
                long last;
                traded = _lastVolume.TryGetValue(key, out last) && tick.Volume >= last ? tick.Volume - last : tick.LastQuantity;
                _lastVolume[key] = tick.Volume;
            }
            RealTimeUpdate(tick.TradingSymbol, tick.Time, tick.LastPrice, (int)traded, tick.IsIndex, tick.Exchange);
        }

        private void OrderDataSource_OrderUpdateEvent(RayOrder order)
        {
            OrdUpdtEvent?.Invoke(new StOrderUpdate
            {
                OmsOrderId = order.OmsOrderId,
                ExgOrderId = order.ExchangeOrderId,
                AccountId = order.ClientId,
                UserId = order.LoginId,
                Exchange = order.Exchange,
                TrdSymbol = order.TradingSymbol,
                OrdSide = order.TransactionType,
                OrderType = order.OrderType,
                ProdTypeStr = order.Product,
                Validity = order.Validity,
                OrdStatusStr = order.Status,
                OrdRejReason = order.RejectionReason ?? "",
                LimitPrice = order.Price,
                TriggerPrice = order.TriggerPrice,
                AvgTradePrice = order.AveragePrice,
                InitQuantity = order.Quantity,
                DiscQuantity = order.DisclosedQuantity,
                RemQuantity = order.RemainingQuantity,
                ExchangeTime = order.ExchangeTime
            });
        }

        private void OrderDataSource_TradeUpdateEvent(RayTrade trade)
        {
            TrdUpdtEvent?.Invoke(new StTradeUpdate
            {
                TradeId = trade.TradeId,
                OmsOrderId = trade.OmsOrderId,
                ExgOrderId = trade.ExchangeOrderId,
                AccountId = trade.ClientId,
                UserId = trade.LoginId,
                Exchange = trade.Exchange,
                Token = trade.Token,
                TrdSymbol = trade.TradingSymbol,
                OrdSide = trade.TransactionType,
                ProdTypeStr = trade.Product,
                TradedQuantity = trade.Quantity,
                TradePrice = trade.Price,
                ExchangeTime = trade.TradeTime
            });
        }

        /// <summary>
        /// Starts passing the prices of <paramref name="trdSymbol"/> to <paramref name="subscriber"/>,
        /// with its bars of <paramref name="barSize"/> periods. When the subscriber already holds
        /// the bar that is still open (the last bar of its history), passing it as
        /// <paramref name="lastBar"/> lets the live bar carry on from it. The feed of the symbol's
        /// contract is subscribed by the caller (DDFDataManager.AddSymbol).
        /// </summary>
        public void AddWatch(string trdSymbol, IDataSubscriber subscriber, DataManager.Periodicity periodicity, int barSize, DataManager.BarData lastBar = null)
        {
            if (string.IsNullOrEmpty(trdSymbol) || subscriber == null)
                return;
            lock (_watches)
            {
                List<Watch> list;
                if (!_watches.TryGetValue(trdSymbol, out list))
                    _watches[trdSymbol] = list = new List<Watch>();
                list.RemoveAll(w => w.Subscriber == subscriber);
                DataManager.BarData bar = null;
                if (lastBar != null && lastBar.TradeDate == RayApi.BarStart(DateTime.Now, periodicity.ToString(), barSize))
                    bar = new DataManager.BarData { TradeDate = lastBar.TradeDate, OpenPrice = lastBar.OpenPrice, HighPrice = lastBar.HighPrice, LowPrice = lastBar.LowPrice, ClosePrice = lastBar.ClosePrice, Volume = lastBar.Volume };
                list.Add(new Watch { Subscriber = subscriber, Periodicity = periodicity, BarSize = Math.Max(1, barSize), Bar = bar });
            }
        }

        /// <summary>Stops the watch; false when the subscriber did not watch the symbol.</summary>
        public bool RemoveWatch(string trdSymbol, IDataSubscriber subscriber)
        {
            if (string.IsNullOrEmpty(trdSymbol))
                return false;
            lock (_watches)
            {
                List<Watch> list;
                if (!_watches.TryGetValue(trdSymbol, out list))
                    return false;
                bool removed = list.RemoveAll(w => w.Subscriber == subscriber) > 0;
                if (list.Count == 0)
                    _watches.Remove(trdSymbol);
                return removed;
            }
        }

        /// <summary>
        /// Passes one price of <paramref name="symbol"/> to its watchers: when the price opens the
        /// next bar of a watcher's periodicity, first BarUpdate with the finished bar (IsNewBar
        /// true); then PriceUpdate for every price. Bars start where the broker's history bars
        /// start.
        /// </summary>
        public void RealTimeUpdate(string symbol, DateTime time, double price, int volume, bool isIndex, string exchSeg)
        {
            if (string.IsNullOrEmpty(symbol))
                return;
            var closed = new List<KeyValuePair<Watch, DataManager.BarData>>();
            List<Watch> watchers;
            lock (_watches)
            {
                List<Watch> list;
                if (!_watches.TryGetValue(symbol, out list))
                    return;
                watchers = new List<Watch>(list);
                foreach (var w in watchers)
                {
                    var start = RayApi.BarStart(time, w.Periodicity.ToString(), w.BarSize);
                    if (w.Bar != null && start < w.Bar.TradeDate)
                        continue;
                    if (w.Bar != null && start == w.Bar.TradeDate)
                    {
                        w.Bar.HighPrice = Math.Max(w.Bar.HighPrice, price);
                        w.Bar.LowPrice = Math.Min(w.Bar.LowPrice, price);
                        w.Bar.ClosePrice = price;
                        w.Bar.Volume += volume;
                        continue;
                    }
                    if (w.Bar != null)
                        closed.Add(new KeyValuePair<Watch, DataManager.BarData>(w, w.Bar));
                    w.Bar = new DataManager.BarData { TradeDate = start, OpenPrice = price, HighPrice = price, LowPrice = price, ClosePrice = price, Volume = volume };
                }
            }
            foreach (var c in closed)
                c.Key.Subscriber.BarUpdate(symbol, c.Key.Periodicity, c.Key.BarSize, c.Value, true);
            foreach (var w in watchers)
                w.Subscriber.PriceUpdate(symbol, time, price, volume);
        }
    }
}
