namespace GALNOTIA
{
    /// <summary>
    /// What a new chart shows: symbol, exchange, bar periodicity and size, and how far back.
    /// </summary>
    public class ChartSelection
    {
        public string Symbol { get; set; }
        public string Exchange { get; set; }
        public DataManager.Periodicity Periodicity { get; set; }
        public int Interval { get; set; }
        public int Bars { get; set; }
        public int Days { get; set; }
    }
}
