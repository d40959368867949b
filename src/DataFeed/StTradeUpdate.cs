/*
 * Holds one pushed fill as plain settable properties with no logic of its own, so whoever fills it
 * decides what each value holds.
 */
namespace GALNOTIA.DataFeed
{
    /// <summary>
    /// A pushed fill. ExchangeTime is in seconds after Global.UnixBaseTime.
    /// </summary>
    public class StTradeUpdate
    {
        public string TradeId { get; set; }
        /// <summary>
        /// Carries the same order ids as StOrderUpdate, which lets a fill be matched to its order.
        /// </summary>
        public string OmsOrderId { get; set; }
        public string ExgOrderId { get; set; }
        public string AccountId { get; set; }
        public string UserId { get; set; }
        public string Exchange { get; set; }
        /// <summary>
        /// Exchange and Token joined as "EXCHANGE_TOKEN" form the symbol key that DataManager's
        /// watches use.
        /// </summary>
        public string Token { get; set; }
        public string TrdSymbol { get; set; }
        public string OrdSide { get; set; }
        public string ProdTypeStr { get; set; }
        public int TradedQuantity { get; set; }
        public double TradePrice { get; set; }
        public long ExchangeTime { get; set; }
    }
}
