// Stands in for the broker's API client (its servers can't be had). The stand-in is the broker,
// in process: the profile and the contract list come from the data files in Ray/Data next to the
// program, prices from its own seeded walk, and orders are kept and filled against those prices.
// Every request answers with the JSON text the broker's REST calls give.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ray
{
    public class RayApi
    {
        private static readonly object Sync = new object();
        private static RayApi _instance;

        /// <summary>Folder of profile.json and contracts.json; by default Ray/Data next to the program.</summary>
        public static string DataFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Ray", "Data");

        private readonly Market _market;
        private readonly RayFeed _feed;
        private readonly Broker _broker;
        private readonly JObject _profile;
        private string _loginId;

        /// <summary>The one API client of the process; the server names are not used in process.</summary>
        public static RayApi Instance(string dataServer, string feedServer)
        {
            lock (Sync)
            {
                if (_instance == null)
                    _instance = new RayApi();
                return _instance;
            }
        }

        private RayApi()
        {
            _profile = JObject.Parse(File.ReadAllText(Path.Combine(DataFolder, "profile.json")));
            _market = new Market(Path.Combine(DataFolder, "contracts.json"), DateTime.Today);
            _feed = new RayFeed(_market);
            _broker = new Broker(_market, _feed);
            _feed.Broker = _broker;
            Broadcaster = new Broadcaster(_feed.MarketSource, _feed.Orders);
        }

        public Broadcaster Broadcaster { get; private set; }

        private static string Json(object answer)
        {
            return JsonConvert.SerializeObject(answer);
        }

        private static string Error(string message)
        {
            return Json(new Dictionary<string, object> { { "status", "error" }, { "message", message } });
        }

        private static Task<string> Done(object answer)
        {
            return Task.FromResult(Json(answer));
        }

        private bool LoggedIn
        {
            get { return _loginId != null; }
        }

        #region session and profile

        /// <summary>
        /// Opens the session of the profile's user. Any non-empty password is taken; another login
        /// id is refused.
        /// </summary>
        public Task<string> LoginAsync(string loginId, string password)
        {
            string known = (string)_profile["login_id"];
            if (string.IsNullOrWhiteSpace(loginId) || string.IsNullOrEmpty(password) || !string.Equals(loginId.Trim(), known, StringComparison.OrdinalIgnoreCase))
                return Task.FromResult(Error("Invalid login id or password"));
            _loginId = known;
            _broker.LoginId = known;
            return Done(new Dictionary<string, object>
            {
                { "status", "success" }, { "message", "Logged in" },
                { "data", new Dictionary<string, object> { { "login_id", known }, { "name", (string)_profile["name"] } } }
            });
        }

        public Task<string> ProfileAsync()
        {
            if (!LoggedIn)
                return Task.FromResult(Error("Not logged in"));
            var data = new JObject
            {
                { "login_id", _loginId },
                { "name", _profile["name"] },
                { "broker_name", _profile["broker_name"] },
                { "pan_number", _profile["pan_number"] },
                { "email_address", _profile["email_address"] },
                { "banks", _profile["banks"] },
                { "dp_ids", _profile["dp_ids"] },
                { "backoffice_enabled", _profile["backoffice_enabled"] },
                { "exchanges", _profile["exchanges"] }
            };
            return Done(new JObject { { "status", "success" }, { "message", "" }, { "data", data } });
        }

        #endregion

        #region contracts and quotes

        /// <summary>
        /// The contract master of the given exchanges, keyed by segment (NSE, NSE-IND, NSE-FUT,
        /// NSE-OPT, BSE, BSE-IND, MCX, CDS-UND): {"NSE": [{code, symbol, exchange, trading_symbol,
        /// index, lotSize}, ...], ...}. An unknown exchange answers an error.
        /// </summary>
        public Task<string> Contracts(List<string> exchanges)
        {
            if (!LoggedIn)
                return Task.FromResult(Error("Not logged in"));
            var bySegment = new Dictionary<string, List<RayContract>>();
            foreach (var name in exchanges ?? new List<string>())
            {
                string exchange = (name ?? "").Trim().ToUpperInvariant();
                Dictionary<string, Instrument> byToken;
                if (!_market.Instruments.TryGetValue(exchange, out byToken))
                    return Task.FromResult(Error("Unknown exchange " + name));
                foreach (var inst in byToken.Values)
                {
                    List<RayContract> list;
                    if (!bySegment.TryGetValue(inst.Segment, out list))
                        bySegment[inst.Segment] = list = new List<RayContract>();
                    list.Add(new RayContract { code = inst.Token, symbol = inst.Symbol, exchange = inst.Exchange, trading_symbol = inst.TradingSymbol, index = inst.IsIndex, lotSize = inst.Lot });
                }
            }
            return Done(bySegment);
        }

        /// <summary>Static details and the last price of one contract.</summary>
        public Task<string> ScripinfoAsync(string exchange, string token)
        {
            var inst = _market.Find(exchange, token);
            if (inst == null)
                return Task.FromResult(Error("Unknown instrument " + exchange + " " + token));
            var now = DateTime.Now;
            double prev = _market.PrevClose(inst, now);
            var data = new Dictionary<string, object>
            {
                { "exchange", inst.Exchange }, { "token", inst.Token }, { "trading_symbol", inst.TradingSymbol },
                { "symbol", inst.Symbol }, { "series", inst.Series }, { "lot_size", inst.Lot }, { "tick_size", inst.Tick },
                { "upper_circuit", inst.CircuitPct > 0 ? Math.Round(Math.Round(prev * (1 + inst.CircuitPct) / inst.Tick) * inst.Tick, inst.Decimals) : 0.0 },
                { "lower_circuit", inst.CircuitPct > 0 ? Math.Round(Math.Round(prev * (1 - inst.CircuitPct) / inst.Tick) * inst.Tick, inst.Decimals) : 0.0 },
                { "ltp", _market.Price(inst, now) }, { "prev_close", prev }
            };
            var answer = Done(new Dictionary<string, object> { { "status", "success" }, { "message", "" }, { "data", data } });
            Broadcaster.MarketDataSource.RaiseScripInfo(answer.Result);
            return answer;
        }

        /// <summary>
        /// Bars of one contract from the same walk as the live feed, so the last bar closes at the
        /// live price. <paramref name="periodicity"/> is second, minute, hour, day, week or month
        /// (the DataManager.Periodicity names work too); <paramref name="interval"/> is the number of
        /// those units per bar. Intraday bars are counted from midnight, days from 1 Jan 2015, weeks
        /// from Monday. At most 20000 bars, the latest. Answer:
        /// {"status":"success","message":"","data":[{"time":"2025-03-13T09:15:00","open":..,"high":..,"low":..,"close":..,"volume":..}, ...]}
        /// with local bar start times.
        /// </summary>
        public Task<string> HistoryAsync(string exchange, string token, string periodicity, int interval, DateTime from, DateTime to)
        {
            var inst = _market.Find(exchange, token);
            if (inst == null)
                return Task.FromResult(Error("Unknown instrument " + exchange + " " + token));
            Market.Unit unit;
            if (!Market.TryParseUnit(periodicity, out unit))
                return Task.FromResult(Error("Unknown periodicity " + periodicity));
            return Task.Run(() =>
            {
                var bars = _market.Bars(inst, unit, Math.Max(1, interval), from, to, DateTime.Now, 20000);
                var data = bars.Select(b => new Dictionary<string, object>
                {
                    { "time", b.Time }, { "open", b.Open }, { "high", b.High }, { "low", b.Low }, { "close", b.Close }, { "volume", b.Volume }
                }).ToList();
                return Json(new Dictionary<string, object> { { "status", "success" }, { "message", "" }, { "data", data } });
            });
        }

        /// <summary>Start of the history bar that holds <paramref name="time"/>, for live bars that line up with HistoryAsync.</summary>
        public static DateTime BarStart(DateTime time, string periodicity, int interval)
        {
            Market.Unit unit;
            if (!Market.TryParseUnit(periodicity, out unit))
                throw new ArgumentException("Unknown periodicity " + periodicity);
            return Market.BarStart(time, unit, interval);
        }

        #endregion

        #region orders

        /// <summary>
        /// Places an order. transactionType BUY/SELL; orderType MARKET, LIMIT, SL or SL-M; validity
        /// DAY or IOC; quantity in units, a multiple of the lot. A refused order is kept as
        /// rejected and answered with status "error" and the reason.
        /// </summary>
        public Task<string> PlaceOrder(string exchange, string validity, string transactionType, string orderType, int quantity, int disclosedQuantity, int token, decimal triggerPrice, string product, decimal price, string source)
        {
            if (!LoggedIn)
                return Task.FromResult(Error("Not logged in"));
            return Done(_broker.Place(exchange, token, transactionType, orderType, quantity, disclosedQuantity, price, triggerPrice, validity, product, source, false));
        }

        /// <summary>An after-market order: kept as "after market order req received" until cancelled; it is not filled.</summary>
        public Task<string> PlaceAmoOrder(string exchange, string validity, string transactionType, string orderType, int quantity, int disclosedQuantity, int token, decimal triggerPrice, string product, decimal price, string source)
        {
            if (!LoggedIn)
                return Task.FromResult(Error("Not logged in"));
            return Done(_broker.Place(exchange, token, transactionType, orderType, quantity, disclosedQuantity, price, triggerPrice, validity, product, source, true));
        }

        /// <summary>A cover order: the entry (MARKET or LIMIT) and, once it fills, an SL-M exit at <paramref name="triggerPrice"/>.</summary>
        public Task<string> PlaceCoverOrder(string exchange, string orderType, int token, int quantity, int disclosedQuantity, string validity, decimal triggerPrice, decimal price, string source, string transactionType, string product)
        {
            if (!LoggedIn)
                return Task.FromResult(Error("Not logged in"));
            return Done(_broker.PlaceCover(exchange, token, transactionType, orderType, quantity, disclosedQuantity, price, triggerPrice, validity, source));
        }

        /// <summary>
        /// A bracket order: the entry and, once it fills at price A, a LIMIT target at A ±
        /// <paramref name="squareOff"/> and an SL-M stop at A ∓ <paramref name="stopLoss"/> (absolute
        /// amounts); one exit's fill cancels the other. A positive <paramref name="trailingTicks"/>
        /// moves the stop after the price in steps of that many ticks. All legs carry the entry's
        /// order id as leg_order_indicator.
        /// </summary>
        public Task<string> PlaceBracketOrder(string exchange, int token, string transactionType, int quantity, int disclosedQuantity, string validity, decimal squareOff, decimal stopLoss, decimal price, string source, decimal trailingTicks, string orderType, decimal triggerPrice)
        {
            if (!LoggedIn)
                return Task.FromResult(Error("Not logged in"));
            return Done(_broker.PlaceBracket(exchange, token, transactionType, orderType, quantity, disclosedQuantity, price, triggerPrice, squareOff, stopLoss, trailingTicks, validity, source));
        }

        /// <summary>
        /// Changes a pending order: its type, price, trigger, validity and quantity (the new
        /// pending quantity). The side, product and <paramref name="tag"/> are not changed.
        /// </summary>
        public Task<string> ModifyOrderAsync(string exchange, string validity, string transactionType, string orderType, int quantity, int disclosedQuantity, int token, decimal triggerPrice, string product, decimal price, string tag, string omsOrderId, string status)
        {
            if (!LoggedIn)
                return Task.FromResult(Error("Not logged in"));
            return Done(_broker.Modify(exchange, token, transactionType, orderType, quantity, disclosedQuantity, price, triggerPrice, validity, omsOrderId));
        }

        /// <summary>Cancels a pending order; cover and bracket orders are closed with their exit calls instead.</summary>
        public Task<string> CancelOrderAsync(string omsOrderId, string status)
        {
            if (!LoggedIn)
                return Task.FromResult(Error("Not logged in"));
            return Done(_broker.CancelRequest(omsOrderId));
        }

        public Task<string> ExitCoverOrderAsync(string omsOrderId, string legOrderIndicator)
        {
            if (!LoggedIn)
                return Task.FromResult(Error("Not logged in"));
            return Done(_broker.Exit(omsOrderId, legOrderIndicator, "CO"));
        }

        public Task<string> ExitBracketOrderAsync(string omsOrderId, string legOrderIndicator, string status)
        {
            if (!LoggedIn)
                return Task.FromResult(Error("Not logged in"));
            return Done(_broker.Exit(omsOrderId, legOrderIndicator, "BO"));
        }

        /// <summary>
        /// {"status":"success","message":"Orders"|"No Orders","data":{"pending_orders":[..],"completed_orders":[..]}},
        /// newest first; times (order_entry_time) in Unix seconds.
        /// </summary>
        public Task<string> OrdersAsync()
        {
            if (!LoggedIn)
                return Task.FromResult(Error("Not logged in"));
            return Done(_broker.Orders());
        }

        /// <summary>Every state the order went through, newest first.</summary>
        public Task<string> OrderHistoryAsync(string omsOrderId)
        {
            if (!LoggedIn)
                return Task.FromResult(Error("Not logged in"));
            return Done(_broker.OrderHistory(omsOrderId));
        }

        /// <summary>
        /// Positions made by today's fills, one per (exchange, token, product):
        /// {"status":"success","message":"Positions"|"No Positions","data":[{exchange, token,
        /// trading_symbol, product, client_id, buy_quantity, sell_quantity, cf_buy_quantity,
        /// cf_sell_quantity, total_buy_quantity, total_sell_quantity, net_quantity,
        /// average_buy_price, average_sell_price, average_buy_price_mtm, average_sell_price_mtm,
        /// buy_amount, sell_amount, net_amount (sell - buy), net_amount_mtm, close_price, ltp, mtm,
        /// bep, multiplier}, ...]}. MCX quantities are in lots. <paramref name="dayOrNetWise"/>
        /// ("daywise"/"netwise") gives the same rows, as nothing is carried from earlier days.
        /// </summary>
        public Task<string> PositionsAsync(string dayOrNetWise)
        {
            if (!LoggedIn)
                return Task.FromResult(Error("Not logged in"));
            return Done(_broker.Positions());
        }

        /// <summary>
        /// Moves <paramref name="quantity"/> (lots on MCX) of the open side
        /// (<paramref name="transactionType"/> BUY for a long position, SELL for a short one) of a
        /// position from <paramref name="oldProduct"/> to <paramref name="newProduct"/>, at that
        /// side's average price. <paramref name="positionType"/> ("daywise"/"netwise") changes
        /// nothing, as nothing is carried from earlier days.
        /// </summary>
        public Task<string> ConvertPositionAsync(string exchange, string token, string transactionType, int quantity, string oldProduct, string newProduct, string positionType)
        {
            if (!LoggedIn)
                return Task.FromResult(Error("Not logged in"));
            return Done(_broker.ConvertPosition(exchange, token, transactionType, quantity, oldProduct, newProduct));
        }

        #endregion
    }
}
