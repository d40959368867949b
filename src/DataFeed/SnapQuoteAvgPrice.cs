namespace GALNOTIA.DataFeed
{
    /// <summary>The running mark-to-market of a symbol, kept for its snap quote.</summary>
    public class SnapQuoteAvgPrice
    {
        public string TradingSymbol;
        public double MTM;
    }
}
