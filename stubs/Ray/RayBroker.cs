// Stands in for the broker's order management (its server can't be had): keeps the orders of the
// logged-in user, refuses what a broker refuses, fills orders against the walk's prices, and keeps
// the trades and the positions those fills make.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Ray
{
    internal sealed class Broker
    {
        private const string Open = "open";
        private const string TriggerPending = "trigger pending";
        private const string AfterMarket = "after market order req received";
        private const string Complete = "complete";
        private const string Cancelled = "cancelled";
        private const string Rejected = "rejected";
        private const string Held = "held";           // a cover order's stop before its entry fills; not listed

        private enum Role { Single, Main, Stop, Target }

        private sealed class Ord
        {
            public long Seq;
            public string Id, ExchangeId = "", Side, Product, Type, Validity, Status, Reason = "", Group, Source;
            public Instrument Inst;
            public int Qty, Disc, Filled;
            public double Price, Trigger, Average;
            public long EntryTime, ExchangeTime;
            public Role Role;
            public bool Listed = true;
            public double SquareOff, StopLoss, TrailTicks, Best;
            public readonly List<Dictionary<string, object>> History = new List<Dictionary<string, object>>();
        }

        private sealed class Pos
        {
            public Instrument Inst;
            public string Product;
            public long BuyQty, SellQty;
            public double BuyAmount, SellAmount;
        }

        private readonly Market _market;
        private readonly RayFeed _feed;
        private readonly object _sync = new object();
        private readonly List<Ord> _orders = new List<Ord>();
        private readonly Dictionary<string, Ord> _byId = new Dictionary<string, Ord>();
        private readonly Dictionary<string, Pos> _positions = new Dictionary<string, Pos>();
        private long _seq, _tradeSeq, _requestSeq;

        public string LoginId = "";

        public Broker(Market market, RayFeed feed)
        {
            _market = market;
            _feed = feed;
        }

        private static long Unix(DateTime local)
        {
            return new DateTimeOffset(local).ToUnixTimeSeconds();
        }

        private static DateTime Now()
        {
            var now = DateTime.Now;
            return now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
        }

        private static bool IsPending(string status)
        {
            return status == Open || status == TriggerPending || status == AfterMarket;
        }

        private static bool OnTick(double value, double tick)
        {
            double n = value / tick;
            return Math.Abs(n - Math.Round(n)) < 1e-6;
        }

        #region answers

        private static Dictionary<string, object> Answer(string status, string message, object data)
        {
            var answer = new Dictionary<string, object> { { "status", status }, { "message", message } };
            if (data != null)
                answer["data"] = data;
            return answer;
        }

        private static Dictionary<string, object> Accepted(Ord o)
        {
            if (o.Status == Rejected)
                return Answer("error", o.Reason, new Dictionary<string, object> { { "oms_order_id", o.Id } });
            return Answer("success", "Order placed", new Dictionary<string, object> { { "oms_order_id", o.Id } });
        }

        #endregion

        #region validation

        /// <summary>The refusal reason for an order, or null when the broker takes it.</summary>
        private string Refusal(Instrument inst, string side, string type, int qty, int disc, double price, double trigger, string validity, string product)
        {
            if (side != "BUY" && side != "SELL")
                return "Invalid transaction type " + side;
            if (inst.IsIndex)
                return "Index " + inst.TradingSymbol + " is not tradable";
            if (string.IsNullOrWhiteSpace(product))
                return "Product type is required";
            if (validity != "DAY" && validity != "IOC")
                return "Invalid validity " + validity;
            if (qty <= 0)
                return "Quantity should be greater than zero";
            if (qty % inst.Lot != 0)
                return "Quantity should be a multiple of lot size " + inst.Lot;
            if (disc < 0 || disc > qty)
                return "Disclosed quantity should not exceed the order quantity";
            if (type != "MARKET" && type != "LIMIT" && type != "SL" && type != "SL-M")
                return "Invalid order type " + type;
            if (type == "LIMIT" || type == "SL")
            {
                if (price <= 0)
                    return "Price should be greater than zero";
                if (!OnTick(price, inst.Tick))
                    return "Price should be a multiple of tick size " + inst.Tick.ToString(CultureInfo.InvariantCulture);
                if (inst.CircuitPct > 0)
                {
                    double prev = _market.PrevClose(inst, Now());
                    if (price > prev * (1 + inst.CircuitPct) + 1e-9 || price < prev * (1 - inst.CircuitPct) - 1e-9)
                        return "Price is outside the circuit limits";
                }
            }
            if (type == "SL" || type == "SL-M")
            {
                if (trigger <= 0)
                    return "Trigger price should be greater than zero";
                if (!OnTick(trigger, inst.Tick))
                    return "Trigger price should be a multiple of tick size " + inst.Tick.ToString(CultureInfo.InvariantCulture);
                if (type == "SL" && side == "BUY" && trigger > price)
                    return "Trigger price should not be above the limit price of a stop-loss buy order";
                if (type == "SL" && side == "SELL" && trigger < price)
                    return "Trigger price should not be below the limit price of a stop-loss sell order";
                double ltp = _market.Price(inst, Now());
                if (side == "BUY" && trigger <= ltp)
                    return "Trigger price of a stop-loss buy order should be above the last traded price";
                if (side == "SELL" && trigger >= ltp)
                    return "Trigger price of a stop-loss sell order should be below the last traded price";
            }
            return null;
        }

        #endregion

        #region updates

        private RayOrder Snapshot(Ord o)
        {
            return new RayOrder
            {
                OmsOrderId = o.Id,
                ExchangeOrderId = o.ExchangeId,
                Exchange = o.Inst.Exchange,
                Token = o.Inst.Token,
                TradingSymbol = o.Inst.TradingSymbol,
                TransactionType = o.Side,
                Product = o.Product,
                OrderType = o.Type,
                Validity = o.Validity,
                Price = o.Price,
                TriggerPrice = o.Trigger,
                Quantity = o.Qty,
                DisclosedQuantity = o.Disc,
                RemainingQuantity = o.Qty - o.Filled,
                FilledQuantity = o.Filled,
                AveragePrice = o.Average,
                Status = o.Status,
                RejectionReason = o.Reason,
                LegOrderIndicator = o.Group ?? "",
                LoginId = LoginId,
                ClientId = LoginId,
                OrderTime = o.EntryTime,
                ExchangeTime = o.ExchangeTime
            };
        }

        /// <summary>Records the order's new state in its history and, when it is listed, sends it.</summary>
        private void Changed(Ord o, DateTime now)
        {
            o.ExchangeTime = Unix(now);
            o.History.Add(new Dictionary<string, object>
            {
                { "validity", o.Validity },
                { "trigger_price", o.Trigger },
                { "transaction_type", o.Side },
                { "trading_symbol", o.Inst.TradingSymbol },
                { "product", o.Product },
                { "quantity_to_fill", o.Qty - o.Filled },
                { "disclosed_quantity", o.Disc },
                { "average_price", o.Average },
                { "exchange", o.Inst.Exchange },
                { "exchange_time", now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) },
                { "nest_request_id", (++_requestSeq).ToString(CultureInfo.InvariantCulture) },
                { "exchange_order_id", o.ExchangeId },
                { "oms_order_id", o.Id },
                { "order_status", o.Status },
                { "price_to_fill", o.Price }
            });
            if (!o.Listed)
                return;
            var update = Snapshot(o);
            _feed.Post(() => _feed.Orders.RaiseOrder(update));
        }

        private Ord NewOrder(Instrument inst, string side, string type, int qty, int disc, double price, double trigger, string validity, string product, string source, DateTime now)
        {
            var o = new Ord
            {
                Seq = ++_seq,
                Inst = inst,
                Side = side,
                Type = type,
                Qty = qty,
                Disc = disc,
                Price = type == "MARKET" || type == "SL-M" ? 0 : price,
                Trigger = type == "SL" || type == "SL-M" ? trigger : 0,
                Validity = validity,
                Product = product,
                Source = source,
                EntryTime = Unix(now)
            };
            o.Id = now.ToString("yyMMdd", CultureInfo.InvariantCulture) + o.Seq.ToString("000000", CultureInfo.InvariantCulture);
            _orders.Add(o);
            _byId[o.Id] = o;
            return o;
        }

        private void Accept(Ord o, DateTime now)
        {
            o.ExchangeId = (1100000000000000L + o.Seq).ToString(CultureInfo.InvariantCulture);
            o.Status = o.Type == "SL" || o.Type == "SL-M" ? TriggerPending : Open;
            Changed(o, now);
        }

        private void Reject(Ord o, string reason, DateTime now)
        {
            o.Status = Rejected;
            o.Reason = reason;
            Changed(o, now);
        }

        private void Cancel(Ord o, DateTime now)
        {
            o.Status = Cancelled;
            Changed(o, now);
        }

        private void Fill(Ord o, double price, DateTime now)
        {
            o.Filled = o.Qty;
            o.Average = price;
            o.Status = Complete;
            Changed(o, now);

            var trade = new RayTrade
            {
                TradeId = (5000000 + ++_tradeSeq).ToString(CultureInfo.InvariantCulture),
                OmsOrderId = o.Id,
                ExchangeOrderId = o.ExchangeId,
                Exchange = o.Inst.Exchange,
                Token = o.Inst.Token,
                TradingSymbol = o.Inst.TradingSymbol,
                TransactionType = o.Side,
                Product = o.Product,
                Quantity = o.Qty,
                Price = price,
                TradeTime = Unix(now),
                LoginId = LoginId,
                ClientId = LoginId
            };
            string key = o.Inst.Exchange + "|" + o.Inst.Token + "|" + o.Product;
            Pos pos;
            if (!_positions.TryGetValue(key, out pos))
                _positions[key] = pos = new Pos { Inst = o.Inst, Product = o.Product };
            if (o.Side == "BUY")
            {
                pos.BuyQty += o.Qty;
                pos.BuyAmount += o.Qty * price;
            }
            else
            {
                pos.SellQty += o.Qty;
                pos.SellAmount += o.Qty * price;
            }
            _feed.Post(() => _feed.Orders.RaiseTrade(trade));

            AfterFill(o, now);
        }

        /// <summary>A cover order's fill arms its stop; a bracket entry's fill places its two exits, and one exit's fill cancels the other.</summary>
        private void AfterFill(Ord o, DateTime now)
        {
            if (o.Group == null)
                return;
            var legs = _orders.Where(x => x.Group == o.Group && x != o).ToList();
            if (o.Product == "CO" && o.Role == Role.Main)
            {
                foreach (var stop in legs.Where(x => x.Role == Role.Stop && x.Status == Held))
                {
                    stop.Listed = true;
                    Accept(stop, now);
                }
            }
            else if (o.Product == "BO" && o.Role == Role.Main)
            {
                string exit = o.Side == "BUY" ? "SELL" : "BUY";
                double sign = o.Side == "BUY" ? 1 : -1;
                double tick = o.Inst.Tick;
                var target = NewOrder(o.Inst, exit, "LIMIT", o.Qty, 0, Math.Round(Math.Round((o.Average + sign * o.SquareOff) / tick) * tick, o.Inst.Decimals), 0, o.Validity, o.Product, o.Source, now);
                target.Group = o.Group;
                target.Role = Role.Target;
                var stop = NewOrder(o.Inst, exit, "SL-M", o.Qty, 0, 0, Math.Round(Math.Round((o.Average - sign * o.StopLoss) / tick) * tick, o.Inst.Decimals), o.Validity, o.Product, o.Source, now);
                stop.Group = o.Group;
                stop.Role = Role.Stop;
                stop.StopLoss = o.StopLoss;
                stop.TrailTicks = o.TrailTicks;
                stop.Best = o.Average;
                Accept(target, now);
                Accept(stop, now);
            }
            else if (o.Product == "BO")
            {
                foreach (var other in legs.Where(x => x.Role != Role.Main && IsPending(x.Status)))
                    Cancel(other, now);
            }
        }

        /// <summary>
        /// Checks one working order against the price at <paramref name="now"/>. A stop order
        /// becomes a working order when its trigger is crossed. A market order fills at the price;
        /// a limit order fills when the price reaches it: at the price when it is checked on entry
        /// (or on trigger), at its own limit when it was resting. An IOC order that does not fill
        /// on entry is cancelled.
        /// </summary>
        private void Check(Ord o, DateTime now, bool entry)
        {
            double p = _market.Price(o.Inst, now);
            bool buy = o.Side == "BUY";
            if (o.Status == TriggerPending)
            {
                if (o.TrailTicks > 0 && o.Role == Role.Stop)
                    Trail(o, p, now);
                if (buy ? p < o.Trigger : p > o.Trigger)
                    return;
                o.Status = Open;
                Changed(o, now);
                entry = true;
            }
            if (o.Status != Open)
                return;
            if (o.Type == "MARKET" || o.Type == "SL-M")
            {
                Fill(o, p, now);
                return;
            }
            if (buy ? p <= o.Price : p >= o.Price)
            {
                Fill(o, entry ? p : o.Price, now);
                return;
            }
            if (entry && o.Validity == "IOC")
            {
                o.Reason = "IOC order not filled";
                Cancel(o, now);
            }
        }

        /// <summary>Moves a bracket stop after the price by whole steps of its trailing ticks.</summary>
        private void Trail(Ord o, double p, DateTime now)
        {
            bool sellStop = o.Side == "SELL";
            o.Best = sellStop ? Math.Max(o.Best, p) : Math.Min(o.Best, p);
            double wanted = sellStop ? o.Best - o.StopLoss : o.Best + o.StopLoss;
            double step = o.TrailTicks * o.Inst.Tick;
            double gap = sellStop ? wanted - o.Trigger : o.Trigger - wanted;
            if (step <= 0 || gap < step)
                return;
            double move = Math.Floor(gap / step) * step;
            o.Trigger = Math.Round(o.Trigger + (sellStop ? move : -move), o.Inst.Decimals);
            Changed(o, now);
        }

        public void OnClock(DateTime now)
        {
            lock (_sync)
            {
                foreach (var o in _orders.Where(x => x.Status == Open || x.Status == TriggerPending).ToList())
                {
                    if (o.Status == Open || o.Status == TriggerPending)
                        Check(o, now, false);
                }
            }
        }

        #endregion

        #region requests

        public Dictionary<string, object> Place(string exchange, int token, string side, string type, int qty, int disc, decimal price, decimal trigger, string validity, string product, string source, bool amo)
        {
            lock (_sync)
            {
                var inst = _market.Find(exchange, token.ToString(CultureInfo.InvariantCulture));
                if (inst == null)
                    return Answer("error", "Unknown instrument " + exchange + " " + token, null);
                var now = Now();
                side = (side ?? "").Trim().ToUpperInvariant();
                type = (type ?? "").Trim().ToUpperInvariant();
                validity = string.IsNullOrWhiteSpace(validity) ? "DAY" : validity.Trim().ToUpperInvariant();
                var o = NewOrder(inst, side, type, qty, disc, (double)price, (double)trigger, validity, product, source, now);
                string refusal = Refusal(inst, side, type, qty, disc, (double)price, (double)trigger, validity, product);
                if (refusal != null)
                {
                    Reject(o, refusal, now);
                    return Accepted(o);
                }
                if (amo)
                {
                    o.ExchangeId = "";
                    o.Status = AfterMarket;
                    Changed(o, now);
                    return Accepted(o);
                }
                Accept(o, now);
                Check(o, now, true);
                return Accepted(o);
            }
        }

        public Dictionary<string, object> PlaceCover(string exchange, int token, string side, string type, int qty, int disc, decimal price, decimal trigger, string validity, string source)
        {
            lock (_sync)
            {
                var inst = _market.Find(exchange, token.ToString(CultureInfo.InvariantCulture));
                if (inst == null)
                    return Answer("error", "Unknown instrument " + exchange + " " + token, null);
                var now = Now();
                side = (side ?? "").Trim().ToUpperInvariant();
                type = (type ?? "").Trim().ToUpperInvariant();
                validity = string.IsNullOrWhiteSpace(validity) ? "DAY" : validity.Trim().ToUpperInvariant();
                var main = NewOrder(inst, side, type, qty, disc, (double)price, 0, validity, "CO", source, now);
                main.Group = main.Id;
                main.Role = Role.Main;
                string refusal = type == "MARKET" || type == "LIMIT" ? Refusal(inst, side, type, qty, disc, (double)price, 0, validity, "CO") : "Cover orders take MARKET or LIMIT";
                double reference = type == "LIMIT" ? (double)price : _market.Price(inst, now);
                if (refusal == null && (trigger <= 0 || !OnTick((double)trigger, inst.Tick)))
                    refusal = "Stop-loss trigger price should be a positive multiple of tick size " + inst.Tick.ToString(CultureInfo.InvariantCulture);
                if (refusal == null && (side == "BUY" ? (double)trigger >= reference : (double)trigger <= reference))
                    refusal = "Stop-loss trigger price should be " + (side == "BUY" ? "below" : "above") + " the order price";
                if (refusal != null)
                {
                    Reject(main, refusal, now);
                    return Accepted(main);
                }
                var stop = NewOrder(inst, side == "BUY" ? "SELL" : "BUY", "SL-M", qty, 0, 0, (double)trigger, validity, "CO", source, now);
                stop.Group = main.Id;
                stop.Role = Role.Stop;
                stop.Listed = false;
                stop.Status = Held;
                Accept(main, now);
                Check(main, now, true);
                return Accepted(main);
            }
        }

        public Dictionary<string, object> PlaceBracket(string exchange, int token, string side, string type, int qty, int disc, decimal price, decimal trigger, decimal squareOff, decimal stopLoss, decimal trailingTicks, string validity, string source)
        {
            lock (_sync)
            {
                var inst = _market.Find(exchange, token.ToString(CultureInfo.InvariantCulture));
                if (inst == null)
                    return Answer("error", "Unknown instrument " + exchange + " " + token, null);
                var now = Now();
                side = (side ?? "").Trim().ToUpperInvariant();
                type = string.IsNullOrWhiteSpace(type) ? "LIMIT" : type.Trim().ToUpperInvariant();
                validity = string.IsNullOrWhiteSpace(validity) ? "DAY" : validity.Trim().ToUpperInvariant();
                var main = NewOrder(inst, side, type, qty, disc, (double)price, (double)trigger, validity, "BO", source, now);
                main.Group = main.Id;
                main.Role = Role.Main;
                main.SquareOff = (double)squareOff;
                main.StopLoss = (double)stopLoss;
                main.TrailTicks = (double)trailingTicks;
                string refusal = Refusal(inst, side, type, qty, disc, (double)price, (double)trigger, validity, "BO");
                if (refusal == null && (squareOff <= 0 || stopLoss <= 0))
                    refusal = "Square-off and stop-loss values should be greater than zero";
                if (refusal == null && trailingTicks < 0)
                    refusal = "Trailing ticks should not be negative";
                if (refusal != null)
                {
                    Reject(main, refusal, now);
                    return Accepted(main);
                }
                Accept(main, now);
                Check(main, now, true);
                return Accepted(main);
            }
        }

        public Dictionary<string, object> Modify(string exchange, int token, string side, string type, int qty, int disc, decimal price, decimal trigger, string validity, string omsOrderId)
        {
            lock (_sync)
            {
                Ord o;
                if (omsOrderId == null || !_byId.TryGetValue(omsOrderId, out o) || !o.Listed)
                    return Answer("error", "Order " + omsOrderId + " not found", null);
                if (!IsPending(o.Status))
                    return Answer("error", "Order " + o.Id + " is " + o.Status + " and can't be modified", null);
                if (o.Inst.Token != token.ToString(CultureInfo.InvariantCulture) || !string.Equals(o.Inst.Exchange, exchange, StringComparison.OrdinalIgnoreCase))
                    return Answer("error", "Order " + o.Id + " is for another instrument", null);
                var now = Now();
                type = string.IsNullOrWhiteSpace(type) ? o.Type : type.Trim().ToUpperInvariant();
                validity = string.IsNullOrWhiteSpace(validity) ? o.Validity : validity.Trim().ToUpperInvariant();
                if (o.Role == Role.Stop && type != "SL-M" || o.Role == Role.Target && type != "LIMIT")
                    return Answer("error", "The order type of a stop-loss or target leg can't change", null);
                string refusal = Refusal(o.Inst, o.Side, type, qty, disc, (double)price, (double)trigger, validity, o.Product);
                if (refusal != null)
                    return Answer("error", refusal, new Dictionary<string, object> { { "oms_order_id", o.Id } });
                o.Type = type;
                o.Qty = qty + o.Filled;
                o.Disc = disc;
                o.Price = type == "MARKET" || type == "SL-M" ? 0 : (double)price;
                o.Trigger = type == "SL" || type == "SL-M" ? (double)trigger : 0;
                o.Validity = validity;
                if (o.Status != AfterMarket)
                    o.Status = type == "SL" || type == "SL-M" ? TriggerPending : Open;
                Changed(o, now);
                if (o.Status != AfterMarket)
                    Check(o, now, true);
                return Answer("success", "Order modified", new Dictionary<string, object> { { "oms_order_id", o.Id } });
            }
        }

        public Dictionary<string, object> CancelRequest(string omsOrderId)
        {
            lock (_sync)
            {
                Ord o;
                if (omsOrderId == null || !_byId.TryGetValue(omsOrderId, out o) || !o.Listed)
                    return Answer("error", "Order " + omsOrderId + " not found", null);
                if (!IsPending(o.Status))
                    return Answer("error", "Order " + o.Id + " is " + o.Status + " and can't be cancelled", null);
                if (o.Group != null)
                    return Answer("error", "Cover and bracket orders are closed with exit", null);
                Cancel(o, Now());
                return Answer("success", "Order cancelled", new Dictionary<string, object> { { "oms_order_id", o.Id } });
            }
        }

        /// <summary>
        /// Exits a cover or bracket order: before the entry fills the entry (and whatever waits on
        /// it) is cancelled; after it, the pending exits are cancelled and the stop leg is filled at
        /// the market price.
        /// </summary>
        public Dictionary<string, object> Exit(string omsOrderId, string group, string product)
        {
            lock (_sync)
            {
                Ord o;
                if (omsOrderId == null || !_byId.TryGetValue(omsOrderId, out o) || !o.Listed)
                    return Answer("error", "Order " + omsOrderId + " not found", null);
                string g = !string.IsNullOrEmpty(group) && _byId.ContainsKey(group) ? group : o.Group;
                if (g == null || _byId[g].Product != product)
                    return Answer("error", "Order " + o.Id + " is not a " + (product == "CO" ? "cover" : "bracket") + " order", null);
                var now = Now();
                var main = _byId[g];
                var legs = _orders.Where(x => x.Group == g && x != main).ToList();
                if (IsPending(main.Status))
                {
                    Cancel(main, now);
                    foreach (var leg in legs.Where(x => !x.Listed))
                        leg.Status = Cancelled;
                    return Answer("success", "Order exited", new Dictionary<string, object> { { "oms_order_id", main.Id } });
                }
                var stop = legs.FirstOrDefault(x => x.Role == Role.Stop && x.Listed && IsPending(x.Status));
                if (stop == null)
                    return Answer("error", "Order " + o.Id + " has nothing left to exit", null);
                foreach (var leg in legs.Where(x => x != stop && x.Listed && IsPending(x.Status)))
                    Cancel(leg, now);
                stop.Type = "MARKET";
                stop.Trigger = 0;
                stop.Status = Open;
                Changed(stop, now);
                Fill(stop, _market.Price(stop.Inst, now), now);
                return Answer("success", "Order exited", new Dictionary<string, object> { { "oms_order_id", stop.Id } });
            }
        }

        public Dictionary<string, object> Orders()
        {
            lock (_sync)
            {
                var listed = _orders.Where(o => o.Listed).OrderByDescending(o => o.Seq).ToList();
                var pending = new List<Dictionary<string, object>>();
                var completed = new List<Dictionary<string, object>>();
                foreach (var o in listed)
                {
                    var row = new Dictionary<string, object>
                    {
                        { "exchange", o.Inst.Exchange },
                        { "trading_symbol", o.Inst.TradingSymbol },
                        { "transaction_type", o.Side },
                        { "product", o.Product },
                        { "order_type", o.Type },
                        { "price", o.Price },
                        { "trigger_price", o.Trigger },
                        { "quantity", o.Qty },
                        { "disclosed_quantity", o.Disc }
                    };
                    if (IsPending(o.Status))
                        row["remaining_quantity"] = o.Qty - o.Filled;
                    else
                        row["filled_quantity"] = o.Filled;
                    row["oms_order_id"] = o.Id;
                    row["exchange_order_id"] = o.ExchangeId;
                    row["order_entry_time"] = o.EntryTime;
                    row["rejection_reason"] = o.Reason;
                    row["validity"] = o.Validity;
                    row["order_status"] = o.Status;
                    row["login_id"] = LoginId;
                    row["client_id"] = LoginId;
                    row["average_price"] = o.Average;
                    if (IsPending(o.Status))
                    {
                        row["leg_order_indicator"] = o.Group ?? "";
                        pending.Add(row);
                    }
                    else
                        completed.Add(row);
                }
                var data = new Dictionary<string, object> { { "pending_orders", pending }, { "completed_orders", completed } };
                return Answer("success", listed.Count == 0 ? "No Orders" : "Orders", data);
            }
        }

        public Dictionary<string, object> OrderHistory(string omsOrderId)
        {
            lock (_sync)
            {
                Ord o;
                if (omsOrderId == null || !_byId.TryGetValue(omsOrderId, out o) || !o.Listed)
                    return Answer("error", "Order " + omsOrderId + " not found", null);
                var history = new List<Dictionary<string, object>>(o.History);
                history.Reverse();
                return Answer("success", "", history);
            }
        }

        /// <summary>
        /// Positions from the fills, one per instrument and product. The broker keeps no earlier
        /// days, so day-wise and net-wise are the same and carried-forward quantities are 0.
        /// MCX quantities are in lots; amounts are in rupees.
        /// </summary>
        public Dictionary<string, object> Positions()
        {
            lock (_sync)
            {
                var now = Now();
                var rows = new List<Dictionary<string, object>>();
                foreach (var pos in _positions.Values.OrderBy(x => x.Inst.TradingSymbol).ThenBy(x => x.Product))
                {
                    var inst = pos.Inst;
                    int unit = inst.Exchange == "MCX" ? inst.Lot : 1;
                    long net = pos.BuyQty - pos.SellQty;
                    double ltp = _market.Price(inst, now);
                    double netAmount = pos.SellAmount - pos.BuyAmount;
                    double avgBuy = pos.BuyQty > 0 ? Math.Round(pos.BuyAmount / pos.BuyQty, 4) : 0;
                    double avgSell = pos.SellQty > 0 ? Math.Round(pos.SellAmount / pos.SellQty, 4) : 0;
                    rows.Add(new Dictionary<string, object>
                    {
                        { "exchange", inst.Exchange },
                        { "token", inst.Token },
                        { "trading_symbol", inst.TradingSymbol },
                        { "product", pos.Product },
                        { "client_id", LoginId },
                        { "buy_quantity", pos.BuyQty / unit },
                        { "sell_quantity", pos.SellQty / unit },
                        { "cf_buy_quantity", 0 },
                        { "cf_sell_quantity", 0 },
                        { "total_buy_quantity", pos.BuyQty / unit },
                        { "total_sell_quantity", pos.SellQty / unit },
                        { "net_quantity", net / unit },
                        { "average_buy_price", avgBuy },
                        { "average_sell_price", avgSell },
                        { "average_buy_price_mtm", avgBuy },
                        { "average_sell_price_mtm", avgSell },
                        { "buy_amount", Math.Round(pos.BuyAmount, 4) },
                        { "sell_amount", Math.Round(pos.SellAmount, 4) },
                        { "net_amount", Math.Round(netAmount, 4) },
                        { "net_amount_mtm", Math.Round(netAmount, 4) },
                        { "close_price", _market.PrevClose(inst, now) },
                        { "ltp", ltp },
                        { "mtm", Math.Round(netAmount + net * ltp, 4) },
                        { "bep", net != 0 ? Math.Round(-netAmount / net, 4) : 0.0 },
                        { "multiplier", 1 }
                    });
                }
                return Answer("success", rows.Count == 0 ? "No Positions" : "Positions", rows);
            }
        }

        /// <summary>
        /// Moves part of the open side of a position to another product at that side's average
        /// price. Cover and bracket products take no conversion either way.
        /// </summary>
        public Dictionary<string, object> ConvertPosition(string exchange, string token, string side, int qty, string fromProduct, string toProduct)
        {
            lock (_sync)
            {
                Pos from;
                string fromKey = (exchange ?? "").Trim().ToUpperInvariant() + "|" + token + "|" + fromProduct;
                if (!_positions.TryGetValue(fromKey, out from))
                    return Answer("error", "No " + fromProduct + " position in " + exchange + " " + token, null);
                if (string.IsNullOrWhiteSpace(toProduct) || toProduct == fromProduct || toProduct == "CO" || toProduct == "BO" || fromProduct == "CO" || fromProduct == "BO")
                    return Answer("error", "Position can't be converted from " + fromProduct + " to " + toProduct, null);
                side = (side ?? "").Trim().ToUpperInvariant();
                long units = (long)qty * (from.Inst.Exchange == "MCX" ? from.Inst.Lot : 1);
                long open = side == "BUY" ? from.BuyQty - from.SellQty : from.SellQty - from.BuyQty;
                if (units <= 0 || units > open)
                    return Answer("error", "Quantity to convert should be from 1 to the open " + side + " quantity", null);
                if (units % from.Inst.Lot != 0)
                    return Answer("error", "Quantity should be a multiple of lot size " + from.Inst.Lot, null);
                string toKey = from.Inst.Exchange + "|" + from.Inst.Token + "|" + toProduct;
                Pos to;
                if (!_positions.TryGetValue(toKey, out to))
                    _positions[toKey] = to = new Pos { Inst = from.Inst, Product = toProduct };
                if (side == "BUY")
                {
                    double amount = from.BuyAmount / from.BuyQty * units;
                    from.BuyQty -= units;
                    from.BuyAmount -= amount;
                    to.BuyQty += units;
                    to.BuyAmount += amount;
                }
                else
                {
                    double amount = from.SellAmount / from.SellQty * units;
                    from.SellQty -= units;
                    from.SellAmount -= amount;
                    to.SellQty += units;
                    to.SellAmount += amount;
                }
                if (from.BuyQty == 0 && from.SellQty == 0)
                    _positions.Remove(fromKey);
                return Answer("success", "Position converted", null);
            }
        }

        #endregion
    }
}
