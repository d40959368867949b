namespace GALNOTIA.DataFeed
{
    /// <summary>
    /// A pushed change of one order, as the order book takes it. OrdStatusStr is the broker's
    /// lower-case status (open, trigger pending, complete, cancelled, rejected, ...); ExchangeTime
    /// is in seconds after Global.UnixBaseTime.
    /// </summary>
    public class StOrderUpdate
    {
        public string OmsOrderId { get; set; }
        public string ExgOrderId { get; set; }
        public string AccountId { get; set; }
        public string UserId { get; set; }
        public string Exchange { get; set; }
        public string TrdSymbol { get; set; }
        public string OrdSide { get; set; }
        public string OrderType { get; set; }
        public string ProdTypeStr { get; set; }
        public string Validity { get; set; }
        public string OrdStatusStr { get; set; }
        public string OrdRejReason { get; set; }
        public double LimitPrice { get; set; }
        public double TriggerPrice { get; set; }
        public double AvgTradePrice { get; set; }
        public int InitQuantity { get; set; }
        public int DiscQuantity { get; set; }
        public int RemQuantity { get; set; }
        public long ExchangeTime { get; set; }
    }
}
