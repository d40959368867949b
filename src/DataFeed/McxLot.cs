namespace GALNOTIA.DataFeed
{
    /// <summary>
    /// Lot details of an MCX commodity, read from mcxLots.txt.
    /// </summary>
    public class McxLot
    {
        public int TradingUnit { get; set; }
        public int LotSize { get; set; }
        public double LotSizeRatio { get; set; }
    }
}
