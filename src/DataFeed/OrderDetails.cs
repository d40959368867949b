namespace GALNOTIA.DataFeed
{
    /// <summary>
    /// One step of an order's history as the broker reports it, shown in the order history window.
    /// </summary>
    public class OrderDetails
    {
        public string Validity { get; set; }
        public double TriggerPrice { get; set; }
        public string TransactionType { get; set; }
        public string SymbolName { get; set; }
        public string ProductCode { get; set; }
        public int TotalQty { get; set; }
        public int DisclosedQty { get; set; }
        public double AveragePrice { get; set; }
        public string Exchange { get; set; }
        public string ExchangeUpdateTime { get; set; }
        public string NestRequestId { get; set; }
        public string ExchangeOrderId { get; set; }
        public string NestOrderNumber { get; set; }
        public string Status { get; set; }
        public double Price { get; set; }
    }
}
