using System;

namespace GALNOTIA.DataFeed
{
    /// <summary>
    /// One tradable instrument of an exchange, as the contract master gives it. Kept in the
    /// per-exchange contract cache, so it is serializable.
    /// </summary>
    [Serializable]
    public class Contract
    {
        public string Exchange { get; set; }
        public string Token { get; set; }
        public string StrTrdSymbol { get; set; }
        public string AlternateTrdSymbol { get; set; }
        public string StrSymbolName { get; set; }
        public string StrSeries { get; set; }
        public string StrInstType { get; set; }
        public string StrExpiryDate { get; set; }
        public string DtExpiryData { get { return StrExpiryDate; } }
        public string StrikePrice { get; set; }
        public string StrOptionType { get; set; }
        public string MarketType { get; set; }
        public double Hpr { get; set; }
        public double Lpr { get; set; }
        public double LTickSize { get; set; }
        public int LMultiplier { get; set; }
        public int Divisor { get; set; }
        public int LPrecision { get; set; }
        public int LLotSize { get; set; }
    }
}
