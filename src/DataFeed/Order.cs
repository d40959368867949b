/*
 * Carries one order between the order window and the order book as a plain property bag, plus a
 * copy constructor. Side, type and status each exist twice, as an enum and as a string
 * (OrdSide/OrderSide, OrdTypeEnum/OrdTypeStr, OrdStatus/OrdStatusStr). The class never derives one
 * form from the other, so whoever fills an order decides which form it fills.
 */
using System;

namespace GALNOTIA.DataFeed
{
    /// <summary>
    /// An order as the order window sends it and the order book shows it.
    /// </summary>
    public class Order
    {
        public enum Side { BUY, SELL }
        public enum OrderType { Limit, Market, StopMarket, StopLimit }
        public enum Status { Pending, Confirmed, ModifyConfirmed, PartialFill, Filled, Rejected, CancelConfirmed }

        /// <summary>
        /// A new order starts with each enum at its first member (OrdSide BUY, OrdTypeEnum Limit,
        /// OrdStatus Pending), numbers at zero and strings null.
        /// </summary>
        public Order()
        {
        }

        /// <summary>
        /// Copies every public property that has a setter from order by reflection, so a property
        /// added later is copied without touching this constructor. Values are assigned as read,
        /// making a shallow copy. order must not be null, since reading an instance property of
        /// null throws.
        /// </summary>
        public Order(Order order)
        {
            foreach (var property in typeof(Order).GetProperties())
                if (property.CanWrite)
                    property.SetValue(this, property.GetValue(order));
        }

        public string OrderId { get; set; }
        public string OmsOrderId { get; set; }
        public string ExgOrderId { get; set; }
        public string TradeId { get; set; }
        public string AccountId { get; set; }
        public string UserId { get; set; }
        public string Exchange { get; set; }
        public string TrdSymbol { get; set; }
        public string Symbol { get; set; }
        public Side OrdSide { get; set; }
        public string OrderSide { get; set; }
        public OrderType OrdTypeEnum { get; set; }
        public string OrdTypeStr { get; set; }
        public string ProdTypeStr { get; set; }
        public string Validity { get; set; }
        public Status OrdStatus { get; set; }
        public string OrdStatusStr { get; set; }
        public string OrdRejReason { get; set; }
        public DateTime ExecTime { get; set; }
        public double LimitPrice { get; set; }
        public double TriggerPrice { get; set; }
        public double AvgTradePrice { get; set; }
        public int InitQuantity { get; set; }
        public int DiscQuantity { get; set; }
        public int RemQuantity { get; set; }
        public int TradedQuantity { get; set; }
        public string LegOrder { get; set; }
        public double MarketProtectionPerc { get; set; }
        public string LtpOrAtp { get; set; }
        public string SqrAbsoluteOrTicks { get; set; }
        public string StopLossAbsOrTicks { get; set; }
        public double SqrOffValue { get; set; }
        public double StopLossValue { get; set; }
        public string TrailingSl { get; set; }
        public double TrailingStopLossTicks { get; set; }
        public string SymbolLeg2 { get; set; }
        public string SymbolLeg3 { get; set; }
        public int InitQtyLeg2 { get; set; }
        public int InitQtyLeg3 { get; set; }
        public int DiscQtyLeg2 { get; set; }
        public int DiscQtyLeg3 { get; set; }
        public double PriceLeg2 { get; set; }
        public double PriceLeg3 { get; set; }
        public Side OrdSideLeg2 { get; set; }
        public Side OrdSideLeg3 { get; set; }
    }
}
