namespace GALNOTIA.DataFeed
{
    /// <summary>
    /// One index tick. Values are the index level times 100.
    /// </summary>
    public class Index
    {
        public string StrIndexName { get; set; }
        public string StrExchSeg { get; set; }
        public long LValue { get; set; }
        public long LOpenValue { get; set; }
        public long LHighValue { get; set; }
        public long LLowValue { get; set; }
        public long LCloseValue { get; set; }
        public string ExchangeDateTime { get; set; }
    }
}
