// Stands in for the broker's API types (its server can't be had): the broadcaster with its market
// and order streams, the contract master row, and the plain messages those streams carry.
using System;
using System.Collections.Generic;

namespace Ray
{
    /// <summary>One row of the contract master answer (RayApi.Contracts).</summary>
    public class RayContract
    {
        public string code { get; set; }
        public string symbol { get; set; }
        public string exchange { get; set; }
        public string trading_symbol { get; set; }
        public bool index { get; set; }
        public int lotSize { get; set; }
    }

    /// <summary>A broadcast message of an exchange. ExchangeTimeStamp is in Unix seconds.</summary>
    public class ExchangeMessage
    {
        public string Exchange { get; set; }
        public string Message { get; set; }
        public long ExchangeTimeStamp { get; set; }
    }

    public class MarketStatus
    {
        public string Exchange { get; set; }
        public string MarketType { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// One quote of a subscribed contract, sent about once a second. Prices are in rupees
    /// (no divisor); times are local time.
    /// </summary>
    public class RayTick
    {
        public string Exchange { get; set; }
        public int ExchangeCode { get; set; }
        public string Token { get; set; }
        public string TradingSymbol { get; set; }
        public string SymbolName { get; set; }
        public string Series { get; set; }          // EQ, INDEX, FUT, OPT, SPOT
        public string Expiry { get; set; }          // MAR25 (futures), 27MAR25 (options), empty otherwise
        public double? Strike { get; set; }
        public string OptionType { get; set; }
        public bool IsIndex { get; set; }
        public int LotSize { get; set; }
        public double TickSize { get; set; }
        public int Decimals { get; set; }
        public DateTime Time { get; set; }
        public double LastPrice { get; set; }
        public long LastQuantity { get; set; }
        public long Volume { get; set; }             // traded today so far
        public double AveragePrice { get; set; }
        public double Open { get; set; }
        public double High { get; set; }
        public double Low { get; set; }
        public double PrevClose { get; set; }
        public double Bid { get; set; }
        public long BidQuantity { get; set; }
        public double Ask { get; set; }
        public long AskQuantity { get; set; }
        public long TotalBuyQuantity { get; set; }
        public long TotalSellQuantity { get; set; }
        public double OpenInterest { get; set; }
        public double UpperCircuit { get; set; }
        public double LowerCircuit { get; set; }
    }

    /// <summary>
    /// The state of an order after a change. Status is one of: open, trigger pending,
    /// after market order req received, complete, cancelled, rejected. Times are Unix seconds.
    /// </summary>
    public class RayOrder
    {
        public string OmsOrderId { get; set; }
        public string ExchangeOrderId { get; set; }
        public string Exchange { get; set; }
        public string Token { get; set; }
        public string TradingSymbol { get; set; }
        public string TransactionType { get; set; }  // BUY, SELL
        public string Product { get; set; }
        public string OrderType { get; set; }        // MARKET, LIMIT, SL, SL-M
        public string Validity { get; set; }
        public double Price { get; set; }
        public double TriggerPrice { get; set; }
        public int Quantity { get; set; }
        public int DisclosedQuantity { get; set; }
        public int RemainingQuantity { get; set; }
        public int FilledQuantity { get; set; }
        public double AveragePrice { get; set; }
        public string Status { get; set; }
        public string RejectionReason { get; set; }
        public string LegOrderIndicator { get; set; }
        public string LoginId { get; set; }
        public string ClientId { get; set; }
        public long OrderTime { get; set; }
        public long ExchangeTime { get; set; }
    }

    /// <summary>One fill. TradeTime is Unix seconds.</summary>
    public class RayTrade
    {
        public string TradeId { get; set; }
        public string OmsOrderId { get; set; }
        public string ExchangeOrderId { get; set; }
        public string Exchange { get; set; }
        public string Token { get; set; }
        public string TradingSymbol { get; set; }
        public string TransactionType { get; set; }
        public string Product { get; set; }
        public int Quantity { get; set; }
        public double Price { get; set; }
        public long TradeTime { get; set; }
        public string LoginId { get; set; }
        public string ClientId { get; set; }
    }

    /// <summary>The broker's push side: market data and order/trade streams.</summary>
    public class Broadcaster
    {
        internal Broadcaster(MarketDataSource market, OrderDataSource orders)
        {
            MarketDataSource = market;
            OrderDataSource = orders;
        }

        public MarketDataSource MarketDataSource { get; private set; }
        public OrderDataSource OrderDataSource { get; private set; }
    }

    /// <summary>
    /// Price feed and exchange broadcasts. Subscriptions are keyed by (exchange code, token); a
    /// pair is either subscribed or not (callers count their own users). Ticks are raised on the
    /// feed thread; exchange messages on the thread that subscribes.
    /// </summary>
    public class MarketDataSource
    {
        private readonly RayFeed _feed;

        internal MarketDataSource(RayFeed feed)
        {
            _feed = feed;
        }

        public event Action<RayTick> MarketDataUpdateEvent;
        public event Action<string, string> ContractStartEndEvent;
        public event Action<string> ContractNewScripEvent;
        public event Action<string> ContractRemoveScripEvent;
        public event Action<ExchangeMessage> ExchangeMessageUpdateEvent;
        /// <summary>The scrip information answer of ScripinfoAsync, as its JSON text.</summary>
        public event Action<string> ScripInfoEvent;

        internal void RaiseScripInfo(string json)
        {
            ScripInfoEvent?.Invoke(json);
        }

        public void SubscribeMktPriceFeed(List<Tuple<int, int>> exchangeTokens)
        {
            _feed.Subscribe(exchangeTokens);
        }

        public void UnSubMktPriceFeed(List<Tuple<int, int>> exchangeTokens)
        {
            _feed.Unsubscribe(exchangeTokens);
        }

        /// <summary>Sends, for each exchange code, the exchange's current market message.</summary>
        public void SubscribeExchangeMessages(List<int> exchangeCodes)
        {
            foreach (var message in _feed.ExchangeMessages(exchangeCodes))
                ExchangeMessageUpdateEvent?.Invoke(message);
        }

        internal void RaiseTick(RayTick tick)
        {
            MarketDataUpdateEvent?.Invoke(tick);
        }
    }

    /// <summary>Order and trade updates of the logged-in user, raised on the feed thread in order.</summary>
    public class OrderDataSource
    {
        public event Action<RayOrder> OrderUpdateEvent;
        public event Action<RayTrade> TradeUpdateEvent;

        internal void RaiseOrder(RayOrder order)
        {
            OrderUpdateEvent?.Invoke(order);
        }

        internal void RaiseTrade(RayTrade trade)
        {
            TradeUpdateEvent?.Invoke(trade);
        }
    }

    /// <summary>A per-exchange contract stream. This broker sends contracts only through RayApi.Contracts, so it never raises these.</summary>
    public class MarketTicker
    {
        public event Action<string, string> ContractStartEndEvent;
        public event Action<string> ContractNewScripEvent;
        public event Action<string> ContractRemoveScripEvent;
    }
}
